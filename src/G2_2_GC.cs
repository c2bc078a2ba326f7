/*
 * Runs a rock-paper-scissors quiz: each question shows one hand from handList on a coloured box,
 * and the player presses the button whose hand is the answer that the hand and box colour give. In
 * the ready state, Update sets up timing and scoring, records the buttons' starting x positions
 * and asks the first question. In the schedule state it asks a new question whenever the question
 * time runs out. OnButtonEvent checks a press against the answer stored in QuestionPanel. A hit
 * counts correct and raises the difficulty every fourth success; a miss counts wrong and adds
 * penalty time; both then move on to a new question. Higher difficulty makes the reversed colour
 * rule likelier and makes the buttons shuffle more often.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
public class G2_2_GC : InGame<G2_2_GC>
{

	/// <summary>
	/// Holds the question state and the UI it drives; handDatas is the current question, and handDB
	/// keeps each accepted question so that repeats can be checked.
	/// </summary>
	[System.Serializable]
	public class QuestionPanel
	{
        /// <summary>
        /// One answer button: sucSpr is its normal look, which ResetButton restores, and failSpr is
        /// the look SetButtons gives it on a miss.
        /// </summary>
        [System.Serializable]
        public class ButtonDatas
        {
            public GameObject button;
            public Sprite sucSpr;
            public Sprite failSpr;
        }

        /// <summary>
        /// One question: the name of the shown hand, the name of the hand that answers it, and
        /// which box colour rule was used.
        /// </summary>
        public class HandDatas
        {
            public string questionHand;
            public string answerHand;
            public bool boxColorCheck;
            
			public HandDatas(string _q, string _a, bool _b)
            {
                this.questionHand = _q;
                this.answerHand = _a;
                this.boxColorCheck = _b;
            }
            public HandDatas()
            {

            }
        }

		public GameObject boxPanel;
        public GameObject[] handList;
        public ButtonDatas[] buttondatas = new ButtonDatas[3];
        public Sprite[] boxBackground;
        /// <summary>
        /// Target x of each button slot, filled from the buttons' real positions in the ready state
        /// and permuted in place by ChangeButtonPositions, so each shuffle builds on the last one.
        /// </summary>
        public float[] buttonXPos = new float[3];
        public HandDatas handDatas = new HandDatas();
        public List<HandDatas> handDB = new List<HandDatas>();
        /// <summary>
        /// Raised by one every fourth success; it sets both the chance of the reversed colour rule
        /// and the chance of a button shuffle.
        /// </summary>
        public int difficult;
        public int successCount;

		/// <summary>
		/// Order matters: the buttons are reset first, then a new hand and answer are picked, then
		/// the buttons may move and the box punches to mark the new question.
		/// </summary>
		public void MakeQuestion()
		{
            ResetButton();
            RockScissorPaper();

            // Random.Range(0,100) gives 0..99, so at difficult 2 only values below 30 shuffle, a
            // 30 % chance.
            if (Random.Range(0, 100) < (difficult + 1) * 10)
            {
                ChangeButtonPositions();
            }
            Hashtable ht = iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0.0f), "time", 0.5f);
            iTween2.PunchScale(boxPanel, ht);

        }

		public void ChangeButtonPositions()
		{
            // Values 4..9 (six of ten) swap two different slots; values 0..3 rotate all three.
            if (Random.Range(0, 10) > 3)
            {
                int ranA = Random.Range(0, 3);
                int ranB = 0;
                // ranB comes from the two indices other than ranA: 0 picks 1 or 2, 2 picks 0 or 1,
                // and 1 picks 0 or 2.
                ranB = ranA == 0 ? Random.Range(1, 3) : (ranA == 2) ? Random.Range(0, 2) : ((Random.Range(0, 2) == 0) ? 0 : 2);
                float temp = buttonXPos[ranA];
                buttonXPos[ranA] = buttonXPos[ranB];
                buttonXPos[ranB] = temp;
            }
            else
            {
                int ranC = Random.Range(0, 2);
                // Rotation example: slots [a, b, c] become [b, c, a] in this branch and [c, a, b]
                // in the other.
                if (ranC == 0)
                {
                    float temp = buttonXPos[0];
                    buttonXPos[0] = buttonXPos[1];
                    buttonXPos[1] = buttonXPos[2];
                    buttonXPos[2] = temp;
                }
                else
                {
                    float temp = buttonXPos[2];
                    buttonXPos[2] = buttonXPos[1];
                    buttonXPos[1] = buttonXPos[0];
                    buttonXPos[0] = temp;
                }
            }
            // Button i is sent to slot i, where buttonXPos[i] started as its own x, so the
            // shuffled slots move the buttons.
            Hashtable ht_01 = iTween2.Hash("x", buttonXPos[0], "time", 0.3f, "easetype", "easeInOutBack", "name", "moveTag");
            Hashtable ht_02 = iTween2.Hash("x", buttonXPos[1], "time", 0.3f, "easetype", "easeInOutBack", "name", "moveTag");
            Hashtable ht_03 = iTween2.Hash("x", buttonXPos[2], "time", 0.3f, "easetype", "easeInOutBack", "name", "moveTag");

            iTween2.MoveTo(buttondatas[0].button, ht_01);
            iTween2.MoveTo(buttondatas[1].button, ht_02);
            iTween2.MoveTo(buttondatas[2].button, ht_03);
        }

		/// <summary>
		/// Picks a random hand and derives its answer from the box rule, retrying until the
		/// question passes the repeat check below; only the accepted question is added to handDB.
		/// </summary>
		void RockScissorPaper()
		{
            for (int i = 0; i < handList.Length; i++)
            {
                handList[i].SetActive(false);
            }
            handDatas.questionHand = null;
            handDatas.answerHand = null;
            handDatas.boxColorCheck = true;
			
            int handIndex = Random.Range(0, handList.Length);
            this.handDatas.questionHand = handList[handIndex].name;
            handList[handIndex].SetActive(true);
            // The rule is reversed with chance difficult×10 %, e.g. Random.Range(0,100) below 20
            // at difficult 2.
            this.handDatas.boxColorCheck = Random.Range(0, 100) < (difficult * 10) ? false : true;

            // With the first box background, hand 0 is answered by hand 2, hand 1 by hand 0 and
            // hand 2 by hand 1; the second background runs the cycle the other way (0 by 1, 1 by
            // 2, 2 by 0).
            if (this.handDatas.boxColorCheck)
            {
                if (this.handDatas.questionHand.Equals(this.handList[0].name))
                {
                    this.handDatas.answerHand = this.handList[2].name;
                }
                else if (this.handDatas.questionHand.Equals(this.handList[1].name))
                {
                    this.handDatas.answerHand = this.handList[0].name;
                }
                else
                {
                    this.handDatas.answerHand = this.handList[1].name;
                }
                this.boxPanel.GetComponent<Image>().sprite = this.boxBackground[0];
            }
            else
            {
                if (this.handDatas.questionHand.Equals(this.handList[0].name))
                {
                    this.handDatas.answerHand = this.handList[1].name;
                }
                else if (this.handDatas.questionHand.Equals(this.handList[1].name))
                {
                    this.handDatas.answerHand = this.handList[2].name;
                }
                else
                {
                    this.handDatas.answerHand = this.handList[0].name;
                }
                this.boxPanel.GetComponent<Image>().sprite = this.boxBackground[1];
            }

            // If the last two accepted questions both share the new question hand, or both share
            // the new answer, the method calls itself to draw again. This way the same question
            // hand, or the same answer, never comes three times running.
            if (this.handDB.Count >= 2)
            {
                if ((this.handDB[this.handDB.Count - 1].questionHand.Equals(this.handDatas.questionHand) && this.handDB[this.handDB.Count - 2].questionHand.Equals(this.handDatas.questionHand)) ||
                    (this.handDB[this.handDB.Count - 1].answerHand.Equals(this.handDatas.answerHand) && this.handDB[this.handDB.Count - 2].answerHand.Equals(this.handDatas.answerHand)))
                {
                    RockScissorPaper();
                }
                else
                {
                    this.handDB.Add(new HandDatas(this.handDatas.questionHand, this.handDatas.answerHand, this.handDatas.boxColorCheck));
                }
            }
            else
            {
                this.handDB.Add(new HandDatas(this.handDatas.questionHand, this.handDatas.answerHand, this.handDatas.boxColorCheck));
            }
        }

		/// <summary>
		/// _type is 1-based, so button 1 is buttondatas[0]. The method sets both the highlighted
		/// sprite and the Image sprite, and does nothing if any button is unassigned.
		/// </summary>
		public void SetButtons(int _type, bool _state)
		{
			for(int i = 0; i < buttondatas.Length; i++)
			{
				if(buttondatas[i].button == null)
				{
					return;
				}
			}

            
            int buttonTypeNum = _type - 1;
            SpriteState ss = buttondatas[buttonTypeNum].button.GetComponent<Button>().spriteState;

            ss.highlightedSprite = _state ? buttondatas[buttonTypeNum].sucSpr : buttondatas[buttonTypeNum].failSpr;
            buttondatas[buttonTypeNum].button.GetComponent<Image>().sprite = ss.highlightedSprite;
            buttondatas[buttonTypeNum].button.GetComponent<Button>().spriteState = ss;
        }

		public void ResetButton()
		{
			for(int i = 0; i < buttondatas.Length; i++)
			{
				if(buttondatas[i].button == null)
				{
					return;
				}
			}
			
			for(int j = 0; j < buttondatas.Length; j++)
			{
                SpriteState ss = buttondatas[j].button.GetComponent<Button>().spriteState;

                ss.highlightedSprite = buttondatas[j].sucSpr;
				buttondatas[j].button.GetComponent<Image>().sprite = ss.highlightedSprite;
				buttondatas[j].button.GetComponent<Button>().spriteState = ss;
			}
		}

		/// <summary>
		/// A button is judged by the name of handList[_type-1], not by where it sits, so a shuffle
		/// doesn't change which hand a button stands for.
		/// </summary>
		public bool CheckResult(int _type)
		{
            int buttonTypeNum = _type - 1;
            return this.handList[buttonTypeNum].name.Equals (this.handDatas.answerHand) ? true : false;
        }
	}

	public QuestionPanel questionsPanel = new QuestionPanel();

	void Start()
	{
		questionsPanel.difficult = Define.G2_2Define.difficult;
	}

	void LateUpdate()
	{
		InGameUpdate();
	}

	void Update()
	{
		switch(G_Command.instance.state)
		{
			case G_Command.CommandState.isPlayGameReady: // Ready
			{
                InitGameStart(this, Define.G2_2Define.questionLimitTime, Define.G2_2Define.gameLimitTime);

                InitScoreData(Define.G2_2Define.questionPoint, Define.G2_2Define.exellentTimeCount, new G_DAO.ScoreDatas.Scores[]
                    {new G_DAO.ScoreDatas.Scores(0, 1f, 1.0f),
                    new G_DAO.ScoreDatas.Scores(1f, 2f, 0.8f),
                    new G_DAO.ScoreDatas.Scores(2f, 3f, 0.6f)});

                // The positions must be read before the first MakeQuestion, because
                // ChangeButtonPositions only permutes these values.
                for (int i = 0; i < questionsPanel.buttonXPos.Length; i++)
                {
                    questionsPanel.buttonXPos[i] = questionsPanel.buttondatas[i].button.transform.position.x;
                }

                MakeQuestion();
                
                G_Command.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);

			}
			break;
			case G_Command.CommandState.isPlayGameSchedule: // Schedule
			{
				// A question left unanswered past the limit is replaced here without calling
				// AddCorrectQuestion or AddWrongQuestion.
				if(SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
				{
					MakeQuestion();
				}
			}
			break;
		}
	}

	public void OnButtonEvent(int _type)
	{
        // Presses are ignored while the button still carries a move tween from a shuffle.
        if (this.questionsPanel.buttondatas[_type - 1].button.GetComponent<iTween2>() != null)
        {
            if (this.questionsPanel.buttondatas[_type - 1].button.GetComponent<iTween2>().type == "move")
            {
                return;
            }
        }

        if (G_Command.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        if (questionsPanel.CheckResult(_type))
        {
            OnSuccess(_type);
        }
        else
        {
            OnFail(_type);
        }
    }

	void OnSuccess(int _type)
	{
		AddCorrectQuestion();
        questionsPanel.successCount++;
        // Example: the 4th, 8th and 12th successes each raise difficult by one.
        if(questionsPanel.successCount != 0 && questionsPanel.successCount % 4 == 0)
        {
            questionsPanel.difficult++;
        }
        MakeQuestion();
    }

	void OnFail(int _type)
	{
        AddWrongQuestion();
        questionsPanel.SetButtons(_type, false);
        SingleTon<G_SubCommand>.instance.timeDatas.AddPenaltiTime(Define.G2_2Define.penaltiPoint);
        MakeQuestion();
    }

	void MakeQuestion()
	{
		questionsPanel.MakeQuestion();
	}
}
