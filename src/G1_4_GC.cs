using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Same-or-different game controller: shows two rows of shapes, either identical or with exactly
/// one cell changed, and the player answers which it is.
/// </summary>
public class G1_4_GC : InGame<G1_4_GC>
{
    [System.Serializable]
    public class QuestionPanel
    {
        public Sprite[] shape;

        // Each row needs at least levelScale + 1 cells (5 at the top grade); the ones past the
        // cell count are hidden.
        public GameObject[] topCells;
        public GameObject[] bottomCells;

        [System.NonSerialized]
        public List<int> topShape = new List<int>();
        [System.NonSerialized]
        public List<int> bottomShape = new List<int>();

        [System.NonSerialized]
        public bool isSame = false;           // the right answer: true when both rows match

        [System.NonSerialized]
        public int cellCount = new int();

        [System.NonSerialized]
        public int failCount = new int();

        [System.NonSerialized]
        public int level = new int();

        public void Init()
        {
            topShape.Clear();
            bottomShape.Clear();
            failCount = 0;
            level = 0;
        }

        /// <summary>
        /// Fills the top row with random shapes and copies it to the bottom row; half of the time
        /// one bottom cell gets a different shape. This loops forever if shape has only one
        /// sprite.
        /// </summary>
        public void MakeQuestion()
        {
            failCount = 0;

            // levelScale gives the cells for the grade, and reaching the level threshold adds one.
            cellCount = Define.G1_4Define.levelScale[Define.GameData.levelGrade] + level;

            topShape.Clear();
            bottomShape.Clear();

            for (int i = 0; i < cellCount; i++)
            {
                topShape.Add(Random.Range(0, shape.Length));
                bottomShape.Add(topShape[i]);
            }

            isSame = Random.Range(0, 2) == 0 ? true : false;

            if (!isSame)
            {
                int changeIdx = Random.Range(0, cellCount);

                for (int i = 0; i < 1; i++)
                {
                    bottomShape[changeIdx] = Random.Range(0, shape.Length);

                    if (bottomShape[changeIdx] == topShape[changeIdx])
                    {
                        // Repeats the single pass until a different shape comes up.
                        i--;
                    }
                }
            }

            for (int i = 0; i < topCells.Length; i++)
            {
                topCells[i].SetActive(i < cellCount);
                bottomCells[i].SetActive(i < cellCount);

                if (i < cellCount)
                {
                    topCells[i].GetComponent<Image>().sprite = shape[topShape[i]];
                    bottomCells[i].GetComponent<Image>().sprite = shape[bottomShape[i]];
                }
            }
        }

        public bool CheckResult(bool _type)
        {
            return _type == isSame ? true : false;
        }
    }
    public QuestionPanel qPanel = new QuestionPanel();

    int sCount = new int();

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
                    InitGameStart(this, Define.G1_4Define.questionLimitTime, Define.G1_4Define.gameLimitTime);
                    InitScoreData(Define.G1_4Define.questionPoint,
                                  Define.G1_4Define.exellentTimeCount,
                                  new G_DAO.ScoreDatas.Scores(0f, 1f, 1.5f),
                                  new G_DAO.ScoreDatas.Scores(1f, 2f, 1f),
                                  new G_DAO.ScoreDatas.Scores(2f, 3f, 0.5f));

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

    /// <summary>
    /// true is the "same" button and false the "different" button.
    /// </summary>
    public void OnButtonEvent(bool _type)
    {
        // Taps only count during scheduled play.
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        if (qPanel.CheckResult(_type))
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
        AddWrongQuestion();

        qPanel.failCount++;

        // After failLimitCount wrong answers the question is replaced, and failCount goes back to
        // 0 in MakeQuestion.
        if (qPanel.failCount >= Define.G1_4Define.failLimitCount)
        {
            MakeQuestion();
        }
    }

    void MakeQuestion()
    {
        LevelScale(sCount);

        qPanel.MakeQuestion();
    }

    /// <summary>
    /// Correct count below levelScale0 gives level 0, otherwise 1; the threshold differs by
    /// levelGrade.
    /// </summary>
    int LevelScale(int _sCount)
    {
        if (_sCount < Define.G1_4Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0)
        {
            return qPanel.level = 0;
        }
        else
        {
            return qPanel.level = 1;
        }
    }

    void InitGame()
    {
        qPanel.Init();
        sCount = 0;
    }
}
