using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller for the sum minigame: cards flip to show numbers, blue ones add and red ones take
/// away, and the player picks the total from the answer buttons.
/// </summary>
public class G5_2_GC :  InGame< G5_2_GC >
{
    public Datas datas = new Datas();
	
	// 게임의 수학적 해설
    //      최종적으로 총 점수를 계산하는 코드들.
    //      퀘스션들 중 랜덤으로 문제를 추출하고 각 답안의 개수만큼 + = -로 선택.
    //      선택한 문제들 중 랜덤으로 하나의 답이 선택되어 선택된 답의 합이 최종의 point가 됨.
    
    // 생성된 값을 답안에 추가 및 감산.(정답 추가 후 답안 만들어야함.)
    // 만약 값이 0보다 작다면 다시 문제만들기 진행.
    [System.Serializable]
    public class Datas
    {
        public GameObject questionPanel;
        public GameObject answerPanel;
        public GameObject[] qPanels;
        public GameObject[] aPanels;

        // 현재 사용중인 퀘스션 패널과 답안 패널의 인덱스
        [System.NonSerialized] public int targetQPanel = 0;
        [System.NonSerialized] public int targetAPanel = 0;

        // 게임 레벨조절을 위한 rangeLevel int.
        public int rangeLevel = 0;
        
        // 답안에 뜰 문제들의 위치를 설정
        public List<GameObject> questionCard = new List<GameObject>();
        // 답안에 뜰 답안들의 위치를 설정
        public List<GameObject> answerBtn = new List<GameObject>();
        
        // 문제 빈 카드의 기본 이미지
        public Sprite[] cardBG;
        // 주어질 답안을 담는 랜덤한 숫자
        private List<int> randNum = new List<int>();
        // 주어진 숫자들을 담은 답안 리스트
        private List<int> answerList = new List<int>();
        // 카드별 파란색 여부
        private List<bool> isBlue = new List<bool>();
        // 정답 추가
        public int answer = 0;
        // 정 * 오 휴먼 버그 허용 카운트
        public int failCount = 0;

        // 스핀 카드를 돌릴 순서를 집어넣는 리스트
        public List<int> spinOrder = new List<int>();

        // enum 타입2 : 카드 색상에 따른 부호
        private enum ColorState { Blue = +1, Red = -1 }

        // enum타입3 : 덧셈 * 뺄셈 선택
        private enum PlusMinus { Plus = +1, Minus = -1}

        private ColorState cs;
        private PlusMinus pm;

        // 카드의 순서를 랜덤하게 섞어준 리스트를 생성
        public void RandSpinCard()
        {
            var tp = 0;
            var swap = 0;

            // Swaps each slot with a random one; spinOrder must already hold one entry per card,
            // filled by SetQuestionCard.
            for (int i = 0; i < qPanels[targetQPanel].transform.childCount; i++)
            {
                swap = Random.Range(0, qPanels[targetQPanel].transform.childCount);
                tp = spinOrder[i];
                spinOrder[i] = spinOrder[swap];
                spinOrder[swap] = tp;
            }
        }
        
        // 랜덤 숫자를 만든 리스트를 생성
        public void RandQuestion()
        {
            for (int i = 0; i < qPanels[targetQPanel].transform.childCount; i++)
            {
                // Values run from 1 to rangeScales[rangeLevel], inclusive; the +1 is needed
                // because the upper bound of Random.Range is excluded.
                randNum.Add(Random.Range(1, Define.G5_2Define.rangeScales[ rangeLevel ] + 1));
            }
        }

        // 게임에 사용될 카드 오브젝트를 해당 리스트에 넣어준다.
        public void SetQuestionCard()
        {
            for (int i = 0; i < qPanels[targetQPanel].transform.childCount; i++)
            {
                questionCard.Add(qPanels[targetQPanel].transform.GetChild(i).gameObject);
                // spinOrder starts as 0..n-1 and is shuffled in place for each question; it is
                // only rebuilt when the level changes.
                spinOrder.Add(i);
            }
        }

        public void SetAnswerBtn()
        {
            for (int i = 0; i < aPanels[targetAPanel].transform.childCount; i++)
            {
                answerBtn.Add(aPanels[targetAPanel].transform.GetChild(i).gameObject);
            }
            
            // Stores the first button's scale as the value all answer buttons go back to after a
            // punch.
            localScale = answerBtn[0].transform.localScale;
        }

