/*
 * Tweens the alpha of every Image and Text under a target, including the target itself, between
 * _from and _to over _duration seconds. Start runs this on its own object with the default values
 * 0, 1 and 0.3.
 */
using UnityEngine;
using UnityEngine.UI;

public class G_FadeOut : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        RunFadeOut(this.gameObject);
    }

    public void RunFadeOut(GameObject _target = null, float _from = 0, float _to = 1, float _duration = 0.3f)
    {
        if (_target == null)
        {
            _target = this.gameObject;
        }
        // GetComponentsInChildren returns the target itself as well, and by default it includes
        // only active objects.
        Transform[] childList = _target.GetComponentsInChildren<Transform>();
        foreach (Transform child in childList)
        {
            // The tag is checked on each object separately. A tagged object is skipped, but its
            // children are still faded unless they carry the tag too.
            if (child.gameObject.tag.Equals("isNotFadeObject") == false)
            {
                if (child.gameObject.GetComponent<Image>())
                {
                    FFani.Tween(child.gameObject.GetComponent<Image>(), "color.a", _to, _from, _duration, 0, null).Start();
                }
                if (child.gameObject.GetComponent<Text>())
                {
                    FFani.Tween(child.gameObject.GetComponent<Text>(), "color.a", _to, _from, _duration, 0, null).Start();
                }
            }
        }
    }

}
