/*
 * Plays a click sound for a Button or Toggle on the same object, then sends the named message to
 * an optional target object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnClickSound : MonoBehaviour, IPointerClickHandler {

    public GameObject OnClickTarget;
    public string OnClickCallBack = string.Empty;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GetComponent<Button>() != null)
        {
            if (GetComponent<Button>().interactable)
            {
                // Buttons use MenuButton in the Main scene and GameButton elsewhere; toggles below
                // play a sound only in Main.
                if (GD.currentScene == GD.E_Scene.Main)
                    SoundManager.PlaySound(SoundManager.SOUND_TYPE.MenuButton);
                else
                    SoundManager.PlaySound(SoundManager.SOUND_TYPE.GameButton);
            }
        }
        else if (GetComponent<Toggle>() != null)
        {
            if (GetComponent<Toggle>().interactable)
            {
                if (GD.currentScene == GD.E_Scene.Main)
                    SoundManager.PlaySound(SoundManager.SOUND_TYPE.MenuButton);
            }
        }

        // The message goes out even when the control is not interactable or no sound played.
        if (OnClickTarget != null)
        {
            OnClickTarget.SendMessage(OnClickCallBack);
        }
    }

}
