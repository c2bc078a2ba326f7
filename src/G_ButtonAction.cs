/*
 * Adds press feedback to a UI element. Pointer down tweens localScale up by 0.2 on x and y.
 * Pointer up or exit tweens it back to the scale recorded in Start, each over 0.05 seconds under
 * one shared tag. MyClass is a plain holder for a single float.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyClass
{
    public float myValue;
}

public class G_ButtonAction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    /// <summary>
    /// The scale is captured once, so a release always returns to the starting scale even
    /// mid-tween.
    /// </summary>
    Vector3 myScale;

    void Start()
    {
        myScale = this.gameObject.transform.localScale;
    }

    public void OnPointerDown(PointerEventData data)
    {
        // For example, a scale of 1 grows to 1.2 on x and y while z stays unchanged.
        FFani.TweenWithTag("DefaultScaleAction", this.gameObject.transform,"localScale", new Vector3(myScale.x + 0.2f, myScale.y + 0.2f, myScale.z), null, 0.05f, 0f, null).Start();
    }

    public void OnPointerUp(PointerEventData data)
    {
        FFani.TweenWithTag("DefaultScaleAction", this.gameObject.transform, "localScale", new Vector3(myScale.x, myScale.y, myScale.z), null, 0.05f, 0f, null).Start();
    }

    public void OnPointerExit(PointerEventData data)
    {
        FFani.TweenWithTag("DefaultScaleAction", this.gameObject.transform, "localScale", new Vector3(myScale.x, myScale.y, myScale.z), null, 0.05f, 0f, null).Start();
    }
}
