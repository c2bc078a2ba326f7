/*
 * Builds one selectable row of the invite list: Init looks up the name text, photo image and
 * toggle under the row, and Set fills them in. The manager later reads each row's toggle state and
 * id, and every click on the row asks the manager to re-evaluate its check-all toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FriendInviteItem : MonoBehaviour, IPointerClickHandler
{
    string id;
    string picUrl;
    string nick;
    Image imageProfile;
    Text textName;
    Toggle toggle;

    internal void Init()
    {
        textName = transform.FindChild("Text_Name").GetComponent<Text>();
        imageProfile = transform.FindChild("Panel_Profile").FindChild("Image_Mask").FindChild("Image_Photo").GetComponent<Image>();
        toggle = transform.GetComponent<Toggle>();
    }

    /// <summary>
    /// Init must have run first, because Set writes into the components that Init looks up.
    /// </summary>
    internal void Set(string id, string name, string picUrl)
    {
        this.id = id;
        StartCoroutine(GD.LoadPicture(picUrl, (sprite) => imageProfile.sprite = sprite));
        textName.text = name;
    }

    internal bool IsToggleOn()
    {
        return toggle.isOn;
    }

    internal string GetID()
    {
        return id;
    }

    internal void ResetCheck(bool isOn)
    {
        toggle.isOn = isOn;
    }

    /// <summary>
    /// The row does not change its own toggle here; it only hands control to the manager.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        SingleTon<FriendInviteManager>.instance.CheckToggle();
    }
}
