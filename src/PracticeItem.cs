using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// One row of the practice list; shows the title, the lock overlay and the time left on an unlock.
/// </summary>
public class PracticeItem : MonoBehaviour {

	private Image image;                // 이미지

	public Text textName;				// 이름
	public Text textTime;				// 시간

	private PracticeUIManager.PracticeInfo practiceInfo;    // 연습 정보
    private GameObject panelLock;		// 락 패널

    private void Awake()
    {
        // Child names must match the prefab hierarchy; a missing child throws here.
        textTime = transform.FindChild("Text_Time").GetComponent<Text>();
        image = transform.FindChild("Panel_Image").GetComponent<Image>();
        textName = transform.FindChild("Text_Name").GetComponent<Text>();
        panelLock = transform.FindChild("Panel_Image").FindChild("Panel_Lock").gameObject;
    }

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 게임 시작 버튼
	/// </summary>
	public void OnClickStart()
    {
        GD.DeliveryToGameSceneData.mode = GD.DeliveryToGameSceneData.MODE.PRACTICE;
        GD.DeliveryToGameSceneData.practiceIndex = practiceInfo.id;

        GD.LoadGameScene();
    }

	/// <summary>
	/// 락 풀기 버튼
	/// </summary>
	public void OnClickUnLock()
    {
        // The delegate receives the pressed button index; only index 1 leads on to the video ad,
        // anything else just closes the box.
        MessageBox.ShowMessage(LocalizeString.Get("동영상 광고를 보고 게임을 언락하시겠습니까?"), new string[] { "확인", "취소" }, delegate(int index) {
            if (index == 1)
            {
                // Only the target is remembered here; the actual unlock happens later in
                // PracticeUIManager.AdResult once the ad reports back.
                if (ADManager.ShowAD(ADManager.AdType.Video))
                {
					// 동영상 광고 사용
                    PracticeUIManager.instance.SetCurrentPractice(practiceInfo);
                }
                else
                {
                    // 광고 준비중
                    MessageBox.ShowMessage(LocalizeString.Get("현재 동영상 광고가 없습니다. 잠시후에 다시 시도해 주십시오"));
                }
            }
            else
            { 
                // 취소
            }
        });
        
    }

	/// <summary>
	/// 락 풀기
	/// </summary>
    internal void UnLock()
    {
        panelLock.SetActive(false);
    }

	/// <summary>
	/// 연습 정보 셋팅
	/// </summary>
	/// <param name="practiceInfo">연습 정보</param>
    internal void Set(PracticeUIManager.PracticeInfo practiceInfo)
    {
        this.practiceInfo = practiceInfo;
        textName.text = LocalizeString.Get( practiceInfo.title);
        textTime.text = GetTimeText();
        image.sprite = practiceInfo.sprite;
    }

	/// <summary>
	/// 언락후에 다시 풀기 가능 할 때까지의 시간 셋팅
	/// </summary>
    internal void UpdateTimeInfo()
    {
        textTime.text = GetTimeText();
    }

	/// <summary>
	/// 언락 유지 남은 시간 텍스트를 반환
	/// </summary>
	/// <returns>시:분 형식의 남은 시간</returns>
    string GetTimeText()
    {
        // A locked item shows no countdown at all.
        if (practiceInfo.isLock)
            return string.Empty;

        // The unlock lasts eight hours from unlockTime, e.g. unlocked at 10:00 and now 13:30 gives
        // 4:30.
        TimeSpan span = practiceInfo.unlockTime.AddHours(8) - DateTime.Now;
        // Once the window has passed the text is blank, but isLock is not changed here.
        if (span.Ticks < 0)
            return string.Empty;
        else
            return string.Format("{0}:{1:D2}", span.Hours, span.Minutes);
    }
}
