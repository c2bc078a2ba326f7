/*
 * Runs a number game in which the player presses value buttons until their sum reaches a target
 * shown in a ring of five number slots, indexed modulo 5 by numCount. Each question writes a
 * target into slot (numCount + 4) % 5 and slides every slot one box along. The current target is
 * slot (numCount + 1) % 5. Update builds the first targets when the game is ready and moves on
 * when the question time runs out. A press adds its value to sumNum; an exact hit of the target
 * counts as correct and an overshoot counts as wrong.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class G4_3_GC : InGame<G4_3_GC> {
    [System.Serializable]
    public class QuestionPanel
    {
        public GameObject[] questionBox;
        public GameObject[] questionNum;
        public GameObject[] buttonBox;
        public int numCount = 0;
        public int difficult;
        public int sumNum = 0;
        /// <summary>
        /// Resting positions of the five boxes, captured by InitBoxPosition; slots slide to these x
        /// values.
        /// </summary>
        public Vector3[] boxPosition = new Vector3[5];

        public void MakeQuestion()
        {
            MakeQuestionList();

            MoveQuestions();

            // Recurses from numCount 0 until three targets exist (slots 4, 0 and 1). At numCount
            // 3, slot 4, the first one made, is the current question.
            if (numCount < 3)
            {
                MakeQuestion();
            }
        }

        public int NowQuestionNum() {
            return int.Parse(questionNum[(numCount + 1) % 5].GetComponent<Text>().text);
        }

        public void MakeQuestionList()
        {
            int rand = UnityEngine.Random.Range(0, 100);
            // With a chance of difficulty × 10 percent the target is 5 to 10. Otherwise difficulty
            // 9 always gives 11, difficulty 3 gives 9 to 15, and any other difficulty gives 11 to
            // 15, since Range's integer upper bound is exclusive.
            if (rand < difficult * 10)
            {
                questionNum[(numCount + 4) % 5].GetComponent<Text>().text = UnityEngine.Random.Range(5, 11).ToString();
            }
            else
            {
                questionNum[(numCount + 4) % 5].GetComponent<Text>().text = difficult == 9 ? "11" : 
                    (difficult == 3 ? UnityEngine.Random.Range(9, 16).ToString() : UnityEngine.Random.Range(11, 16).ToString());
            }
        }

        public void MoveQuestions()
        {
            // Moves are instant while the first targets are built. After that, fades take 0.05 s
            // and slides and scales take 0.2 s.
            float time = numCount > 2 ? 0.05f : 0;

            // Fades out the answered target, grows the next one to full size, and fades in the new
            // target. It also shrinks the slot that lands in the last box, which the next call
            // refills.
            iTween2.FadeTo(questionNum[(numCount + 1) % 5], iTween2.Hash("alpha", 0f, "time", time));
            iTween2.ScaleTo(questionNum[(numCount + 2) % 5], iTween2.Hash("scale", new Vector3(1, 1, 1), "time", time * 4));
            iTween2.FadeTo(questionNum[(numCount + 4) % 5], iTween2.Hash("alpha", 1f, "time", time));
            iTween2.ScaleTo(questionNum[(numCount + 5) % 5], iTween2.Hash("scale", new Vector3(0.4f, 0.4f, 0.4f), "time", time * 4));

            // Slot (i + numCount + 1) % 5 slides to box i, so after the increment the current
            // target sits in box 1.
            for (int i = 0; i < questionNum.Length; i++)
                iTween2.MoveTo(questionNum[(i + numCount + 1) % 5], iTween2.Hash("x", boxPosition[i].x, "time", time * 4 , "name" , "moveTag"));

            numCount++;
        }

        /// <summary>
        /// Must run before the first MakeQuestion, since MoveQuestions reads boxPosition. It also
        /// restarts the ring count and reads the difficulty.
        /// </summary>
        public void InitBoxPosition()
        {
            numCount = 0;
            difficult = Define.G4_3Define.difficult;
            for (int i = 0; i < boxPosition.Length; i++)
                boxPosition[i] = questionBox[i].transform.position;
        }

        public bool CheckResult(int _type) {
            return NowQuestionNum() == _type ? true : false;
        }
    }

    public QuestionPanel questionsPanel = new QuestionPanel();

    void Start()
    {

    }

    void LateUpdate()
    {
        InGameUpdate();
    }

    void Update()
    {
        switch (SingleTon<G_Command>.instance.state)
        {
            case G_Command.CommandState.isPlayGameReady://게임 준비상태.
                InitGameStart(this, Define.G4_3Define.questionLimitTime, Define.G4_3Define.gameLimitTime);
                InitScoreData(Define.G4_3Define.questionPoint, Define.G4_3Define.exellentTimeCount,
                    new G_DAO.ScoreDatas.Scores(0f, 1f, 1f),
                    new G_DAO.ScoreDatas.Scores(1f, 2f, 0.8f),
                    new G_DAO.ScoreDatas.Scores(2f, 3f, 0.6f));

                questionsPanel.InitBoxPosition();
                MakeQuestion();
                SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
                break;

            case G_Command.CommandState.isPlayGameSchedule://게임 진행 상태.

                if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
                {
                    // A timeout moves on to the next target without calling AddCorrectQuestion or
                    // AddWrongQuestion here.
                    MakeQuestion();
                }
                break;
        }
    }

    #region 버튼.
    public void OnButtonEvent(int _type)
    {
        // Presses outside the scheduled state are ignored.
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
            return;

        questionsPanel.sumNum += _type;

        // The pressed button shrinks and fades for buttonTime, then springs back. _type is
        // one-based and picks buttonBox[_type - 1].
        StartCoroutine(WaitButton(_type));

        // Once the total reaches the target, it is judged. With target 12, pressing 5, 4 and 3
        // succeeds, while 5, 4 and 5 gives 14 and fails.
        if (questionsPanel.sumNum >= questionsPanel.NowQuestionNum())
        {
            if (questionsPanel.CheckResult(questionsPanel.sumNum))
            {
                OnSuccess();
            }
            else
            {
                OnFail();
            }
        }
    }

    private IEnumerator WaitButton(int _type)
    {
        iTween2.FadeTo(questionsPanel.buttonBox[_type - 1], iTween2.Hash("alpha", 0f, "time", 0.1f));
        iTween2.ScaleTo(questionsPanel.buttonBox[_type - 1], iTween2.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f));
        yield return new WaitForSeconds(Define.G4_3Define.buttonTime);
        iTween2.FadeTo(questionsPanel.buttonBox[_type - 1], iTween2.Hash("alpha", 1f, "time", 0.1f));
        iTween2.ScaleTo(questionsPanel.buttonBox[_type - 1], iTween2.Hash("scale", new Vector3(1, 1, 1), "time", 0.5f, "easetype", "easeOutElastic"));
    }

    private void OnSuccess()
    {
        // Both outcomes go straight to the next target, which clears sumNum.
        AddCorrectQuestion();
        MakeQuestion();
    }

    private void OnFail()
    {
        AddWrongQuestion();
        MakeQuestion();
    }
    #endregion

    #region 문제 생성.
    private void MakeQuestion()
    {
        questionsPanel.sumNum = 0;
        questionsPanel.MakeQuestion();
    }
    #endregion
}
