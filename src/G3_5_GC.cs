/*
 * Runs a three-cup shell game. A coin is shown under one cup slot, the cup panel drops over it,
 * pairs of cups are swapped a set number of times, and then the player picks a cup. GamePanel
 * holds the scene objects and all round state. The MonoBehaviour's Update starts the first round
 * once the command state is ready, and button presses arrive through OnButtonEnvent. Each round
 * chains StartGame, then ShakeCup (repeated through callbacks), then SelectCup, then OpenCup,
 * which counts the round toward the difficulty stage and calls StartGame again. cupOrderList maps
 * each slot to a cup object, and coinPositionNum holds the slot that has the coin.
 */
using UnityEngine;
using System.Collections.Generic;

public class G3_5_GC : InGame<G3_5_GC>
{
	public GamePanel gamePanel = new GamePanel ();

	public class GamePanel
	{
		/// <summary>
		/// These are the round phases. Only isSelect lets a button press be judged, and OpenCup
		/// leaves that phase, so a second press in the same round is not judged.
		/// </summary>
		public enum state
		{
			isStart = 1,
			isShake,
			isSelect,
			isOpen,
		}

		public state gameState;
		public GameObject cupPanel;
		public GameObject cup1;
		public GameObject cup2;
		public GameObject cup3;
		public GameObject coin;
		/// <summary>
		/// Maps a slot index (0 left, 1 center, 2 right, as read in Init) to the cup standing there
		/// now; each shake reorders it.
		/// </summary>
		public GameObject[] cupOrderList = new GameObject[3];
		public Vector3[] positionOrderList = new Vector3[3];
		/// <summary>
		/// Gives the coin's slot in cupOrderList terms. It is not reset between rounds, so the next
		/// round shows the coin in the slot where it was last found.
		/// </summary>
		public int coinPositionNum = 1;
		public int ShakeCount;
		/// <summary>
		/// difficult is the number of rounds per stage and difficultConsumeCount is the rounds left
		/// in the current stage. difficultStage picks the entry read from shakeCount, cupSpeed and
		/// cupWaitTime.
		/// </summary>
		public int difficult;
		public int difficultConsumeCount;
		public int difficultStage;
		/// <summary>
		/// Sets how far above the center position the cup panel sits while raised. StartGame lowers
		/// it by this much and OpenCup lifts it back.
		/// </summary>
		public readonly float heightValue = 450;

		/// <summary>
		/// _lv picks the Lv child under GamePanel that supplies the Left, Center and Right markers,
		/// the cups and the coin. StartGame uses these references, so this must run first.
		/// </summary>
		public void Init (GameObject _parent, int _lv)
		{
			difficult = Define.G3_5Define.levels [Define.GameData.levelGrade];
			difficultConsumeCount = difficult;
			difficultStage = 0;
			positionOrderList [0] = (_parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("LeftPosition").localPosition);
			positionOrderList [1] = (_parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("CenterPosition").localPosition);
			positionOrderList [2] = (_parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("RightPosition").localPosition);
			cupPanel = _parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("CupPanel").gameObject;
			cup1 = _parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("CupPanel").FindChild ("Cup1").gameObject;
			cup2 = _parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("CupPanel").FindChild ("Cup2").gameObject;
			cup3 = _parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("CupPanel").FindChild ("Cup3").gameObject;
			coin = _parent.transform.FindChild ("GamePanel").FindChild ("Lv" + _lv).FindChild ("Coin").gameObject;
		
			SetCupList ();
		}

		/// <summary>
		/// Called once per round. For example, with difficult 3, rounds one and two bring the count
		/// to 2 and then 1. The third round reaches 0, which refills the count to 3 and moves
		/// difficultStage from 0 to 1.
		/// </summary>
		public void SetDifficult ()
		{
			difficultConsumeCount--;
			if (difficultConsumeCount <= 0) {
				difficultConsumeCount = difficult;
				difficultStage++;
			}
		}

