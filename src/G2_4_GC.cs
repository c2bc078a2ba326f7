/*
 * Runs a colour-sorting swipe game: a colour shows at the centre, and the player swipes toward the
 * edge slot holding the same colour. When a trash can is present, the player swipes toward it for
 * the fifth colour or for the colour of the slot it covers. QuestionPanel holds the shuffled
 * colour order, the slots, and the queue of current and next colours. The pointer handlers turn
 * one press and release into a direction, which CheckAnswer judges. A hit counts correct, flies a
 * copy of the centre colour to its slot, reveals that slot's background and advances the queue; a
 * miss only counts wrong and leaves the question in place.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class G2_4_GC : InGame<G2_4_GC>, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	[System.Serializable]
	public class QuestionPanel
	{
        public Sprite[] colors;
		/// <summary>
		/// A permutation of colour numbers: slot i and queue value i both show colors[colorIdx[i]],
		/// and queue value 4 has no slot of its own.
		/// </summary>
		[System.NonSerialized]
		public int[] colorIdx = new int[]{0, 1, 2, 3, 4};
		public GameObject[] images;
		public GameObject[] imageBGs;
		
		public GameObject[] dummies;
		
		/// <summary>
		/// Next object in the dummies ring used by MoveImage.
		/// </summary>
		public int currentDummy;

		public GameObject nextImg;
		public GameObject center;
		public GameObject trashCan;
        [System.NonSerialized]
        public Vector3 pos;
		
		/// <summary>
		/// Index of the slot that the trash can covers.
		/// </summary>
		public int trashCanIdx;
    
		public int currentColor;
		public int nextColor;
		
		[System.NonSerialized]
		public bool isTrashCan;


		void ShuffleArray()
		{
            for (int i = 0; i < colorIdx.Length; i++)
            {
                int temp;
                int ran = Random.Range(0, colorIdx.Length);
                temp = colorIdx[i];
                colorIdx[i] = colorIdx[ran];
                colorIdx[ran] = temp;
            }
        }

		void SetImage()
		{
            for (int i = 0; i < images.Length; i++)
            {
                images[i].GetComponent<Image>().sprite = colors[colorIdx[i]];
				imageBGs[i].GetComponent<Image>().sprite = colors[colorIdx[i]];
            }

            // The trash can takes over one random slot: that slot's image is hidden and the can is
            // placed at its position.
            if (isTrashCan)
            {
                trashCanIdx = Random.Range(0, images.Length);
                images[trashCanIdx].SetActive(false);
                trashCan.transform.position = images[trashCanIdx].transform.position;
                trashCan.SetActive(true);
            }
        }

		public void InitPanel()
		{
            pos = nextImg.transform.position;
            // Random.Range(0,10) gives 0..9, so a difficulty value of 6 enables the trash can only
            // for 7, 8 or 9, a 30 % chance.
            isTrashCan = Random.Range(0, 10) > Define.G2_4Define.difficult[Define.GameData.levelGrade] ? true : false;
            ShuffleArray();
            SetImage();
			// The first colour goes into nextColor, which MakeQuestion moves to the centre.
			nextColor = Random.Range(0,4);

        }

		/// <summary>
		/// With the trash can, values up to colorIdx.Length - 1 are drawn, so the fifth colour can
		/// appear; without it only 0..3 are drawn, and each of these matches a slot.
		/// </summary>
		public void MakeQuestion()
		{
			if(isTrashCan)
			{
                currentColor = nextColor;
                nextColor =  Random.Range(0, colorIdx.Length);
                center.GetComponent<Image>().sprite = colors[colorIdx[currentColor]];
                nextImg.GetComponent<Image>().sprite = colors[colorIdx[nextColor]];
            }
			else
			{
				currentColor = nextColor;
				nextColor = Random.Range(0,4);
				center.GetComponent<Image>().sprite = colors[colorIdx[currentColor]];
				nextImg.GetComponent<Image>().sprite = colors[colorIdx[nextColor]];
			}
		}

		/// <summary>
		/// The returned number indexes images; -1 marks a zero move on the chosen axis.
		/// </summary>
		public int CheckResult(Vector3 _calcPos, bool _updown)
		{
            if (_updown)
            {
                if(_calcPos.y > 0)
                {
                    // 위
                    return 0;
                }
                else if(_calcPos.y < 0)
                {
                    // 밑
                    return 2;
                }
                else
                {
                    // 오류
                    return -1;
                }
            }
            else
            {
                if (_calcPos.x > 0)
                {
                    // 오른쪽
                    return 1;
                }
                else if (_calcPos.x < 0)
                {
                    // 왼쪽
                    return 3;
                }
                else
                {
                    // 오류
                    return -1;
                }
            }
		}
	}
	/// <summary>
	/// True between a press and its release or exit, so each gesture is judged once.
	/// </summary>
	bool isChecking;
	Vector3 startPos;
	Vector3 endPos;
	Vector3 calcPos;

	public int answer;
	public QuestionPanel qPanel;

	public void OnPointerDown(PointerEventData data)
	{
        if (G_Command.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        if (!isChecking)
		{
			startPos = Input.mousePosition;
			isChecking = true;
		}
	}

	public void OnPointerUp(PointerEventData data)
	{
        if (G_Command.instance.state != G_Command.CommandState.isPlayGameSchedule)
        {
            return;
        }

        if (isChecking)
		{
			endPos = Input.mousePosition;
			CheckAnswer();
			isChecking = false;
		}
	}

	/// <summary>
	/// Leaving the area ends the gesture like a release, so a drag that runs off the panel is still
	/// judged.
	/// </summary>
	public void OnPointerExit(PointerEventData data)
	{
		if (G_Command.instance.state != G_Command.CommandState.isPlayGameSchedule)
		{
			return;
		}

		if (isChecking)
		{
			endPos = Input.mousePosition;
			CheckAnswer();
			isChecking = false;
		}
	}

    /// <summary>
    /// Slides nextImg to the centre in 0.1 s; a zero-time tween delayed by 0.1 s then puts it back
    /// at its start, pos.
    /// </summary>
    void MoveCenter()
	{
		Hashtable ht_01 = iTween2.Hash("position", qPanel.center.transform.position, "time", 0.1f, "name", "moveTag");
		Hashtable ht_02 = iTween2.Hash("position", qPanel.pos, "time", 0.0f, "name", "moveTag", "delay", 0.1f);
		iTween2.MoveTo(qPanel.nextImg, ht_01);

		qPanel.nextImg.GetComponent<Image>().sprite = qPanel.colors[qPanel.colorIdx[qPanel.nextColor]];
		iTween2.MoveTo(qPanel.nextImg, ht_02);
	}

	void MoveImage()
	{
		// Turning the dummy off and on again fires OnEnable on its components, so a fade script on
		// it restarts; before that, its alpha is reset to 1 at once.
		qPanel.dummies[qPanel.currentDummy].SetActive(false);

		iTween2.FadeTo(qPanel.dummies[qPanel.currentDummy], iTween2.Hash("alpha", 1.0f, "time", 0.0f));
		qPanel.dummies[qPanel.currentDummy].transform.position = qPanel.center.transform.position;
		qPanel.dummies[qPanel.currentDummy].GetComponent<Image>().sprite = qPanel.center.GetComponent<Image>().sprite;
		qPanel.dummies[qPanel.currentDummy].SetActive(true);


		// Colour value 4 goes to the trash can's slot; any other colour goes to
		// images[currentColor], the slot that shows the same colour.
		if(qPanel.center.GetComponent<Image>().sprite == qPanel.colors[qPanel.colorIdx[4]])
		{
            Hashtable ht_01 = iTween2.Hash("position", qPanel.images[qPanel.trashCanIdx].transform.position, "time", 0.3f, "name", "moveTag");
            iTween2.MoveTo(qPanel.dummies[qPanel.currentDummy], ht_01);
        }
        else
        {
            Hashtable ht_02 = iTween2.Hash("position", qPanel.images[qPanel.currentColor].transform.position, "time", 0.3f, "name", "moveTag");
            iTween2.MoveTo(qPanel.dummies[qPanel.currentDummy], ht_02);
        }

		DummyCount();

        
        // With a trash can, neither the covered slot nor colour 4 reveals a background; the &&
        // order checks both before imageBGs[currentColor] is read.
        if (qPanel.isTrashCan)
		{
            if(qPanel.colorIdx[qPanel.currentColor] != qPanel.colorIdx[qPanel.trashCanIdx]
				&& qPanel.colorIdx[qPanel.currentColor] != qPanel.colorIdx[4]
				&& !qPanel.imageBGs[qPanel.currentColor].activeSelf)
			{
                qPanel.imageBGs[qPanel.currentColor].SetActive(true);
                iTween2.RotateTo(qPanel.imageBGs[qPanel.currentColor], iTween2.Hash("z", 5.0f, "time", 0.1f, "delay", 0.2f));
            }
        }
		else
		{
			if (!qPanel.imageBGs[qPanel.currentColor].activeSelf)
			{
				qPanel.imageBGs[qPanel.currentColor].SetActive(true);
				iTween2.RotateTo(qPanel.imageBGs[qPanel.currentColor], iTween2.Hash("z", 5.0f, "time", 0.1f, "delay", 0.2f));
			}
		}
	}
	
	/// <summary>
	/// Wraps the ring: with 3 dummies the index runs 0, 1, 2, 0.
	/// </summary>
	void DummyCount()
	{
		qPanel.currentDummy++;
        if (qPanel.currentDummy > qPanel.dummies.Length - 1)
        {
            qPanel.currentDummy = 0;
        }
	}

	/// <summary>
	/// MoveImage must run before qPanel.MakeQuestion, since it reads currentColor and the centre
	/// sprite of the question just answered.
	/// </summary>
	void MakeQuestion()
	{
		MoveImage();
		MoveCenter();
		qPanel.MakeQuestion();
	}

	void CheckAnswer()
	{
		calcPos = endPos - startPos;
        
		// The larger axis decides: a drag of (30, -50) is vertical and gives 2, while an equal or
		// zero drag falls to the horizontal test.
		if(Mathf.Abs(calcPos.x) < Mathf.Abs(calcPos.y))
		{
			answer = qPanel.CheckResult(calcPos, true);
		}
		else
		{
			answer = qPanel.CheckResult(calcPos, false);
		}
		
		if(answer <= -1)
		{
			OnFail();
		}
		else
		{
			// Without a trash can, colour 4 never appears and the slot at trashCanIdx still shows
			// its own colour, so this branch then accepts the same match as the general one.
			if(qPanel.trashCanIdx == answer)
			{
				if(qPanel.center.GetComponent<Image>().sprite == qPanel.colors[qPanel.colorIdx[4]]
					|| qPanel.center.GetComponent<Image>().sprite == qPanel.colors[qPanel.colorIdx[qPanel.trashCanIdx]])
				{
					OnSuccess();
                }
                else
                {
                    OnFail();
                }
			}
			else
			{
				if(qPanel.images[answer].GetComponent<Image>().sprite == qPanel.center.GetComponent<Image>().sprite)
				{
					OnSuccess();
				}
				else
				{
					OnFail();
				}
			}
		}
	}

	void OnSuccess()
	{
        AddCorrectQuestion();
        MakeQuestion();
    }

	/// <summary>
	/// A miss keeps the same colour at the centre; no new question is made.
	/// </summary>
	void OnFail()
	{
        AddWrongQuestion();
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
                SetIsNeedQuestionCount(false);
                InitGameStart(this, Define.G2_4Define.questionLimitTime, Define.G2_4Define.gameLimitTime);

                InitScoreData(Define.G2_4Define.questionPoint, Define.G2_4Define.exellentTimeCount, new G_DAO.ScoreDatas.Scores[]
                    {new G_DAO.ScoreDatas.Scores(0, 0.2f, 0.3f),
                    new G_DAO.ScoreDatas.Scores(0.2f, 0.5f, 0.1f),
                    new G_DAO.ScoreDatas.Scores(0.5f, 5.0f, 0.0f)});

                // The first question is set up directly on the panel, without the fly and slide
                // animations of MakeQuestion.
                qPanel.InitPanel();

                qPanel.MakeQuestion();
				
				G_Command.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
			}
			break;
			// No per-frame work happens here; the question changes only after a correct swipe.
			case G_Command.CommandState.isPlayGameSchedule: // Schedule
			{
				

			}
			break;
		}

	}
}
