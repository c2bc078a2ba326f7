using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Odd-one-out game controller: shows levelScale cards that all carry the same shape except one,
/// and scores a tap as correct only on the card with the odd shape.
/// </summary>
public class G1_2_GC : InGame<G1_2_GC>
{
    [System.Serializable]
    public class QuestionPanel
    {
        public Sprite[] shape;

        // At least as many cards as the largest levelScale entry (6); the ones past the card
        // count are hidden.
        public GameObject[] cards;

        [System.NonSerialized]
        public int cardCount = new int();

        [System.NonSerialized]
        public int baseShape = new int();

        [System.NonSerialized]
        public int oddShape = new int();

        [System.NonSerialized]
        public int answerIdx = new int();     // the card with the odd shape

        [System.NonSerialized]
        public int failCount = new int();

        public void Init()
        {
            // The card count depends only on the grade, so it stays the same for the whole game.
            cardCount = Define.G1_2Define.levelScale[Define.GameData.levelGrade];
            failCount = 0;

            for (int i = 0; i < cards.Length; i++)
            {
                cards[i].SetActive(i < cardCount);
            }
        }

        /// <summary>
        /// Picks two different shapes and puts the odd one on one random card. This loops forever
        /// if shape has only one sprite.
        /// </summary>
        public void MakeQuestion()
        {
            failCount = 0;

            baseShape = Random.Range(0, shape.Length);

            for (int i = 0; i < 1; i++)
            {
                oddShape = Random.Range(0, shape.Length);

                if (oddShape == baseShape)
                {
                    // Repeats the single pass until a different shape comes up.
                    i--;
                }
            }

            answerIdx = Random.Range(0, cardCount);

            for (int i = 0; i < cardCount; i++)
            {
                cards[i].GetComponent<Image>().sprite = shape[i == answerIdx ? oddShape : baseShape];
            }
        }

        public bool CheckResult(int _idx)
        {
            // Judged by index, not by sprite, so the result does not depend on the sprites being
            // distinct assets.
            return _idx == answerIdx ? true : false;
        }
    }
    public QuestionPanel qPanel = new QuestionPanel();

    void LateUpdate()
    {
        InGameUpdate();
    }

    void Update()
    {
        switch (SingleTon<G_Command>.instance.state)
        {
            case G_Command.CommandState.isPlayGameReady:
                {
                    InitGameStart(this, Define.G1_2Define.questionLimitTime, Define.G1_2Define.gameLimitTime);
                    InitScoreData(Define.G1_2Define.questionPoint,
                                  Define.G1_2Define.exellentTimeCount,
                                  new G_DAO.ScoreDatas.Scores(0f, 1f, 1f),
                                  new G_DAO.ScoreDatas.Scores(1f, 2f, 0.8f),
                                  new G_DAO.ScoreDatas.Scores(2f, 3f, 0.6f));

                    qPanel.Init();

                    // Question count is turned off here, so the game runs on the overall time
                    // limit.
                    SetIsNeedQuestionCount(false);

                    MakeQuestion();

                    SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
                }
                break;

            case G_Command.CommandState.isPlayGameSchedule:
                {

                }
                break;
        }
    }

    public void OnButtonClicked(int _idx)
    {
        // Taps only count during scheduled play.
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        if (qPanel.CheckResult(_idx))
        {
            OnSuccess();
        }
        else
        {
            OnFail();
        }
    }

    void OnSuccess()
    {
        AddCorrectQuestion();
        MakeQuestion();
    }

    void OnFail()
    {
        AddWrongQuestion();

        qPanel.failCount++;

        // After failLimitCount wrong taps the question is replaced, and failCount goes back to 0
        // in MakeQuestion.
        if (qPanel.failCount >= Define.G1_2Define.failLimitCount)
        {
            MakeQuestion();
        }
    }

    void MakeQuestion()
    {
        qPanel.MakeQuestion();
    }
}
