/*
 * Runs a bus-number game in which one of two buses, both showing the same number, loops across the
 * screen, and the player picks that number from three buttons. RunBusAction resets both buses and
 * picks which one moves, using a chance read from a Define table by difficulty. It returns the
 * number, which ButtonPanel.SetButtonText puts on a random button next to two distinct nearby
 * decoys. A correct click hides the buttons and calls RunCompleteAction, which parks the bus at
 * the center, animates its fill, then calls MakeQuestion again.
 */
using UnityEngine;
using System.Collections.Generic;

public class G3_4_GC : InGame<G3_4_GC>
{
	public GamePanel gamePanel = new GamePanel();

	public ButtonPanel buttonPanel = new ButtonPanel();

	public class GamePanel
	{
		public enum BusType
		{
			isTop = 1, isSide = 2
		}

		/// <summary>
		/// Holds the questions left before difficult rises; it starts from
		/// Define.G3_4Define.difficult and later refills from the grade's entry in levels.
		/// </summary>
		public int gameDifficultCounting = 0;	// 난이도를 올리기 위한 카운팅
		public int difficult = 0;               // 난이도

		[System.NonSerialized]
		public GameObject Bus1;					// 버스 모양 오브젝트 1
		[System.NonSerialized]
		public GameObject Bus2;					// 버스 모양 오브젝트 2

		[System.NonSerialized]
		public Vector3 leftPosition;		// 버스 이동 포지션 좌
		[System.NonSerialized]
		public Vector3 rightPosition;		// 버스 이동 포지션 우
		[System.NonSerialized]
		public Vector3 topPosition;			// 버스 이동 포지션 상
		[System.NonSerialized]
		public Vector3 bottomPosition;		// 버스 이동 포지션 하
		[System.NonSerialized]
		public Vector3 centerPosition;		// 초기화 포지션

		[System.NonSerialized]
		public Vector3 completePosition;	// 최종 완료 포지션
		/// <summary>
		/// Holds the bus moved in the current question, which RunCompleteAction acts on.
		/// </summary>
		[System.NonSerialized]
		public GameObject workingBus;			// 곧 출발할 버스
		readonly string ActionName = "busMove";

		/// <summary>
		/// Lets GamePanel call back into its owner without holding a reference to it;
		/// RunCompleteAction invokes it after its animation.
		/// </summary>
		public delegate void CallBack();

		public void Init(GameObject _parent)
		{
			gameDifficultCounting = Define.G3_4Define.difficult;
			difficult = 0;
			Bus1 = _parent.transform.FindChild("GamePanel").FindChild("Bus1").gameObject;
			Bus2 = _parent.transform.FindChild("GamePanel").FindChild("Bus2").gameObject;

			leftPosition = _parent.transform.FindChild("GamePanel").FindChild("Left").position;
			rightPosition = _parent.transform.FindChild("GamePanel").FindChild("Right").position;
			topPosition = _parent.transform.FindChild("GamePanel").FindChild("Top").position;
			bottomPosition = _parent.transform.FindChild("GamePanel").FindChild("Bottom").position;
			centerPosition = _parent.transform.FindChild("GamePanel").FindChild("Center").position;
		}

		/// <summary>
		/// Difficulty selects the text scale, the chance of moving Bus2 and the bus number; the
		/// returned number is the correct button answer.
		/// </summary>
		public int RunBusAction()
		{
			float size = Define.G3_4Define.textSize[Define.GameData.GetSafeNumber(difficult, Define.G3_4Define.textSize.Length, false)];
			int changeRate = Define.G3_4Define.changeBus[Define.GameData.GetSafeNumber(difficult, Define.G3_4Define.changeBus.Length, false)];
			int busNum = Define.G3_4Define.busNum.GetBusNumber(difficult);
			int answer = busNum;

			// Stops the previous question's looping tween before the buses go back to their start
			// positions.
			if (Bus1.GetComponent<iTween2>())
			{
				iTween2.Stop(Bus1);
			}
			if (Bus2.GetComponent<iTween2>())
			{
				iTween2.Stop(Bus2);
			}

			Bus1.transform.position = rightPosition;
			Bus2.transform.position = topPosition;

			// Integer Random.Range excludes the upper bound, so ranNum runs from 0 to 100; a
			// changeRate of 30 picks Bus2 for 30 of the 101 values.
			int ranNum = Random.Range(0, 101);
			if (changeRate > ranNum)
			{
				workingBus = Bus2;
				completePosition = bottomPosition;
			}
			else
			{
				workingBus = Bus1;
				completePosition = leftPosition;
			}
			// Clears the fill left on this bus by the last completion animation.
			workingBus.transform.FindChild("OImage").GetComponent<UnityEngine.UI.Image>().fillAmount = 0;

			GameObject bus1Text = Bus1.transform.FindChild("Text").gameObject;
			GameObject bus2Text = Bus2.transform.FindChild("Text").gameObject;

			bus1Text.transform.localScale = new Vector3(size, size);
			bus2Text.transform.localScale = new Vector3(size, size);

			bus1Text.GetComponent<UnityEngine.UI.Text>().text = busNum.ToString();
			bus2Text.GetComponent<UnityEngine.UI.Text>().text = busNum.ToString();

			// Bus1 loops from right to left and Bus2 from top to bottom, 0.3 seconds a pass after
			// a 0.5-second wait; the name lets RunCompleteAction stop the loop.
			iTween2.MoveTo(workingBus,
				iTween2.Hash("position", completePosition, "time", 0.3f, "loopType", "loop", "easeType", "linear", "delay", 0.5f, "name", ActionName));

			// Difficulty is counted here, so a rise takes effect from the next RunBusAction on.
			SetDifficultUp();
			
			return answer;
		}

