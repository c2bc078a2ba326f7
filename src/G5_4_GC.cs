/*
 * Runs a counting game in which figures walk from three start points into a red house and a blue
 * house, and some of them turn back. The player presses one of three buttons to say whether red
 * got more, both got the same, or blue got more. Each round, MakeQuestion resets both counts,
 * picks one movement pattern, builds a list of distinct start times and points for each house and
 * spawns one figure per entry; a figure's animation callback adds to its house's enterNumber when
 * it ends inside. WaitMove shows the buttons after a delay set by the pattern, and OnButtonEvent
 * compares the pressed index with the two counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class G5_4_GC : InGame<G5_4_GC>
{
	public QuestionPanel questionsPanel = new QuestionPanel();

	public class QuestionPanel
	{
		public GameObject buttonPanel;
		public GameObject middleLine;

		public int difficult;
		public int correctAnswer;

		public Line redHouse;
		public Line blueHouse;

		public List<MakingList> redList = new List<MakingList>();
		public List<MakingList> blueList = new List<MakingList>();

		public class Line
		{
			public GameObject parent;
			public GameObject endPoint;
			public GameObject[] startPoints = new GameObject[3];
			/// <summary>
			/// Counts the figures that have finished inside this house. MakeQuestion resets it each
			/// round, and the animation callbacks only add to it.
			/// </summary>
			public int enterNumber;

			/// <summary>
			/// Requires children named EndPoint and StartPoint1 to StartPoint3 under _panel.
			/// </summary>
			public Line(GameObject _panel, int _num)
			{
				parent = _panel;
				endPoint = _panel.transform.FindChild("EndPoint").gameObject;
				for (int i = 0; i < startPoints.Length; i++)
				{
					startPoints[i] = _panel.transform.FindChild("StartPoint" + (i + 1).ToString()).gameObject;
				}
				enterNumber = _num;
			}

			public void AddEnterPoint()
			{
				enterNumber++;
			}
		}
		public class MakingList
		{
			/// <summary>
			/// Always a multiple of 0.12 from 0 to 0.72 seconds, computed the same way each time,
			/// so the exact float comparison in MakeList matches equal draws.
			/// </summary>
			public float waitTime;
			public int startPoint;

			public MakingList()
			{

			}

			public MakingList(float _waitTime, int _startPoint)
			{
				waitTime = _waitTime;
				startPoint = _startPoint;
			}
		}

		/// <summary>
		/// Fills _list with _listLength entries whose (waitTime, startPoint) pairs are all
		/// distinct, redrawing on any repeat; there are 7 times by 3 points, 21 pairs in all. One
		/// entry is added even when _listLength is 0 or less.
		/// </summary>
		public void MakeList(List<MakingList> _list, int _listLength)
		{
			_list.Clear();
            _list.Add(new MakingList(0.12f * Random.Range(0, 7), Random.Range(0, 3)));
			for (int i = 0; i < _listLength - 1; i++)
			{
				float waitTime;
				int startPoint;
				bool sameNumber = false;

				do
				{
					waitTime = 0.12f * Random.Range(0, 7);
					startPoint = Random.Range(0, 3);
					sameNumber = false;
					foreach (MakingList ml in _list)
					{
						if (ml.waitTime == waitTime && ml.startPoint == startPoint)
						{
							sameNumber = true;
							break;
						}
					}
				} while (sameNumber);

				_list.Add(new MakingList(waitTime, startPoint));
			}
		}

		public void Init()
		{
			redHouse = new Line(GameObject.Find("RedQuestionPanel"), 0);
			blueHouse = new Line(GameObject.Find("BlueQuestionPanel"), 0);
			buttonPanel = GameObject.Find("ButtonPanel");
			buttonPanel.SetActive(false);
			middleLine = GameObject.Find("Line");
		}

		/// <summary>
		/// Each figure is a clone of the house's EndPoint object, placed at the chosen start point
		/// and made fully opaque. Its own type is drawn from 0 to _pattern inclusive, so pattern 2
		/// mixes all three movements.
		/// </summary>
		public void CreateMan(Line _parent, int _pattern, float _waitTime, int _startPoint)
		{
			Vector3 startPoint = _parent.startPoints[_startPoint].transform.position;
			GameObject newClone = GameObject.Instantiate(_parent.endPoint);
			newClone.name = "QuestionMan";
			newClone.transform.SetParent(_parent.parent.transform, false);
			newClone.transform.position = startPoint;
			newClone.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			RunningMan(newClone, _parent, Random.Range(0, _pattern + 1), _waitTime);
		}



		/// <summary>
		/// Every figure walks straight in while correctAnswer is below 8 - difficult. After that,
		/// with a setting under 6, pattern 1 has a 10 * (setting - 1) percent chance, for example
		/// 20 percent at setting 3. From setting 6, _randNum 0 to 19 gives 2, 20 to 49 gives 1 and
		/// the rest give 0. The first test uses the growing difficult; the others use the fixed
		/// setting.
		/// </summary>
		public int RandomPattern(int _randNum)
		{
			#region 1레벨
			if (correctAnswer < 8 - difficult)
			{
				return 0;
			}
			#endregion
			#region 2레벨
			else if (Define.G5_4Define.difficult < 6)
			{
				return _randNum < 10 * (Define.G5_4Define.difficult - 1) ? 1 : 0;
			}
			#endregion
			#region 3레벨
			else
			{
				return _randNum < 50 ? (_randNum < 20 ? 2 : 1) : 0;
			}
			#endregion
		}

		/// <summary>
		/// Type 0 walks to the end point in 0.5 seconds. Type 1 walks part way, pauses 0.1 to 0.4
		/// seconds, turns 180 degrees about y and returns to the height of the first start point.
		/// Type 2 walks part way, pauses 0.2 to 0.4 seconds and then finishes the walk.
		/// </summary>
		public void RunningMan(GameObject _clone, Line _parent, int _type, float _waitTime)
		{
			float to1 = 0f;
			float to2 = 0f;

			float delay1 = 0f;
			float delay2 = 0f;
			float delay3 = 0f;

			float duration1 = 0f;
			float duration2 = 0f;

			float rotation = 0f;

			// orderTime runs from 0.2 to 0.7 and scales both the part-way height, taken as the end
			// point's y, and the first leg's 0.5 second time. For example, 0.4 gives a 0.2 second
			// first leg and, for type 2, a 0.3 second second leg.
			float orderTime = 0.1f * UnityEngine.Random.Range(2, 8);

			delay3 = _waitTime;
			duration2 = 0.5f;

			switch (_type)
			{
				case 0:
					to1 = _parent.endPoint.transform.position.y;
					to2 = _parent.endPoint.transform.position.y;
					delay1 = 0f;
					delay2 = duration2;
					duration1 = 0f;
					break;
				case 1:
					to1 = _parent.endPoint.transform.position.y * orderTime;
					to2 = _parent.startPoints[0].transform.position.y;
					delay1 = Random.Range(0.1f, 0.4f);
					delay2 = duration2 * orderTime;
					duration1 = duration2 * orderTime;
					rotation = 180f;
					break;
				case 2:
					to1 = _parent.endPoint.transform.position.y * orderTime;
					to2 = _parent.endPoint.transform.position.y;
					delay1 = Random.Range(0.2f, 0.4f);
					delay2 = duration2 * orderTime;
					duration1 = duration2 - duration2 * orderTime;
					break;
				default:
					break;
			}

			// The arguments land in differently named parameters: MoveAction's delay1 receives the
			// start wait, delay2 the pause, duration1 the first leg time and duration2 the second
			// leg time.
			MoveAction(_clone, _parent, to1, to2, delay3, delay1, delay2, duration1, rotation, _type);
		}

		public void MoveAction(GameObject _clone, Line _parent, float to1, float to2, float delay1, float delay2, float duration1, float duration2, float rotation, int _type)
		{
			// Runs the steps in series: the first leg after the start wait, the pause, an instant
			// rotation, then the second leg. The callback passed to Remind counts the figure for
			// types 0 and 2 only and destroys the clone.
			FFani.Serial(
				FFani.Tween(_clone.transform, "position.y", to1, null, duration1, delay1),
				FFani.Sleep(delay2),
				FFani.Prompt(_clone.transform, "rotation.eulerAngles.y", rotation),
				FFani.Tween(_clone.transform, "position.y", to2, null, duration2, 0f)
			).Remind(delegate
			{
				if (_type == 0)
				{
					_parent.AddEnterPoint();
				}
				else if (_type == 1)
				{

				}
				else if (_type == 2)
				{
					_parent.AddEnterPoint();
				}

				Destroy(_clone);
			}).Start();
		}

		/// <summary>
		/// Picks the _type-th Image under the button panel, so the child order must match the red,
		/// equal and blue indices. The flash loops until StopTwinkle stops it by the name Twingkle.
		/// </summary>
		public GameObject WrongAnswer(int _type)
		{
			Image[] buttons = buttonPanel.GetComponentsInChildren<Image>();
			iTween2.FadeTo(buttons[_type].gameObject, iTween2.Hash("alpha", 0f, "time", 0.02f, "looptype", "pingPong", "name", "Twingkle"));
			return buttons[_type].gameObject;
		}

		/// <summary>
		/// Index 0 means red got more, 1 means both are equal and 2 means blue got more; for
		/// example, red 3 and blue 2 makes only 0 correct.
		/// </summary>
		public bool CheckResult(int _type)
		{
			bool[] res = new bool[3];

			if (redHouse.enterNumber == blueHouse.enterNumber)
			{
				res[1] = true;
			}
			else if (redHouse.enterNumber > blueHouse.enterNumber)
			{
				res[0] = true;
			}
			else
			{
				res[2] = true;
			}

			return res[_type];
		}
	}

	private IEnumerator StopTwinkle(GameObject _button)
	{
		yield return new WaitForSeconds(0.15f);
		iTween2.StopByName(_button, "Twingkle");
		iTween2.FadeTo(_button, iTween2.Hash("alpha", 1f, "time", 0f));
	}

	void Start()
	{
		// A setting of 6 or more starts one lower, so 6 gives 5. As a result, difficult can differ
		// from the setting that RandomPattern reads.
		questionsPanel.difficult = Define.G5_4Define.difficult >= 6 ? Define.G5_4Define.difficult - 1 : Define.G5_4Define.difficult;
	}

	void LateUpdate()
	{
		InGameUpdate();
	}

	void Update()
	{
		switch (SingleTon<G_Command>.instance.state)
		{
			#region 게임시작 전 초기화. M_Phase에서 명령을 받음.
			case G_Command.CommandState.isPlayGameReady:

				InitGameStart(this, Define.G5_4Define.questionLimitTime, Define.G5_4Define.gameLimitTime);

				InitScoreData(Define.G5_4Define.questionPoint, Define.G5_4Define.exellentTimeCount,
					new G_DAO.ScoreDatas.Scores(0, 0.3f, 3f),
					new G_DAO.ScoreDatas.Scores(0.3f, 0.6f, 2f),
					new G_DAO.ScoreDatas.Scores(0.6f, 0.9f, 1f));

				SetIsNeedQuestionCount(false);
				SetPointTimeControl(true);

				questionsPanel.Init();

				MakeQuestion();

				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
				break;
			#endregion
			#region 게임 진행
			case G_Command.CommandState.isPlayGameSchedule:
				// A timed-out question is left as it is; only a button press moves the game on.
				if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
				{
				}
				break;
			#endregion
			default:
				break;
		}
	}

	public void OnButtonEvent(int _type)
	{
		if (questionsPanel.CheckResult(_type))
		{
			OnSuccess();
		}
		else
		{
			OnFail(_type);
		}
	}

	private void OnSuccess()
	{
		AddCorrectQuestion();
		questionsPanel.correctAnswer++;
        // Every fourth correct answer raises difficult, for example at 4 and at 8, which moves the
        // range of figure counts up.
        if (questionsPanel.correctAnswer % 4 == 0 && questionsPanel.correctAnswer != 0)
        {
            questionsPanel.difficult++;
        }
		// The buttons hide and the middle line returns to full height before the next round
		// spawns.
		questionsPanel.buttonPanel.SetActive(false);
		iTween2.ScaleTo(questionsPanel.middleLine, iTween2.Hash("y", 1f, "time", 0.2f));
		MakeQuestion();
	}

	/// <summary>
	/// The same round stays open and the buttons stay shown; only the pressed button flashes.
	/// </summary>
	private void OnFail(int _type)
	{
		AddWrongQuestion();
		StartCoroutine(StopTwinkle(questionsPanel.WrongAnswer(_type)));
	}

	/// <summary>
	/// Waits a fixed time chosen by pattern, then shows the buttons, starts the point timer and
	/// shrinks the middle line.
	/// </summary>
	private IEnumerator WaitMove(int _type)
	{
		if (_type == 0)
		{
			yield return new WaitForSeconds(1.2f);
		}
		else if (_type == 1)
		{
			yield return new WaitForSeconds(1.7f);
		}
		else if (_type == 2)
		{
			yield return new WaitForSeconds(1.7f);
		}

		questionsPanel.buttonPanel.SetActive(true);
		iTween2.PunchScale(questionsPanel.buttonPanel, iTween2.Hash("amount", new Vector3(0.2f, 0.2f, 0f), "time", 0.2f));
		StartPointTime();
		iTween2.ScaleTo(questionsPanel.middleLine, iTween2.Hash("y", 0.65f, "time", 0.1f));
	}

	private void MakeQuestion()
	{
		questionsPanel.redHouse.enterNumber = 0;
		questionsPanel.blueHouse.enterNumber = 0;

		// One pattern is drawn for the whole round and shared by both houses and by WaitMove.
		int pattern = questionsPanel.RandomPattern(UnityEngine.Random.Range(0, 100));

		// Random.Range's int maximum is exclusive, so each house gets difficult - 3 to difficult -
		// 1 figures; for example, difficult 5 gives 2 to 4. MakeList still adds at least one
		// figure.
		int redCount = UnityEngine.Random.Range(questionsPanel.difficult - 3, questionsPanel.difficult);
		int blueCount = UnityEngine.Random.Range(questionsPanel.difficult - 3, questionsPanel.difficult);

		questionsPanel.MakeList(questionsPanel.redList, redCount);
		questionsPanel.MakeList(questionsPanel.blueList, blueCount);

		foreach (QuestionPanel.MakingList mList in questionsPanel.redList)
		{
			questionsPanel.CreateMan(questionsPanel.redHouse, pattern, mList.waitTime, mList.startPoint);
		}

		foreach (QuestionPanel.MakingList mList in questionsPanel.blueList)
		{
			questionsPanel.CreateMan(questionsPanel.blueHouse, pattern, mList.waitTime, mList.startPoint);
		}

		StartCoroutine(WaitMove(pattern));
	}
}
