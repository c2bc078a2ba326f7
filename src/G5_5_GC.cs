/*
 * Runs a shape-counting game: shape cards slide across the question panel one after another, then
 * a row of three or four shape buttons appears, and the pressed button is compared with the stored
 * answer. Each round, QuestionPanel.MakeQuestion removes the previous cards, hides both button
 * rows, lets Level choose the card and shape counts and a count table, and has MakeCardList turn
 * that table into a shuffled card list and label the buttons. The outer MakeQuestion then starts
 * WaitMove, which launches one card per waitTime, and WaitButton, which shows the buttons once the
 * last card has had time to arrive. A right answer, a wrong answer and a timeout all start a new
 * round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class G5_5_GC : InGame<G5_5_GC>
{
	[System.Serializable]
	public class QuestionPanel
	{
        [System.NonSerialized]
        public GameObject questionPanel;
        [System.NonSerialized]
        public GameObject ButtonPanel;

        public Sprite[] shapeList;
		[System.NonSerialized]
		public Sprite answer;

		public int difficult;
		public int correctAnswer;

		[System.NonSerialized]
		public GameObject[] row = new GameObject[2];

		public List<Card> card = new List<Card>();

		public Level level = new Level();

		public class Card
		{
			public Sprite shape;

			public Vector3 startPoint;
			public Vector3 endPoint;

			public Card()
			{

			}

			public void SetCard(Sprite _shape, GameObject _parent)
			{
				shape = _shape;
				startPoint = _parent.transform.FindChild("StartPoint").position;
				endPoint = _parent.transform.FindChild("EndPoint").position;
			}
		}

		public class Level
		{
			public int questionRange;
			public int shapeRange;
			public int row;
			/// <summary>
			/// Holds one shape index per card to be shown; MakeCardList uses it up.
			/// </summary>
			public List<int> pattern = new List<int>();
			public Level()
			{

			}

			public void SetLevel(int _diff, int _correct)
			{
				// Example: diff 3, 10 correct gives 5 + 2 + (-1..1) + 2 = 8..10 cards, capped at 9:
				// only the tables for 5 to 9 exist, and the 9 tables hold nine indices.
				questionRange = 5 + (_diff > 2 ? _diff - 1 : _diff) + UnityEngine.Random.Range(-1, 2) + _correct / 5;
				questionRange = questionRange > 9 ? 9 : questionRange;
				// row 0 means 3 shapes with 3 buttons and row 1 means 4 of each. row is capped at
				// 1 because it indexes the two-element button row array.
				row = (_diff > 2 ? 1 : 0) + _correct / 8;
				row = row > 1 ? 1 : row;
				shapeRange = 3 + row;
				pattern.Clear();

				// tables[rand][i] is how many cards show shape i; for example, a row of 3, 2, 1
				// makes the pattern 0, 0, 0, 1, 1, 2. Any questionRange outside 5 to 8 uses the 9
				// tables.
				int[][] tables = null;

				if (row == 0)
				{
					tables = questionRange == 5 ? Define.G5_5Define.list35 : questionRange == 6 ? Define.G5_5Define.list36 : questionRange == 7 ? Define.G5_5Define.list37 : (questionRange == 8 ? Define.G5_5Define.list38 : Define.G5_5Define.list39);
				}
				else
				{
					tables = questionRange == 5 ? Define.G5_5Define.list45 : questionRange == 6 ? Define.G5_5Define.list46 : questionRange == 7 ? Define.G5_5Define.list47 : (questionRange == 8 ? Define.G5_5Define.list48 : Define.G5_5Define.list49);
				}

				int rand = UnityEngine.Random.Range(0, tables.Length);
				for (int i = 0; i < tables[rand].Length; i++)
				{
					for (int j = 0; j < tables[rand][i]; j++)
					{
						pattern.Add(i);
					}
				}

			}
		}

		public void MakeQuestion()
		{
			RemoveCard();
			ResetButton();
			level.SetLevel(difficult, correctAnswer);
			MakeCardList(card);
		}

		public void ResetButton()
		{
			row[0].SetActive(false);
			row[1].SetActive(false);
		}

		/// <summary>
		/// Shows only the chosen row. Stop clears any earlier punch on that row before the new one
		/// starts.
		/// </summary>
		public void SetButtons(int _row)
		{
			row[_row].SetActive(true);
			row[1 - _row].SetActive(false);
			iTween2.Stop(row[_row]);
			iTween2.PunchScale(row[_row], iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0f), "time", 0.2f));
		}

		/// <summary>
		/// Takes the first entry as the answer before shuffling, then gives Button1 to ButtonN one
		/// random remaining sprite each. The list passed in is empty afterwards.
		/// </summary>
		public void SetButtonShape(GameObject _row, List<Sprite> _list)
		{
			int rand;
			int length = _list.Count;
			answer = _list[0];
			for (int i = 0; i < length; i++)
			{
				rand = Random.Range(0, _list.Count);
				_row.transform.FindChild("Button" + (i + 1).ToString()).FindChild("Panel").GetComponent<Image>().sprite = _list[rand];
				_list.RemoveAt(rand);
			}
		}

		/// <summary>
		/// Must run before MakeQuestion, which uses row and questionPanel.
		/// </summary>
		public void Init()
		{
            questionPanel = GameObject.Find("QuestionList");
            ButtonPanel = GameObject.Find("ButtonPanel");
			row[0] = ButtonPanel.transform.FindChild("Row3").gameObject;
			row[1] = ButtonPanel.transform.FindChild("Row4").gameObject;
			difficult = Define.G5_5Define.difficult;
		}

		public void MakeCardList(List<Card> _cardList)
		{
			_cardList.Clear();

			List<Sprite> makingList = new List<Sprite>();
			List<Sprite> chooseList = new List<Sprite>();

			makingList.AddRange(shapeList);

			// Draws shapeRange distinct sprites without replacement, so shapeList needs at least
			// shapeRange entries.
			for (int i = 0; i < level.shapeRange; i++)
			{
				int n = UnityEngine.Random.Range(0, makingList.Count);
				chooseList.Add(makingList[n]);
				makingList.RemoveAt(n);
			}

			// Each card takes a random remaining pattern entry, which shuffles the counts from the
			// table; pattern must hold at least questionRange entries.
			for (int i = 0; i < level.questionRange; i++)
			{
				Card card = new Card();
				int n = UnityEngine.Random.Range(0, level.pattern.Count);
				card.SetCard(chooseList[level.pattern[n]], questionPanel);
				level.pattern.RemoveAt(n);
				_cardList.Add(card);
			}

			// chooseList is still in table-index order here, so its first entry, which becomes the
			// answer, is the shape counted by tables[rand][0].
			SetButtonShape(row[level.row], chooseList);
		}

		/// <summary>
		/// Clones the MovePanel template under Panel and sets its Shape image.
		/// </summary>
		public GameObject CreateCard(Card _card)
		{
			GameObject newCard = GameObject.Instantiate(questionPanel.transform.FindChild("MovePanel").gameObject);
			newCard.name = "MoveShape";
			newCard.transform.SetParent(questionPanel.transform.FindChild("Panel"), false);
			newCard.transform.FindChild("Shape").GetComponent<Image>().sprite = _card.shape;
			return newCard;
		}

		public void MoveCard(GameObject _clone, Card _card)
		{
			_clone.transform.position = _card.startPoint;
			iTween2.FadeTo(_clone, iTween2.Hash("alpha", 1f, "time", 0f));
			// Only x is animated, and every card uses the same start and end points from the
			// question panel.
			iTween2.MoveTo(_clone, iTween2.Hash("x", _card.endPoint.x, "time", Define.G5_5Define.moveTime, "easetype", "linear"));
		}

		/// <summary>
		/// Destroys the parent of each Text under Panel; this is how the previous round's clones
		/// are found.
		/// </summary>
		public void RemoveCard()
		{
			Text[] texts = questionPanel.transform.FindChild("Panel").GetComponentsInChildren<Text>();

			for (int i = 0; i < texts.Length; i++)
			{
				Destroy(texts[i].transform.parent.gameObject);
			}
		}

		/// <summary>
		/// _type is the number in the button's name, starting at 1.
		/// </summary>
		public bool CheckResult(int _type)
		{
			Sprite res = row[level.row].transform.FindChild("Button" + _type.ToString()).FindChild("Panel").GetComponent<Image>().sprite;
			return res == answer ? true : false;
		}
	}

	public QuestionPanel questionsPanel = new QuestionPanel();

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

				InitGameStart(this, Define.G5_5Define.questionLimitTime, Define.G5_5Define.gameLimitTime);

				InitScoreData(Define.G5_5Define.questionPoint, Define.G5_5Define.exellentTimeCount,
					new G_DAO.ScoreDatas.Scores(0, 0.2f, 3f),
					new G_DAO.ScoreDatas.Scores(0.2f, 0.4f, 2f),
					new G_DAO.ScoreDatas.Scores(0.4f, 0.6f, 1f));

				SetPointTimeControl(true);

				questionsPanel.Init();

				MakeQuestion();

				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
				break;
			#endregion
			#region 게임 진행
			case G_Command.CommandState.isPlayGameSchedule:
				// A timeout starts a new round without scoring an answer.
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
		MakeQuestion();
	}

	private void OnFail(int _type)
	{
		AddWrongQuestion();
		MakeQuestion();
	}

	private IEnumerator WaitMove()
	{
		foreach (QuestionPanel.Card cd in questionsPanel.card)
		{
			questionsPanel.MoveCard(questionsPanel.CreateCard(cd), cd);
			yield return new WaitForSeconds(Define.G5_5Define.waitTime);
		}
	}

	/// <summary>
	/// Waits moveTime plus _range steps of waitTime. The last card starts at (_range - 1) *
	/// waitTime and arrives moveTime after that, so the buttons appear one waitTime after it lands.
	/// </summary>
	private IEnumerator WaitButton(int _range)
	{
		yield return new WaitForSeconds(Define.G5_5Define.moveTime);
		for (int i = 0; i < _range; i++)
		{
			yield return new WaitForSeconds(Define.G5_5Define.waitTime);
		}
		questionsPanel.SetButtons(questionsPanel.level.row);
		StartPointTime();
	}

	/// <summary>
	/// Both coroutines start in the same frame, so the card launches and the button timer count
	/// from the same moment.
	/// </summary>
	private void MakeQuestion()
	{
		questionsPanel.MakeQuestion();
		StartCoroutine(WaitMove());
		StartCoroutine(WaitButton(questionsPanel.level.questionRange));
	}
}
