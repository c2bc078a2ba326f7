/*
 * Drives a friend-invite popup. ShowList either builds the list through SNSManager or reopens an
 * existing one. SNSManager is expected to fill rows through Add and then call Show, and the canvas
 * is enabled only at that point. A check-all toggle and the per-row toggles are kept in step both
 * ways. OnButtonInvite sends the checked ids and hides the popup. CheckFirstToday limits the
 * automatic daily showing to Facebook logins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

// 누군갈 초대
public class FriendInviteManager : SingleTon<FriendInviteManager>
{
    Transform content;
    Transform pool;
    Scrollbar scrollbar;
    ScrollRect crrollRect;
    Toggle toggleCheckAll;
    // Use this for initialization
    void Awake()
    {
        content = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").FindChild("Content");
        pool = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").FindChild("Pool");
        crrollRect = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").GetComponent<ScrollRect>();
        scrollbar = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").FindChild("Scrollbar").GetComponent<Scrollbar>();
        toggleCheckAll = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Layout_Button").FindChild("CheckAll").GetComponent<Toggle>();
    }


    /// <summary>
    /// If the popup already exists and has rows, ShowList only reopens it. If it exists with no
    /// rows, it asks SNSManager to build them. If no instance exists, it first instantiates the
    /// canvas prefab and then requests the list.
    /// </summary>
    public static void ShowList()
    {
        if (haveInstance())
        {
            if (instance.content.childCount == 0)
            {
                SingleTon<SNSManager>.instance.MakeInviteFriendList(true);
            }
            else
            {
                instance.Show();
            }
        }
        else
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Common/Canvas_InviteFriand"));
            SingleTon<SNSManager>.instance.MakeInviteFriendList(true);
        }
    }

    /// <summary>
    /// This static flag is cleared each time the batch-style Show runs.
    /// </summary>
    internal static bool doingCourutien = false;
    /// <summary>
    /// Only a call with isFirst set resets every row to checked, checks the check-all toggle and
    /// scrolls to the top. Every call enables the canvas.
    /// </summary>
    public void Show(bool isFirst, bool isLast)
    {
        if (isFirst)
        {
            ResetCheck(true);
            toggleCheckAll.isOn = true;
            crrollRect.verticalNormalizedPosition = 1;
        }
        doingCourutien = false;
        GetComponent<Canvas>().enabled = true;
    }

    public void Show()
    {
        ResetCheck(true);
        toggleCheckAll.isOn = true;
        GetComponent<Canvas>().enabled = true;
        crrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// An empty content list leaves nothing to change.
    /// </summary>
    void ResetCheck(bool isOn)
    {
        for (int i = 0; i < content.childCount; i++)
        {
            FriendInviteItem item = content.GetChild(i).GetComponent<FriendInviteItem>();
            item.ResetCheck(isOn);
        }
    }

    public void Hide()
    {
        GetComponent<Canvas>().enabled = false;
    }

    internal void Reset()
    {
        ClearItems();

    }

    void ClearItems()
    {
        // The loop walks from the last child to the first. Destroy takes effect later in the
        // frame, so the children still count under content until then.
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Transform child = content.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// When the pool has children, the first one is cloned and stays in the pool. Otherwise the row
    /// prefab is loaded from Resources.
    /// </summary>
    internal void Add(string id, string name, string url)
    {
        GameObject obj;
        if (pool.childCount > 0)
        {
            obj = Instantiate(pool.GetChild(0).gameObject);
        }
        else
        {
            obj = Instantiate(Resources.Load<GameObject>("Prefabs/Main/FriendInviteItem"));
        }
        // SetParent keeps the world transform by default, which can distort local scale. That is
        // why the scale is forced back to 1 on the next line.
        obj.transform.SetParent(content);
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.GetComponent<FriendInviteItem>().Init();
        obj.GetComponent<FriendInviteItem>().Set(id, name, url);
    }

    /// <summary>
    /// Only rows whose toggle is on contribute ids. SNSManager is called only when at least one id
    /// is collected, but the popup hides in every case.
    /// </summary>
    public void OnButtonInvite()
    {
        List<string> idList = new List<string>();
        for (int i = 0; i < content.childCount; i++)
        {
            FriendInviteItem item = content.GetChild(i).GetComponent<FriendInviteItem>();
            if (item.IsToggleOn())
            {
                idList.Add(item.GetID());
            }
        }
        string[] ids = idList.ToArray();
        if (ids.Length > 0)
        {
            SingleTon<SNSManager>.instance.InviteFriend(ids);
        }
        Hide();
    }

    public void OnValueChange(Vector2 v2)
    {
    }

    /// <summary>
    /// This returns false when there is no instance, and otherwise reports whether the canvas is
    /// enabled.
    /// </summary>
    internal static bool IsEnable()
    {
        if (haveInstance())
        {
            return instance.GetComponent<Canvas>().enabled;
        }
        return false;
    }

    /// <summary>
    /// The check-all state is pushed onto every row, so turning it off unchecks all rows.
    /// </summary>
    public void OnCheckAllToggle()
    {
        print("OnCheckAllToggle  : " + toggleCheckAll.isOn);
        ResetCheck(toggleCheckAll.isOn);
    }

    /// <summary>
    /// The check-all toggle stays on only when every row is on. With no rows at all, isCheckAllOn
    /// returns true.
    /// </summary>
    public void CheckToggle()
    {
        print("CheckToggle  : ");
        toggleCheckAll.isOn = isCheckAllOn();
    }

    bool isCheckAllOn()
    {
        for (int i = 0; i < content.childCount; i++)
        {
            FriendInviteItem item = content.GetChild(i).GetComponent<FriendInviteItem>();
            bool on = item.IsToggleOn();
            if (on == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The reward request is sent under the key FABOOKINVITE. Only a reply whose flag reads "0"
    /// triggers the coupon check and a refresh of the play info.
    /// </summary>
    public void CallbackInviteFriend()
    {
        SingleTon<NetworkManager>.instance.PostRequestStarReward("FABOOKINVITE",
        (LitJson.JsonData jsondata) =>
        {
            if (jsondata["flag"].ToString().Equals("0"))
            {
                GD.CheckCoupon(jsondata);
                GD.RequestPlayInfo();
            }
        });
    }


    /// <summary>
    /// Because CheckFirstToday overwrites the stored day, the list opens at most once per day for
    /// each device's saved preferences.
    /// </summary>
    internal static void TodayFirstShow()
    {
        if (CheckFirstToday())
        {
            ShowList();
        }
    }

    /// <summary>
    /// Only Facebook logins qualify. The stored day is overwritten on every check, so a second call
    /// on the same day returns false. The day is counted from year 1, so the same day of another
    /// month counts as new; the default 0 matches no real day, so the first run counts.
    /// </summary>
    static bool CheckFirstToday()
    {
        if (GD.SnsData.LoginType == GD.LOGIN_TYPE.FACEBOOK)
        {
            // The whole-day count stays far below the int limit, so the cast does not overflow.
            int today = (int)(System.DateTime.Today.Ticks / System.TimeSpan.TicksPerDay);
            int last = PlayerPrefs.GetInt("LastDay", 0);
            PlayerPrefs.SetInt("LastDay", today);

            return today != last;
        }
        return false;
    }
}
