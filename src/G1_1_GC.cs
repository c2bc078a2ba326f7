/*
 * Drives a two-button game in which a column of eight left/right image slots scrolls one step for
 * each new question, and each press is judged against the question five steps back. When the
 * shared G_Command enters its ready state, Update sets up the InGame base, clears the slots, fills
 * five questions and then switches to the schedule state, where presses count. A correct press
 * adds, places and scrolls in one new question through QuestionPanel.MakeQuestion and may raise
 * difficulty. A wrong press leaves the queue as it is and makes the spaceship and the judged item
 * blink.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class G1_1_GC : InGame<G1_1_GC>
{
    [System.Serializable]
    public class QuestionPanel
    {
        public GameObject spaceship;
        public GameObject questionPanel;

        /// <summary>
        /// Both arrays need at least eight entries, because SetQuestion and MoveQuestions index
        /// them modulo 8 and InitQuestionArray indexes rightArray with leftArray's length.
        /// </summary>
        public GameObject[] leftArray;
        public GameObject[] rightArray;
        /// <summary>
        /// Index 0 is the spaceship target for a true press and index 1 for a false press.
        /// </summary>
        public GameObject[] spaceshipPosition;
        /// <summary>
        /// Only the first two sprites are used; which one is shown, together with its side, sets
        /// the answer direction.
        /// </summary>
        public Sprite[] questionImage;

        public int difficult = 0;
        public int successCount = 0;
        /// <summary>
        /// Counts the questions scrolled in so far; after each MakeQuestion it equals
        /// imageDB.Count.
        /// </summary>
        public int numCount = 0;

        /// <summary>
        /// Slot heights captured by InitQuestionArray; MoveQuestions only moves slots between these
        /// eight fixed heights.
        /// </summary>
        private float[] leftYPos = new float[8];
        private float[] rightYPos = new float[8];

        /// <summary>
        /// Scratch record whose fields are overwritten on every MakeQuestionList call; a copy goes
        /// into imageDB, so stored entries never share it.
        /// </summary>
        public ImageDatas imageDatas = new ImageDatas();
        public List<ImageDatas> imageDB = new List<ImageDatas>();
        public class ImageDatas
        {
            public Sprite leftImage;
            public Sprite rightImage;
            public bool questionDir;
            public bool answerDir;
            public ImageDatas(Sprite _l, Sprite _r, bool _q, bool _a)
            {
                leftImage = _l;
                rightImage = _r;
                questionDir = _q;
                answerDir = _a;
            }
            public ImageDatas()
            {

            }
        }

        /// <summary>
        /// Each pass adds one question, fills its slot and scrolls. The recursion stops once five
        /// questions exist, so the first call after InitQuestionArray adds five and each later call
        /// adds exactly one.
        /// </summary>
        public void MakeQuestion()
        {
            MakeQuestionList();
            SetQuestion();
            MoveQuestions();

            if (imageDB.Count < 5)
            {
                MakeQuestion();
                return;
            }
        }

        /// <summary>
        /// Must run before the first MakeQuestion: it reads slot heights from the current layout
        /// and resets numCount and imageDB together, so their counts stay equal.
        /// </summary>
        public void InitQuestionArray()
        {
            numCount = 0;
            imageDB.Clear();
            difficult = Define.G1_1Define.difficult;

            for (int i = 0; i < leftArray.Length; i++)
            {
                leftArray[i].GetComponent<Image>().enabled = false;
                rightArray[i].GetComponent<Image>().enabled = false;
                leftArray[i].GetComponent<Image>().sprite = null;
                rightArray[i].GetComponent<Image>().sprite = null;
                leftYPos[i] = leftArray[i].transform.position.y;
                rightYPos[i] = rightArray[i].transform.position.y;
            }
        }

        public void SetQuestion()
        {
            // Picks the slot that MoveQuestions carries to position 1 in this same step: numCount
            // 3 gives slot 5, and (5 + 3 + 1) % 8 is 1. imageDB[numCount] is the entry just added,
            // since Count is numCount + 1 here.
            int pos = (8 - (numCount % 8)) % 8;

            leftArray[pos].GetComponent<Image>().sprite = imageDB[numCount].leftImage;
            rightArray[pos].GetComponent<Image>().sprite = imageDB[numCount].rightImage;

            // A null sprite marks the empty side, so only the side that holds the image is shown.
            leftArray[pos].GetComponent<Image>().enabled = leftArray[pos].GetComponent<Image>().sprite == null ? false : true;
            rightArray[pos].GetComponent<Image>().enabled = rightArray[pos].GetComponent<Image>().sprite == null ? false : true;
        }

        // question Area
        public void MakeQuestionList()
        {
            if (imageDB.Count >= 1)
            {
                bool rollAgain = false;

                /* answerDir */
                do
                {
                    // Keeps the previous answer direction unless the roll falls below difficult *
                    // 10; at difficulty 3 it flips with a 30 percent chance.
                    imageDatas.answerDir = UnityEngine.Random.Range(0, 100) >= difficult * 10 ?
                        imageDB[imageDB.Count - 1].answerDir : !imageDB[imageDB.Count - 1].answerDir;

                    // Rejects a draw that would make a run longer than 10 - difficult equal answer
                    // directions: at difficulty 4, if the last six entries all match the draw, it
                    // is rolled again.
                    if (imageDB.Count >= 10 - difficult)
                    {
                        int sameCount = 0;
                        for (int i = 1; i <= 10 - difficult; i++)
                        {
                            if (imageDatas.answerDir == imageDB[imageDB.Count - i].answerDir)
                            {
                                sameCount++;
                            }
                        }

                        rollAgain = sameCount >= 10 - difficult ? true : false;
                    }
                } while (rollAgain);

                /* questionDir */
                Sprite questionDir = questionImage[UnityEngine.Random.Range(0, 100) >= (difficult - 2) * 10 ? 0 : 1];

                // The second sprite comes up with a (difficult - 2) * 10 percent chance, so never
                // below difficulty 3. The side is then chosen so that answerDir is true exactly
                // when the first sprite sits left or the second sits right.
                imageDatas.questionDir = questionDir.name.Equals(questionImage[0].name) ?
                        imageDatas.answerDir : !imageDatas.answerDir;

                // Put Image
                if (imageDatas.questionDir)
                {
                    imageDatas.leftImage = questionDir;
                    imageDatas.rightImage = null;
                }
                else
                {
                    imageDatas.leftImage = null;
                    imageDatas.rightImage = questionDir;
                }
            }
            else
            {
                // The first question has no predecessor, so its side and sprite are both random
                // and answerDir follows from them.
                imageDatas.questionDir = UnityEngine.Random.Range(0, 2) == 0 ? true : false;

                if (imageDatas.questionDir)
                {
                    imageDatas.leftImage = questionImage[UnityEngine.Random.Range(0, 2)];
                    imageDatas.rightImage = null;
                    // The first sprite on the left, or the second on the right, gives true; later
                    // questions keep this same rule.
                    imageDatas.answerDir = imageDatas.leftImage.name.Equals(questionImage[0].name) ? true : false;
                }
                else
                {
                    imageDatas.leftImage = null;
                    imageDatas.rightImage = questionImage[UnityEngine.Random.Range(0, 2)];
                    imageDatas.answerDir = imageDatas.rightImage.name.Equals(questionImage[1].name) ? true : false;
                }
            }

            imageDB.Add(new ImageDatas(imageDatas.leftImage, imageDatas.rightImage, imageDatas.questionDir, imageDatas.answerDir));
        }

        public void MoveQuestions()
        {
            // The five questions made while filling the queue snap into place; later steps animate
            // for 0.12 seconds.
            float moveTime = imageDB.Count > 5 ? 0.12f : 0f;

            for (int i = 0; i < 8; i++)
            {
                // Slot i goes to height index (i + numCount + 1) % 8, so every slot advances one
                // position per step and a question's position equals the steps since it was added.
                iTween2.MoveTo(leftArray[i], iTween2.Hash("y", leftYPos[(i + numCount + 1) % 8],
                    "time", moveTime, "easetype", "linear", "name", "moveTag"));
                iTween2.MoveTo(rightArray[i], iTween2.Hash("y", rightYPos[(i + numCount + 1) % 8],
                    "time", moveTime, "easetype", "linear", "name", "moveTag"));
            }

            // setting Array Position
            for (int i = 0; i < 8; i++)
            {
                // Positions 7 and 0 hide and empty the slot, so it is blank when SetQuestion
                // refills it at position 1.
                if ((i + numCount + 1) % 8 == 0 || (i + numCount + 1) % 8 == 7)
                {
                    leftArray[i].GetComponent<Image>().enabled = false;
                    rightArray[i].GetComponent<Image>().enabled = false;
                    leftArray[i].GetComponent<Image>().sprite = null;
                    rightArray[i].GetComponent<Image>().sprite = null;
                }
                // Position 6 is where the question just judged lands, so it fades out. Position 2
                // restores alpha for slots that faded out on their previous round.
                if ((i + numCount + 1) % 8 == 6)
                {
                    iTween2.FadeTo(leftArray[i], iTween2.Hash("alpha", 0f, "time", moveTime * 0.5));
                    iTween2.FadeTo(rightArray[i], iTween2.Hash("alpha", 0f, "time", moveTime * 0.5));
                }
                if ((i + numCount + 1) % 8 == 2)
                {
                    iTween2.FadeTo(leftArray[i], iTween2.Hash("alpha", 1f, "time", moveTime * 0.5, "easetype", "easeInExpo"));
                    iTween2.FadeTo(rightArray[i], iTween2.Hash("alpha", 1f, "time", moveTime * 0.5, "easetype", "easeInExpo"));
                }
            }

            // Incremented only after placing and moving, which the index in SetQuestion relies on.
            numCount++;
        }

        public bool CheckResult(bool _type)
        {
            iTween2.MoveTo(spaceship, iTween2.Hash("position", spaceshipPosition[_type ? 0 : 1].transform.position,
                "time", 0.07f, "easetype", "linear", "name", "moveTag"));

            // The judged question sits at position 5, five steps old: with numCount 7 it is
            // imageDB[2]. MakeQuestion's five-question fill keeps numCount - 5 from going
            // negative. The spaceship moves whether or not the press is correct.
            return _type == imageDB[numCount - 5].answerDir ? true : false;
        }
    }
    public QuestionPanel questionsPanel = new QuestionPanel();

    void Start()
    {

    }
    void LateUpdate()
    {
        // Runs the base class's per-frame game logic after every Update.
        InGameUpdate();
    }
    void Update()
    {
        // Only the ready state does work: it sets up one round and leaves at once for the schedule
        // state, so the setup runs once per entry into ready.
        switch (SingleTon<G_Command>.instance.state)
        {
            case G_Command.CommandState.isPlayGameReady:
                InitGameStart(this, Define.G1_1Define.questionLimitTime, Define.G1_1Define.gameLimitTime);
                InitScoreData(Define.G1_1Define.questionPoint, Define.G1_1Define.exellentTimeCount,
                    new G_DAO.ScoreDatas.Scores[] {
                    new G_DAO.ScoreDatas.Scores(0f, 0.1f, 0.4f),
                    new G_DAO.ScoreDatas.Scores(0.1f, 0.2f, 0.15f),
                    new G_DAO.ScoreDatas.Scores(0.2f, 0.3f, 0.05f)});

                questionsPanel.InitQuestionArray();
                MakeQuestion();

                SetIsNeedQuestionCount(false);
                SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
                break;

            case G_Command.CommandState.isPlayGameSchedule:
                break;

            default:
                break;
        }
    }

    public void OnButtonEvent(bool _type)
    {
        // Presses are ignored while the first iTween2 found under the panel is of type color or
        // shake.
        if (questionsPanel.questionPanel.GetComponentInChildren<iTween2>())
        {
            if (questionsPanel.questionPanel.GetComponentInChildren<iTween2>().type == "color"
                || questionsPanel.questionPanel.GetComponentInChildren<iTween2>().type == "shake")
            {
                return;
            }
        }

        // Presses are also ignored outside the schedule state, for example before setup has filled
        // the queue.
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        if (questionsPanel.CheckResult(_type))
        {
            OnSuccess(_type);
        }
        else
        {
            OnFail();
        }
    }

    private void OnSuccess(bool _type)
    {
        AddCorrectQuestion();
        questionsPanel.successCount++;
        // Difficulty rises by one every 15 correct answers, up to 9: at 10 the answer-direction
        // run check in MakeQuestionList could never pass.
        if (questionsPanel.successCount != 0 && questionsPanel.successCount % 15 == 0 && questionsPanel.difficult < 9)
        {
            questionsPanel.difficult++;
        }
        // Advancing the queue moves the judged item to position 6 and brings the next one to
        // position 5.
        MakeQuestion();
    }
    private void OnFail()
    {
        AddWrongQuestion();

        // No new question is made on failure, so the same item stays at position 5 and must be
        // answered again. This is the slot whose position (slot + numCount) % 8 is 5: with
        // numCount 5 it is slot 0, which holds imageDB[0].
        int answeredSlot = (8 - (questionsPanel.numCount % 8) + 5) % 8;
        iTween2.ShakeScale(questionsPanel.spaceship, iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0f), "time", 0.08f));
        iTween2.FadeTo(questionsPanel.spaceship, iTween2.Hash("alpha", 0f, "time", 0.01f, "looptype", "pingPong", "name", "twinkle"));
        iTween2.FadeTo(questionsPanel.leftArray[answeredSlot], iTween2.Hash("alpha", 0f, "time", 0.01f, "looptype", "pingPong", "name", "twinkle"));
        iTween2.FadeTo(questionsPanel.rightArray[answeredSlot], iTween2.Hash("alpha", 0f, "time", 0.01f, "looptype", "pingPong", "name", "twinkle"));

        StartCoroutine(StopTwinkle(answeredSlot));
    }

    private IEnumerator StopTwinkle(int _answeredSlot)
    {
        yield return new WaitForSeconds(0.15f);

        iTween2.StopByName(questionsPanel.spaceship, "twinkle");
        iTween2.StopByName(questionsPanel.leftArray[_answeredSlot], "twinkle");
        iTween2.StopByName(questionsPanel.rightArray[_answeredSlot], "twinkle");

        // Stopping a ping-pong fade midway can leave any alpha, so the spaceship and both images
        // are reset to fully visible.
        iTween2.FadeTo(questionsPanel.spaceship, iTween2.Hash("alpha", 1f, "time", 0f));
        iTween2.FadeTo(questionsPanel.leftArray[_answeredSlot], iTween2.Hash("alpha", 1f, "time", 0f));
        iTween2.FadeTo(questionsPanel.rightArray[_answeredSlot], iTween2.Hash("alpha", 1f, "time", 0f));
    }

    private void MakeQuestion()
    {
        questionsPanel.MakeQuestion();
    }
}