		/// <summary>
		/// Puts cup1, cup2 and cup3 back in slots 0, 1 and 2, raises the panel above the center
		/// slot, resets cupOrderList to that order and hides every question mark. Each z is set to
		/// 0.
		/// </summary>
		public void SetCupList ()
		{
			cup1.transform.localPosition = new Vector3 (positionOrderList [0].x, positionOrderList [0].y);
			cup2.transform.localPosition = new Vector3 (positionOrderList [1].x, positionOrderList [1].y);
			cup3.transform.localPosition = new Vector3 (positionOrderList [2].x, positionOrderList [2].y);
			cupPanel.transform.localPosition = new Vector3 (positionOrderList [1].x, positionOrderList [1].y + heightValue);

			cupOrderList [0] = cup1;
			cupOrderList [1] = cup2;
			cupOrderList [2] = cup3;

			foreach (GameObject g in cupOrderList) {
				g.transform.FindChild ("QuestionMark").gameObject.SetActive (false);
			}
		}

		public void StartGame ()
		{
			gameState = state.isStart;
			SetCupList ();
			// Reads the shake count from the current stage's table entry, with the index passed
			// through GetSafeNumber along with the table length.
			ShakeCount = Define.G3_5Define.shakeCount [Define.GameData.GetSafeNumber (difficultStage, Define.G3_5Define.shakeCount.Length)];
			coin.SetActive (true);
			// Shows the coin 50 units below its tracked slot before the panel covers it.
			coin.transform.localPosition = new Vector3 (positionOrderList [coinPositionNum].x, positionOrderList [coinPositionNum].y - 50);
			// Lowers the panel onto the center y. The coin is hidden and shaking starts only after
			// the pauses and the tween have finished.
			FFani.Serial (new [] {
				FFani.Sleep (0.1f),
				FFani.Tween (cupPanel.transform, "localPosition.y", positionOrderList [1].y),
				FFani.Sleep (0.2f)
			}).Remind (delegate {
				coin.SetActive (false);
				ShakeCup ();
			}).Start ();
		}

		public void ShakeCup ()
		{
			gameState = state.isShake;

			// Decrementing before each move means a starting ShakeCount of 3 gives three swaps
			// before SelectCup.
			ShakeCount--;
			float _moveSpeed = Define.G3_5Define.cupSpeed [Define.GameData.GetSafeNumber (difficultStage, Define.G3_5Define.cupSpeed.Length)];
			float _waitTime = Define.G3_5Define.cupWaitTime [Define.GameData.GetSafeNumber (difficultStage, Define.G3_5Define.cupWaitTime.Length)];

			// Two distinct slots are picked: slot at random, then otherSlot from the other two, so a
			// shake never swaps a cup with itself.
			int slot = UnityEngine.Random.Range (0, cupOrderList.Length);
			List<int> _remain = new List<int> ();
			for (int i = 0; i < cupOrderList.Length; i++) {
				_remain.Add (i);
			}
			_remain.Remove (slot);
			int otherSlot = _remain [UnityEngine.Random.Range (0, _remain.Count)];

			// Both cups tween only their x toward each other's slot at the same speed, so they
			// trade places. The list and the coin index change only after the wait.
			FFani.Parallel (new [] {
				FFani.Tween (cupOrderList [slot].transform, "localPosition.x", positionOrderList [otherSlot].x, null, _moveSpeed),
				FFani.Tween (cupOrderList [otherSlot].transform, "localPosition.x", positionOrderList [slot].x, null, _moveSpeed)
			}).Remind (delegate {
				FFani.Sleep (_waitTime).Remind (delegate {
					// Swaps the list entries to match the new order on screen.
					GameObject _tmp = cupOrderList [slot].gameObject;
					cupOrderList [slot] = cupOrderList [otherSlot];
					cupOrderList [otherSlot] = _tmp;

					// The coin follows its cup. For example, with the coin at slot 1, swapping
					// slots 1 and 2 makes coinPositionNum 2; a swap that does not touch the coin's
					// slot leaves it alone.
					if (slot == coinPositionNum) {
						coinPositionNum = otherSlot;
					} else if (otherSlot == coinPositionNum) {
						coinPositionNum = slot;
					}
					// Each shake starts the next one from its own callback, so only one swap runs
					// at a time.
					if (ShakeCount == 0) {
						SelectCup ();
					} else {
						ShakeCup ();
					}
				}).Start ();
			}).Start ();
		}

