/*
 * Runs a card game in which the player taps numbered cards in the front row until their values
 * total 10. Seven card rows form a ring indexed modulo 7 by numCount. Each new question fills the
 * back row, every row slides one slot forward, and the row at (numCount + 1) % 7 is the playable
 * front row. Update builds the first rows when the game is ready, then replaces the front row when
 * its time runs out. Taps add or remove a card's number in sumNum, and a total of 10 or more ends
 * the attempt as a success or a failure.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class G4_2_GC : InGame<G4_2_GC> {

	[System.Serializable]
	public class QuestionPanel
	{
		public GameObject[] cardRowPos;
		public GameObject[] questionRow;
		public Sprite normalCard;
		public Sprite clickedCard;
		public Sprite flipedCard;
		public Color normalNum;
		public Color clickedNum;
		/// <summary>
		/// Counts how many times the ring has advanced. Row indexes come from it modulo 7:
		/// (numCount + 6) % 7 is the back row being filled and (numCount + 1) % 7 is the front row
		/// the player answers.
		/// </summary>
		public int numCount;
		/// <summary>
		/// Total of the selected front-row cards. The outer MakeQuestion and OnFail reset it to 0.
		/// </summary>
		public int sumNum;
		public int difficult;

		/// <summary>
		/// Pool of candidate values 1 to 9, rebuilt for each question. ArrayList.Remove drops the
		/// first match and ignores absent values, so removing an out-of-range sum such as 12 does
		/// nothing.
		/// </summary>
		ArrayList numList;


		public void MakeQuestion()
		{
			MakeQuestionList ();
			MoveQuestion ();

			// The first call starts at numCount 0 and recurses until five rows are built (numCount
			// 0 to 4). The front row's buttons are enabled only after that.
			if (numCount < 5) {
				MakeQuestion ();
			}
            else SetButtonOnOff(questionRow[(numCount + 1) % 7], true);
		}

		public void MakeQuestionList()//중복값 제거.
		{
			// Fills the back row, which MoveQuestion then fades in while the other rows slide
			// forward.
			GameObject row = questionRow [(numCount + 6) % 7];

			ResetCard (row);

			int charCount = difficult == 2 ? 4 : 3;

			// Difficulty 2 always uses four cards. For 3, 4 and 5, the early rows have three cards
			// (the first 5 rows for 3, the first 8 for 4 and 5). After that, a row gets four cards
			// when a 0 to 99 roll exceeds difficulty × 10; for difficulty 4 that is a roll of 41
			// to 99. Any other difficulty keeps three cards.
			if (difficult == 5 || difficult == 4) {
				charCount = numCount < 8 ? 3 : UnityEngine.Random.Range (0, 100) > difficult * 10 ? 4 : 3;
			} else if (difficult == 3) {
				charCount = numCount < 5 ? 3 : UnityEngine.Random.Range (0, 100) > difficult * 10 ? 4 : 3;
			}

			int[] n = new int[4]{ 0, 0, 0, 0 };
			numList = new ArrayList ();

			for (int i = 1; i < 10; i++) {
				numList.Add (i);
			}


			if (charCount == 3) {//숫자 셋
				row.transform.FindChild ("Panel").FindChild ("Card4").gameObject.SetActive (false);

				// Preset rows from answer3 are used when a 0 to 99 roll is at least (difficulty +
				// 2) × 10, so higher difficulties use them less often.
				bool usePreset = (UnityEngine.Random.Range(0,100) >= (difficult + 2) * 10);

				if (usePreset)
                {
                    int preset = UnityEngine.Random.Range(0, 8);
                    n [0] = Define.G4_2Define.answer3 [preset, 0];
                    n [1] = Define.G4_2Define.answer3 [preset, 1];
                    n [2] = Define.G4_2Define.answer3 [preset, 2];
                }
                else
                {
                    // Otherwise a pair summing to 10 is built, for example 3 and 7. The third card
                    // is drawn from the values left after removing both. With 5 and 5, only one 5
                    // exists to remove.
                    n[0] = UnityEngine.Random.Range(1, 6);
                    n[1] = 10 - n[0];
                    numList.Remove(n[0]);
                    numList.Remove(n[1]);
                    n[2] = int.Parse(numList[UnityEngine.Random.Range(0, numList.Count)].ToString());
                }
				// Shuffles the three shown values by swapping each position with a strictly lower
				// one. n[3] serves as the swap slot because Card4 is hidden in this case.
				for (int i = n.Length - 2; i > 0; i--) {
					int rnd = UnityEngine.Random.Range (0, i);
					n [3] = n [i];
					n [i] = n [rnd];
					n [rnd] = n [3];
				}
			}
            else//4개일때
            {
                float rand = UnityEngine.Random.Range(0, 100);

				// The roll is split into three bands. For difficulty 4, 0 to 29 takes this branch,
				// 70 to 99 takes the answer3 branch, and 30 to 69 uses answer4.
				if (rand < (difficult + (difficult == 2 ? 2 : -1)) * 10)
                {
                    // Builds two cards that are not a pair, because 10 - n[0] is removed before
                    // n[1] is drawn, and then a pair n[2], n[3]. The later removals keep n[2] from
                    // equalling n[0], n[1], 10 - n[1], n[0] + n[1] or 10 - n[0] - n[1]. For
                    // example, n[0] = 3 and n[1] = 4 leave 1, 2, 5, 8, 9, so drawing 2 gives the
                    // pair 2 and 8. Six removals from nine values always leave at least three.
                    n[0] = UnityEngine.Random.Range(1, 10);
                    numList.Remove(10 - n[0]);
                    n[1] = int.Parse(numList[UnityEngine.Random.Range(0, numList.Count)].ToString());
                    numList.Remove(n[0]);
                    numList.Remove(n[1]);
                    numList.Remove(10 - n[1]);
                    numList.Remove(n[0] + n[1]);
                    numList.Remove(10 - n[0] - n[1]);
                    n[2] = int.Parse(numList[UnityEngine.Random.Range(0, numList.Count)].ToString());
                    n[3] = 10 - n[2];
                }
                else
                {
                    if (rand >= 100 - (difficult + (difficult == 2 ? 1 : -1)) * 10)
                    {
                        // Takes a preset triple from answer3 and adds a fourth card that matches
                        // no value in the triple and makes 10 with none of them. At least three
                        // values remain to draw from.
                        int rnd = UnityEngine.Random.Range(0, 8);
                        n[0] = Define.G4_2Define.answer3[rnd, 0];
                        n[1] = Define.G4_2Define.answer3[rnd, 1];
                        n[2] = Define.G4_2Define.answer3[rnd, 2];
                        numList.Remove(n[0]);
                        numList.Remove(n[1]);
                        numList.Remove(n[2]);
                        numList.Remove(10 - n[0]);
                        numList.Remove(10 - n[1]);
                        numList.Remove(10 - n[2]);
                        n[3] = int.Parse(numList[UnityEngine.Random.Range(0, numList.Count)].ToString());
                    }
                    else
                    {
                        int rnd = UnityEngine.Random.Range(0, 9);
                        n[0] = Define.G4_2Define.answer4[rnd, 0];
                        n[1] = Define.G4_2Define.answer4[rnd, 1];
                        n[2] = Define.G4_2Define.answer4[rnd, 2];
                        n[3] = Define.G4_2Define.answer4[rnd, 3];
                    }
                }

				// The same lower-index swap shuffle over all four values. Here n[3] is a real
				// card, so a separate temp is used.
				for (int i = n.Length - 1; i > 0; i--) {
					int rnd = UnityEngine.Random.Range (0, i);
					int temp = n [i];
					n [i] = n [rnd];
					n [rnd] = temp;
				}
			}

			// Three-card rows shift the panel right by 120 to account for the hidden Card4.
			row.transform.FindChild("Panel").localPosition = new Vector3(charCount == 3 ? 120 : 0,
				row.transform.FindChild("Panel").localPosition.y,
				row.transform.FindChild("Panel").localPosition.z);

			for (int i = 1; i <= charCount; i++) {
				row.transform.FindChild ("Panel").FindChild ("Card" + i).GetComponentInChildren<Text> ().text = n [i - 1].ToString ();
			}
		}

		/// <summary>
		/// Turns the tap buttons on the White child of all four cards on or off, including a hidden
		/// Card4.
		/// </summary>
		public void SetButtonOnOff(GameObject _row, bool _check) {
			for (int i = 1; i <= 4; i++) {
				_row.transform.FindChild("Panel").FindChild ("Card" + i).FindChild ("White").GetComponent<Button> ().enabled = _check;
			}
		}

		/// <summary>
		/// Restores a reused row to its base look: every card active, normal sprite, the success
		/// flip's rotation undone, and the number text fully transparent.
		/// </summary>
		public void ResetCard(GameObject _row)
		{
			for (int i = 1; i <= 4; i++) {
				GameObject card = _row.transform.FindChild ("Panel").FindChild ("Card" + i).gameObject;
				card.SetActive (true);
				card.GetComponent<Image> ().sprite = normalCard;

				Color alphaColor = normalNum;
				alphaColor.a = 0;

				card.GetComponentInChildren<Text> ().color = alphaColor;
				card.transform.rotation = Quaternion.Euler (0, 0, 0);
			}
		}

		/// <summary>
		/// Toggles selection by comparing the sprite's name with clickedCard, switching both the
		/// sprite and the number colour.
		/// </summary>
		public void CheckCard(GameObject _card)
		{
			if (_card.GetComponent<Image> ().sprite.name.Equals (clickedCard.name)) {
				_card.GetComponent<Image> ().sprite = normalCard;
				_card.GetComponentInChildren<Text> ().color = normalNum;
			} else {
				_card.GetComponent<Image> ().sprite = clickedCard;
				_card.GetComponentInChildren<Text> ().color = clickedNum;
			}
		}

		public void FadeCard(GameObject _row, float _alpha, float _time)
		{
			iTween2.FadeTo(_row.transform.FindChild("Panel").FindChild("Card1").gameObject, iTween2.Hash("alpha", _alpha, "time", _time));
			iTween2.FadeTo(_row.transform.FindChild("Panel").FindChild("Card2").gameObject, iTween2.Hash("alpha", _alpha, "time", _time));
			iTween2.FadeTo(_row.transform.FindChild("Panel").FindChild("Card3").gameObject, iTween2.Hash("alpha", _alpha, "time", _time));

			// Card4 is faded only when it is active, since three-card rows hide it.
			if (_row.transform.FindChild ("Panel").FindChild ("Card4").gameObject.activeInHierarchy) {
				iTween2.FadeTo(_row.transform.FindChild("Panel").FindChild("Card4").gameObject, iTween2.Hash("alpha", _alpha, "time", _time));	
			}
		}


		//0 1 2 3 4 5 6
		public void MoveQuestion()
		{
			// During the initial build (numCount below 5), tweens take 0 seconds, so rows snap
			// into place.
			float moveTime = numCount < 5 ? 0f : 0.09f;

			// The leaving front row fades out and the newly filled back row fades in.
			FadeCard (questionRow [(numCount + 1) % 7], 0, moveTime);
			FadeCard (questionRow [(numCount + 6) % 7], 1, moveTime);

			// The row at (i + numCount + 1) % 7 moves to cardRowPos[i]. Scale and White overlay
			// use index (5 + i) % 7 on row (i + numCount) % 7, which is the row bound for slot i -
			// 1. So the slot-1 row gets index 0 (full size, no overlay), slot 2 gets scale 0.9
			// with overlay 0.23, and slot 3 gets 0.8 with 0.46.
			for (int i = 0; i < questionRow.Length; i++) {
				int index = (5 + i) % 7;

				for (int j = 1; j < 5; j++) {
					if (!questionRow [(i + numCount) % 7].transform.FindChild ("Panel").FindChild ("Card" + j).gameObject.activeInHierarchy) {
						continue;
					}

					GameObject white = questionRow [(i + numCount) % 7].transform.FindChild ("Panel").FindChild("Card" + j).FindChild ("White").gameObject;
					iTween2.FadeTo (white, iTween2.Hash ("alpha", i == 0 || i == 1 ? 0f : 0.23f * index, "time", moveTime * 0.5));
				}

				iTween2.ScaleTo (questionRow[(i + numCount) % 7], iTween2.Hash("scale", 
					new Vector3(1 - (0.1f * index), 1 - (0.1f * index), 0), 
					"easetype", "linear", "time", moveTime));

				iTween2.MoveTo (questionRow[(i + numCount + 1) % 7], 
					iTween2.Hash (
						"y", cardRowPos[i].transform.position.y,
						"time", moveTime,
						"easetype", "linear",
                        "name", "moveTag"
                        ));
			}

			// Puts the leaving row first among its siblings, so the UI draws it beneath the
			// others.
			questionRow[(numCount + 1) % 7].transform.SetAsFirstSibling();

			// After the increment, (numCount + 1) % 7 names the new front row.
			numCount++;
		}

		public bool CheckResult()
		{
			// Only an exact total of 10 succeeds; callers check this once the total reaches 10 or
			// more.
			return sumNum == 10 ? true : false;
		}
	}

	public QuestionPanel questionsPanel = new QuestionPanel();

	void Start () {
	}

    void LateUpdate()
    {
        InGameUpdate ();
    }

	void Update () {
		switch (SingleTon<G_Command>.instance.state) {

		case G_Command.CommandState.isPlayGameReady://게임 준비상태.
			// Ready state: sets up timing and scores, copies the difficulty before any row is
			// built, fills the ring, then switches state so this runs only once.
			InitGameStart(this, Define.G4_2Define.questionLimitTime, Define.G4_2Define.gameLimitTime);

			InitScoreData (Define.G4_2Define.questionPoint, Define.G4_2Define.exellentTimeCount,
				new G_DAO.ScoreDatas.Scores (0f, 0.5f, 0.8f),
				new G_DAO.ScoreDatas.Scores (0.5f, 1f, 0.5f),
				new G_DAO.ScoreDatas.Scores (1f, 1.5f, 0.2f));

			questionsPanel.difficult = Define.G4_2Define.difficult;

			MakeQuestion ();

			SingleTon<G_Command>.instance.SetChangeStatus (G_Command.CommandState.isPlayGameSchedule);
			break;

        case G_Command.CommandState.isPlayGameSchedule://게임 진행 상태.
            if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
            {
                // The front row rotates away unanswered, so its buttons go off as after a success.
                questionsPanel.SetButtonOnOff(questionsPanel.questionRow[(questionsPanel.numCount + 1) % 7], false);
                MakeQuestion();
            }
            break;
		}

	}

	#region 버튼 이벤트.
	public void OnButtonEvent(GameObject _card) {
        // Ignores the tap while an iTween2 component is found on the card's panel or any ancestor.
        if (_card.transform.parent.GetComponentInParent<iTween2>() != null) return;

        // Tapping a selected card deselects it and subtracts its number; tapping an unselected
        // card selects it and adds its number.
        if (_card.GetComponent<Image>().sprite.name.Equals(questionsPanel.clickedCard.name)) {
			questionsPanel.CheckCard (_card);

			questionsPanel.sumNum -= int.Parse (_card.GetComponentInChildren <Text> ().text);
		} else {
			questionsPanel.CheckCard (_card);
			questionsPanel.sumNum += int.Parse(_card.GetComponentInChildren <Text> ().text);
		}

		//여기서 답 체크.
		if (questionsPanel.sumNum >= 10) {
			// For example, 3 + 7 succeeds, while 6 + 7 = 13 fails.
			if (questionsPanel.CheckResult ()) {
				OnSuccess(_card.transform.parent.gameObject);
			} else {
				OnFail (_card.transform.parent.gameObject);
			}
		}
	}

	/// <summary>
	/// _row is the panel that directly holds Card1 to Card4.
	/// </summary>
	private void OnSuccess(GameObject _row) {
		AddCorrectQuestion ();

        // Disables the front row's buttons so no more taps reach it during the flip.
        questionsPanel.SetButtonOnOff(questionsPanel.questionRow[(questionsPanel.numCount + 1) % 7], false);

        FFaniMation[] ani = new FFaniMation[4];

		Vector3[] rot = new Vector3[4];

		// Tilt targets depend on whether the row shows three or four cards. The three-card set
		// leaves the unused Card4 at zero.
		if (_row.transform.FindChild ("Card4").gameObject.activeInHierarchy) {
			rot [0] = new Vector3(-50, -8f, 0);
			rot [1] = new Vector3(-50, -3f, 0);
			rot [2] = new Vector3(50, -3f, 0);
			rot [3] = new Vector3(50, -8f, 0);
		} else {
			rot [0] = new Vector3(-50, -8f, 0);
			rot [1] = new Vector3(-50, 0f, 0);
			rot [2] = new Vector3(50, -8f, 0);
			rot [3] = new Vector3(0, 0, 0);
        }

        for (int i = 0; i < 4; i++)
        {
            // Unselected cards keep zero rotation; selected cards take the flipped sprite and
            // tilt.
            if (_row.transform.FindChild("Card" + (i + 1)).GetComponent<Image>().sprite.name.Equals(questionsPanel.normalCard.name))
            {
                rot[i] = Vector3.zero;
            }
            else
            {
                _row.transform.FindChild("Card" + (i + 1)).GetComponent<Image>().sprite = questionsPanel.flipedCard;
            }

            ani[i] = FFani.Tween(_row.transform.FindChild("Card" + (i + 1)), "rotation.eulerAngles", rot[i], null, 0.050f);
        }

		
		// All four 0.05 s tweens run together. MakeQuestion is passed to Remind, and it resets
		// sumNum and advances the ring.
		FFani.Parallel (new FFaniMation[] {ani [0], ani [1], ani [2], ani [3] }).Remind(()=> MakeQuestion()).Start ();
	}

	private void OnFail(GameObject _row) {
		AddWrongQuestion ();
		// Clears the total so the player can retry the same row.
		questionsPanel.sumNum = 0;

		GameObject[] card = new GameObject[4];
		for (int i = 0; i < 4; i++) 
		{
			card [i] = _row.transform.FindChild ("Card" + (1+i)).gameObject;
			// Selected cards are deselected and blink through a looping fade named twinkle. The
			// other entries become null, so StopTwinkle skips them.
			if (card [i].GetComponent<Image> ().sprite.name.Equals (questionsPanel.clickedCard.name)) {
				questionsPanel.CheckCard (card [i]);
				iTween2.FadeTo (card [i], iTween2.Hash ("alpha", 0f, "time", 0.01f, "looptype", "pingPong", "name", "twinkle"));
			}
            else
            {
                card[i] = null;
            }
		}

		StartCoroutine (StopTwinkle (card));
	}

	IEnumerator StopTwinkle(GameObject[] _card = null) {

		// After 0.2 s, the twinkle tweens on each card and its Number child are stopped, and the
		// card alpha and number colour are restored to 1 and normalNum.
		yield return new WaitForSeconds (0.2f);

		for (int i = 0; i < _card.Length; i++) {
			if (_card [i] == null) {
				continue;
			}

			iTween2.StopByName (_card[i], "twinkle");
			iTween2.StopByName (_card[i].transform.FindChild ("Number").gameObject, "twinkle");

			Color resetAlpha = _card [i].GetComponent<Image> ().color;
			resetAlpha.a = 1f;

			_card [i].GetComponent<Image> ().color = resetAlpha;
			_card [i].GetComponentInChildren<Text> ().color = questionsPanel.normalNum;
		}
	}
	#endregion

	#region 문제 생성.
	private void MakeQuestion() {
		// Every new question, whether at start, after a success or after a timeout, begins with an
		// empty total.
		questionsPanel.sumNum = 0;
		questionsPanel.MakeQuestion ();
	}
	#endregion
}
