/*
 * Runs the ranking screen: four tabs each request a ranking list from NetworkManager, and each
 * reply becomes rows of RankItem or RankCountryItem prefabs under a scroll view. Sliding in clears
 * the list and selects the country tab; once the slide ends, it requests the country ranking.
 * Sliding out just clears the list. Every request replies through CallBack, which builds the rows
 * in a coroutine spread over several frames. Clicking a country row calls ContryDetail, which
 * reloads the list with that country's players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class RankUIManager : SingleTon<RankUIManager>, ISlideHandler
{
	private Transform content;		// 리스트
	private Transform panel;		// 리스트 패널

	private Scrollbar scrollbar;	// 스크롤바
	private ScrollRect scrollRect;	// 스크롤 뷰

	private GameObject panelInfo;	// 정보 패널

	private ToggleGroup toggleGroup;	// 탭 그룹
	private Toggle toggleMyRank;		// 내 랭킹 탭
	private Toggle toggleAllRank;		// 전체 랭킹 탭
	private Toggle toggleFriendRank;	// 최근 대전 탭
	private Toggle toggleLocalRank;		// 국가 랭킹 탭

    /// <summary>
    /// 초기화
    /// </summary>
    private void Awake()
    {
        content = transform.FindChild("Panel_List").FindChild("Panel_ScrollRect").FindChild("Content");
        panel = transform.FindChild("Panel_List");

        scrollRect = panel.transform.FindChild("Panel_ScrollRect").GetComponent<ScrollRect>();
        scrollbar = transform.FindChild("Panel_List").FindChild("Panel_ScrollRect").FindChild("Scrollbar").GetComponent<Scrollbar>();

        panelInfo = transform.FindChild("Panel_Info").gameObject;

        toggleGroup = transform.FindChild("Panel_List").FindChild("Panel_Tab").GetComponent<ToggleGroup>();
        toggleMyRank = toggleGroup.transform.FindChild("Toggle_MyRank").GetComponent<Toggle>();
        toggleAllRank = toggleGroup.transform.FindChild("Toggle_AllRank").GetComponent<Toggle>();
        toggleFriendRank = toggleGroup.transform.FindChild("Toggle_FriendRank").GetComponent<Toggle>();
        toggleLocalRank = toggleGroup.transform.FindChild("Toggle_LocalRank").GetComponent<Toggle>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region ISlideHandler
    /// <summary>
    /// 화면 이동 
    /// </summary>
    public GameObject GetSlidingObject()
    {
        return gameObject;
    }

    /// <summary>
    /// 화면 이동 
    /// </summary>
    public int GetTopType()
    {
        return 1;
    }

    /// <summary>
    /// True between SlidingStart and SlidingFinish; MakeList reads it to wait an extra frame while
    /// a slide is running.
    /// </summary>
    bool isSliding;

    public void SlidingStart(bool slideIn)
    {
        isSliding = true;

        if(slideIn)
        {
            ClearItems();
            // Selected on every slide-in, matching the country ranking that SlidingFinish
            // requests.
            toggleLocalRank.isOn = true;
        }
        else
        {
            ClearItems();
        }
    }

    public void SlidingFinish(bool slideIn)
    {
        isSliding = false;

        if (slideIn)
        {
            SingleTon<NetworkManager>.instance.PostRequestRankingList(NetworkManager.E_RankType.RankCountry, CallBack);
            LoadingBox.Show();
        }


    }

    public void CallBack(JsonData returnData, NetworkManager.E_RankType type)
    {
        // Handled as a coroutine so the frame waits in MakeList can span several frames.
        StartCoroutine(MakeList(returnData, type));
    }

    IEnumerator MakeList(JsonData returnData, NetworkManager.E_RankType type)
    {
        // Waits one extra frame only, not until the slide ends.
        if (isSliding)
        {
            yield return null;
        }

        // After a further frame the list is cleared again, so rows from any earlier reply are
        // removed before this reply's rows are added.
        yield return null;
        // 모두 삭제
        ClearItems();

        if (returnData.IsArray)
        {
            // At most 20 rows are shown; e.g. 35 entries give 20 rows and 7 give 7. A reply that
            // is not an array adds nothing, but the scroll position is still reset and the loading
            // box hidden.
            int showCount = Mathf.Min(20, returnData.Count);
            for (int i = 0; i < showCount; i++)
            {
                JsonData sub = JsonMapper.ToObject(returnData[i].ToJson());

                // Entries whose flag is not "0" are skipped and get no row.
                if (sub["flag"].ToString().Equals("0"))
                {
                    int RankNo = 0;
                    string country = string.Empty;
                    int RankPoint = 0;

                    switch (type)
                    {
                        case NetworkManager.E_RankType.RankALL:
                        case NetworkManager.E_RankType.RankCountryDetail:         // 국가별 상세 랭킹
                        case NetworkManager.E_RankType.RankMy:           // 나만 본다
                        case NetworkManager.E_RankType.RankRecord:       // 최근 대전
                            RankNo = int.Parse(sub["RankNO"].ToString());
                            int seq = int.Parse(sub["SEQ"].ToString());
                            country = sub["uCountry"].ToString();
                            string picUrl = sub["PicURL"].ToString();
                            string nick = sub["UserNick"].ToString();
                            int iq = int.Parse(sub["IQ"].ToString());
                            string Grade = sub["grade"].ToString();
                            string LvText = sub["LVText"].ToString();
                            RankPoint = int.Parse(sub["RankPoint"].ToString());

                            // The challenge button is suppressed on every row of the recent-match
                            // list (RankRecord).
                            AddRankItem(RankNo, seq, country, picUrl, nick, iq, Grade, LvText, RankPoint, type == NetworkManager.E_RankType.RankRecord);
                            break;
                        case NetworkManager.E_RankType.RankCountry:          // 국가 랭킹
                            RankNo = int.Parse(sub["RankNO"].ToString());
                            country = sub["uCountry"].ToString();
                            RankPoint = int.Parse(sub["RankPoint"].ToString());
                            AddRankCountryItem(RankNo, country, RankPoint);
                            break;
                    }
                }
            }
        }

        // Two frames pass before the scrollbar is set, so the value applies after the old rows are
        // destroyed and the new ones added; 1 is the top.
        yield return null;
        yield return null;

        scrollbar.value = 1.0f;
        LoadingBox.Hide();
    }

    private void AddRankCountryItem(int RankNo, string country, int RankPoint)
    {
        GameObject gameObject = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/RankCountryItem"));
        gameObject.transform.SetParent(content);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        // 첫 셋팅
        gameObject.GetComponent<RankCountryItem>().Init();
        gameObject.GetComponent<RankCountryItem>().Set(RankNo, country, RankPoint);
    }

    private void AddRankItem(int RankNo, int seq , string country, string picUrl, string nick, int iq, string Grade, string LvText, int RankPoint, bool isNoBtn = false)
    {
        GameObject gameObject = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/RankItem"));
        gameObject.transform.SetParent(content);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        // 첫 셋팅
        gameObject.GetComponent<RankItem>().Init(seq == GD.LoginData.Seq);

        // Init, called just above, chose the own-player layout when the row's seq equals the
        // logged-in user's seq; Set depends on the components it cached.
        gameObject.GetComponent<RankItem>().Set(RankNo, seq, country, picUrl, nick, iq, Grade, LvText, RankPoint, isNoBtn);
    }
    #endregion

    private void ClearItems()
    {
        int i = 0;
        // Destroys children from last to first; on an empty list the loop does nothing.
        for (i = content.GetChildCount() - 1; i >= 0; i--)
        {
            Transform t = content.GetChild(i);
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// The first tab found on wins, in the order my rank, all, recent matches, country. Each clears
    /// the list and requests that ranking, and all but the recent-match tab show the loading box,
    /// which MakeList hides.
    /// </summary>
    public void OnClickTab()
    {
        if(toggleMyRank.isOn)
        {
            ClearItems();
            print("aa");
            SingleTon<NetworkManager>.instance.PostRequestRankingList(NetworkManager.E_RankType.RankMy, CallBack);
            LoadingBox.Show();
        }
        else if ( toggleAllRank.isOn)
        {
            ClearItems();
            SingleTon<NetworkManager>.instance.PostRequestRankingList(NetworkManager.E_RankType.RankALL, CallBack);
            LoadingBox.Show();
        }
        else if (toggleFriendRank.isOn)
        {
            ClearItems();
            SingleTon<NetworkManager>.instance.PostRequestRankingList(NetworkManager.E_RankType.RankRecord, CallBack);

        }
        else if (toggleLocalRank.isOn)
        {
            ClearItems();
            SingleTon<NetworkManager>.instance.PostRequestRankingList(NetworkManager.E_RankType.RankCountry, CallBack);
            LoadingBox.Show();

        }

        

    }

    /// <summary>
    /// Requests the players of one country; RankCountryItem.OnClick calls this.
    /// </summary>
    internal void ContryDetail( string country)
    {
        ClearItems();
        SingleTon<NetworkManager>.instance.PostRequestRankingList(NetworkManager.E_RankType.RankCountryDetail, CallBack, country);
        LoadingBox.Show();
    }
}