		public void SelectCup ()
		{
			gameState = state.isSelect;
			// Starts timing the answer once the cups stop.
			G_SubCommand.instance.timeDatas.StartPointTime ();
			foreach (GameObject g in cupOrderList) {
				g.transform.FindChild ("QuestionMark").gameObject.SetActive (true);
			}
		}

		public void OpenCup ()
		{
			gameState = state.isOpen;

			foreach (GameObject g in cupOrderList) {
				g.transform.FindChild ("QuestionMark").gameObject.SetActive (false);
			}

			coin.SetActive (true);

			// Reveals the coin at its tracked slot, 50 units below, as in StartGame.
			coin.transform.localPosition = new Vector3 (positionOrderList [coinPositionNum].x, positionOrderList [coinPositionNum].y - 50);
			FFani.Serial (new [] {
				FFani.Sleep (0.02f),
				FFani.Tween (cupPanel.transform, "localPosition.y", positionOrderList [1].y + heightValue, null, 0.1f),
				FFani.Sleep (0.02f)
			}).Remind (delegate {
				// The next round starts only after the panel has been lifted.
				SetDifficult ();
				StartGame ();
			}).Start ();

		}

		/// <summary>
		/// Returns "true" or "false" for a judged pick and "null" otherwise. OpenCup moves the
		/// state off isSelect, so later presses in the same round give "null".
		/// </summary>
		public string OnButtonEvent (int _type)
		{
			if (gameState == state.isSelect) {
				OpenCup ();
				if (CheckAnswer (_type)) {
					return "true";
				}
				return "false";
			}
			return "null";
		}
		
		/// <summary>
		/// _type 0, 1 and 2 name cup1, cup2 and cup3. The loop finds the slot that cup now stands
		/// in and compares it with coinPositionNum. For example, after swapping slots 0 and 1 with
		/// the coin at slot 1, cupOrderList[0] is cup2 and coinPositionNum is 0, so _type 1 returns
		/// true.
		/// </summary>
		public bool CheckAnswer (int _type)
		{
			for (int i = 0; i < cupOrderList.Length; i++) {
				if (_type == 0 && cupOrderList [i] == cup1) {
					if (i == coinPositionNum) {
						return true;
					}
				} else if (_type == 1 && cupOrderList [i] == cup2) {
					if (i == coinPositionNum) {
						return true;
					}
				} else if (_type == 2 && cupOrderList [i] == cup3) {
					if (i == coinPositionNum) {
						return true;
					}
				}
			}
			return false;
		}
	}

	private void Start ()
	{
		Init ();
	}
	
	private void Init ()
	{
		gamePanel.Init (this.gameObject, 1);
	}

	private void LateUpdate ()
	{
		InGameUpdate ();
	}

	private void Update ()
	{
		switch (G_Command.instance.state) {
		// Sets up timing and scoring, starts the first round, then leaves this state so the setup
		// does not repeat.
		case(G_Command.CommandState.isPlayGameReady):
			InitGameStart (this, Define.G3_5Define.questionLimitTime, Define.G3_5Define.gameLimitTime);
			SetIsNeedQuestionCount (false);
			SetPointTimeControl (true);
			InitScoreData (Define.G3_5Define.questionPoint, Define.G3_5Define.exellentTimeCount, new G_DAO.ScoreDatas.Scores (0f, 0.5f, 2f), new G_DAO.ScoreDatas.Scores (0.5f, 1f, 1f), new G_DAO.ScoreDatas.Scores (2f, 3f, 0.8f));
			gamePanel.StartGame ();
			G_Command.instance.SetChangeStatus (G_Command.CommandState.isPlayGameSchedule);
			break;

		case(G_Command.CommandState.isPlayGameSchedule):
			if (G_SubCommand.instance.timeDatas.GetCurrentQuestionTime () >= G_SubCommand.instance.timeDatas.questionLimitTime) {
			}
			break;

		default:
			break;
		}
	}

	public void OnButtonEnvent (int _type)
	{
		// A "null" result, from a press outside the select phase, adds neither a correct nor a
		// wrong answer.
		string state = gamePanel.OnButtonEvent (_type);
		if (state.Equals ("true")) {
			AddCorrectQuestion ();
		
		} else if (state.Equals ("false")) {
			AddWrongQuestion ();
		
		}
	}


}
