/*
 * Runs a swipe game in which each new number card is judged against the one before it: a swipe up
 * is right when the new number is larger, and any other swipe is right when it is smaller. The
 * Update state machine sets up the board once. After that, each MakeQuestion turns input off, has
 * QuestionPanel write a number onto one of three cycling cards and move the cards between five
 * stored box positions, and starts WaitMove, which turns swiping back on after the move. Pointer
 * down records where a swipe starts, and pointer up scores it with CheckResult against the newest
 * entry in numberDB. The first card always shows 0 and is replaced automatically without being
 * answered.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class G5_3_GC : InGame<G5_3_GC>, IPointerDownHandler, IPointerUpHandler
{
	public QuestionPanel questionsPanel = new QuestionPanel();
	private bool canDrag;
	private Vector3 startMousePos;

	[System.Serializable]
	public class QuestionPanel
	{
		public GameObject[] questionPos;
		public GameObject[] questionCard;
		/// <summary>
		/// Filled from the first five questionPos objects. Slot 1 shows the current card, slot 0
		/// holds the next card while it is hidden, and slots 2, 3 and 4 receive the card being
		/// replaced.
		/// </summary>
		public Vector3[] boxPosition = new Vector3[5];

		public int difficult;

		/// <summary>
		/// Counts the questions made so far. numCount % 3 decides which of the three questionCard
		/// objects plays each role; for example, at numCount 1 the new number goes on card 2, the
		/// outgoing card is card 0 and card 1 waits hidden.
		/// </summary>
		public int numCount;
		public NumberDatas numberDatas = new NumberDatas();
		public List<NumberDatas> numberDB = new List<NumberDatas>();

		public class NumberDatas
		{
			public int number;
			/// <summary>
			/// True when this number is smaller than the one before it. MoveQuestion and
			/// CheckResult both read it.
			/// </summary>
			public bool direction;

			public NumberDatas(int _n, bool _d)
			{
				number = _n;
				direction = _d;
			}

			public NumberDatas()
			{
			}
		}

		public void MakeQuestion()
		{
			MakeQuestionList();
			MoveQuestion();
		}

		public void InitBoxPosition()
		{
			difficult = Define.G5_3Define.difficult;

			numCount = 0;

			for (int i = 0; i < boxPosition.Length; i++)
			{
				boxPosition[i] = questionPos[i].transform.position;
			}
		}

		/// <summary>
		/// Clamps _nowNum into the range _minNum to _maxNum; for example, 35 - 50 becomes 1 and 90
		/// + 50 becomes 100.
		/// </summary>
		public int SetSafeNumber(int _nowNum, int _minNum, int _maxNum)
		{
			if (_nowNum < _minNum)
			{
				_nowNum = _minNum;
			}
			if (_nowNum > _maxNum)
			{
				_nowNum = _maxNum;
			}

			return _nowNum;
		}

		public void MakeQuestionList()
		{
			if (numCount == 0)
			{
				numberDatas.number = 0;
				numberDatas.direction = true;
			}
            else
            {
                // Draws either any value from 1 to 99 or a value within difficult * 10 of the
                // previous number, and redraws until it differs from that number. Random.Range's
                // int maximum is exclusive, so clamping to 100 still caps the draw at 99; for
                // example, previous 40 with difficult 2 draws from 20 to 59.
                do
                {
                    numberDatas.number = Random.Range(0, 2) == 0 ? Random.Range(1, 100) : Random.Range(SetSafeNumber(numberDB[numCount - 1].number - difficult * 10, 1, 100), SetSafeNumber(numberDB[numCount - 1].number + difficult * 10, 1, 100));
                } while (numberDB[numCount - 1].number == numberDatas.number);
                // For example, previous 40 and new 25 gives true.
                numberDatas.direction = numberDB[numCount - 1].number > numberDatas.number ? true : false;
			}
			// Runs before MoveQuestion increments numCount, so this card index matches the card
			// MoveQuestion brings to slot 1.
			questionCard[(3 - numCount % 3) % 3].GetComponentInChildren<Text>().text = numberDatas.number.ToString();

			numberDB.Add(new NumberDatas(numberDatas.number, numberDatas.direction));
		}

		public void MoveQuestion()
		{
			// Index (5 - n) % 3 equals (2 - n) % 3, so the card hidden here is the one sent to
			// slot 0 and written by the next MakeQuestionList.
			iTween2.FadeTo(questionCard[(5 - numCount % 3) % 3], iTween2.Hash("alpha", 0f, "time", 0f));
			iTween2.MoveTo(questionCard[(2 - numCount % 3) % 3], iTween2.Hash("position", boxPosition[0], "time", Define.G5_3Define.moveTime, "easetype", "linear"));
			iTween2.MoveTo(questionCard[(3 - numCount % 3) % 3], iTween2.Hash("position", boxPosition[1], "time", Define.G5_3Define.moveTime, "easetype", "linear"));
			// The outgoing card goes to slot 2 on the very first call and to slot 4 when the 0
			// card leaves. After that it goes to slot 3 or slot 2, depending on the direction
			// stored for that outgoing card.
			iTween2.MoveTo(questionCard[(4 - numCount % 3) % 3], iTween2.Hash("position", boxPosition[numCount == 0 ? 2 : numCount == 1 ? 4 : (numberDB[numCount - 1].direction ? 3 : 2)], "time", Define.G5_3Define.moveTime, "easetype", "linear"));
			iTween2.FadeTo(questionCard[(4 - numCount % 3) % 3], iTween2.Hash("alpha", 0.3f, "time", Define.G5_3Define.moveTime * 0.5, "delay", 0.1f));
			iTween2.FadeTo(questionCard[(3 - numCount % 3) % 3], iTween2.Hash("alpha", 1f, "time", 0.1f));

			// Incremented last, so afterwards numberDB[numCount - 1] is the number now on screen,
			// which CheckResult relies on.
			numCount++;
		}

		/// <summary>
		/// An upward swipe is right only when direction is false, that is, when the new number is
		/// larger; a swipe with no vertical change counts as downward. For example, 40 then 25
		/// gives direction true, so a downward swipe returns true.
		/// </summary>
		public bool CheckResult(Vector3 _startPos, Vector3 _endPos)
		{
			return ((_endPos - _startPos).y > 0 ^ numberDB[numCount - 1].direction) ? true : false;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Taken also while the cards move, so a swipe begun then is judged from where it began.
		startMousePos = Input.mousePosition;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Does nothing while canDrag is false: during card movement, during the automatic first
		// card and during a failure flash.
		if (canDrag)
		{
			if (questionsPanel.CheckResult(startMousePos, Input.mousePosition))
			{
				OnSuccess(true);
			}
			else
			{
				OnFail();
			}
			startMousePos = Vector3.zero;
		}
	}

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
			#region 게임시작 전 초기화. M_Phase에서 명령을 받음.
			case G_Command.CommandState.isPlayGameReady:

				InitGameStart(this, Define.G5_3Define.questionLimitTime, Define.G5_3Define.gameLimitTime);

				InitScoreData(Define.G5_3Define.questionPoint, Define.G5_3Define.exellentTimeCount,
					new G_DAO.ScoreDatas.Scores(0, 0.5f, 0.8f),
					new G_DAO.ScoreDatas.Scores(0.5f, 1f, 0.5f),
					new G_DAO.ScoreDatas.Scores(1f, 1.5f, 0.2f));

				questionsPanel.InitBoxPosition();

				// Makes the 0 card; WaitMove then sees numCount 1 and makes the first real
				// question 0.6 seconds later.
				MakeQuestion();

				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
				break;
			#endregion
			#region 게임 진행
			case G_Command.CommandState.isPlayGameSchedule:
				// When a question's time runs out, a new one is made and no answer is scored.
				if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
				{
					MakeQuestion();
				}
				break;
			#endregion
			default:
				break;
		}
	}

	private void OnSuccess(bool _type)
	{
		AddCorrectQuestion();
		MakeQuestion();
	}

	/// <summary>
	/// The question stays the same: the current card flashes, and swiping stays off until
	/// StopTwinkle turns it back on.
	/// </summary>
	private void OnFail()
	{
		AddWrongQuestion();
		canDrag = false;
		iTween2.FadeTo(questionsPanel.questionCard[(4 - questionsPanel.numCount % 3) % 3], iTween2.Hash("alpha", 0f, "time", 0.03f, "looptype", "pingPong", "name", "twinkle"));
		StartCoroutine("StopTwinkle");
	}

	/// <summary>
	/// Only the very first call takes the automatic branch; every later question turns input back
	/// on once the move time has passed.
	/// </summary>
	private IEnumerator WaitMove()
	{
		if (questionsPanel.numCount == 1)
		{
			yield return new WaitForSeconds(0.6f);
			MakeQuestion();
		}
		else
		{
			yield return new WaitForSeconds(Define.G5_3Define.moveTime);
			canDrag = true;
		}
	}

	/// <summary>
	/// Input is turned off before the cards start moving, and only WaitMove or StopTwinkle turn it
	/// back on.
	/// </summary>
	private void MakeQuestion()
	{
		canDrag = false;
		questionsPanel.MakeQuestion();
		StartCoroutine("WaitMove");
	}

	private IEnumerator StopTwinkle()
	{
		yield return new WaitForSeconds(0.15f);
		// After the increment in MoveQuestion, this index is the card that holds the current
		// number.
		int box = (4 - questionsPanel.numCount % 3) % 3;
		iTween2.StopByName(questionsPanel.questionCard[box], "twinkle");
		iTween2.FadeTo(questionsPanel.questionCard[box], iTween2.Hash("alpha", 1f, "time", 0f, "name", "twinkle"));
		canDrag = true;
	}
}