        // 퀘스션 카드의 기본 BG를 세팅 (중립)
        public void SetDefaultBG()
        {
            for (int i = 0; i < qPanels[targetQPanel].transform.childCount; i++)
            {
                questionCard[i].GetComponent< Image >().sprite = cardBG[2];
            }
        }

        // SpinCard용 개별 Question 세팅기
        public void SetQuestion(int i)
        {
            if (isBlue[i])
            {
                cs = ColorState.Blue;
                // cardBG holds blue at 0, red at 1 and neutral at 2.
                questionCard[i].GetComponent< Image >().sprite = cardBG[0];
            }            
            else
            {
                cs = ColorState.Red;                
                questionCard[i].GetComponent<Image> ().sprite = cardBG[1];
            }
            
            questionCard[i].transform.GetChild(0).GetComponent<Text>().text = randNum[i].ToString();
        }

        // 퀘스션들의 +, - 개수에 따른 정답 선택 (계산 미리 해버림)
        public void PreSetQuestion()
        {
            for (int i = 0; i < qPanels[targetQPanel].transform.childCount; i++)
            {
                // Red is chosen when the roll is at or under redScale*10. With redScale 3, rolls
                // 0..30 give red, which is 31 out of 100.
                if (Random.Range(0, 100) > Define.G5_2Define.redScale * 10)
                {   
                    isBlue.Add(true);
                    cs = ColorState.Blue;
                }
                else
                {
                    isBlue.Add(false);
                    cs = ColorState.Red;
                }

                // ColorState의 (int)를 참조해서 계산 +
                answer += (randNum[i] * (int)cs);
            }            
        }

        // 답안 버튼 리스트 작성 함수
        public void SetAnswerList()
        {
            // 비교 연산 처리를 해줄 int
            var rand = 0;
            // swap을 해줄 랜덤 인덱싱 int
            var swap = 0;
            var tp = 0;

            // Fills every button but one with a wrong value; the last one gets the real answer.
            for (int i = 0; i < aPanels[targetAPanel].transform.childCount - 1; i++)
            {
                if (Random.Range(0, 100) > Define.G5_2Define.plusMinus * 10)
                {
                    pm = PlusMinus.Plus;
                }
                else
                {
                    pm = PlusMinus.Minus;
                }

                rand = Random.Range(1, Define.G5_2Define.answerRange + 1);

                // Decoys must be positive and different from each other, so a rejected roll
                // repeats the step; if few values qualify, this can run for a long time.
                if (!answerList.Contains(answer + ((int)(pm) * rand)) && (answer + ((int)(pm) * rand)) > 0)
                {
                    answerList.Add(answer + ((int)(pm) * rand));
                }
                else
                {
                    i--;
                }
            }

            // The answer is added last and then mixed in by random swaps.
            answerList.Add(answer);
            
            for (int i = 0; i < aPanels[targetAPanel].transform.childCount; i++)
            {
                swap = Random.Range(0, aPanels[targetAPanel].transform.childCount);
                tp = answerList[i];
                answerList[i] = answerList[swap];
                answerList[swap] = tp;
            }
        }

        public void SetAnswer()
        {
            for (int i = 0; i < aPanels[targetAPanel].transform.childCount; i++)
            {
                answerBtn[i].transform.GetChild(0).GetComponent< Text >().text = answerList[i].ToString();
            }
        }

        public void ListClear()
        {
            randNum.Clear();
            answerList.Clear();
            isBlue.Clear();
        }

        public void TargetClear()
        {
            questionCard.Clear();
            answerBtn.Clear();
            spinOrder.Clear();
        }

        //  레벨에 따른 panel과 qpanel 패킹 함수.
        public void SetTargetMember()
        {
            SetQuestionCard();
            SetAnswerBtn();
        }

        // 버튼의 튕김 스케일을 회복
        private Vector3 localScale;

        public void ResetButtonScale()
        {
            for( int i = 0; i < aPanels[ targetAPanel ].transform.childCount; ++i )
            {
                iTween2.Stop( answerBtn[ i ] );
                answerBtn[ i ].transform.localScale = localScale;
            }
        }
        
        // 문제 생성 함수
        public void MakeQuestion()
        {
            answer = 0;
            ListClear();

            RandQuestion();
            SetDefaultBG();
            RandSpinCard();
            
            PreSetQuestion();
        }

