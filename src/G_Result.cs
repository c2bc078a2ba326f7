/*
 * Drives the result screen shown after a game session. On start it finds the Training, Matching
 * and Single child panels and shows the one that matches the session mode. On the first frame in
 * which the shared G_Command state is isResultReady, it fills that panel once from G_DAO play data
 * and moves the state on to isResultSchedule. Training shows per-game bars plus a total IQ bar,
 * practice stores the score and draws a recent-score graph, and match compares both players game
 * by game, counts up totals and then reveals win or lose. Nested helpers hold widget references
 * and build bars, graphs and a friend ranking list, while the button handlers route to scene
 * loads, sharing plugins, the screenshot upload flow and friend invites.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using Soomla.Profile;
using LitJson;

/// <summary>
/// Reached through SingleTon&lt;G_Result&gt;.instance, which the nested helper classes use to start
/// coroutines because they are plain classes rather than components.
/// </summary>
public class G_Result : SingleTon<G_Result>
{

    /// <summary>
    /// Filled by Init from direct children named exactly Training, Matching and Single.
    /// NonSerialized keeps Unity from saving scene values here, so these stay null until Init runs.
    /// </summary>
    [NonSerialized]
    public GameObject trainingPanel;
    [NonSerialized]
    public GameObject matchingPanel;
    [NonSerialized]
    public GameObject SinglePanel;
    /// <summary>
    /// Set by Init only in match and training modes, each from a different path. In practice mode
    /// it stays null, and SetItemAbility checks for that before use.
    /// </summary>
    [NonSerialized]
    public GameObject itemAbility = null; // 휙득한 아이템 관리하는 패널

    /// <summary>
    /// Only Start and SetViewType use this, to pick which panel stays active. A value outside these
    /// three leaves every panel as it was.
    /// </summary>
    public enum ViewType
    {
        Training = 1,
        Matching = 2,
        Single = 3
    }

    /// <summary>
    /// Holds the latest screenshot between TakeScreenshot and the upload started in Callback_Boast,
    /// which reads this field instead of receiving the texture as an argument.
    /// </summary>
    Texture2D t2d;

    public IEnumerator TakeScreenshot() // 보내기 버튼 눌렀을때 현재 화면을 스샷 찍어준다.
    {
        // ReadPixels copies from the current render target, so waiting for the end of the frame
        // lets the whole frame, UI included, finish drawing before it is read.
        yield return new WaitForEndOfFrame();
        // Releases the previous screenshot before replacing it, since every call allocates a new
        // screen-sized texture with a mip chain.
        Destroy(t2d);
        t2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);

        t2d.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        t2d.Apply();
        // Pivot at the bottom-left corner and 100 pixels per unit. The sprite is only the preview
        // inside the message box, while the upload sends t2d itself.
        Sprite screenShotImg = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0, 0), 100.0f);

        string boastMsg = LocalizeString.Get("카카오 라인 메세지", true);
        // The box shows one localized send button, and Callback_Boast later receives the pressed
        // button index and a message string from it.
        MessageBox.ShowBoastMessage(boastMsg, new string[] { LocalizeString.Get("보내기", true) }, MessageBox.ShowAnimationType.SCAILING, screenShotImg, new MessageBox.MessageBoxCallBackMsg(Callback_Boast));
    }

    /// <summary>
    /// Only button index 1 starts the upload; any other index closes the box without uploading. The
    /// loading box shown here is hidden again in UpLoadImageCallback.
    /// </summary>
    public void Callback_Boast(int _idx, string _msg)
    {
        if (_idx == 1)
        {
            LoadingBox.Show();
            SingleTon<SNSManager>.instance.UpLoadImage(t2d, true, _msg);
        }
    }

    /// <summary>
    /// Hides the loading box in both outcomes. On success it also posts a ScreenShot star request
    /// and refreshes play info through GD.RequestPlayInfo, but only when the JSON reply's flag
    /// field reads "0".
    /// </summary>
    public void UpLoadImageCallback(bool success)
    {
        LoadingBox.Hide();
        if (success)
        {
            MessageBox.ShowMessage(LocalizeString.Get("스크린샷을 업로드 하는데 성공하였습니다.", true), new string[] { LocalizeString.Get("확인", true) }, null);
			SingleTon<NetworkManager>.instance.PostRequestStar(NetworkManager.StarCode.ScreenShot, delegate(JsonData jsondata)
			{
				// The flag is compared as text, so a numeric 0 and a string "0" in the reply both
				// match after ToString.
				if(jsondata["flag"].ToString().Equals("0"))
				{
					GD.RequestPlayInfo();
				}
			});
        }
        else
        {
            MessageBox.ShowMessage(LocalizeString.Get("스크린샷을 업로드 하는데 실패하였습니다.", true), new string[] { LocalizeString.Get("확인", true) }, null);
        }
    }

    // 화면 포커스 클릭 시 이벤트
    public void OnButtonEvent(int _type)
    {
        // _type is a G_CommonButton.E_Type value cast to int. Values not listed fall to default,
        // which, like Exit_Result, shows the loading box and returns to the main scene with
        // E_MainType.None.
        switch (_type)
        {
            // (우상단) 닫기 버튼
            case (int)G_CommonButton.E_Type.Exit_Result:
                LoadingBox.Show();
                GD.LoadMainScene(GD.E_MainType.None);
                break;

            // 게임 업그레이드 버튼 (기존 : 업그레이드, 변경 후 :  -> 2-1 / 2-2)
            case (int)G_CommonButton.E_Type.Change_Phase:
                // Only changes the shared command state. This class's Update reacts to
                // isResultReady and isResultSchedule alone, so isChangeGame is left to G_Command.
                SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isChangeGame);
                break;

            // 랭크 바로가기 버튼
            case (int)G_CommonButton.E_Type.Rank:
                LoadingBox.Show();
                GD.LoadMainScene(GD.E_MainType.Rank);
                break;

            // 자랑하기 버튼
            case (int)G_CommonButton.E_Type.Boast:
                // Does not open a popup directly: OpenBoastPopup either triggers the camera
                // shutter or starts a Facebook login first.
                OpenBoastPopup();
                break;

            // 안드로이드용 공유 버튼
            case (int)G_CommonButton.E_Type.AndroidShare:
                // The shared text is two localized strings joined by a newline, the same second
                // line used by the Kakao and Line buttons below.
                SNSPlugin.instance.SendMsg_AndroidShare(LocalizeString.Get("공유", true), LocalizeString.Get("안드로이드 공유 메세지", true) + "\n" + LocalizeString.Get("FaceBook자랑하기_AOS", true));
                break;

            // 트위터용 공유 버튼
            case (int)G_CommonButton.E_Type.Tweet:
                SNSPlugin.instance.Tweet_Twitter(LocalizeString.Get("트위터 태그", true), LocalizeString.Get("트위터 메세지", true), LocalizeString.Get("트위터 URL", true), "BrainMaker");
                break;

            // 카카오톡용 공유 버튼 (텍스트)
            case (int)G_CommonButton.E_Type.Kakao:
                SNSPlugin.instance.SendMsg_KakaoLink(LocalizeString.Get("카카오 라인 메세지", true) + "\n" + LocalizeString.Get("FaceBook자랑하기_AOS", true));
                break;

            // 라인용 공유 버튼 (텍스트)
            case (int)G_CommonButton.E_Type.Line:
                SNSPlugin.instance.SendMsg_LineLink(LocalizeString.Get("카카오 라인 메세지", true) + "\n" + LocalizeString.Get("FaceBook자랑하기_AOS", true));
                break;

            // 친구 초대 버튼
            case (int)G_CommonButton.E_Type.FriendInvite:
            // Both invite buttons are passed on to rankDatas. Its own check on facebookMessageBox
            // means nothing happens until SetRanks has resolved that object for the current mode.
            case (int)G_CommonButton.E_Type.MagnifyFriendInvite:
                rankDatas.OnButtonEvent(_type);
                break;

            // Any other button value behaves like the close button and leaves for the main scene.
            default:
                LoadingBox.Show();
                GD.LoadMainScene(GD.E_MainType.None);
                break;
        }
    }

    /// <summary>
    /// Widgets for the practice result panel: the large score text, the best-score texts and the
    /// recent-score graph. The class is not marked Serializable, so Init fills its references by
    /// hierarchy lookups instead of the inspector.
    /// </summary>
    public class SingleDatas
    {
        public GameObject mainScore;          // 우측 상단 IQ 점수
        /// <summary>
        /// Starts as three null slots; SetLatestScore calls GetComponent on each one, so all three
        /// must be assigned before it runs.
        /// </summary>
        public GameObject[] bestScore = new GameObject[3];   // 게임별 최고 점수
        public Graph graph = new Graph();           // 최근 10회 그래프 데이터

        public class Graph
        {
            /// <summary>
            /// One bar per stored single score, created and found by Init; SetGraph indexes it by
            /// game position.
            /// </summary>
            public GameObject[] bar;     // 최근 10회 그래프 점수에 대한 바

            /// <summary>
            /// Sets bar _idx's Scrollbar size to _score / _avgScore. For example, 80 against a best
            /// of 120 gives 0.667.
            /// </summary>
            public void SetGraph(int _score, int _avgScore, int _idx)
            {
                float bar_val = ((float)_score / (float)_avgScore) * 1;

                // A zero score is forced to size 0. This also covers the 0/0 case when every
                // stored score is 0 and the reference passed in is 0.
                if (_score == 0)
                {
                    bar_val = 0;
                }

                bar[_idx].GetComponent<Scrollbar>().size = bar_val;

                // The label reads the stored score for _idx directly, so it matches _score only
                // when the caller passes GetSingleScore(_idx), as Update does. A negative stored
                // score shows a blank label.
                if (SingleTon<G_DAO>.instance.gameDBDatas.GetSingleScore(_idx) < 0)
                {
                    bar[_idx].transform.FindChild("Sliding Area").FindChild("Handle").FindChild("Text").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    bar[_idx].transform.FindChild("Sliding Area").FindChild("Handle").FindChild("Text").GetComponent<Text>().text = SingleTon<G_DAO>.instance.gameDBDatas.GetSingleScore(_idx).ToString();
                }

                // Bars with a non-negative score grow from the zero height Init gave them,
                // staggered by 0.7 s per index, so bar 9 starts after 6.3 s. Negative scores stay
                // flat.
                if (_score >= 0)
                    iTween2.ScaleTo(bar[_idx], iTween2.Hash("scale", new Vector3(1.0f, 1.0f), "time", 0.7f, "easetype", "linear", "delay", 0.7f * _idx));
                else
                    bar[_idx].transform.localScale = new Vector3(1.0f, 0.0f);
            }

            /// <summary>
            /// Creates one bar per entry in SingleScores and expects children Graph1 to GraphN
            /// under Single/LatestGraphPanel/GraphBg, where N is that length. A child that cannot
            /// be found makes the chained lookup throw.
            /// </summary>
            public void Init(GameObject _parent)
            {
                bar = new GameObject[SingleTon<G_DAO>.instance.gameDBDatas.SingleScores.Length];

                for (int i = 0; i < SingleTon<G_DAO>.instance.gameDBDatas.SingleScores.Length; i++)
                {
                    bar[i] = _parent.transform.FindChild("Single").FindChild("LatestGraphPanel")             // 상위 '2-2.싱글 플레이 결과창' 하위
                                                   .FindChild("GraphBg").FindChild("Graph" + (i + 1).ToString()).gameObject;     // 최근 10회 그래프 바

                    // Flattening y to 0 hides each bar until SetGraph scales it back up.
                    bar[i].transform.localScale = new Vector3(1.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// Writes each game index's best score into its slot, but only for slots that hold a Text.
        /// The slot is blanked when GetSingleScore for that index is negative, even though the
        /// value shown otherwise comes from GetSingleBestScore.
        /// </summary>
        public void SetLatestScore()
        {
            for (int i = 0; i < bestScore.Length; i++)
            {
                if (bestScore[i].GetComponent<Text>())
                {
                    if (SingleTon<G_DAO>.instance.gameDBDatas.GetSingleScore(i) < 0)
                    {
                        bestScore[i].GetComponent<Text>().text = string.Empty;
                    }
                    else
                    {
                        bestScore[i].GetComponent<Text>().text = SingleTon<G_DAO>.instance.gameDBDatas.GetSingleBestScore(i).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// graph.Init has to run before Update's graph loop reads graph.bar, since the array is
        /// only created there.
        /// </summary>
        public void Init(GameObject _parent)
        {
            graph.Init(_parent);

            // The score text sits under Single/ScorePanel/ScoreBg/ScoreText; Update resets it to 0
            // before the counter starts.
            mainScore = _parent.transform.FindChild("Single").FindChild("ScorePanel").               // 상위 '2-2.싱글 플레이 결과창' 하위

                       // 플레이어 IQ 점수
                         FindChild("ScoreBg").FindChild("ScoreText").gameObject;                  // [ScoreText]
        }
    }


    /// <summary>
    /// Serializable so the correct and wrong text objects can be assigned in the inspector.
    /// </summary>
    [Serializable]
    public class QuestionCount
    {
        public GameObject correct;          // 문제 맞춘 갯수 텍스트
        public GameObject wrong;            // 문제 틀린 갯수 텍스트

        public void SetCount()
        {
            // Returns without writing if either text object is unassigned, so the result screen
            // still runs when these widgets are absent.
            if (correct == null || wrong == null) return;

            correct.GetComponent<Text>().text = SingleTon<G_DAO>.instance.gamePlayData.correctQuestions.ToString();
            wrong.GetComponent<Text>().text = SingleTon<G_DAO>.instance.gamePlayData.wrongQuestions.ToString();
        }
    }

    [Serializable]
    public class Graphs
    {
        public GameObject bar;     // 미니게임 1, 2, 3, 4, 5 그래프에 대한 바
        /// <summary>
        /// Default size. Update overrides it to 690x87 for the IQ bar and 387x47 for each match bar
        /// before drawing.
        /// </summary>
        public Vector2 maxSize = new Vector2(600.0f, 47.0f);

        /// <summary>
        /// Must be called before RunAction or SetGraph, because both read maxSize when sizing the
        /// bar.
        /// </summary>
        public void SetMaxSize(Vector2 _size)
        {
            maxSize = _size;
        }

        /// <summary>
        /// _myWinOrLose is 3 for training bars, 1 for the higher and 0 for the lower side of a
        /// match game, and 2 for a match tie.
        /// </summary>
        public void SetGraph(int _score, int _bonusScore, float _avgScore, bool _isIQBar, int _myWinOrLose)
        {
            // scoreRatio uses float division because _avgScore is a float, so 90 against 120 gives
            // 0.75. bonusRatio is the bonus as a share of the score, and is 0 when there is no
            // bonus.
            int score = _score;
            int bonusScore = _bonusScore;

            // 평균 점수 대비 플레이어 점수를 base로하여, 그래프 바 널이
            float scoreRatio = _score / _avgScore;

            // 플레이어 점수대비 보너스 점수를 base로하여, 그래프 바 편차
            float bonusRatio = bonusScore == 0 ? 0f : (float)bonusScore / (float)score;
            // Small ratios are raised to 0.11 so a nonzero bonus stays visible: a bonus of 5 on a
            // score of 100 gives 0.05, which is shown as 0.11. A negative bonus also lands here
            // and gets 0.11.
            if (bonusRatio <= 0.11f)
            {
                if (bonusScore == 0)
                {
                    // With no bonus, only training mode (3) hides the bonus segment. The tie case
                    // hides it separately below.
                    if (_myWinOrLose == 3)
                        bar.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    bonusRatio = 0.11f;
                }
            }

            // 평균 점수의 사이즈가 0 이하일 시 예외처리
            if (_avgScore <= 0.0f)
            {
                // A reference of zero or less is replaced by 1, and the ratio is recomputed as the
                // raw score. The cap at 1 below then makes any positive score draw a full-width
                // bar.
                _avgScore = 1.0f;
                scoreRatio = _score / _avgScore;
            }

            // Caps the width at the full maxSize.x, so 150 against a reference of 120 draws the
            // same width as 120 against 120.
            if (scoreRatio >= 1.0f)
            {
                scoreRatio = 1.0f;
            }

            // 이기고 진 유무
            if (_myWinOrLose == 2)
            {
                // A tied game hides the bonus segment for both players.
                bar.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }
            else if (_myWinOrLose == 1 || _myWinOrLose == 0)
            {
                // For a win or a loss, the handle fills the whole bar and only its sprite shows
                // which side scored higher.
                bonusRatio = 1.0f;
                bar.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(_myWinOrLose == 1 ? "Result/result2_bar" : "Result/result3_bar");
            }

            // Bars that carry a LayoutElement are sized through it, because a layout group drives
            // their RectTransform size. Other bars set sizeDelta directly.
            if (bar.GetComponent<LayoutElement>())
            {
                // The IQ bar always takes the full width. Other bars take scoreRatio * maxSize.x,
                // so 0.75 * 387 gives 290.25.
                bar.GetComponent<LayoutElement>().preferredWidth = _isIQBar == true ? maxSize.x : scoreRatio * maxSize.x;
                bar.GetComponent<LayoutElement>().preferredHeight = maxSize.y;
            }
            else
            {
                bar.GetComponent<RectTransform>().sizeDelta = new Vector2(_isIQBar == true ? maxSize.x : scoreRatio * maxSize.x, maxSize.y);
            }
            // The Scrollbar size is the visible handle length as a fraction of the bar, which here
            // is the bonus share worked out above.
            bar.GetComponent<Scrollbar>().size = bonusRatio;
            bar.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + bonusScore.ToString();
            // The score label shows the raw score passed in, not the ratio used for the width.
            bar.transform.GetChild(1).GetComponent<Text>().text = score.ToString(); // 점수

            if (_isIQBar)
            {
                // The IQ bar's bonus label is cleared here because TrainingBonusCallBack counts it
                // up afterwards from a tween.
                bar.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }

        /// <summary>
        /// _isChangeBar marks a record result. It shows BestBg, swaps in the record sprites and
        /// sets full size before SetGraph runs, and SetGraph then sets the width again.
        /// </summary>
        public void RunAction(int _delay, int _score, int bonusScore, float _avgScore, bool _isIQBar, int _myWinOrLose, bool _isChangeBar)
        {
            if (_isChangeBar)
            {
                GameObject go = bar.gameObject;
                GameObject handle_go = bar.transform.FindChild("Sliding Area").FindChild("Handle").gameObject;
                GameObject bestBg_go = bar.transform.FindChild("BestBg").gameObject;
                bestBg_go.SetActive(true);
                Define.SetSprite(go, "Result/result4_bar");
                Define.SetSprite(handle_go, "Result/result5_bar");
                bar.GetComponent<RectTransform>().sizeDelta = new Vector2(maxSize.x, maxSize.y);
            }

            SetGraph(_score, bonusScore, _avgScore, _isIQBar, _myWinOrLose);

            // Every bar starts at zero horizontal scale and grows over 0.7 s. _delay staggers bars
            // by 0.7 s each, so bar 4 starts after 2.8 s.
            bar.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);
            iTween2.ScaleTo(bar, iTween2.Hash("scale", new Vector3(1, 1, 1), "time", 0.7f, "easetype", "linear", "delay", 0.7f * _delay));
        }
    }


    /// <summary>
    /// Text objects for both players' totals and differences. Update relies on each IQ text's
    /// parent being the win/lose box and its grandparent holding the win/lose image.
    /// </summary>
    [Serializable]
    public class MatchDatas
    {
        public GameObject myIQ;
        public GameObject otherIQ;
        public GameObject myBonus;
        public GameObject otherBonus;
    }

    [Serializable]
    public class RankDatas
    {
        /// <summary>
        /// Resolved for the current mode by Init. ShowFacebookMessageBox and HideFacebookMessageBox
        /// toggle these two so that only one of them is visible.
        /// </summary>
        public GameObject facebookRankList;
        public GameObject facebookMessageBox;

        /// <summary>
        /// Every row built so far, starting with the template row itself. SetFacebookRankingList
        /// builds rows only while this list is empty, so repeated calls add no duplicates.
        /// </summary>
        public List<GameObject> facebookRankItems = new List<GameObject>();

        /// <summary>
        /// Fills one row from ingameFriendRankList.dataList[_idx] and records it in
        /// facebookRankItems. _item needs MyNickName, Photo, Photo/MyImageMask/MyImage and
        /// Photo/NationalFlag children.
        /// </summary>
        public void SetFacebookRankingListUserInfo(GameObject _item, int _idx)
        {
            GameObject nick = _item.transform.FindChild("MyNickName").gameObject;           // 닉네임 텍스트
            GameObject pic = _item.transform.FindChild("Photo").gameObject;                 // 사진
            GameObject myPic = _item.transform.FindChild("Photo").FindChild("MyImageMask").FindChild("MyImage").gameObject;             // 이미지
            GameObject country = _item.transform.FindChild("Photo").FindChild("NationalFlag").gameObject;   // 나라

            nick.GetComponent<Text>().text = SingleTon<G_DAO>.instance.ingameFriendRankList.dataList[_idx].userName;

            // Indices 0 to 2 get the rank sprites friendrank_1 to friendrank_3. From index 3 on,
            // the frame image is disabled instead.
            if (_idx < 3)
            {
                Define.SetSprite(pic, "Main/Image/Friend/friendrank_" + (_idx + 1).ToString());
            }
            else
            {
                pic.GetComponent<Image>().enabled = false;
            }


            // RankDatas is not a component, so the picture download coroutine runs on the G_Result
            // singleton. The sprite arrives later and is assigned to the myPic captured for this
            // row.
            SingleTon<G_Result>.instance.StartCoroutine(GD.LoadPicture(SingleTon<G_DAO>.instance.ingameFriendRankList.dataList[_idx].picURL, delegate (Sprite sprite)
            {
                myPic.GetComponent<Image>().sprite = sprite;
            }));



            country.GetComponent<Image>().sprite = GD.GetCountrySprite(SingleTon<G_DAO>.instance.ingameFriendRankList.dataList[_idx].country);


            facebookRankItems.Add(_item);
        }

        public void SetFacebookRankingList()
        {
            // Without a Facebook login, a prompt replaces the list. A Facebook user with no friend
            // entries gets an invite prompt instead.
            if (GD.SnsData.LoginType != GD.LOGIN_TYPE.FACEBOOK)
            {
                ShowFacebookMessageBox(LocalizeString.Get("친구의 순위를 확인해 보세요!", true));
            }
            else if (SingleTon<G_DAO>.instance.ingameFriendRankList.dataList.Count == 0)
            {
                ShowFacebookMessageBox(LocalizeString.Get("페이스북 친구를 초대해 보세요.", true));
            }
            else if (facebookRankItems.Count == 0 && SingleTon<G_DAO>.instance.ingameFriendRankList.dataList.Count != 0)
            {
                // On the first build, the existing Item child becomes row 0 and is cloned for rows
                // 1 to Count-1, so five friends give the template plus four clones.
                HideFacebookMessageBox();
                SetFacebookRankingListUserInfo(facebookRankList.transform.FindChild("Item").gameObject, 0);

                // Cloning facebookRankItems[0] after it is filled copies its texts and sprites,
                // which SetFacebookRankingListUserInfo then overwrites. Rows from index 3 still
                // disable the rank frame explicitly, because the template row shows one.
                GameObject item = facebookRankItems[0].gameObject;
                for (int i = 1; i < SingleTon<G_DAO>.instance.ingameFriendRankList.dataList.Count; i++)
                {
                    GameObject go = GameObject.Instantiate(item);
                    go.transform.SetParent(facebookRankList.transform, false);
                    // Removes the suffix Unity appends to cloned object names, so every row
                    // carries the template's name.
                    go.name = go.name.Replace("(Clone)", string.Empty);
                    SetFacebookRankingListUserInfo(go, i);
                }
            }
            else
            {
                // Rows already exist, so only the list is shown again.
                HideFacebookMessageBox();
            }

            // Each row's Image and Text components then get a 0.2 s alpha tween through FFani.
            // When no rows were built, nothing runs.
            for (int i = 0; i < facebookRankItems.Count; i++)
            {
                Transform[] childs = facebookRankItems[i].GetComponentsInChildren<Transform>();

                foreach (Transform child in childs)
                {
                    if (child.gameObject.GetComponent<Image>())
                    {
                        FFani.Tween(child.gameObject.GetComponent<Image>(), "color.a", 1.0f, 0.0f, 0.2f, 0.0f).Start();
                    }

                    if (child.gameObject.GetComponent<Text>())
                    {
                        FFani.Tween(child.gameObject.GetComponent<Text>(), "color.a", 1.0f, 0.0f, 0.2f, 0.0f).Start();
                    }
                }
            }
        }

        /// <summary>
        /// Hides the list and shows the box, putting _msg into its Message child.
        /// </summary>
        public void ShowFacebookMessageBox(string _msg)
        {
            facebookRankList.gameObject.SetActive(false);
            facebookMessageBox.gameObject.SetActive(true);

            GameObject message = facebookMessageBox.transform.FindChild("Message").gameObject;
            message.GetComponent<Text>().text = _msg;
        }

        public void HideFacebookMessageBox()
        {
            facebookRankList.gameObject.SetActive(true);
            facebookMessageBox.gameObject.SetActive(false);
        }

        /// <summary>
        /// Init must run first so the list and box point into the current mode's panel; each of the
        /// three modes then builds the same Facebook list. A mode not listed keeps whatever
        /// references were set before.
        /// </summary>
        public void SetRanks(GD.DeliveryToGameSceneData.MODE _type, GameObject _parent)
        {
            Init(_type, _parent);

            switch (_type)
            {
                case GD.DeliveryToGameSceneData.MODE.PRACTICE: SetFacebookRankingList(); break;          // 싱글 플레이
                case GD.DeliveryToGameSceneData.MODE.TRAINING: SetFacebookRankingList(); break;          // 랭킹 게임
                case GD.DeliveryToGameSceneData.MODE.MATCH:
                    SetFacebookRankingList();         // 페이스북 친구 랭킹
                    break;           // 매칭 게임
            }
        }

        /// <summary>
        /// Each mode keeps its FacebookRank group at a different path: practice under
        /// Single/LatestGraphPanel, the others directly under Training or Matching.
        /// </summary>
        public void Init(GD.DeliveryToGameSceneData.MODE _type, GameObject _parent)
        {
            switch (_type)
            {
                case GD.DeliveryToGameSceneData.MODE.PRACTICE:          // 싱글 플레이
                    facebookRankList = _parent.transform.FindChild("Single").FindChild("LatestGraphPanel").FindChild("FacebookRank").FindChild("FriendRank").gameObject;
                    facebookMessageBox = _parent.transform.FindChild("Single").FindChild("LatestGraphPanel").FindChild("FacebookRank").FindChild("MessageBox").gameObject;  
                    break;

                case GD.DeliveryToGameSceneData.MODE.TRAINING:          // 랭킹 게임
                    facebookRankList = _parent.transform.FindChild("Training").FindChild("FacebookRank").FindChild("FriendRank").gameObject;
                    facebookMessageBox = _parent.transform.FindChild("Training").FindChild("FacebookRank").FindChild("MessageBox").gameObject;
                    break;

                case GD.DeliveryToGameSceneData.MODE.MATCH:             // 매치 게임
                    facebookRankList = _parent.transform.FindChild("Matching").FindChild("FacebookRank").FindChild("FriendRank").gameObject;
                    facebookMessageBox = _parent.transform.FindChild("Matching").FindChild("FacebookRank").FindChild("MessageBox").gameObject;
                    break;
            }
        }

        /// <summary>
        /// Both branches do nothing until SetRanks has set facebookMessageBox, so a press before
        /// the result is filled is ignored.
        /// </summary>
        public void OnButtonEvent(int _type)
        {
            switch (_type)
            {
                case (int)G_CommonButton.E_Type.FriendInvite:           // 친구 초대 버튼

                    if (facebookMessageBox != null)
                    {
                        // Without a Facebook login, the user is asked to confirm. Pressing index 1
                        // shows the loading box and loads the main scene at Login; any other index
                        // just closes the box.
                        if (GD.SnsData.LoginType != GD.LOGIN_TYPE.FACEBOOK)
                        {
                            // 로그아웃후 페이스북으로 로그인하시겠습니까?
                            MessageBox.ShowExitMessage(
                                                               LocalizeString.Get("로그아웃후 페이스북으로 다시 로그인 하시겠습니까?", true),
                                                               new string[] { LocalizeString.Get("확인", true), LocalizeString.Get("취소", true) },
                                                               MessageBox.ShowAnimationType.SCAILING,
                                                               (_idx) =>
                                                               {
                                                                   if (_idx == 1)
                                                                   {
                                                                       LoadingBox.Show();
                                                                       GD.LoadMainScene(GD.E_MainType.Login);
                                                                   }
                                                               }
                                                              );
                        }
                        else
                        {
                            // A Facebook user always gets the invite list from this button.
                            FriendInviteManager.ShowList();
                        }
                    }
                    break;

                case (int)G_CommonButton.E_Type.MagnifyFriendInvite:    // (페이스북) 친구 초대 버튼
                    if (facebookMessageBox != null)
                    {
                        if (GD.SnsData.LoginType != GD.LOGIN_TYPE.FACEBOOK)
                        {
                            // 로그아웃후 페이스북으로 로그인하시겠습니까?
                            MessageBox.ShowExitMessage(
                                                               LocalizeString.Get("로그아웃후 페이스북으로 다시 로그인 하시겠습니까?", true),
                                                               new string[] { LocalizeString.Get("확인", true), LocalizeString.Get("취소", true) },
                                                               MessageBox.ShowAnimationType.SCAILING,
                                                               (_idx) =>
                                                               {
                                                                   if (_idx == 1)
                                                                   {
                                                                       LoadingBox.Show();
                                                                       GD.LoadMainScene(GD.E_MainType.Login);
                                                                   }
                                                               }
                                                              );
                        }
                        else
                        {
                            // The magnify button opens the invite list only when the friend rank
                            // list is empty. With friends present, it does nothing.
                            if (SingleTon<G_DAO>.instance.ingameFriendRankList.dataList.Count == 0)
                            {
                                FriendInviteManager.ShowList();
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Widget groups used by Update. The Serializable ones are filled in the inspector, while
    /// SingleDatas is filled by its own Init.
    /// </summary>
    public G_Result.SingleDatas singleDatas = new G_Result.SingleDatas();
    public G_Result.QuestionCount questionCount = new G_Result.QuestionCount();
    /// <summary>
    /// The initializers only create five null slots. Update indexes stats, matchMyStats and
    /// matchOtherStats at all five positions, so each slot must hold a Graphs with its bar
    /// assigned.
    /// </summary>
    public G_Result.Graphs[] stats = new G_Result.Graphs[5];
    public G_Result.Graphs[] matchMyStats = new G_Result.Graphs[5];
    public G_Result.Graphs[] matchOtherStats = new G_Result.Graphs[5];
    /// <summary>
    /// The training total bar, drawn at full width with its bonus label counted up separately.
    /// </summary>
    public G_Result.Graphs IQBar = new G_Result.Graphs();
    public G_Result.MatchDatas matchDatas = new G_Result.MatchDatas();
    public G_Result.RankDatas rankDatas = new G_Result.RankDatas();

    /// <summary>
    /// Init runs before SetViewType because SetViewType uses the panel fields Init fills. Unity
    /// calls Start before the first Update, so the panels are ready when Update reads them.
    /// </summary>
    void Start()
    {
        Init();

        if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
        {
            SetViewType(ViewType.Matching);
        }
        else if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.TRAINING)
        {
            SetViewType(ViewType.Training);
        }
        else if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE)
        {
            SetViewType(ViewType.Single);
        }
    }

    /// <summary>
    /// Scans direct children only. The three panels must sit right under this object with exact
    /// names, or their fields stay null.
    /// </summary>
    public void Init()
    {
        // 1. 1인 플레이 합계 패널
        // 2. 멀티 플레이 합계 패널
        // 3. 트레이닝 패널
        for(int i = 0; i < gameObject.transform.childCount; ++i)
        {
            if (gameObject.transform.GetChild(i).name.Equals("Training"))
            {
                trainingPanel = gameObject.transform.GetChild(i).gameObject;
            }
            if (gameObject.transform.GetChild(i).name.Equals("Matching"))
            {
                matchingPanel = gameObject.transform.GetChild(i).gameObject;
            }
            if (gameObject.transform.GetChild(i).name.Equals("Single"))
            {
                SinglePanel = gameObject.transform.GetChild(i).gameObject;
            }
        }

        // Match and training each keep their item panel under a different path. Practice leaves
        // itemAbility null.
        if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
        {
            itemAbility = matchingPanel.transform.FindChild("PhotoPanel").FindChild("AbilityPanel").gameObject;
        }

        if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.TRAINING)
        {
            itemAbility = trainingPanel.transform.FindChild("AnswerPanel").FindChild("AbilityPanel").gameObject;
        }
    }

    void OnDestroy()
    {
        // Hides the bottom banner ad when this object is destroyed, for example when the scene is
        // left.
        ADManager.HideAD(ADManager.AdType.Bottom);
    }

    /// <summary>
    /// Activates exactly one of the three panels and deactivates the other two, so all three fields
    /// must be set.
    /// </summary>
    public void SetViewType(ViewType _type)
    {
        if (_type == ViewType.Training)
        {
            SinglePanel.SetActive(false);
            matchingPanel.SetActive(false);
            trainingPanel.SetActive(true);
        }
        else if (_type == ViewType.Matching)
        {
            SinglePanel.SetActive(false);
            trainingPanel.SetActive(false);
            matchingPanel.SetActive(true);
        }
        else if (_type == ViewType.Single)
        {
            trainingPanel.SetActive(false);
            matchingPanel.SetActive(false);
            SinglePanel.SetActive(true);
        }
    }

    void Update()
    {
        // Does the work once per result: isResultReady fills the panel and immediately switches to
        // isResultSchedule, whose case is empty, so the setup is not repeated on every frame.
        switch (SingleTon<G_Command>.instance.state)
        {
            case G_Command.CommandState.isResultReady:

                // Records the active panel so the share panel can be adjusted at the end,
                // whichever mode ran.
                GameObject panelRef = null;

                if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.TRAINING)
                {
                    panelRef = trainingPanel;

                    // 4. 랭킹 시스템 목록 등록
                    SetItemAbility();

                    // Training: the item panel is filled first, then the friend ranks, then the
                    // bars below.
                    rankDatas.SetRanks(GD.DeliveryToGameSceneData.MODE.TRAINING, gameObject);

                    /// Set Frames ///
                    //-------------------------------

                    float totalIq = 0.0f;
                    // Sums the per-game iq values into the total shown by the counter, for example
                    // 80+90+70+85+75 = 400.
                    for (int i = 0; i < SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame.Length; i++)
                    {
                        totalIq += SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq;
                    }

                    // IQ 아이템 보너스 추가
                    if (SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.iq != 0)
                    {
                        // The iq item is a percentage boost: an item iq of 10 turns 400 into 400 +
                        // 400 * 0.1 = 440.
                        totalIq += (totalIq * (SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.iq * 0.01f));
                    }

                    questionCount.SetCount();

                    Vector2 bar_max_size = new Vector2(690.0f, 87.0f);
                    // The IQ bar gets maxSize.x as its reference and the IQ flag, so its width is
                    // always full. Its bonus slot receives totalIq, so the handle is totalIq /
                    // myIQ, subject to the 0.11 floor. The ValueTo that follows counts the bonus
                    // label from 0 to totalIq over 2 s after a 1 s delay.
                    IQBar.maxSize = bar_max_size;
                    IQBar.RunAction(0, (int)SingleTon<G_DAO>.instance.gamePlayData.myIQ, (int)totalIq, bar_max_size.x, true, 3, false);

                    // IQ 점수 증감 표시 기능 추가
                    iTween2.ValueTo(this.gameObject, iTween2.Hash("from", 0, "to", (int)totalIq, "onupdatetarget", this.gameObject, "onupdate", "TrainingBonusCallBack", "time", 2.0f, "easetype", "easeOutQuad", "delay", 1.0f));

                    // 점수별 업적 시스템 추가
                    SNSManager.instance.AddAchievePoint(GD.GoogleAchieveDatas.AchieveType.TrainingScore, (int)totalIq);

                    // 리더보드로 전송
                    SNSManager.instance.AddMyPointToLeaderBoard(GD.GoogleAchieveDatas.LeaderBoardType.TrainingAndMatch, (int)totalIq);


                    // 그래프 데이터 추가 바가 차올라오는 애니메이션 실행
                    for (int i = 0; i < stats.Length; ++i)
                    {
                        // effectIdx copies i because the Remind callbacks run later and a C#
                        // for-loop variable is shared across iterations; capturing i directly
                        // would make every callback see stats.Length. effectEnable tells RunAction
                        // to switch to record styling, and a world record takes precedence over a
                        // personal one.
                        bool effectEnable = true;
                        int effectIdx = i;


                        // 이펙트
                        if (SingleTon<G_DAO>.instance.gamePlayData.isWorldBestRecord[i] == 1)
                        {
                            // 전세계 최고 기록
                            FFani.Sleep(0.7f * i).Remind(new FFani.Callback(() =>
                            {
                                // The mark appears after 0.7 * i seconds, the same delay at which
                                // bar i starts growing. MarkImg is looked up as a sibling of the
                                // bar.
                                GameObject go = stats[effectIdx].bar.transform.parent.FindChild("MarkImg").gameObject;
                                go.SetActive(true);
                                Define.SetSprite(go, "Result/best_world1");
                                SoundManager.PlaySound(SoundManager.SOUND_TYPE.pp);
                            }), null, null).Start();
                        }
                        else if (SingleTon<G_DAO>.instance.gamePlayData.isMyBestRecord[i] == 1)
                        {
                            // 내 최고 기록
                            FFani.Sleep(0.7f * i).Remind(new FFani.Callback(() =>
                            {
                                GameObject go = stats[effectIdx].bar.transform.parent.FindChild("MarkImg").gameObject;
                                go.SetActive(true);
                                Define.SetSprite(go, "Result/best_my1");
                                SoundManager.PlaySound(SoundManager.SOUND_TYPE.pp);
                            }), null, null).Start();
                        }
                        else
                        {
                            effectEnable = false;
                        }

                        // Training bars use each game's avgIq as the reference and mode 3, so a
                        // game scoring at or above its average fills the bar.
                        stats[i].RunAction(i, (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq, (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].bonus, SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].avgIq, false, 3, effectEnable);
                    }
                }
                else if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE)
                {
                    // Practice: ranks first, then AddSingleScore stores ceil(myIQ), so 98.2
                    // becomes 99. This happens before the graph loop, so the graph already
                    // includes this result, and the same rounded value goes to the Single
                    // leaderboard.
                    panelRef = SinglePanel;

                    // 4. 랭킹 시스템 목록 등록
                    rankDatas.SetRanks(GD.DeliveryToGameSceneData.MODE.PRACTICE, gameObject);

                    // 점수 등록
                    SingleTon<G_DAO>.instance.gameDBDatas.AddSingleScore((int)Mathf.Ceil(SingleTon<G_DAO>.instance.gamePlayData.myIQ));
                    
                    // 리더보드로 전송
                    SNSManager.instance.AddMyPointToLeaderBoard(GD.GoogleAchieveDatas.LeaderBoardType.Single, (int)Mathf.Ceil(SingleTon<G_DAO>.instance.gamePlayData.myIQ));

                    // Init finds the graph bars and the score text. The text starts at 0 and
                    // counts up to the rounded score over 2 s through SingleMyIQCallBack.
                    singleDatas.Init(gameObject);
                    singleDatas.mainScore.GetComponent<Text>().text = "0";
                    iTween2.ValueTo(this.gameObject, iTween2.Hash("from", 0, "to", (int)Mathf.Ceil(SingleTon<G_DAO>.instance.gamePlayData.myIQ), "onupdatetarget", this.gameObject, "onupdate", "SingleMyIQCallBack", "time", 2.0f, "easetype", "easeOutQuad", "delay", 0.0f));

                    // Set Graph
                    int maxScore = 0;
                    // maxScore is the highest stored score. It starts from 0, so negative entries
                    // never count, and each bar is sized against it, which makes the best score's
                    // bar full.
                    for (int i = 0; i < SingleTon<G_DAO>.instance.gameDBDatas.SingleScores.Length; i++)
                    {
                        if (SingleTon<G_DAO>.instance.gameDBDatas.GetSingleScore(i) > maxScore)
                        {
                            maxScore = SingleTon<G_DAO>.instance.gameDBDatas.GetSingleScore(i);
                        }
                    }

                    // graph.bar has one entry per stored score, so every stored score gets a bar.
                    for (int i = 0; i < singleDatas.graph.bar.Length; i++)
                    {
                        singleDatas.graph.SetGraph(SingleTon<G_DAO>.instance.gameDBDatas.GetSingleScore(i), maxScore, i);
                    }
                }
                else if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
                {
                    // Match: SetItemAbility hides the item panel until a win is revealed; then the
                    // ranks are filled.
                    panelRef = matchingPanel;

                    SetItemAbility();

                    rankDatas.SetRanks(GD.DeliveryToGameSceneData.MODE.MATCH, gameObject);
                    
                    // Set Storage
                    float myAddScore = 0.0f;
                    float otherAddScore = 0.0f;

                    // Box and text sprites are loaded up front and assigned below once the winner
                    // is known. The objects stay hidden until the delayed reveal.
                    Sprite myWinBox = Resources.Load<Sprite>("G2_1/box_blue1");
                    Sprite myLoseBox = Resources.Load<Sprite>("G2_1/box_red1");
                    Sprite winText = Resources.Load<Sprite>("Result/win_1");
                    Sprite loseText = Resources.Load<Sprite>("Result/lose_1");
                    // myIQ's parent is the box and its grandparent holds MyWinOrLoseImg. otherIQ
                    // follows the same layout with OtherWinOrLoseImg.
                    GameObject myBoxObj = matchDatas.myIQ.transform.parent.gameObject;
                    GameObject otherBoxObj = matchDatas.otherIQ.transform.parent.gameObject;

                    GameObject myTextImgObj = matchDatas.myIQ.transform.parent.parent.FindChild("MyWinOrLoseImg").gameObject;
                    GameObject otherTextImgObj = matchDatas.otherIQ.transform.parent.parent.FindChild("OtherWinOrLoseImg").gameObject;


                    // Photo, flag and name objects for both players are reached by fixed paths
                    // under PhotoPanel/MyPhoto and PhotoPanel/OtherPhoto.
                    GameObject myImg = matchingPanel.transform
                    .FindChild("PhotoPanel").gameObject.transform
                    .FindChild("MyPhoto").gameObject.transform
                    .FindChild("Photo").gameObject.transform
                    .FindChild("MyImageMask").gameObject.transform
                    .FindChild("MyImage").gameObject;         // 나의 이미지

                    GameObject myCountry = matchingPanel.transform
                                           .FindChild("PhotoPanel").gameObject.transform
                                           .FindChild("MyPhoto").gameObject.transform
                                           .FindChild("Photo").gameObject.transform
                                           .FindChild("NationalFlag").gameObject;   // 나의 국가 이미지

                    GameObject myName = matchingPanel.transform
                                           .FindChild("PhotoPanel").gameObject.transform
                                           .FindChild("MyPhoto").gameObject.transform
                                           .FindChild("MyNickName").gameObject;     // 나의 닉네임




                    GameObject otherImg = matchingPanel.transform
                                                  .FindChild("PhotoPanel").gameObject.transform
                                                  .FindChild("OtherPhoto").gameObject.transform
                                                  .FindChild("Photo").gameObject.transform
                                                  .FindChild("OtherImageMask").gameObject.transform
                                                  .FindChild("OtherImage").gameObject;         // 상대 이미지

                    GameObject otherCountry = matchingPanel.transform
                                           .FindChild("PhotoPanel").gameObject.transform
                                           .FindChild("OtherPhoto").gameObject.transform
                                           .FindChild("Photo").gameObject.transform
                                           .FindChild("NationalFlag").gameObject;   // 상대 국가

                    GameObject otherName = matchingPanel.transform
                                               .FindChild("PhotoPanel").gameObject.transform
                                               .FindChild("OtherPhoto").gameObject.transform
                                               .FindChild("OtherNickName").gameObject;     // 상대 이름


                    /// 유저 정보 세팅 ///
                    //---------------------------------------

                    // 나의 정보
                    myImg.GetComponent<Image>().sprite = GD.PlayerInfoData.spritePic;
                    // The player's own photo, flag and nickname come from GD.PlayerInfoData, and
                    // the opponent's from GD.DeliveryToGameSceneData.
                    myCountry.GetComponent<Image>().sprite = GD.PlayerInfoData.spriteCountry;
                    myName.GetComponent<Text>().text = GD.PlayerInfoData.UserNick;


                    // 상대의 정보
                    otherImg.GetComponent<Image>().sprite = GD.DeliveryToGameSceneData.pic;
                    otherCountry.GetComponent<Image>().sprite = GD.GetCountrySprite(GD.DeliveryToGameSceneData.uCounrty);
                    otherName.GetComponent<Text>().text = GD.DeliveryToGameSceneData.userName;


                    // 승리 사인 오브젝트
                    myBoxObj.SetActive(false);
                    // All four win/lose objects start hidden and are shown only in the 3.5 s
                    // reveal.
                    otherBoxObj.SetActive(false);
                    myTextImgObj.SetActive(false);
                    otherTextImgObj.SetActive(false);

                    // maxScore is the highest single-game iq of either player: mine 90 and 110
                    // with theirs 120 and 70 gives 120. It is the shared reference, so both
                    // columns use one scale. The totals add each iq truncated to int.
                    float maxScore = 0.0f;
                    for (int i = 0; i < SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame.Length; i++)
                    {
                        myAddScore += (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq;

                        if (maxScore < (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq)
                        {
                            maxScore = (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq;
                        }
                    }

                    for (int i = 0; i < SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame.Length; i++)
                    {
                        otherAddScore += (int)SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[i].iq;

                        if (maxScore < (int)SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[i].iq)
                        {
                            maxScore = (int)SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[i].iq;
                        }
                    }

                    
                    ///--------------------------


                    // IQ 아이템 보너스 추가
                    if (SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.iq != 0)
                    {
                        // Only the player's own total gets the iq item boost; the opponent's total
                        // stays the plain sum.
                        myAddScore += (myAddScore * (SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.iq * 0.01f));
                    }

                    
                    /// 그래프 설정 ///
                    //---------------------------------------------
                    for (int i = 0; i < stats.Length; ++i)
                    {
                        // myOrOther is 1 when my game score is higher, 0 when it is lower and 2
                        // when they are equal, comparing truncated ints.
                        int myOrOther = 2;
                        // Match bars are narrower, 387x47, and are set before each RunAction
                        // because SetGraph reads maxSize.
                        matchMyStats[i].SetMaxSize(new Vector2(387.0f, 47.0f));
                        matchOtherStats[i].SetMaxSize(new Vector2(387.0f, 47.0f));
                        
                        if ((int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq > (int)SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[i].iq)
                        {
                            myOrOther = 1;
                        }
                        else if ((int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq < (int)SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[i].iq)
                        {
                            myOrOther = 0;
                        }
                        
                        // My bar gets myOrOther as it is, and the opponent's gets the mirror, with
                        // 1 and 0 swapped and 2 unchanged. The higher side gets the result2
                        // sprite, the lower side result3, and a tie hides both bonus segments.
                        matchMyStats[i].RunAction(i, (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].iq, (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[i].bonus, maxScore, false, myOrOther == 1 ? 1 : myOrOther == 0 ? 0 : 2, false);
                        matchOtherStats[i].RunAction(i, (int)SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[i].iq, (int)SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[i].bonus, maxScore, false, myOrOther == 1 ? 0 : myOrOther == 0 ? 1 : 2, false);
                    }

                    

                    /// IQ 애니메이션 세팅 ///
                    //----------------------------------------------------------

                    matchDatas.myIQ.GetComponent<Text>().text = string.Empty;
                    // The texts are cleared so nothing shows before the counters start at 3.5 s.
                    // Four ValueTo counters then run for 2 s each, covering both totals and each
                    // side's difference: totals of 500 and 450 count to +50 for the player and -50
                    // for the opponent.
                    matchDatas.otherIQ.GetComponent<Text>().text = string.Empty;
                    matchDatas.myBonus.GetComponent<Text>().text = string.Empty;
                    matchDatas.otherBonus.GetComponent<Text>().text = string.Empty;

                    // 나의 IQ 
                    iTween2.ValueTo(this.gameObject, iTween2.Hash("from", 0,
                                                                            "to", (int)myAddScore,
                                                                            "onupdatetarget", this.gameObject,
                                                                            "onupdate", "MyIQUpdateCallBack",
                                                                            "time", 2.0f,
                                                                            "easetype", "easeOutQuad",
                                                                            "delay", 3.5f));

                    // 나의 IQ보너스 정보
                    iTween2.ValueTo(this.gameObject, iTween2.Hash("from", 0,
                                                          "to", (int)myAddScore - (int)otherAddScore,
                                                          "onupdatetarget", this.gameObject,
                                                          "onupdate", "MyBonusUpdateCallBack",
                                                          "time", 2.0f,
                                                          "easetype", "easeOutQuad",
                                                          "delay", 3.5f));

                    // 상대의 IQ
                    iTween2.ValueTo(this.gameObject, iTween2.Hash("from", 0,
                                                                            "to", (int)otherAddScore,
                                                                            "onupdatetarget", this.gameObject,
                                                                            "onupdate", "OtherIQUpdateCallBack",
                                                                            "time", 2.0f,
                                                                            "easetype", "easeOutQuad",
                                                                            "delay", 3.5f));

                    // 상대의 IQ보너스 정보
                    iTween2.ValueTo(this.gameObject, iTween2.Hash("from", 0,
                                                            "to", (int)otherAddScore - (int)myAddScore,
                                                            "onupdatetarget", this.gameObject,
                                                            "onupdate", "OtherBonusUpdateCallBack",
                                                            "time", 2.0f,
                                                            "easetype", "easeOutQuad",
                                                            "delay", 3.5f));


                    ///-----------------------------
                    
                    bool myWin = false;

                    // The reveal runs after 3.5 s, matching the counter delay. The lambda captures
                    // the myWin variable rather than its current value, so it reads the result set
                    // by the if below.
                    FFani.Sleep(3.5f).Remind(new FFani.Callback(() =>
                    {
                        // 승패유무 UI 처리
                        //-------------------------------------------------
                        myBoxObj.SetActive(true);
                        otherBoxObj.SetActive(true);
                        myTextImgObj.SetActive(true);
                        otherTextImgObj.SetActive(true);

                        iTween2.PunchScale(myTextImgObj, iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0.0f), "time", 0.5f, "name", "punchScale"));
                        iTween2.PunchScale(otherTextImgObj, iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0.0f), "time", 0.5f, "name", "punchScale"));

                        // Only a win reveals the item panel and reports the match-win count. That
                        // count already includes this win, because AddMatchWinCount runs below,
                        // synchronously, long before the callback fires.
                        if (myWin)
                        { // 이겼을 때
                            itemAbility.SetActive(true);

                            // 업적 등록
                            // ------------------------------
                            SNSManager.instance.AddAchievePoint(GD.GoogleAchieveDatas.AchieveType.MatchWin, SingleTon<G_DAO>.instance.gameDBDatas.GetMatchWinCount());
                        }

                        // 리더보드로 전송
                        SNSManager.instance.AddMyPointToLeaderBoard(GD.GoogleAchieveDatas.LeaderBoardType.TrainingAndMatch, (int)myAddScore);

                    }), null, null).Start();

                    // A win needs a strictly positive difference between the truncated totals. A
                    // tie falls into the else branch: it is shown as a loss and no win is counted.
                    if (((int)myAddScore - (int)otherAddScore) > 0) // 내가 이김
                    {
                        SingleTon<G_DAO>.instance.gameDBDatas.AddMatchWinCount();

                        myBoxObj.GetComponent<Image>().sprite = myWinBox;
                        otherBoxObj.GetComponent<Image>().sprite = myLoseBox;
                        myTextImgObj.GetComponent<Image>().sprite = winText;
                        otherTextImgObj.GetComponent<Image>().sprite = loseText;
                        myWin = true;
                    }
                    else // 상대방이 이김
                    {
                        myBoxObj.GetComponent<Image>().sprite = myLoseBox;
                        otherBoxObj.GetComponent<Image>().sprite = myWinBox;
                        myTextImgObj.GetComponent<Image>().sprite = loseText;
                        otherTextImgObj.GetComponent<Image>().sprite = winText;
                        myWin = false;
                    }
                }

                // In every mode, the share panel shows its Android buttons and hides the IOS ones.
                if (panelRef != null)
                {
                    GameObject sharePanel = panelRef.transform.FindChild("SharePanel").gameObject;
                    sharePanel.transform.FindChild("Android").gameObject.SetActive(true);
                    sharePanel.transform.FindChild("IOS").gameObject.SetActive(false);
                }

                // Advancing the state here is what stops the setup above from running again on the
                // next frame.
                SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isResultSchedule);

                break;
            // Waiting state: the result stays on screen and nothing more happens until another
            // state is set.
            case G_Command.CommandState.isResultSchedule:
                

                break;
        }
    }

    // 아이템 휙득 함수
    public void SetItemAbility()
    {
        // exp -> 경험치, iq -> IQ, star -> 별

        if(itemAbility != null)
        {
            // 아이템 사용 열기
            if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
            {
                // In match, the panel is hidden here and shown again only on a win in the reveal
                // callback. In training, its visibility is left unchanged.
                itemAbility.SetActive(false);
            }
            

            // XP 아이템
            if(SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.exp != 0)
            {
                // Each nonzero ability clones the Item template under the same panel, sets its
                // icon and a "+ N%" label (exp 20 gives "+ 20%"), then activates the clone. The
                // template itself is left as is.
                GameObject obj = Instantiate(itemAbility.transform.FindChild("Item").gameObject);
                obj.transform.SetParent(itemAbility.transform, false);
                obj.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GameItem.GetExpIcon();
                obj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = "+ " + SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.exp + "%";

                obj.SetActive(true);
            }


            // IQ 아이템
            if (SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.iq != 0)
            {
                // Same clone-and-label steps for the iq item, whose percentage also boosts the
                // totals in Update.
                GameObject obj = Instantiate(itemAbility.transform.FindChild("Item").gameObject);
                obj.transform.SetParent(itemAbility.transform, false);
                obj.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GameItem.GetIqIcon();
                obj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = "+ " + SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.iq + "%";

                obj.SetActive(true);
            }


            // Star 아이템
            if (SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.star != 0)
            {
                // Same clone-and-label steps for the star item.
                GameObject obj = Instantiate(itemAbility.transform.FindChild("Item").gameObject);
                obj.transform.SetParent(itemAbility.transform, false);
                obj.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GameItem.GetStarIcon();
                obj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = "+ " + SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.star + "%";

                obj.SetActive(true);
            }


        }

    }


    /////////////// CallBack /////////////////

    public void SingleMyIQCallBack(float _value)
    {
        // Called by name from the practice ValueTo. The tweened float is truncated, so 57.8 shows
        // as 57.
        singleDatas.mainScore.GetComponent<Text>().text = ((int)_value).ToString();
    }



    /// <summary>
    /// Counts the IQ bar's bonus label. Positive values get a plus sign, negatives keep their
    /// minus, and exactly 0 shows blank, which is what the tween's first value produces.
    /// </summary>
    public void TrainingBonusCallBack(float _value)
    {
        if (IQBar.bar != null)
        {
            if (_value != 0)
            {
                if (_value > 0)
                {
                    IQBar.bar.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + ((int)_value).ToString();
                }
                else
                {
                    IQBar.bar.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = ((int)_value).ToString();
                }
            }
            else
            {
                IQBar.bar.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Sets the IQ bar's handle length directly from a tweened value, with no null check on the
    /// Scrollbar itself.
    /// </summary>
    public void TrainingBonusBarCallBack(float _value)
    {
        if (IQBar.bar != null)
        {
            IQBar.bar.GetComponent<Scrollbar>().size = _value;
        }
    }

    /// <summary>
    /// Called by name from the match ValueTo for the player's total. Renaming this method breaks
    /// the counter silently, since the tween refers to it by string.
    /// </summary>
    public void MyIQUpdateCallBack(float _value)
    {
        if (matchDatas.myIQ != null)
        {
            matchDatas.myIQ.GetComponent<Text>().text = ((int)_value).ToString();
        }
    }

    /// <summary>
    /// Shows the player's difference against the opponent: "+50" while ahead, "-50" while behind,
    /// and blank at 0.
    /// </summary>
    public void MyBonusUpdateCallBack(float _value)
    {
        if (matchDatas.myBonus != null)
        {
            if (_value != 0)
            {
                if (_value > 0)
                {
                    matchDatas.myBonus.GetComponent<Text>().text = "+" + ((int)_value).ToString();
                }
                else
                {
                    matchDatas.myBonus.GetComponent<Text>().text = ((int)_value).ToString();
                }
            }
            else
            {
                matchDatas.myBonus.GetComponent<Text>().text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Counts the opponent's total, truncating each tweened value to an int.
    /// </summary>
    public void OtherIQUpdateCallBack(float _value)
    {
        if (matchDatas.otherIQ != null)
        {
            matchDatas.otherIQ.GetComponent<Text>().text = ((int)_value).ToString();
        }
    }

    /// <summary>
    /// Mirror of MyBonusUpdateCallBack for the opponent, whose difference has the opposite sign.
    /// </summary>
    public void OtherBonusUpdateCallBack(float _value)
    {
        if (matchDatas.otherBonus != null)
        {
            if (_value != 0)
            {
                if (_value > 0)
                {
                    matchDatas.otherBonus.GetComponent<Text>().text = "+" + ((int)_value).ToString();
                }
                else
                {
                    matchDatas.otherBonus.GetComponent<Text>().text = ((int)_value).ToString();
                }
            }
            else
            {
                matchDatas.otherBonus.GetComponent<Text>().text = string.Empty;
            }
        }
    }

    public void OpenBoastPopup()
    {
        // With a Facebook session through Soomla, it triggers the camera shutter effect on the
        // game panels. Otherwise it starts a Facebook login tagged "Boast".
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            SingleTon<G_SubCommand>.instance.gamePanels.RunCameraShutter();
        }
        else
        {
            SingleTon<SNSManager>.instance.SnsLogin(Soomla.Profile.Provider.FACEBOOK, "Boast");
        }
    }
}
