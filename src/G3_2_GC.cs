/*
 * Runs a color-card quiz in which the player must find the one button whose card picture no longer
 * matches its color label. Each question shuffles six color indices and labels the buttons of the
 * active level panel with the first shuffled colors. It then repaints one random button with the
 * card of the last shuffled index, and CheckResult accepts a click on a button whose card differs
 * from its label. Correct answers raise successQuestion, which LevelScale maps to a level from 0
 * to 3. A level change swaps the active panel and rebuilds the button list before the question is
 * built, and Update makes a new question whenever the per-question time runs out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class G3_2_GC : InGame<G3_2_GC>
{
	private int	questionCount	= 0;
	private int	successQuestion	= 0;
	private int	levelScale		= 0;
	/// <summary>
	/// Starts at -1, below every level, so the first IsLevelChanged call always reports a change
	/// and the first question loads a panel and its buttons.
	/// </summary>
	private int	preLv			= -1;

	private bool isLevelChanged	= false;

	public ButtonPanel buttonPanel = new ButtonPanel();

	[Serializable]
	public class ButtonPanel
	{
		/// <summary>
		/// The scale that ClearButton and PunchScale restore buttons to; TargetPanelSet sets it per
		/// level, and level 2 keeps whatever the previous level set.
		/// </summary>
		[NonSerialized]
		public Vector3 localScale;
		public Sprite[] cardBG;

		public int failCount, targetPanel;	// 오답 횟수, 타겟 레벨 패널

		/// <summary>
		/// colorString and cardBG are both indexed by the values in colorIdx, so cardBG needs at
		/// least six entries.
		/// </summary>
		private readonly string[] colorString = { "White", "Black", "Red", "Green", "Blue", "Yellow" };
		/// <summary>
		/// Kept between questions, so each SetArray shuffles on top of the previous order.
		/// </summary>
		private int[] colorIdx = { 0, 1, 2, 3, 4, 5};
		private List<int> answerIdx = new List<int>();
		public List<GameObject> buttons = new List<GameObject>();

		public GameObject[] bPanels;	// 레벨 패널
		
		public void SetButtonObject()		// 버튼에 오브젝트 연결
		{
			// Appends the current panel's children; callers empty the list with ListClear first,
			// or buttons from the old panel would stay at the front.
			for(int i = 0; i < bPanels[targetPanel].transform.childCount; i++)
			{
				buttons.Add(bPanels[targetPanel].transform.GetChild(i).gameObject);
			}
		}
		public void ListClear()
		{
			buttons.Clear();
		}
		private void SetArray()
		{
			for(int i = 0; i < colorIdx.Length; i++)
			{
				int temp;
				int random = UnityEngine.Random.Range(0, colorIdx.Length);

				temp = colorIdx[i];
				this.colorIdx[i] = colorIdx[random];
				this.colorIdx[random] = temp;
			}

			// Takes the first childCount shuffled indices as labels, so a panel with more than six
			// children would run past colorIdx.
			for(int i = 0; i < bPanels[targetPanel].transform.childCount; i++)
			{
				answerIdx.Add(colorIdx[i]);
			}
		}

		/// <summary>
		/// Paints each button's card and label from the same index, so before SetAnswer every
		/// button matches its label.
		/// </summary>
		private void SetButton()
		{
			for(int i = 0; i < bPanels[targetPanel].transform.childCount; i++)
			{
				buttons[i].GetComponent<UnityEngine.UI.Image>().sprite = cardBG[answerIdx[i]];
				buttons[i].GetComponentInChildren<UnityEngine.UI.Text>().text = colorString[answerIdx[i]];
			}
		}

		private void SetAnswer()
		{
			// With fewer than six buttons, the last index is never used as a label. For example,
			// with four buttons and order 3,0,5,1,2,4, the chosen button gets card 4 while the
			// labels are 3,0,5,1.
			int random = UnityEngine.Random.Range(0, buttons.Count);
			buttons[random].GetComponent<UnityEngine.UI.Image>().sprite = cardBG[colorIdx[(colorIdx.Length - 1)]];
		}

		private void SetColor()
		{
			// Picks the text color from the sprite after SetAnswer has repainted it: black on
			// cardBG[0], white on any other card.
			for(int i = 0; i < bPanels[targetPanel].transform.childCount; i++)
			{
				if(buttons[i].GetComponent<UnityEngine.UI.Image>().sprite == cardBG[0])
				{
					buttons[i].GetComponentInChildren<UnityEngine.UI.Text>().color = Color.black;
				}

				else
				{
					buttons[i].GetComponentInChildren<UnityEngine.UI.Text>().color = Color.white;
				}
			}
		}

		public void ClearButton()
		{
			for(int i = 0; i < buttons.Count; i++)
			{
				iTween2.Stop(buttons[i]);
				buttons[i].transform.localScale = localScale;
			}
		}

		public bool CheckResult(int _idx)
		{
			if(buttons[_idx].GetComponent<UnityEngine.UI.Image>().sprite != cardBG[answerIdx[_idx]])
			{
				return true;
			}
			
			else
			{
				return false;
			}
		}

		public void MakeQuestion()
		{
			// answerIdx must be emptied because SetArray appends to it, and the four steps must
			// run in this order because each reads what the previous one wrote.
			answerIdx.Clear();

			SetArray();
			SetButton();
			SetAnswer();
			SetColor();
		}

	}

	public System.Collections.IEnumerator PunchScale()
	{
		// Restores the rest size and waits briefly, so each new punch starts from that size.
		for(int i = 0; i < buttonPanel.buttons.Count; i++)
		{
			iTween2.StopByName(buttonPanel.buttons[i], "punchScale");
			buttonPanel.buttons[i].transform.localScale = buttonPanel.localScale;
		}

		yield return new WaitForSeconds(0.01f);

		for(int i = 0; i < buttonPanel.buttons.Count; i++)
		{
			iTween2.PunchScale(buttonPanel.buttons[i], iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0f), "time", 0.5f, "name", "punchScale"));
		}
	}

	private void MakeQuestion()
	{
		buttonPanel.failCount = 0;		// 오답 횟수 초기화
		questionCount++;				// 문제(회수) 추가

		LevelScale(successQuestion);	// 부분별 점수

		IsLevelChanged();				// 난이도 변경 판단

		if (isLevelChanged)
		{
			TargetPanelSet(levelScale);	// 레벨 표시
		}

		buttonPanel.ClearButton();		// 기존 버튼들 제어 초기화
		buttonPanel.MakeQuestion();		// 버튼 생성

		StartCoroutine("PunchScale");
	}

	/// <summary>
	/// Maps a success count to a level using this grade's three thresholds. For example, with
	/// thresholds 5, 10 and 15, a count of 4 gives 0, 7 gives 1, and 15 or more gives 3.
	/// </summary>
	private int LevelScale(int _sCount)
	{
		if (_sCount < Define.G3_2Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0)
		{
			return levelScale = 0;
		}

		if (_sCount >= Define.G3_2Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0 && _sCount < Define.G3_2Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale1)
		{
			return levelScale = 1;
		}

		if (_sCount >= Define.G3_2Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale1 && _sCount < Define.G3_2Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale2)
		{
			return levelScale = 2;
		}

		return levelScale = 3;
	}

	private void IsLevelChanged()
	{
		// Only raises the flag; TargetPanelSet lowers it once the new panel is in place.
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

	private void TargetPanelSet(int _level)		// 레벨 적용
	{
		// On the first question no panel has been shown by this class yet, so nothing is hidden.
		if(questionCount > 1)
		{
			buttonPanel.bPanels[buttonPanel.targetPanel].SetActive(false);
		}

		switch(_level)
		{
			case 0:
				buttonPanel.targetPanel = 0;
				buttonPanel.localScale = new Vector3(1.5f, 1.5f, 1f);
				break;

			case 1:
				buttonPanel.targetPanel = 1;
				buttonPanel.localScale = new Vector3(1.3f, 1.3f, 1f);
				break;

			case 2:
				buttonPanel.targetPanel = 2;
				break;

			case 3:
				buttonPanel.targetPanel = 3;
				buttonPanel.localScale = new Vector3(1f, 1f, 1f);
				break;
		}

		buttonPanel.ListClear();
		buttonPanel.SetButtonObject();
		buttonPanel.bPanels[buttonPanel.targetPanel].SetActive(true);

		isLevelChanged = false;
	}

	public void OnButtonClicked(int _idx)
	{
		// Clicks are ignored outside the play schedule state.
		if(SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
		{
			return;
		}

		if(buttonPanel.CheckResult(_idx))
		{
			OnSuccess();
		}
		else
		{
			OnFail();
		}
	}

	private void OnSuccess()
	{
		successQuestion++;
		buttonPanel.ClearButton();
		AddCorrectQuestion();
		MakeQuestion();
	}

	private void OnFail()
	{
		AddWrongQuestion();

		buttonPanel.failCount++;

		// MakeQuestion resets failCount, so the limit counts wrong clicks on the current question
		// only.
		if(buttonPanel.failCount >= Define.G3_2Define.failLimitCount)
		{
			buttonPanel.ClearButton();
			MakeQuestion();
		}
	}

	/// <summary>
	/// Resetting these before the first MakeQuestion makes a restarted game begin at level 0 with a
	/// forced panel load.
	/// </summary>
	private void InitGame()
	{
		questionCount = 0;
		successQuestion = 0;
		levelScale = 0;
		preLv = -1;
		isLevelChanged = false;
	}

	private void LateUpdate()
	{
		InGameUpdate();
	}

	private void Update()
	{
		switch (SingleTon<G_Command>.instance.state)
		{
			case G_Command.CommandState.isPlayGameReady:
				InitGameStart(this, Define.G3_2Define.questionLimitTime, Define.G3_2Define.gameLimitTime);

				InitScoreData(Define.G3_2Define.questionPoint,
							Define.G3_2Define.exellentTimeCount,
							new	G_DAO.ScoreDatas.Scores(0, 0.5f, 1f),
							new	G_DAO.ScoreDatas.Scores(0.5f, 1f, 0.8f),
							new	G_DAO.ScoreDatas.Scores(1f, 1.5f, 0.4f),
							new	G_DAO.ScoreDatas.Scores(1.5f, 2f, 0.2f),
							new	G_DAO.ScoreDatas.Scores(2f, 5f, 0f));

				InitGame();
				MakeQuestion();

				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
				break;
			case G_Command.CommandState.isPlayGameSchedule:
				// A timeout moves on to a new question without recording a wrong answer.
				if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
				{
					MakeQuestion();
				}
				break;
			default:
				break;
		}
	}
}
