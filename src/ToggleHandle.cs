/*
 * Keeps a toggle's handle image at the On or Off marker under its Background. Start snaps the
 * handle to the current state, and OnToggleChange tweens it there over 0.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ToggleHandle : MonoBehaviour {
    private GameObject handle;
    private Transform onLocation;
    private Transform offLocation;

    void Awake() {
        handle = transform.FindChild("Background").FindChild("Image_Handle").gameObject;
        onLocation = transform.FindChild("Background").FindChild("On").transform;
        offLocation = transform.FindChild("Background").FindChild("Off").transform;
    }

    // Use this for initialization
    void Start() {
        SetPosition();
    }

    internal void SetPosition()
    {
        if(GetComponent<Toggle>().isOn) {
            handle.transform.position = onLocation.position;
        }
        else {
            handle.transform.position = offLocation.position;
        }
    }

    void Update() {
    }

    public void OnToggleChange(bool b) {
        // While the settings UI reports sliding, the handle is left where it is; SetPosition can
        // snap it to the current state later.
        if(!SingleTon<SettingUIManager>.instance.isSliding) {
            iTween2.Stop(handle);
            if(b) {
                iTween2.MoveTo(handle, onLocation.position, 0.3f);
            } else {
                iTween2.MoveTo(handle, offLocation.position, 0.3f);
            }
        }
    }
}
