/*
 * Builds the practice-mode list from a bundled JSON resource, with one PracticeItem row per entry.
 * It also tracks which entries stay unlocked for eight hours after a video ad. Start runs
 * SetGameList, which loads the entries, creates the rows and then restores unlock state from
 * PlayerPrefs. An unlock begins in PracticeItem.OnClickUnLock, which records the chosen entry
 * through SetCurrentPractice; AdResult later unlocks it and saves the unlock minute under UNLOCK_
 * plus the entry id.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using UnityEngine.UI;

public class PracticeUIManager : SingleTon<PracticeUIManager>, ISlideHandler
{

    public class PracticeInfo
    {
        public string id;
        public string title;
        public string spriteName;
        public Sprite sprite;

        public DateTime unlockTime;   // 언락한 시간
        public PracticeItem item;
        public bool isLock = true;         // 언락해야 하는지?

        /// <summary>
        /// Clears the lock, hides the row's lock panel, saves the unlock time and refreshes the
        /// countdown, which PracticeItem derives from unlockTime plus eight hours.
        /// </summary>
        internal void UnLock()
        {
            isLock = false;
            item.UnLock();

            // 600,000,000 ticks are one minute, so this stores whole minutes since
            // DateTime.MinValue and drops the seconds; e.g. 10:15:40 is saved as 10:15, while
            // unlockTime below keeps the exact time for this session.
            int val = (int)(DateTime.Now.Ticks / 600000000L);
              
            unlockTime = DateTime.Now;

            PlayerPrefs.SetInt("UNLOCK_" + id, val);
            item.UpdateTimeInfo();
        }

        internal void Lock()
        {
        }
    }


    static List<PracticeUIManager.PracticeInfo> PracticeInfos;  // 연습 모드 정보
    private Transform content;  // 리스트

    /// <summary>
    /// 초기화
    /// </summary>
    private void Awake()
    {
        // 컨텐츠
        content = transform.FindChild("Panel").FindChild("Content");
    }

    /// <summary>
    /// 연습모드 정보 로드
    /// </summary>
    private void LoadJson()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Common/Json/Practice");

        GD.Log(textAsset.text);

        JsonData jsonData = JsonMapper.ToObject(textAsset.text);

        for (int i = 0; i < jsonData.Count; i++)    // 정보 저장
        {
            JsonData subData = JsonMapper.ToObject(jsonData[i].ToJson());

            var info = new PracticeUIManager.PracticeInfo();
            info.id = subData["ID"].ToString();
            info.title = subData["Name"].ToString();
            info.sprite = Resources.Load<Sprite>("Main/Image/Practice/Practice_" + info.id);

            PracticeInfos.Add(info);
        }
    }

    /// <summary>
    /// 연습모드 정보 셋
    /// </summary>
    internal void SetGameList()
    {
        // Order matters: LoadJson fills the list, AddGameList creates the rows and sets each item,
        // and LoadUnLock then uses item on every entry.
        PracticeInfos = new List<PracticeUIManager.PracticeInfo>();

        LoadJson();
        AddGameList();
        LoadUnLock();
    }

    void LoadUnLock ()
    {
        foreach (var info in PracticeInfos)
        {
            // A missing key gives 0, i.e. DateTime.MinValue, whose eight-hour window has long
            // passed, so the entry stays locked.
            int val = PlayerPrefs.GetInt("UNLOCK_" + info.id, 0);

            long ticks = (long)val * 600000000L;
            DateTime date = new DateTime(ticks);
            info.unlockTime = date;

            date = date.AddHours(8);
            // Open only within eight hours of the saved minute; e.g. saved at 09:30, the entry
            // stays unlocked until 17:30.
            if (DateTime.Now < date)
            {
                info.item.UnLock();
                info.isLock = false;
            }
            // Needed because Set ran while isLock was still true, so the time text was left empty.
            info.item.UpdateTimeInfo();
        }
    }

    // Use this for initialization
    void Start()
    {
        SetGameList();
    }

    /// <summary>
    /// 리스트 추가
    /// </summary>
    private void AddGameList()
    {
        foreach(var info in PracticeInfos)
        {
            GameObject gameObject = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/PractceItem"));
            gameObject.transform.SetParent(content);
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            gameObject.GetComponent<PracticeItem>().Set(info);
            info.item = gameObject.GetComponent<PracticeItem>();
        }

        // 1 scrolls the list back to the top.
        transform.FindChild("Panel").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

    }

    // Update is called once per frame
    void Update()
    {

    }

    #region ISlideHanlder
    public GameObject GetSlidingObject()
    {
        return gameObject;
    }

    public int GetTopType()
    {
        return 1;
    }

    public void SlidingStart(bool slideIn)
    {
    }

    public void SlidingFinish(bool slideIn)
    {
    }

    #endregion

    /// <summary>
    /// On success, unlocks the entry stored by SetCurrentPractice and, unless isTapjoy is set, also
    /// requests a star reward, refreshing coupons and play info only when the reply flag is 0;
    /// failure changes nothing.
    /// </summary>
    internal void AdResult(bool success, bool isTapjoy = false )
    {
        if (success)
        {
            if (!isTapjoy)
            {
                // 별조각 지급
                SingleTon<NetworkManager>.instance.PostRequestStarReward("exerVAD1", delegate (JsonData jsondata) {
                    if (jsondata["flag"].ToString().Equals("0"))
                    {
                        GD.CheckCoupon(jsondata);

                        // 게임 정보 요청
                        GD.RequestPlayInfo();
                    }
                });
            }

            // UNLOCK
            currentPractice.UnLock();

            // A sound failure is only logged, so the unlock above still stands.
            try
            {
                SoundManager.PlaySound(SoundManager.SOUND_TYPE.UnLock);
            }
            catch(Exception e )
            {
                GD.Log( e.Message);
            }
        }
    }

    private PracticeInfo currentPractice;
    internal void SetCurrentPractice(PracticeUIManager.PracticeInfo practiceInfo)
    {
        currentPractice = practiceInfo;
    }
}
