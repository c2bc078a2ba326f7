/*
 * Shows a scrollable list of records that is loaded from the network each time this screen
 * finishes sliding in. As a slide handler it hides the info box when sliding in starts and returns
 * all rows to the pool when sliding out starts. When sliding in finishes it posts a match-list
 * request with CallBack and shows the loading box. CallBack restarts a single MakeList coroutine,
 * which clears the rows, builds up to 20 new ones from the JSON array, sets the scrollbar and
 * hides the loading box. Row objects move between the content and a pool transform instead of
 * being destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

public class RecordUIManager : SingleTon<RecordUIManager>, ISlideHandler {
    Transform content, panel, pool;
    Scrollbar scrollbar;
    ScrollRect scrollRect;

    GameObject panelInfo;

    /// <summary>
    /// True from SlidingStart until SlidingFinish; MakeList waits one extra frame while it is set.
    /// </summary>
    bool isSliding;

    /// <summary>
    /// Handle to the running MakeList, kept so that a newer response can stop an older pass before
    /// rebuilding.
    /// </summary>
    IEnumerator coroutine;

    void Awake() {
        content = transform.FindChild("Panel_List/Content");
        panel = transform.FindChild("Panel_List");
        scrollRect = panel.GetComponent<ScrollRect>();
        pool = transform.FindChild("Panel_List/Pool");
        scrollbar = transform.FindChild("Panel_List/Scrollbar").GetComponent<Scrollbar>();
        panelInfo = transform.FindChild("Panel_Info").gameObject;
    }

    void Start() {

    }

    void Update() {

    }

    #region SlideHandle

    public void SlidingStart(bool slideIn) {
        isSliding = true;

        if(slideIn) {
            ShowInfoBox(false);
        } else {
            ClearItems();
        }
    }

    public void SlidingFinish(bool slideIn) {
        isSliding = false;
        if(slideIn) {
            SingleTon<NetworkManager>.instance.PostRequestMachList(CallBack);
            LoadingBox.Show();
            print("SlidingFinish");
        } else {
        }

    }

    public GameObject GetSlidingObject() {
        return gameObject;
    }

    public int GetTopType() {
        return 1;
    }
    #endregion

    public void CallBack(JsonData returnData) {
        // Stopping the earlier pass keeps two passes from adding rows to the same content at once.
        if(coroutine != null) StopCoroutine(coroutine);
        coroutine = MakeList(returnData);
        StartCoroutine(coroutine);
    }

    IEnumerator MakeList(JsonData returnData) {

        ClearItems();

        // Waits one extra frame if still sliding, then one frame always, before any layout change.
        if(isSliding) yield return null;
        yield return null;

        // The fitter stays off while rows are added and is switched back on only for longer lists;
        // count is the number of entries read, not the rows kept after the flag filter.
        content.GetComponent<ContentSizeFitter>().enabled = false;

        if(returnData.IsArray) {
            // At most 20 entries are read: a 35-entry reply gives 20, and an empty array gives 0,
            // which shows the info box.
            int count = Mathf.Min(20, returnData.Count);

            ShowInfoBox(count == 0);

            for(int i = 0; i < count; i++) {
                // Each element is parsed again from its JSON text, and entries whose flag is not
                // "0" add no row, so the list can be empty while the info box stays hidden.
                JsonData data = JsonMapper.ToObject(returnData[i].ToJson());
                if(!data["flag"].ToString().Equals("0")) continue;

                int ListType = int.Parse(data["ListType"].ToString());
                int seq = int.Parse(data["Seq"].ToString());
                string country = data["uCountry"].ToString();
                string picUrl = data["PicURL"].ToString();
                string nick = data["UserNick"].ToString();
                int iq = int.Parse(data["IQ"].ToString());
                int mathcIq = int.Parse(data["MatchIQ"].ToString());
                string group_NO = data["Group_NO"].ToString();
                string regdate = data["Regdate"].ToString();

                AddRecordItem(ListType, seq, country, picUrl, nick, iq, mathcIq, group_NO, regdate);
            }
            if(count > 6) content.GetComponent<ContentSizeFitter>().enabled = true;
        } else {
            ShowInfoBox(true);
        }

        // Two more frames pass before the scrollbar is set to 1 and the loading box is hidden;
        // clearing coroutine marks that no pass is running.
        yield return null;
        yield return null;
        scrollbar.value = 1f;
        LoadingBox.Hide();
        coroutine = null;
    }

    void ShowInfoBox(bool b) {
        panelInfo.SetActive(b);
    }

    void ClearItems() {
        // put items to pool
        while(content.GetChildCount() != 0) {
            Transform item = content.GetChild(0);
            item.SetParent(pool);
            item.position = pool.position;
        }
    }

    void AddRecordItem(int ListType, int seq, string country, string picUrl, string nick, int iq, int mathcIq, string group_NO, string regdate) {
        GameObject item;
        // Reuses the first pooled row if there is one, otherwise loads and instantiates the
        // prefab; the scale is reset to 1 after reparenting.
        if(pool.GetChildCount() == 0) {
            item = Instantiate(Resources.Load<GameObject>("Prefabs/Main/RecordItem"));
        } else {
            item = pool.GetChild(0).gameObject;
        }
        item.transform.SetParent(content);
        item.transform.localScale = new Vector3(1f, 1f, 1f);
        item.GetComponent<RecordItem>().Set(ListType, seq, country, picUrl, nick, iq, mathcIq, group_NO, regdate);
    }
}