        public void MakeAnswer()
        {
            SetAnswerList();
            SetAnswer();
        }

        // 정답을 체크할 함수 ( 실시간으로 해줄 필요는 없다.)
        // 반환값은 숫자의 index번호
        // 만약 정답이면 true, 오답이면 false 반환.
        public bool IsSuccess( int _idx )
        {
            // Checks the button's shown text rather than its index, since the list was shuffled.
            if ( answerBtn[ _idx ].transform.GetChild(0).GetComponent< Text >().text == answer.ToString() )
            {
                return true;
            }
            return false;
        }
    }

    private int successQuestion = 0;
    private int levelScale = 0;
    // 이전 스테이지의 레벨스케일을 담을 변수
    private int preLv = -1;
    /// <summary>
    /// Set when levelScale changes; TargetPanelSet clears it after switching panels.
    /// </summary>
    private bool isLevelChanged = false;
    private int questionCount = 0;
    
    public GameObject memorizedBtn;
    // 카드의 확률적 회전을 구현할 코루틴
    private IEnumerator SpinCard()
    {        
        // A short wait before the first flip.
        yield return new WaitForSeconds(0.05f);
        
        for (int i = 0; i < datas.qPanels[ datas.targetQPanel ].transform.childCount; i++)
        {
            // iTween Rotate to (0f, 90f, 0f);
            iTween2.RotateTo(datas.questionCard[datas.spinOrder[i]], new Vector3(0f, 90f, 0f), 0.2f);

            yield return new WaitForSeconds(0.1f);            

            // Changes the card face halfway through the flip, when the card is edge-on, so the
            // change cannot be seen.
            datas.SetQuestion(datas.spinOrder[i]);

            // iTween Rotate to (0f, 0f, 0f);
            iTween2.RotateTo(datas.questionCard[datas.spinOrder[i]], new Vector3(0f, 0f, 0f), 0.2f);
        }

        // Answers are built only after every card has been shown; only then can the player
        // go on to them.
        datas.MakeAnswer();
        memorizedBtn.GetComponent<Button>().interactable = true;
    }
    // 문제 미리보기 버튼
    
    //
    //  문제 확인 버튼 ( 답을 해주지 않고 대기상태로 만드는게 중요 )
    //
    
    public void MemorizedBtn()
    {
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        datas.questionPanel.SetActive(false);
        datas.answerPanel.SetActive(true);
    }
    // 보기 버튼 선택
    //
    //  정답 및 오답 체크 함수
    //
    public void OnButtonClicked(int _idx)
    {
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        if (datas.IsSuccess(_idx))
        {
            OnSuccess();
        }
        else
        {
            OnFail();
        }
    }
    
    // 게임 진행을 해줄 퀘스션 생성 함수 (실행 해주는 함수와 구분되었음.)
    private void MakeQuestion()
    {

        // Puts back the scale of the memorise button, which may still be changed from an earlier
        // tween.
        memorizedBtn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        memorizedBtn.GetComponent<Button>().interactable = false;

        if (questionCount > 0)
        {
            datas.ResetButtonScale();
        }
        
        datas.failCount = 0;

        // 퀘스쳔 창을 나오게 하도록 조정                
        datas.answerPanel.SetActive(false);
        datas.questionPanel.SetActive(true);

        // 성공한 문제 수에 따라 levelScale 값을 뽑는다.
        LevelScale(successQuestion);

        // Level에 따른 범위들 조정
        IsLevelChanged();
        
        if (isLevelChanged)
        {
            TargetPanelSet(levelScale);
        }

        datas.MakeQuestion();

        // A negative total throws the question away and makes it again through recursion; every
        // retry reruns the level and panel checks first.
        if ( datas.answer < 0 )
        {
            MakeQuestion();
        }
        else
        {
            // 코루틴 실행 -> 레벨에 따른 카드돌리기 타임.
            StartCoroutine("SpinCard");
        
            questionCount++;
        }
    }