		public void RunCompleteAction(CallBack _callBack)
		{
			if (workingBus.GetComponent<iTween2>())
			{
				iTween2.StopByName(ActionName);
			}

			// Stopping the loop first keeps the tween from pulling the bus away from the center.
			workingBus.transform.position = centerPosition;

			FFani.Serial(
				FFani.Tween(workingBus.transform.FindChild("OImage").GetComponent<UnityEngine.UI.Image>(), "fillAmount", 1f, 0f, 0.2f, 0),
				FFani.Sleep(0.25f)
				)
				.Remind(delegate ()
				{
					_callBack();
				}).Start();
		}

		/// <summary>
		/// For example, with the counter at 3, the third call raises difficult by one and refills
		/// the counter from the grade's entry in levels.
		/// </summary>
		public void SetDifficultUp()
		{
			gameDifficultCounting--;

			if (gameDifficultCounting == 0)
			{
				difficult++;
				gameDifficultCounting = Define.G3_4Define.levels[Define.GameData.levelGrade];
			}
		}
	}

	public class ButtonPanel
	{
		[System.NonSerialized]
		public GameObject button1;
		[System.NonSerialized]
		public GameObject button2;
		[System.NonSerialized]
		public GameObject button3;

		/// <summary>
		/// This is the 0-based index of the button holding the answer; CheckSuccessOrFail numbers
		/// buttons from 1.
		/// </summary>
		[System.NonSerialized]
		public int answerPlace;

		public void Init(GameObject _parent)
		{
			button1 = _parent.transform.FindChild("ButtonPanel").FindChild("Button1").gameObject;
			button2 = _parent.transform.FindChild("ButtonPanel").FindChild("Button2").gameObject;
			button3 = _parent.transform.FindChild("ButtonPanel").FindChild("Button3").gameObject;
		}

		public void SetButtonText(int _answer)
		{
			List<int> numbers = new List<int>();
			List<GameObject> buttons = new List<GameObject>();
			buttons.Add(button1);
			buttons.Add(button2);
			buttons.Add(button3);

			answerPlace = Random.Range(0, 3);

			// Fills numbers slot by slot: the answerPlace slot takes the answer, and each other
			// slot takes a draw not already present.
			while (numbers.Count < 3)
			{
				int diff = 5;
				int num = 0;
				// Below 5 the draw runs from the answer to 9, otherwise within 5 either side; for
				// example, answer 12 draws from 7 to 17 and answer 3 from 3 to 9.
				if (_answer < diff)
				{
					num = Random.Range(_answer, diff * 2);
				}
				else
				{
					num = Random.Range(_answer - diff, _answer + diff + 1);
				}

				// Draws equal to the answer are discarded, so the answer appears only in its own
				// slot, and any slot fills only on a non-answer draw.
				if (_answer != num)
				{
					if (answerPlace == numbers.Count)
					{
						numbers.Add(_answer);
					}
					else
					{
						bool same = false;

						for (int i = 0; i < numbers.Count; i++)
						{
							if (numbers[i] == num)
							{
								same = true;
							}
						}
						if (!same)
						{
							numbers.Add(num);
						}
					}
				}
			}
			for (int i = 0; i < buttons.Count; i++)
			{
				buttons[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = numbers[i].ToString();
			}
		}
		/// <summary>
		/// _type is the 1-based button number, so button 1 matches answerPlace 0.
		/// </summary>
		public bool CheckSuccessOrFail(int _type)
		{
			if (answerPlace+1 == _type)
			{
				return true;
			}
			return false;
		}

		public void SetVisible(bool _value)
		{
			button1.SetActive(_value);
			button2.SetActive(_value);
			button3.SetActive(_value);
		}
	}

	private void Start()
	{
		// The first question appears here, before Update handles the ready state, which only sets
		// up timing and scoring.
		Init();
		MakeQuestion();
	}

	private void Init()
	{
		gamePanel.Init(gameObject);
		buttonPanel.Init(gameObject);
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
				InitGameStart(this, Define.G3_4Define.questionLimitTime, Define.G3_4Define.gameLimitTime);
				SetIsNeedQuestionCount(false);
				InitScoreData(Define.G3_4Define.questionPoint, Define.G3_4Define.exellentTimeCount, new G_DAO.ScoreDatas.Scores(0, 2f, 1f),
					new G_DAO.ScoreDatas.Scores(2f, 3f, 0.8f));
				SetPointTimeControl(true);
				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
				break;
			case G_Command.CommandState.isPlayGameSchedule:
				if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
				{
				}
				break;
			default:
				break;
		}
	}

	public void MakeQuestion()
	{
		buttonPanel.SetVisible(true);
		buttonPanel.SetButtonText(gamePanel.RunBusAction());
	}

	public void OnButtonEnvent(int _type)
	{
		if (buttonPanel.CheckSuccessOrFail(_type))
		{
			AddCorrectQuestion();
			// Hiding the buttons blocks further clicks until MakeQuestion shows them again after
			// the completion animation.
			buttonPanel.SetVisible(false);
			gamePanel.RunCompleteAction(new GamePanel.CallBack(MakeQuestion));
		}
		else
		{
			// A wrong click only records the miss, and the same question stays up.
			AddWrongQuestion();
		}
	}
}
