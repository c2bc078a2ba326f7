/*
 * Runs a memorize-and-match colour round: ButtonDatas finds the NoticeBox and ClickBox children of
 * the active level panel, deals colour indices to both sets, and checks the player's clicks
 * against the notice order. Update's ready state sets timing and scoring and deals the first
 * question. MakeQuestion puts the colours on the click boxes, makes the notice boxes transparent,
 * locks the click boxes and shows memorizeButton. Button event 0 fades the notice boxes in one by
 * one and unlocks clicking; any other event is a 1-based click box number checked by
 * CheckButtonType. Matching every click box calls OnSuccess and a mismatch calls OnFail, and both
 * deal the next question, reusing the shared lists and currentCountNum.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class G5_1_GC :  InGame< G5_1_GC >
{
    public ButtonDatas buttonDatas = new ButtonDatas();

    [System.Serializable]
    public class ButtonDatas
    {
        // 미리보기용 패널들.
        public GameObject[] panels = new GameObject[3];
        // 기억될 버튼들.
        public List< GameObject > noticeButtons = new List< GameObject >();
        // 선택해야할 버튼들.
        public List< GameObject > clickButtons = new List< GameObject >();
        // 미리보기용 이미지
        public Sprite[] noticeImages = new Sprite[6];
        // 게임용 이미지
        public Sprite[] clickImages = new Sprite[6];
        // 오브젝트의 마지막 배경이미지
        public Sprite blackImage;
        // 기억될 버튼의 컬러 넘버들.
        public List< int > noticeButtonColorNumList = new List< int >();
        // 선택해야할 버튼의 컬러 넘버들.
        public List< int > clickButtonColorNumList = new List< int >();
        // 선택한 버튼의 순서대로 버튼의 넘버를 담고있는 리스트.
        public List< int > selectedButtonNumList = new List< int >();

        // type 2가지 : isNotice - 노티스                    / isClick - 클릭가능
        public enum Type { isNotice = 1, isClick = 2 }

        // 외부 파라미터가 바뀌어도 게임룰에 영향끼치지 않게 하기위해 선언.
        [System.NonSerialized] public int playCount = Define.G5_1Define.levels[ Define.GameData.levelGrade ];    // 레벨 관련 카운터.
        /// <summary>
        /// Index of the panel in use; it only grows, and is clamped to the last panel.
        /// </summary>
        public int currentLevel = 0;   // 현재 레벨
        /// <summary>
        /// Number of correct clicks this round, and so the index in noticeButtonColorNumList of the
        /// colour the next click must match.
        /// </summary>
        public int currentCountNum = 0;   // 현재 게임의 버튼 카운트
        /// <summary>
        /// Counts the rounds left that deal one colour twice; it is reset to the defined value on
        /// each level change.
        /// </summary>
        [System.NonSerialized] public int sameColorCount = Define.G5_1Define.sameColorCount;    // 같은 색 나올수 있게 카운터.

        /// <summary>
        /// Tween names are these prefixes plus the box index, so each box's running tween can be
        /// stopped by name before a new one starts.
        /// </summary>
        private readonly string noticeActionTag = "noticeAction";
        private readonly string clickActionTag = "clickButtonAction";
        /// <summary>
        /// Shown while memorising and hidden once the notice run starts; if it is unset,
        /// SetMemorizeCondition and SetSelectCondition do nothing at all.
        /// </summary>
        public GameObject memorizeButton;
        // 난이도 단계에 맞는 패널을 세팅하는 함수.
        public void initButtons( int _level )
        {
            // 만약 panels의 카운트보다 파라미터값이 더 크다면 가장 높은 스테이지로 게임보드를 표시할수있게한다.
            if ( panels.Length <= _level )
            {
                // With three panels, a level of 5 becomes 2.
                _level = panels.Length - 1;
            }

            if ( panels[ _level ] == null )
            {
                // A missing panel returns before anything is cleared, so the previous round's box
                // lists stay in use.
                return;
            }

            // 난이도 단계에 맞는 패널을 활성화한다.
            GameObject tPanel = panels[ _level ];

            // 프리뷰버튼 초기화
            if ( noticeButtons.Count != 0 )
            {
                noticeButtons.Clear();
            }

            // 게임버튼 초기화
            if ( clickButtons.Count != 0 )
            {
                clickButtons.Clear();
            }

            // 버튼 눌렀던것 초기화
            if ( selectedButtonNumList.Count != 0 )
            {
                selectedButtonNumList.Clear();
            }

            // 버튼 카운트 초기화
            currentCountNum = 0;



            // 모든 패널을 끈다
            for ( int i = 0; i < panels.Length; ++i )
            {
                if ( panels[ i ] != null )
                {
                    panels[ i ].SetActive( false );
                }
            }

            // 초기화된 패널을 활성화 함.
            tPanel.SetActive( true );

            // 활성화된 패널 버튼들을 불러온다.
            for ( int i = 0; i < tPanel.transform.childCount; ++i )
            {
                // Children are matched by exact name, and their order under the panel fixes each
                // box's index, which is the button number minus one that button events pass in;
                // notice boxes start transparent.
                if ( tPanel.transform.GetChild( i ).gameObject.name.Equals( "NoticeBox" ) )
                {
                    SetAlpha( ( tPanel.transform.GetChild( i ).gameObject ), 0 );
                    noticeButtons.Add( tPanel.transform.GetChild( i ).gameObject );
                }
                else if ( tPanel.transform.GetChild( i ).gameObject.name.Equals( "ClickBox" ) )
                {
                    clickButtons.Add( tPanel.transform.GetChild( i ).gameObject );
                }
            }
        }

        // 게임 진행과 난이도 조절에 따른 버튼 색상 세팅.
        public void MakeQuestion()
        {
            // 난이도 레벨 설정.
            if ( playCount > 0 )
            {
                // playCount counts dealt questions, the first one included; when it reaches zero
                // the next panel is loaded and the count restarts from difficult. For example, a
                // start value of 3 moves to level 1 on the third call, while a start value of zero
                // or less never changes the level.
                playCount--;

                if ( playCount == 0 )
                {
                    currentLevel++;

                    // 만약 버튼패널의 카운트보다 현재 스테이지 레벨이 더 크다면 가장 높은 스테이지로 게임보드를 표시할수있게한다.
                    if ( panels.Length <= currentLevel )
                    {
                        currentLevel = panels.Length - 1;
                    }

                    initButtons( currentLevel );

                    playCount = Define.G5_1Define.difficult;
                    sameColorCount = Define.G5_1Define.sameColorCount;
                }
            }


            // 프리뷰버튼 초기화
            if ( noticeButtonColorNumList.Count != 0 )
            {
                noticeButtonColorNumList.Clear();
            }

            // 게임버튼 초기화
            if ( clickButtonColorNumList.Count != 0 )
            {
                clickButtonColorNumList.Clear();
            }

            // 버튼 눌렀던것 초기화
            if ( selectedButtonNumList.Count != 0 )
            {
                selectedButtonNumList.Clear();
            }

            // 버튼 카운트 초기화
            currentCountNum = 0;

            // 난수 리스트 초기화
            List< int > tNoticeButtonColorNumList = new List< int >();
            List< int > tClickButtonColorNumList = new List< int >();

            // 각자 따로 버튼도 섞여서 나오게 한다.
            if ( sameColorCount > 0 )
            {
                // While sameColorCount lasts, one random colour goes in twice and the rest are
                // added in ascending order until the pool holds noticeButtons.Count entries, so
                // one colour drops out. With four boxes and tRand1 = 2 the pool is 2,2,0,1, and
                // colour 3 is absent.
                sameColorCount--;

                // 같은색 갯수를 만든다.
                int tRand1 = Random.Range( 0, noticeButtons.Count );
                tNoticeButtonColorNumList.Add( tRand1 );
                tNoticeButtonColorNumList.Add( tRand1 );
                tClickButtonColorNumList.Add( tRand1 );
                tClickButtonColorNumList.Add( tRand1 );

                for ( int i = 0; i < noticeButtons.Count; ++i )
                {
                    if ( tRand1 != i )
                    {
                        if ( tNoticeButtonColorNumList.Count < noticeButtons.Count )
                        {
                            tNoticeButtonColorNumList.Add( i );
                            tClickButtonColorNumList.Add( i );
                        }
                    }
                }
            }

            // 나머지는 랜덤으로 돌린다
            else
            {
                // Otherwise each colour index from 0 to noticeButtons.Count - 1 appears exactly
                // once.
                for ( int i = 0; i < noticeButtons.Count; ++i )
                {
                    tNoticeButtonColorNumList.Add( i );
                    tClickButtonColorNumList.Add( i );
                }
            }

            // noticebuttons에 색을 입힌다.
            for ( int i = 0; i < noticeButtons.Count; ++i )
            {
                // Draws without replacement: Remove takes out one matching entry, so a doubled
                // colour can still be drawn a second time. The resulting order in
                // noticeButtonColorNumList is the sequence the player must reproduce.
                int tRand = tNoticeButtonColorNumList[ UnityEngine.Random.Range(0, tNoticeButtonColorNumList.Count) ];
                // 알파값을 0으로 변경
                SetAlpha( noticeButtons[ i ], 0 );

                // 버튼의 컬러 넘버들에 집어넣는다.
                noticeButtonColorNumList.Add( tRand );
                // 중복되지않는 버튼넘버를 리스트에서 삭제함.
                tNoticeButtonColorNumList.Remove( tRand );
            }
            // clickbuttons에 색을 입힌다. (배경 미리 마스킹)
            for ( int i = 0; i < clickButtons.Count; ++i )
            {
                // The click pool is built the same way but drawn separately, so the click boxes
                // hold the same colours in a different order. The pool has noticeButtons.Count
                // entries, so clickButtons.Count must not be larger, and every colour index must
                // fit both sprite arrays.
                int tRand = tClickButtonColorNumList[ UnityEngine.Random.Range( 0, tClickButtonColorNumList.Count ) ];

                // 버튼의 이미지를 변경
                SetImage( i, Type.isClick, tRand );
                // 버튼의numlist를 tnumlist의 i번째원소(랜덤하게섞인 순서)의 색깔번호로 추가 (중복허용)
                clickButtonColorNumList.Add( tRand );
                // 중복되지않는 버튼넘버를 리스트에서 삭제함.

                tClickButtonColorNumList.Remove( tRand );
            }

            // Locks the click boxes until button event 0 starts the notice run.
            SetMemorizeCondition();

            RunClickBtnAction();
        }

        /// <summary>
        /// _type is the 1-based click box number. Example: with notice colours 3,0,1,2 and click
        /// colours 0,2,3,1, the first accepted click is box 3, whose colour 3 matches notice entry
        /// 0, and currentCountNum becomes 1. A wrong colour returns false and changes nothing.
        /// _target must carry a G5_1_GC, which gets OnSuccess once every click box is matched and
        /// deals a new question before this returns true.
        /// </summary>
        public bool CheckButtonType( int _type, GameObject _target )
        {
            // 만약 클릭버튼 개수보다 가진 버튼의 숫자가 더 작을경우 false 반환
            if ( _type > clickButtonColorNumList.Count )
            {
                return false;
            }

            // 만약 버튼의 컬러넘버와 현재 체크되는 버튼의 컬러넘버가 일치할시
            if ( clickButtonColorNumList[ _type - 1 ] == noticeButtonColorNumList[ currentCountNum ] )
            {
                currentCountNum++;
                selectedButtonNumList.Add( _type - 1 );

                // 버튼의 이미지를 변경
                SetImage( _type - 1, Type.isClick, clickButtonColorNumList[ _type - 1 ] );

                // 만약 클릭버튼의 개수와 누른 버튼의 개수가 같아지면 성공.
                if ( clickButtons.Count == currentCountNum )
                {
                    _target.GetComponent< G5_1_GC >().OnSuccess( _type );
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True when this box was already accepted this round, so OnButtonEvent ignores a repeat
        /// click instead of treating it as a mistake.
        /// </summary>
        public bool CheckSelectedButton( int _type )
        {
            bool returnType = false;

            // 현재 누른 버튼의 넘버와 누른 버튼 지역에 기록된 버튼의 넘버가 맞으면
            for ( int i = 0; i < selectedButtonNumList.Count; ++i )
            {
                if ( selectedButtonNumList[ i ] == _type - 1 )
                {
                    returnType = true;
                }
            }
            return returnType;
        }
        // Alpha 조절
        public void SetAlpha( GameObject _target, float _alpha )
        {
            // Stops the target's running tweens and applies a fade of zero duration, so the change
            // is immediate.
            if ( _target == null )
            {
                return;
            }

            iTween2.Stop( _target );
            iTween2.FadeTo( _target, iTween2.Hash(
               "alpha", 0,
               "time", 0
               ) );
        }
        // Scale 조절
        public void SetScale( GameObject _target, Vector2 _scale )
        {
            // Stopping tweens first keeps a running one from overriding the instant scale.
            if ( _target == null )
            {
                return;
            }
            
            iTween2.Stop( _target );
            iTween2.ScaleTo( _target, iTween2.Hash(
               "scale", _scale,
               "time", 0
               ) );
        }
        // 버튼의 이미지 조절 (미리보기시 노티스랑 클릭, 이미지 종류 다 바꿔야됨.)
        public void SetImage( int _targetObjectNum, Type _type, int _imageNum )
        {
            // _imageNum is a colour index used for both sprite arrays, so each array needs an
            // entry for every colour dealt.
            if ( _type == Type.isNotice )
            {
                noticeButtons[ _targetObjectNum ].GetComponent< Image >().sprite = noticeImages[ _imageNum ];
            }
            else if ( _type == Type.isClick )
            {
                clickButtons[ _targetObjectNum ].GetComponent< Image >().sprite = clickImages[ _imageNum ];
            }
        }

        // 버튼을 숨김.
        public void SetHideButton( int _targetObjectNum )
        {
            // Only the sprite changes; the colour stays in clickButtonColorNumList, and
            // CheckButtonType puts the sprite back on a correct click.
            clickButtons[ _targetObjectNum ].GetComponent< Image >().sprite = blackImage;
        }

        // 버튼을 전부 숨김.
        public void SetAllHideButton()
        {
            if ( clickButtons.Count == 0 )
            {
                return;
            }

            for ( int i = 0; i < clickButtons.Count; ++i )
            {
                SetHideButton( i );
            }
        }

        // 클릭가능 버튼 세팅
        public void SetSelectCondition()
        {
            // Sets the notice colours, since MakeQuestion only made those boxes transparent, and
            // then re-enables clicking.
            if ( memorizeButton == null )
            {
                return;
            }

            memorizeButton.SetActive( false );

            // 버튼의 이미지를 변경
            for ( int i = 0; i < noticeButtons.Count; ++i )
            {
                SetImage( i, Type.isNotice, noticeButtonColorNumList[ i ] );
            }

            for ( int i = 0; i < clickButtons.Count; ++i )
            {
                if ( clickButtons[ i ].GetComponent< Button >() )
                {
                    clickButtons[ i ].GetComponent< Button >().enabled = true;
                }

                if ( clickButtons[ i ].GetComponent< G_ButtonAction >() )
                {
                    clickButtons[ i ].GetComponent< G_ButtonAction >().enabled = true;
                }
            }
        }

        // 메모리가능한 버튼 세팅
        public void SetMemorizeCondition()
        {
            if ( memorizeButton == null )
            {
                return;
            }

            // Disables both Button and G_ButtonAction on every click box, so no answer can be
            // given while memorising.
            memorizeButton.SetActive( true );
            for ( int i = 0; i < clickButtons.Count; ++i )
            {
                if ( clickButtons[ i ].GetComponent< Button >() )
                {
                    clickButtons[ i ].GetComponent< Button >().enabled = false;
                }

                if ( clickButtons[ i ].GetComponent< G_ButtonAction >() )
                {
                    clickButtons[ i ].GetComponent< G_ButtonAction >().enabled = false;
                }

                SetScale( clickButtons[ i ], new Vector2( 1.0f, 1.0f ) );
            }
        }

        // 노티스 넣기
        public void RunNoticeAction()
        {
            // Click boxes are blacked out first, so only the notice sequence shows the colours.
            SetAllHideButton();

            // Each box fades in over 0.1 s with a delay of 0.1 s per index; with four boxes, the
            // last starts at 0.3 s and ends at 0.4 s. Clicking is enabled at once by
            // SetSelectCondition, not after the fades finish.
            float tDelayValue = 0.1f;

            for ( int i = 0; i < noticeButtons.Count; ++i )
            {
                if ( noticeButtons[ i ].GetComponent< iTween2 >() )
                {
                    // Stops the previous run's fade for this box, so a repeated press restarts the
                    // sequence.
                    iTween2.StopByName( noticeActionTag + i );
                }

                SetAlpha( noticeButtons[ i ].gameObject, 0 );
                iTween2.FadeTo( noticeButtons[ i ].gameObject, iTween2.Hash(
                    "alpha", 1.0f,
                    "time", tDelayValue,
                    "delay", (tDelayValue*i),
                    "name", noticeActionTag+ i
                    ) );
            }

            SetSelectCondition();
        }

        // 클릭버튼 들어갈 때 동작 넣기
        public void RunClickBtnAction()
        {
            for ( int i = 0; i < clickButtons.Count; ++i )
            {
                if ( clickButtons[ i ].GetComponent< iTween2 >() )
                {
                    iTween2.StopByName( clickActionTag + i );
                }

                // Resets the scale before the punch, so a punch stopped midway does not leave the
                // box at an altered size.
                clickButtons[ i ].transform.localScale = new Vector3( 1.0f, 1.0f, 0.0f );
                FFaniManager.Instance().StopByName( "DefaultScaleAction" );
                iTween2.PunchScale( clickButtons[ i ].gameObject, iTween2.Hash(
                    "amount", new Vector3( 0.3f, 0.3f, 0.0f ),
                    "time", 0.5f,
                    "name", ( clickActionTag + i )
                    ) );
            }
        }
    }


    // 게임의 색상데이터
    public enum ColorType { Red, Sky, Pink, Khaki, Orange, Blue }

    // 시작.
    void Start()
    {
        // Loads panel 0 so the box lists exist before the first question is dealt.
        buttonDatas.initButtons( 0 );
    }

    void LateUpdate()
    {
        InGameUpdate();
    }

    void Update()
    {
        // The ready branch runs once: it sets the time limits and score tiers, deals the first
        // question, and switches the state to schedule.
        switch ( SingleTon< G_Command >.instance.state )
        {
            case G_Command.CommandState.isPlayGameReady:
                InitGameStart( this, Define.G5_1Define.questionLimitTime, Define.G5_1Define.gameLimitTime );

                InitScoreData(
                    Define.G5_1Define.questionPoint,
                    Define.G5_1Define.exellentTimeCount,
                    new G_DAO.ScoreDatas.Scores[] {
                        new G_DAO.ScoreDatas.Scores(0, 1, 1.0f),
                        new G_DAO.ScoreDatas.Scores(1, 2, 0.8f),
                        new G_DAO.ScoreDatas.Scores(2, 3, 0.6f)
                    } );
                SetIsNeedQuestionCount( false );
                
                MakeQuestion();

                SingleTon< G_Command >.instance.SetChangeStatus( G_Command.CommandState.isPlayGameSchedule );
                break;

            case G_Command.CommandState.isPlayGameSchedule:
                if ( SingleTon< G_SubCommand >.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon< G_SubCommand >.instance.timeDatas.questionLimitTime )
                {
                }
                break;
            default:
                break;
        }
    }

    // 문제 확인 버튼이 눌림
    public void MakeQuestion()
    {
        buttonDatas.MakeQuestion();
    }
    // 정답 버튼 선택
    
    public void OnSuccess( int _type )
    {
        // Every correct round deals a fresh question, which also counts toward the level change in
        // ButtonDatas.
        AddCorrectQuestion();

        MakeQuestion();
    }

    // 오답 버튼 선택
    public void OnFail( int _type )
    {
        // A single wrong click ends the round: it is scored as wrong and a new question is dealt.
        AddWrongQuestion();

        MakeQuestion();
    }

    // 버튼 이벤트
    public void OnButtonEvent( int _type )
    {
        // Event 0 is the preview button; other values are 1-based click box numbers. A mismatch
        // leaves the state unchanged, so the second CheckButtonType call also returns false and
        // OnFail runs.
        if ( _type == 0 )
        {
            buttonDatas.RunNoticeAction();
        }
        
        else
        {
            if ( !buttonDatas.CheckSelectedButton(_type) )
            {
                if ( buttonDatas.CheckButtonType( _type, gameObject ) )
                { }
                else
                {
                    if ( !buttonDatas.CheckButtonType( _type, gameObject ) )
                        OnFail( _type );
                }
            }
        }
    }
}
