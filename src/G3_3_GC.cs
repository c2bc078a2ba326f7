/*
 * Runs a sorting game in which red and blue circles travel along lines toward an end circle whose
 * color the player toggles. GamePanel builds two or three Line entries from the scene for the
 * grade's level, each with its own travel time and spawn countdown. In the schedule state, Update
 * counts every line's delay down, and when one reaches zero CreateObject spawns a circle at that
 * line's top or bottom start and tweens it to the end circle. On arrival, CallBackMoveAction
 * scores the circle as correct if its color matches the end circle's current color, then destroys
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class G3_3_GC : InGame<G3_3_GC>
{
	public GamePanel gamePanel = new GamePanel();

	public class GamePanel
	{
		/// <summary>
		/// These are the names given to spawned circles; CheckSuccessOrFail reads each circle's
		/// color back from its name.
		/// </summary>
		public readonly string Blue = "Blue";
		public readonly string Red = "Red";

		public int	levelNumber;
		public GameObject	levelPanel;

		public List<Line> line = new List<Line>();

		public enum PlaceType
		{
			isTop, isBottom
		}

		/// <summary>
		/// Holds one line's scene places, travel time and countdown. Line numbers passed to the
		/// constructor are 1-based scene names, while GamePanel.line is indexed from 0.
		/// </summary>
		public class Line
		{
			public GameObject	topPlace;
			public GameObject	botPlace;
			public GameObject	endPlace;

			/// <summary>
			/// Used as the tween time in seconds, so a larger value moves circles more slowly.
			/// </summary>
			public float		speed;
			public float		delay;

			public enum ColorType
			{
				isBlue, isRed
			}
			/// <summary>
			/// Every line starts red; ChangeButtonColor flips between the two values and swaps the
			/// end sprite to match.
			/// </summary>
			public ColorType	colorType = ColorType.isRed;
			
			public Line(GameObject _parent, int _levelNumber, int _lineNumber, float _speed)
			{
				topPlace = _parent.transform.FindChild("GamePanel").FindChild("Lv" + _levelNumber).FindChild("Line" + _lineNumber).
							FindChild("TopStartPlace").gameObject;
				botPlace = _parent.transform.FindChild("GamePanel").FindChild("Lv" + _levelNumber).FindChild("Line" + _lineNumber).
							FindChild("BotStartPlace").gameObject;
				endPlace = _parent.transform.FindChild("GamePanel").FindChild("Lv" + _levelNumber).FindChild("Line" + _lineNumber).
							FindChild("EndPlace").gameObject;

				speed = _speed;

				SetDelayTime();
			}

			public void SetTime()
			{
				delay -= Time.deltaTime;
			}

			public void SetDelayTime()
			{
				delay = Define.G3_3Define.GetDelayTime();
			}
			public void ChangeButtonColor()
			{
				if (colorType == ColorType.isBlue)
				{
					Sprite red = Resources.Load<Sprite>("G3_3/circle_red");
					endPlace.GetComponent<UnityEngine.UI.Image>().sprite = red;
					colorType = ColorType.isRed;
				}

				else if (colorType == ColorType.isRed)
				{
					Sprite blue = Resources.Load<Sprite>("G3_3/circle_blue");
					endPlace.GetComponent<UnityEngine.UI.Image>().sprite = blue;
					colorType = ColorType.isBlue;
				}
			}
		}

		public void Init(GameObject _parent, int _levelNumber)
		{
			levelNumber = _levelNumber;
			levelPanel = _parent.transform.FindChild("GamePanel").FindChild("Lv" + _levelNumber).gameObject;

			if(!levelPanel.activeSelf)
			{
				levelPanel.SetActive(true);
			}

			// Level 1 gets two lines with travel times taken from 1.3 and 1, and level 2 gets
			// three taken from 1.3, 1 and 1.3, each through GetRandomPickAndRemoveFloat. Any other
			// level number leaves the list empty, so nothing spawns.
			if (_levelNumber == 1)
			{
				List<float> speeds = new List<float>();
				speeds.Add(1.3f);
				speeds.Add(1f);

				line.Add(new Line(_parent, _levelNumber, 1, Define.G3_3Define.GetRandomPickAndRemoveFloat(speeds)));
				line.Add(new Line(_parent, _levelNumber, 2, Define.G3_3Define.GetRandomPickAndRemoveFloat(speeds)));
			}
			else if (_levelNumber == 2)
			{
				List<float> speeds = new List<float>();
				speeds.Add(1.3f);
				speeds.Add(1f);
				speeds.Add(1.3f);

				line.Add(new Line(_parent, _levelNumber, 1, Define.G3_3Define.GetRandomPickAndRemoveFloat(speeds)));
				line.Add(new Line(_parent, _levelNumber, 2, Define.G3_3Define.GetRandomPickAndRemoveFloat(speeds)));
				line.Add(new Line(_parent, _levelNumber, 3, Define.G3_3Define.GetRandomPickAndRemoveFloat(speeds)));
			}
		}

		public void CreateObject(GameObject _parent, int _lineNumber, PlaceType _placeType, Line.ColorType _colorType)
		{
			// Restarting the delay here keeps the line from spawning again on the next frame.
			line[_lineNumber].SetDelayTime();
			GameObject obj;

			Vector3 _startPlace = _placeType == PlaceType.isTop ? line[_lineNumber].topPlace.GetComponent<RectTransform>().position : line[_lineNumber].botPlace.GetComponent<RectTransform>().position;

			// Copies the end circle so the spawned item shares its look, then swaps in the
			// travelling sprite.
			obj = GameObject.Instantiate(line[_lineNumber].endPlace);
			// The +1 is needed because scene line names are 1-based.
			obj.transform.SetParent(levelPanel.transform.FindChild("Line" + (_lineNumber + 1)).FindChild("Items"), false);
			obj.GetComponent<RectTransform>().position = _startPlace;

			if (_colorType == Line.ColorType.isBlue)
			{
				Sprite blue = Resources.Load<Sprite>("G3_3/circle_blue1");
				obj.name = Blue;
				obj.GetComponent<UnityEngine.UI.Image>().sprite = blue;
			}
			else if (_colorType == Line.ColorType.isRed)
			{
				Sprite red = Resources.Load<Sprite>("G3_3/circle_red1");
				obj.name = Red;
				obj.GetComponent<UnityEngine.UI.Image>().sprite = red;
			}

			RunObject(obj, _parent, _lineNumber, line[_lineNumber].speed);
		}

		public void RunObject(GameObject _target, GameObject _parent, int _lineNumber, float _speed)
		{
			Hashtable completeParams = new Hashtable();
			// The line index travels as a string and is parsed back in CallBackMoveAction.
			completeParams.Add("lineNumber", _lineNumber.ToString());
			completeParams.Add("target", _target);

			// The completion callback goes to _parent, which must have a CallBackMoveAction
			// method, as this class does.
			iTween2.MoveTo(_target, iTween2.Hash("position", line[_lineNumber].endPlace.transform.position, "time", _speed, "easetype", "linear",
				"oncomplete", "CallBackMoveAction", "oncompletetarget", _parent, "oncompleteparams", completeParams));
		}
		/// <summary>
		/// _lv is the 1-based line number; for example, 2 toggles line[1].
		/// </summary>
		public void ChangeButtonColor(int _lv)
		{
			line[_lv - 1].ChangeButtonColor();
		}

		/// <summary>
		/// Compares against the line's color at arrival time, so a toggle made while the circle is
		/// still moving counts.
		/// </summary>
		public bool CheckSuccessOrFail(string _name, int _lineNumber)
		{
			if (_name.Equals(Blue) && line[_lineNumber].colorType == Line.ColorType.isBlue)
			{
				return true;
			}

			else if (_name.Equals(Red) && line[_lineNumber].colorType == Line.ColorType.isRed)
			{
				return true;
			}
			return false;
		}
	}

	void Start()
	{
		// Start runs before the first Update, so the lines exist by the time the schedule state
		// starts spawning.
		gamePanel.Init(gameObject, Define.G3_3Define.levels[Define.GameData.levelGrade]);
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
				InitGameStart(this, Define.G3_3Define.questionLimitTime, Define.G3_3Define.gameLimitTime);
				SetIsNeedQuestionCount(false);
				InitScoreData(Define.G3_3Define.questionPoint, Define.G3_3Define.exellentTimeCount, new	G_DAO.ScoreDatas.Scores(0, 1f, 0.06f),
					new	G_DAO.ScoreDatas.Scores(1f, 2f, 0.03f),
					new	G_DAO.ScoreDatas.Scores(2f, 3f, 0.01f));

				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
				break;
			case G_Command.CommandState.isPlayGameSchedule:
				for (int i = 0; i < gamePanel.line.Count; i++)
				{
					gamePanel.line[i].SetTime();
					if (gamePanel.line[i].delay <= 0)
					{
						// Random.Range(0, 2) returns 0 or 1, choosing top or bottom start and blue
						// or red with even odds.
						gamePanel.CreateObject(gameObject, i, (GamePanel.PlaceType)(Random.Range(0, 2) == 0? 0 : 1),
						(GamePanel.Line.ColorType)(Random.Range(0, 2) == 0 ? 0 : 1));
					}
				}
				if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
				{
				}
				break;
			default:
				break;
		}
	}

	public void CallBackMoveAction(object _params)
	{
		Hashtable completeParams = (Hashtable)_params;
		GameObject obj =	(GameObject)completeParams["target"];
		string lineNumber = (string)completeParams["lineNumber"];

		if(gamePanel.CheckSuccessOrFail(obj.name, int.Parse(lineNumber)))
		{
			AddCorrectQuestion();
		}
		else
		{
			AddWrongQuestion();
		}

		// The circle is destroyed after scoring, whatever the result.
		Destroy(obj);
	}

	public void OnButtonEvent(int _type)
	{
		gamePanel.ChangeButtonColor(_type);
	}
}
