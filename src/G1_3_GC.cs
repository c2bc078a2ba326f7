using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Card memory game controller: lays out discoveredCard face-up cards with different shapes for
/// buttonTime seconds, turns them face down, then shows one of the shapes as the target; a tap
/// is correct only on the card that held it.
/// </summary>
public class G1_3_GC : InGame<G1_3_GC>
{
    [System.Serializable]
    public class QuestionPanel
    {
        // At least as many shapes as the largest discoveredCard entry (8), since no two cards of
        // one question share a shape.
        public Sprite[] shape;
        public Sprite backImage;

        // At least 8 cards; the ones past the card count are hidden.
        public GameObject[] cards;
        public GameObject qImg;

        [System.NonSerialized]
        public List<int> cardShape = new List<int>();  // the shape index on each shown card

        [System.NonSerialized]
        public int cardCount = new int();

        [System.NonSerialized]
        public int answerIdx = new int();     // the card that holds the target shape

        [System.NonSerialized]
        public bool isButtonOn = false;       // false while the cards are face up

        [System.NonSerialized]
        public int level = new int();

        public void Init()
        {
            cardShape.Clear();
            isButtonOn = false;
            level = 0;
        }

        /// <summary>
        /// Deals cardCount distinct shapes face up and hides the target until the cards turn.
        /// </summary>
        public void MakeQuestion()
        {
            isButtonOn = false;
            cardCount = Define.G1_3Define.discoveredCard[level];

            cardShape.Clear();

            for (int i = 0; i < cardCount; i++)
            {
                int rndShape = Random.Range(0, shape.Length);

                if (cardShape.Contains(rndShape))
                {
                    // Draws again until an unused shape comes up.
                    i--;
                    continue;
                }

                cardShape.Add(rndShape);
            }

            for (int i = 0; i < cards.Length; i++)
            {
                cards[i].SetActive(i < cardCount);

                if (i < cardCount)
                {
                    cards[i].GetComponent<Image>().sprite = shape[cardShape[i]];
                }
            }

            answerIdx = Random.Range(0, cardCount);

            qImg.SetActive(false);
        }

        /// <summary>
        /// Turns every card face down and shows the target shape; taps count from here on.
        /// </summary>
        public void TurnCards()
        {
            for (int i = 0; i < cardCount; i++)
            {
                cards[i].GetComponent<Image>().sprite = backImage;
            }

            qImg.GetComponent<Image>().sprite = shape[cardShape[answerIdx]];
            qImg.SetActive(true);

            isButtonOn = true;
        }

        public bool CheckResult(int _idx)
        {
            return _idx == answerIdx ? true : false;
        }
    }
    public QuestionPanel qPanel = new QuestionPanel();

    int sCount = new int();

    IEnumerator TurnCards()
    {
        // The cards stay face up for buttonTime seconds; this time counts toward the question
        // time.
        yield return new WaitForSeconds(Define.G1_3Define.buttonTime);

        qPanel.TurnCards();
    }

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
                    InitGameStart(this, Define.G1_3Define.questionLimitTime, Define.G1_3Define.gameLimitTime);

                    // The question time includes the buttonTime seconds the cards are face up, so
                    // the score bands start at buttonTime.
                    InitScoreData(Define.G1_3Define.questionPoint,
                                  Define.G1_3Define.exellentTimeCount,
                                  new G_DAO.ScoreDatas.Scores(Define.G1_3Define.buttonTime, Define.G1_3Define.buttonTime + 0.5f, 1f),
                                  new G_DAO.ScoreDatas.Scores(Define.G1_3Define.buttonTime + 0.5f, Define.G1_3Define.buttonTime + 1f, 0.5f),
                                  new G_DAO.ScoreDatas.Scores(Define.G1_3Define.buttonTime + 1f, Define.G1_3Define.questionLimitTime, 0.2f));

                    InitGame();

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
        // Taps only count during scheduled play, and not while the cards are face up.
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule || !qPanel.isButtonOn)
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
        // Counted before MakeQuestion so the new question uses the updated level.
        sCount++;
        MakeQuestion();
    }

    void OnFail()
    {
        // The same question stays, so the player can try another card.
        AddWrongQuestion();
    }

    void MakeQuestion()
    {
        LevelScale(sCount);

        qPanel.MakeQuestion();

        // Started by name so a turn still pending from an earlier question can be stopped first.
        StopCoroutine("TurnCards");
        StartCoroutine("TurnCards");
    }

    /// <summary>
    /// Correct count below levelScale0 gives level 0, below levelScale1 gives 1, below
    /// levelScale2 gives 2, below levelScale3 gives 3, otherwise 4; the level indexes
    /// discoveredCard.
    /// </summary>
    int LevelScale(int _sCount)
    {
        Define.G1_3Define.LevelScales scales = Define.G1_3Define.LevelScaleEachRank[Define.GameData.levelGrade];

        if (_sCount < scales.levelScale0)
        {
            return qPanel.level = 0;
        }
        else if (_sCount < scales.levelScale1)
        {
            return qPanel.level = 1;
        }
        else if (_sCount < scales.levelScale2)
        {
            return qPanel.level = 2;
        }
        else if (_sCount < scales.levelScale3)
        {
            return qPanel.level = 3;
        }
        else
        {
            return qPanel.level = 4;
        }
    }

    void InitGame()
    {
        qPanel.Init();
        sCount = 0;
    }
}