    // Level에 따른 정답 개수의 조절스케일 함수.
    private int LevelScale(int _sCount)
    {
        // levelScaleEachRank의 성공한문제 개수에 따른 레벨스케일 뽑기.
        if (_sCount < Define.G5_2Define.LevelScaleEachRank[ Define.GameData.levelGrade ].levelScale0)
        {
            // levelScale0..2 are ascending thresholds of successful answers for the player's
            // grade, and they give levels 0 to 3.
            return levelScale = 0;
        }
        else if (_sCount >= Define.G5_2Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0 &&
            _sCount < Define.G5_2Define.LevelScaleEachRank[ Define.GameData.levelGrade ].levelScale1)
        {
            return levelScale = 1;
        }
        else if (_sCount >= Define.G5_2Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale1 &&
            _sCount < Define.G5_2Define.LevelScaleEachRank[ Define.GameData.levelGrade ].levelScale2)
        {
            return levelScale = 2;
        }
        else
        {
            return levelScale = 3;
        }
    }
    // isLevelChanged bool변수을 통해서 레벨이 바뀌었는가 체크 (한번만 판단하는 목적)
    private void IsLevelChanged()
    {
        if (preLv != levelScale)
        {
            isLevelChanged = true;
            preLv = levelScale;
        }
        else
        {
            return;
        }
    }

    // questionPanel의 개수 조절 ( 범위값을 늘려줌 ) -> LevelScale( int 현재레벨 )함수를 불러와서 조절중임.
    private void TargetPanelSet(int _level)
    {
        datas.aPanels[datas.targetAPanel].SetActive(false);
        datas.qPanels[datas.targetQPanel].SetActive(false);
            
        // Clears the old card and button lists so SetTargetMember only adds the new panel's
        // children.
        datas.TargetClear();

        switch (_level)
        {
            case 0:
                datas.targetAPanel = 0;
                datas.targetQPanel = 0;
                datas.rangeLevel = 0;
                break;

            case 1:
                datas.targetAPanel = 1;
                datas.targetQPanel = 1;
                datas.rangeLevel = 0;
                break;

            case 2:
                datas.targetAPanel = 1;
                datas.targetQPanel = 1;
                datas.rangeLevel = 1;
                break;

            case 3:
                datas.targetAPanel = 2;
                datas.targetQPanel = 2;
                datas.rangeLevel = 1;
                break;
        }

        // The lists must be rebuilt before the panels are shown and before datas.MakeQuestion uses
        // them.
        datas.SetTargetMember();

        datas.aPanels[datas.targetAPanel].SetActive(true);
        datas.qPanels[datas.targetQPanel].SetActive(true);
        
        isLevelChanged = false;
    }

    // 스벅에서 정답 처리를 해주어야 한다.
    private void OnSuccess()
    {
        successQuestion++;
        AddCorrectQuestion();
        MakeQuestion();
    }
        
    // 실패 처리를 해줘야함.
    private void OnFail()
    {
        AddWrongQuestion();
        datas.failCount++;        

        // Wrong picks keep the same question until failLimitCount is reached.
        if (datas.failCount >= Define.G5_2Define.failLimitCount)
        {
            MakeQuestion();            
        }
    }

    // 보드의 초기화 및 값 리스트를 뽑아낸다.
    private void InitGame()
    {
        successQuestion = 0;
        questionCount = 0;
        levelScale = 0;
        preLv = -1;
        isLevelChanged = false;
    }

    void LateUpdate()
    {
        InGameUpdate();
    }

    void Update()
    {
        switch ( SingleTon< G_Command >.instance.state )
        {
            case G_Command.CommandState.isPlayGameReady:
                InitGameStart( this, Define.G5_2Define.questionLimitTime, Define.G5_2Define.gameLimitTime );

                InitScoreData(
                    Define.G5_2Define.questionPoint,
                    Define.G5_2Define.exellentTimeCount,
                    new G_DAO.ScoreDatas.Scores[] {
                        new G_DAO.ScoreDatas.Scores(0, 1, 1.5f),
                        new G_DAO.ScoreDatas.Scores(1, 2, 1.0f),
                        new G_DAO.ScoreDatas.Scores(2, 3, 0.5f),
                        new G_DAO.ScoreDatas.Scores(3, 5, 0.1f)
                    } );
                SetIsNeedQuestionCount( false );
                
                // Reset before the first MakeQuestion so that preLv -1 forces the starting panels
                // to be set.
                InitGame();
                MakeQuestion();

                SingleTon< G_Command >.instance.SetChangeStatus( G_Command.CommandState.isPlayGameSchedule );
                break;

            case G_Command.CommandState.isPlayGameSchedule:
                break;
            default:
                break;
        }
    }
}
