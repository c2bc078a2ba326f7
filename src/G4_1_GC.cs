/*
 * Runs an operator quiz: three numbers are shown and the player picks which of +, -, x or ÷ joins
 * the first two into the result. QuestionPanel draws each equation, rejects any asked lately or
 * solvable by more than one operator, and recolors the four answer buttons. The MonoBehaviour's
 * Update asks the first question when the command state is ready, and a new one whenever the
 * question time runs out. Button presses are judged only in the schedule state. A right pick, or
 * failLimitCount wrong picks, brings a new question, and the outer MakeQuestion clears failCount
 * before the panel draws it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class G4_1_GC : InGame<G4_1_GC>
{
	public QuestionPanel questionsPanel = new QuestionPanel ();
	[System.Serializable]
	public class QuestionPanel
	{
		/// <summary>
		/// Holds one answer button with its normal sprite and the sprite it shows after a wrong
		/// pick.
		/// </summary>
		[System.Serializable]
		public class ButtonDatas
		{
			public GameObject button;
			public Sprite sucSpr;
			public Sprite failSpr;
		}
		/// <summary>
		/// Holds one equation: the operator sign and the three numbers.
		/// </summary>
		public class NumberDatas
		{
			public string markNumber;
			public int firstNumber;
			public int secondNumber;
			public int resultNumber;

			public NumberDatas (string _mark, int _f, int _s, int _r)
			{
				markNumber = _mark;
				firstNumber = _f;
				secondNumber = _s;
				resultNumber = _r;
			}

			public NumberDatas ()
			{
				
			}
		}

		public GameObject firstText;
		public GameObject secondText;
		public GameObject resultText;
		public GameObject questionPanelObject;
		public int failCount;
		private string[] markList = new string[]{ "+", "-", "x", "÷" };
		/// <summary>
		/// Indexes 0 to 3 match markList, so button _type 1 to 4 stands for +, -, x and ÷.
		/// </summary>
		public ButtonDatas[] buttondatas = new ButtonDatas[4];
		public NumberDatas numberDatas = new NumberDatas ();
		/// <summary>
		/// Lists equations asked lately, oldest first.
		/// </summary>
		public List<NumberDatas> numberDB = new List<NumberDatas> ();

		/// <summary>
		/// Does nothing when any text object or the panel is unassigned. Otherwise it clears the
		/// button marks, draws a fresh equation and plays a punch-scale on the panel.
		/// </summary>
		public void MakeQuestion ()
		{
			if (firstText == null || secondText == null || resultText == null || questionPanelObject == null) {
				return;
			}
			ResetButton ();
			makeNumber ();

			iTween2.PunchScale (questionPanelObject, iTween2.Hash ("amount", new Vector3 (0.3f, 0.3f, 0), "time", 0.5f));
			firstText.GetComponent <Text> ().text = numberDatas.firstNumber.ToString ();
			secondText.GetComponent <Text> ().text = numberDatas.secondNumber.ToString ();
			resultText.GetComponent <Text> ().text = numberDatas.resultNumber.ToString ();
		}

		/// <summary>
		/// Integer Random.Range excludes its upper bound, so secondNumber runs from 1 to difficult.
		/// For ÷, firstNumber is secondNumber times 1 to 10, which makes every division exact; for
		/// example, 3 times 7 gives 21 ÷ 3 = 7. Other operators draw firstNumber from 1 to
		/// difficult, so - can give a negative result.
		/// </summary>
		private void makeNumber ()
		{
			numberDatas.firstNumber = 0;
			numberDatas.secondNumber = 0;
			numberDatas.resultNumber = 0;
			numberDatas.markNumber = string.Empty;

			numberDatas.markNumber = markList [Random.Range (0, markList.Length)];
			numberDatas.secondNumber = Random.Range (1, Define.G4_1Define.difficult + 1);
			if (numberDatas.markNumber.Equals (markList [3])) {
				// A divisor of 1 becomes 2, because n ÷ 1 and n x 1 give the same result and the
				// check below would redraw it.
				numberDatas.secondNumber = (numberDatas.secondNumber == 1) ? ++numberDatas.secondNumber : numberDatas.secondNumber;
				numberDatas.firstNumber = numberDatas.secondNumber * Random.Range (1, 11);
			} else {
				numberDatas.firstNumber = Random.Range (1, Define.G4_1Define.difficult + 1);
			}

			numberDatas.resultNumber = numberDatas.markNumber.Equals (markList [0]) ? numberDatas.firstNumber + numberDatas.secondNumber : numberDatas.markNumber.Equals (markList [1])
			                           ? numberDatas.firstNumber - numberDatas.secondNumber : numberDatas.markNumber.Equals (markList [2]) ? numberDatas.firstNumber * numberDatas.secondNumber : numberDatas.firstNumber / numberDatas.secondNumber;

			// An equation still in numberDB (asked lately) is drawn again by recursion.
			for (int i = 0; i < numberDB.Count; i++) {
				if (numberDatas.firstNumber == numberDB [i].firstNumber && numberDatas.secondNumber == numberDB [i].secondNumber && numberDatas.resultNumber == numberDB [i].resultNumber && numberDatas.markNumber.Equals (numberDB [i].markNumber)) {
					makeNumber ();
					return;
				}
			}

			// Redraws when another operator gives the same result, since the pick would then have
			// two right answers. For example, 2 + 2 = 4 is rejected because 2 x 2 is also 4. ÷ is
			// tested with integer division.
			for (int i = 0; i < markList.Length; i++) {
				if (!numberDatas.markNumber.Equals (markList [i])) {
					if (((markList [i].Equals ("+")) && (numberDatas.resultNumber == numberDatas.firstNumber + numberDatas.secondNumber)) ||
						((markList [i].Equals ("-")) && (numberDatas.resultNumber == numberDatas.firstNumber - numberDatas.secondNumber)) ||
						((markList [i].Equals ("x")) && (numberDatas.resultNumber == numberDatas.firstNumber * numberDatas.secondNumber)) ||
						((markList [i].Equals ("÷")) && (numberDatas.resultNumber == numberDatas.firstNumber / numberDatas.secondNumber)))
					{
						makeNumber ();
						return;
					}
				}
			}
			// Only the last difficult * difficult equations are kept (100 of the 368 valid ones at
			// difficult 10), so one not asked lately is always left to draw.
			if (numberDB.Count >= Define.G4_1Define.difficult * Define.G4_1Define.difficult) {
				numberDB.RemoveAt (0);
			}
			numberDB.Add (new NumberDatas (numberDatas.markNumber, numberDatas.firstNumber, numberDatas.secondNumber, numberDatas.resultNumber));
		}

		/// <summary>
		/// _type is 1-based. The pressed button gets its fail sprite, or its success sprite when
		/// _state is true, as both its image and its highlighted sprite. Nothing changes if any
		/// button is unassigned.
		/// </summary>
		public void SetButtons (int _type, bool _state)
		{
			foreach (ButtonDatas btndatas in buttondatas) {
				if (btndatas.button == null) {
					return;
				}
			}
			int idx = _type - 1;
			// SpriteState is a struct, so it is copied, edited and written back.
			UnityEngine.UI.SpriteState tmp = buttondatas [idx].button.GetComponent <UnityEngine.UI.Button> ().spriteState;
			tmp.highlightedSprite = _state ? buttondatas [idx].sucSpr : buttondatas [idx].failSpr;
			buttondatas [idx].button.GetComponent <UnityEngine.UI.Image> ().sprite = tmp.highlightedSprite;
			buttondatas [idx].button.GetComponent <UnityEngine.UI.Button> ().spriteState = tmp;
		}

		/// <summary>
		/// Puts every button back to its success sprite for a new question, with the same
		/// unassigned-button early return.
		/// </summary>
		public void ResetButton ()
		{
			foreach (ButtonDatas btndatas in buttondatas) {
				if (btndatas.button == null) {
					return;
				}
			}
			for (int i = 0; i < buttondatas.Length; i++) {
				UnityEngine.UI.SpriteState tmp = buttondatas [i].button.GetComponent <UnityEngine.UI.Button> ().spriteState;
				tmp.highlightedSprite = buttondatas [i].sucSpr;
				buttondatas [i].button.GetComponent <UnityEngine.UI.Image> ().sprite = tmp.highlightedSprite;
				buttondatas [i].button.GetComponent <UnityEngine.UI.Button> ().spriteState = tmp;
			}
		}

		/// <summary>
		/// Maps _type 1 to 4 to markList index 0 to 3. It returns true only for the operator the
		/// equation was built with.
		/// </summary>
		public bool CheckResult (int _type)
		{
			int t = _type - 1;
			return markList [t].Equals (numberDatas.markNumber) ? true : false;
		}
	}

	private void Start ()
	{
	
	}
	
	private void LateUpdate ()
	{
		InGameUpdate ();
	}

	private void Update ()
	{
		switch (G_Command.instance.state) {
			case(G_Command.CommandState.isPlayGameReady):
				InitGameStart (this, Define.G4_1Define.questionLimitTime, Define.G4_1Define.gameLimitTime);
				InitScoreData (Define.G4_1Define.questionPoint, Define.G4_1Define.exellentTimeCount, new G_DAO.ScoreDatas.Scores (0f, 1f, 1f), new G_DAO.ScoreDatas.Scores (1f, 2f, 0.8f), new G_DAO.ScoreDatas.Scores (2f, 3f, 0.6f));
				MakeQuestion ();
				G_Command.instance.SetChangeStatus (G_Command.CommandState.isPlayGameSchedule);
				break;
			
			case(G_Command.CommandState.isPlayGameSchedule):
				// When the per-question time reaches its limit, a new question replaces the
				// unanswered one.
				if (G_SubCommand.instance.timeDatas.GetCurrentQuestionTime() >= G_SubCommand.instance.timeDatas.questionLimitTime)
				{
					MakeQuestion ();
				}
				break;

			default:
				break;
		}
	}

	public void OnButtonEvent (int _type)
	{
		// Ignores presses made before or after play.
		if (G_Command.instance.state != G_Command.CommandState.isPlayGameSchedule) {
			return;
		}
		if (questionsPanel.CheckResult (_type)) {
			OnSuccess (_type);
		} else {
			OnFail (_type);
		}
	}

	private void OnSuccess (int _type)
	{
		AddCorrectQuestion ();
		MakeQuestion ();
	}

	/// <summary>
	/// A wrong pick scores a wrong answer, marks that button and adds penalty time. After
	/// failLimitCount misses on the same question, it moves to a new one.
	/// </summary>
	private void OnFail (int _type)
	{
		AddWrongQuestion ();
		questionsPanel.SetButtons (_type, false);
		G_SubCommand.instance.timeDatas.AddPenaltiTime (Define.G4_1Define.penaltiPoint);
		questionsPanel.failCount++;
		if (questionsPanel.failCount >= Define.G4_1Define.failLimitCount) {
			MakeQuestion ();
		}
	}

	private void MakeQuestion ()
	{
		// Clears failCount so each question gets its own allowance of misses.
		questionsPanel.failCount = 0;
		questionsPanel.MakeQuestion ();
	}
}
