using System;
using TnkAd;
using UnityEngine;
using UnityEngine.UI;

public class MyTnkHandler : TnkAd.EventHandler
{
    /// <summary>
    /// Cleared by every close, failure or exit-dialog answer.
    /// </summary>
    public static bool exitPopup = false;
    public static string local = null; // Wall 문자
    public bool isOkToShow = true;
    // Use this for initialization
    void Awake()
    {
    }

    internal static void ReSet()
    {
        exitPopup = false;
    }

    // Callback for onClose Event
    public override void onClose(int type)
    {
        Debug.Log("##### TnkAd.Listener onClose " + type.ToString());
        exitPopup = false;

        // The exit ad is closed with type 2, which quits the app; other close types keep the game
        // running.
        if (isOkToShow && type.Equals(2))
        {
            Application.Quit();
        }
    }

    // Callback for onFailure Event
    public override void onFailure(int errCode)
    {
        Debug.Log("##### TnkAd.Listener onFailure " + errCode.ToString());

        exitPopup = false;

        // If the exit ad can't be shown, our own exit confirm box is shown instead.
        if (isOkToShow)
        {
            MessageBox.ShowExitMessage(LocalizeString.Get("게임을 종료하시겠습니까?", true),
             new string[] { LocalizeString.Get("확인", true), LocalizeString.Get("취소", true) }, MessageBox.ShowAnimationType.SCAILING, CallbackExit);
        }
    }

    void CallbackExit(int index)
    {
        exitPopup = false;
        // 1 is "확인"; Escape, the exit button (0) and "취소" (2) keep the game running.
        if (index == 1)
        {
            Application.Quit();
        }
    }

    // Callback for onShow Event
    public override void onShow()
    {
        Debug.Log("##### TnkAd.Listener onShow ");
    }

    // 실제 사용금액을 알려줍니다.
    public override void onReturnQueryPoint(int point)
    {
        Debug.Log("##### onReturnQueryPoint " + point.ToString());
    }

    // 구매아이템 취소됨(omkServer에서 Return1로 넘겨줄 경우) 호출
    // int seqId : 구매아이템 취소의 경우(-1이 넘어옴. 참고부탁드려요.
    public override void onReturnPurchaseItem(long curPoint, long seqId)
    {
        Debug.Log("##### onReturnPurchaseItem point = " + curPoint.ToString());
        Debug.Log("##### onReturnPurchaseItem seqId = " + seqId.ToString());
    }
    // Callback for onLoad Event(게임 실행 시 앱 종료에 필요한 탑뷰나 팝업광고를 미리 로드)
    public override void onLoad()
    {
        Debug.Log("##### TnkAd.Listener onLoad ");
        if (isOkToShow)
        {
            // The exit ad is shown right after it loads.
            TnkAd.Plugin.Instance.showInterstitialAd("exit_popup");
        }
    }
}
