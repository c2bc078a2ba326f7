/*
 * Runs a swipe game in which each question is a shape card that the player drags left or right. A
 * card keeps the previous card's direction when its shape repeats and takes the other direction
 * when the shape changes. QuestionPanel cycles three card objects through four stored positions: a
 * hidden waiting slot, the centre and two exits. Pointer down starts the DragBox coroutine, which
 * makes the centre card follow the pointer, and pointer up judges the swipe. A correct swipe sends
 * the card out and makes the next question; a wrong one snaps the card back, blinks it and blocks
 * dragging for stopTouchTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class G2_3_GC : InGame<G2_3_GC>, IPointerDownHandler, IPointerUpHandler
{
	[System.Serializable]
	public class QuestionPanel
	{
        /// <summary>
        /// direction true means the card counts as swiped left in CheckResult and leaves toward
        /// boxPosition[2]; false means right and boxPosition[3].
        /// </summary>
        public class ImageDatas
        {
            public Sprite image;
            public bool direction;
            public ImageDatas(Sprite _i, bool _d)
            {
                image = _i;
                direction = _d;
            }
            public ImageDatas()
            {

            }
        }
		public GameObject[] questionPos;
		public GameObject[] questionBox;
		public GameObject[] questionShape;
		public Sprite[] shapeImage;
		public ImageDatas imageDatas = new ImageDatas();
		/// <summary>
		/// Every question in order; once MoveQuestion has run, numCount - 1 indexes the newest one.
		/// </summary>
		public List<ImageDatas> imageDB = new List<ImageDatas>();
		/// <summary>
		/// Index 0 is the waiting slot, 1 the centre, and 2 and 3 the exits, all copied from
		/// questionPos by InitBoxPosition.
		/// </summary>
		public Vector3[] boxPosition = new Vector3[4];
		public int failCount;
		public int difficult;
		public int numCount;
		

		public void MakeQuestion()
		{
			MakeQuestionList();
			MoveQuestion();
		}

		/// <summary>
		/// Must run before the first MakeQuestion so that boxPosition is filled; it also resets
		/// difficult and the card counter.
		/// </summary>
		public void InitBoxPosition()
		{
			difficult = Define.G2_3Define.difficult;
			numCount = 0;
			for(int i = 0; i < boxPosition.Length; i++)
			{
				boxPosition[i] = questionPos[i].transform.position;
			}
		}

		/// <summary>
		/// With chance difficult×10 % the previous shape is reused; otherwise any shape is drawn,
		/// which may still match the previous one.
		/// </summary>
		public void MakeQuestionList()
		{
			if(imageDB.Count == 0)
			{
				imageDatas.image = shapeImage[Random.Range(0, shapeImage.Length)];
				imageDatas.direction = Random.Range(0, 2) == 0 ? true : false;
				
			}
            else
            {
                if (Random.Range(0, 100) < difficult * 10)
                { 
                    imageDatas.image = imageDB[numCount - 1].image;
                }
                else
                {
                    imageDatas.image = shapeImage[Random.Range(0, shapeImage.Length)];
                }
                // Example: the previous card was a circle with direction true; another circle gets
                // true, and any other shape gets false.
                imageDatas.direction = imageDB[numCount - 1].image.name.Equals(imageDatas.image.name) ? imageDB[numCount - 1].direction : !imageDB[numCount - 1].direction;
            }
			

			// If each of the last difficult cards already has the new shape, the draw is repeated
			// by recursion.
			if(imageDB.Count > difficult)
			{
                int counting = 0;
                for (int i = 1; i <= difficult; i++)
                {
                    if (imageDB[imageDB.Count - i].image.name.Equals(imageDatas.image.name))
                    {
                        counting++;
                    }
                }

                if (counting == difficult)
                {
                    MakeQuestionList();
                }
                else
                {
                    // (3 - numCount % 3) % 3 walks the three cards backward: numCount 0, 1, 2, 3
                    // gives card 0, 2, 1, 0, the same card that MoveQuestion brings to the centre.
                    questionShape[(3 - numCount % 3) % 3].GetComponent<Image>().sprite = imageDatas.image;
                    imageDB.Add(new ImageDatas(imageDatas.image, imageDatas.direction));
                }
            }
			else
			{
				questionShape[(3 - numCount % 3) % 3].GetComponent<Image>().sprite = imageDatas.image;
                imageDB.Add(new ImageDatas(imageDatas.image, imageDatas.direction));
            }
		}

		/// <summary>
		/// For numCount n, card (3-n%3)%3 holds the new shape and moves to the centre while fading
		/// in. Card (4-n%3)%3, the previous question's card, flies to an exit with a tilt. Card
		/// 2-n%3 is hidden at once and parked at the waiting slot with its rotation cleared.
		/// </summary>
		public void MoveQuestion()
		{
			Hashtable ht_01 = iTween2.Hash("alpha", 0.0f, "time", 0.0f);
			Hashtable ht_02 = iTween2.Hash("position", boxPosition[1], "time", Define.G2_3Define.moveTime, "easetype", "linear");
			Hashtable ht_03 = iTween2.Hash("position", boxPosition[2], "time", Define.G2_3Define.moveTime, "easetype", "linear");
			Hashtable ht_04 = iTween2.Hash("amount", new Vector3(0.0f, 0.0f, 0.1f), "time", Define.G2_3Define.moveTime, "easetype", "linear");
			Hashtable ht_05 = iTween2.Hash("position", boxPosition[3], "time", Define.G2_3Define.moveTime, "easetype", "linear");
			Hashtable ht_06 = iTween2.Hash("amount", new Vector3(0.0f, 0.0f, -0.1f), "time", Define.G2_3Define.moveTime, "easetype", "linear");
			Hashtable ht_07 = iTween2.Hash("position", boxPosition[0], "time", Define.G2_3Define.moveTime, "easetype", "linear");
			Hashtable ht_08 = iTween2.Hash("rotation", new Vector3(0.0f, 0.0f, 0.0f), "time", Define.G2_3Define.moveTime);
			Hashtable ht_09 = iTween2.Hash("alpha", 1.0f, "time", 0.06f, "delay", 0.04f);

			iTween2.FadeTo(questionBox[(2 - numCount % 3) % 3], ht_01);
			iTween2.MoveTo(questionBox[(3 - numCount % 3) % 3], ht_02);
            // The new question is already in imageDB, so Count-2 is the card that is leaving; on
            // the very first call there is no earlier entry and imageDB[0] is used.
            if (imageDB.Count >= 2 ? imageDB[imageDB.Count - 2].direction : imageDB[numCount].direction)
            {
				iTween2.MoveTo(questionBox[(4 - numCount % 3) % 3], ht_03);
                iTween2.RotateBy(questionBox[(4 - numCount % 3) % 3], ht_04);	
			}
			else
			{
				iTween2.MoveTo(questionBox[(4 - numCount % 3) % 3], ht_05);
                iTween2.RotateBy(questionBox[(4 - numCount % 3) % 3], ht_06);				
			}
			iTween2.MoveTo(questionBox[2 - numCount % 3], ht_07);
			iTween2.RotateTo(questionBox[2 - numCount % 3], ht_08);
			iTween2.FadeTo(questionBox[(3 - numCount % 3) % 3], ht_09);

            // After this, (4 - numCount % 3) % 3 names the card now at the centre, which is the
            // card the drag handlers move.
            numCount++;
        }

		/// <summary>
		/// Any swipe without rightward x movement counts as left. E.g. start x 300 and end x 250
		/// give swipedLeft true, which is right when the current card's direction is true.
		/// </summary>
		public bool CheckResult(Vector3 _startPos, Vector3 _endPos)
		{
            bool swipedLeft = ((_endPos.x - _startPos.x) > 0) ? false : true;

            return this.imageDB[numCount - 1].direction == swipedLeft ? true : false;
        }
	}

	Vector3 startPosition;
	Vector3 startMousePos;
	GameObject moveTarget;
	bool dragging = false;
	bool canDrag = false;

	public QuestionPanel questionsPanel = new QuestionPanel();
	
	public void OnPointerDown(PointerEventData eventData)
	{
		if(canDrag)
		{
			dragging = true;
            // startPosition is the centre slot, so the card's offset is measured from where it
            // rests.
            moveTarget = questionsPanel.questionBox[(4 - questionsPanel.numCount % 3) % 3];
            startPosition = questionsPanel.boxPosition[1];
            startMousePos = Input.mousePosition;
			StartCoroutine("DragBox");
		}
	}

    /// <summary>
    /// Each frame moves the card by how far it lags behind the pointer: fully in x and at one tenth
    /// in y. E.g. pointer 100 right with the card already 80 right adds 20. The same x lag turns
    /// the card about its z axis by 0.05 degrees per unit, against the drag.
    /// </summary>
    private IEnumerator DragBox()
    {
        while(dragging)
        {
			yield return null;
			
			Vector3 moveXPos = Vector3.zero;
			Vector3 moveZPos = Vector3.zero;
			
			// dragging is checked again after the yield, because OnPointerUp may have ended the
			// drag meanwhile.
			if(dragging)
			{
				Vector3 mouseVector = (Input.mousePosition - startMousePos);
                Vector3 targetVector = (moveTarget.transform.position - startPosition);
                moveXPos = new Vector3(mouseVector.x - targetVector.x, (mouseVector.y * 0.1f) - targetVector.y, 0.0f);
                moveZPos = new Vector3(0.0f, 0.0f, (mouseVector.x - targetVector.x));
            }
			else
			{
				moveXPos = Vector3.zero;
				moveZPos = Vector3.zero;
			}
			if(moveTarget != null)
			{
				moveTarget.transform.Translate(moveXPos, Space.World);
                moveTarget.transform.Rotate((-moveZPos * 0.05f), Space.Self);
            }
        }
    }

	public void OnPointerUp(PointerEventData eventData)
	{
		if(canDrag)
		{
			if(dragging)
			{
				dragging = false;
				// Any tween still on the card is stopped before the result tween starts.
				iTween2.Stop(moveTarget);

                if (questionsPanel.CheckResult(startMousePos, Input.mousePosition))
                {
                    // A hit sends the card to the exit for its direction; the MoveQuestion call in
                    // OnSuccess then tweens this same card out along with the next cards.
                    Hashtable ht_01 = iTween2.Hash("position", questionsPanel.boxPosition[questionsPanel.imageDB[questionsPanel.numCount - 1].direction ? 2 : 3], "time", Define.G2_3Define.stopTouchTime);
                    iTween2.MoveTo(moveTarget, ht_01);
                    OnSuccess(true);
                }
                else
                {
                    Hashtable ht_01 = iTween2.Hash("position", startPosition, "time", Define.G2_3Define.stopTouchTime, "easetype", "easeOutQuad");
                    Hashtable ht_02 = iTween2.Hash("rotation", Vector3.zero, "time", Define.G2_3Define.stopTouchTime, "easetype", "easeOutQuad");
                    iTween2.MoveTo(moveTarget, ht_01);
                    iTween2.RotateTo(moveTarget, ht_02);
                    OnFail();
                }
                startPosition = moveTarget.transform.position;
                startMousePos = Input.mousePosition;
                moveTarget = null;
            }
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
		switch(G_Command.instance.state)
		{
			case G_Command.CommandState.isPlayGameReady: // Ready
			{
				InitGameStart(this, Define.G2_3Define.questionLimitTime, Define.G2_3Define.gameLimitTime);

                InitScoreData(Define.G2_3Define.questionPoint, Define.G2_3Define.exellentTimeCount, new G_DAO.ScoreDatas.Scores[]
                    {new G_DAO.ScoreDatas.Scores(0, 0.2f, 0.3f),
                    new G_DAO.ScoreDatas.Scores(0.2f, 0.4f, 0.1f),
                    new G_DAO.ScoreDatas.Scores(0.4f, 0.6f, 0.05f)});
				
				questionsPanel.InitBoxPosition();
				MakeQuestion();
				
				SetIsNeedQuestionCount(false);

                G_Command.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
			}
			break;
			// Nothing runs per frame here; questions change only through swipes, and nothing here
			// replaces a question on a timer.
			case G_Command.CommandState.isPlayGameSchedule: // Schedule
			{
							

			}
			break;
		}
	}

	void OnSuccess(bool _type)
	{
		AddCorrectQuestion();
		MakeQuestion();
	}

	void OnFail()
	{
		AddWrongQuestion();
		canDrag = false;
		// The centre card blinks by ping-ponging its alpha to 0 in 0.04 s steps; StopTwinkle ends
		// it by the name twinkle.
		iTween2.FadeTo(questionsPanel.questionBox[(4 - questionsPanel.numCount % 3) % 3], iTween2.Hash("alpha", 0.0f, "time", 0.04f, "looptype", "pingPong", "name", "twinkle"));
		StartCoroutine("StopTwinkle");
	}

	IEnumerator WaitMove()
	{
		// The first card is not played: 0.6 s after it appears it is sent out in its own
		// direction, and the next question becomes the first one the player drags.
		if(questionsPanel.numCount == 1)
		{
            yield return new WaitForSeconds(0.6f);
            MakeQuestion();
        }
		else
		{
			// Dragging is allowed again only after the card movement of moveTime has finished.
			yield return new WaitForSeconds(Define.G2_3Define.moveTime);
            canDrag = true;
        }
    }
	
	IEnumerator StopTwinkle()
	{
		yield return new WaitForSeconds(Define.G2_3Define.stopTouchTime);
		int box = (4 - questionsPanel.numCount % 3) % 3;
        iTween2.StopByName(questionsPanel.questionBox[box], "twinkle");
        iTween2.FadeTo(questionsPanel.questionBox[box], iTween2.Hash("alpha", 1.0f, "time", 0, "name", "twinkle"));
        canDrag = true;
    }

	/// <summary>
	/// canDrag stays false while the new cards move; WaitMove sets it again.
	/// </summary>
	void MakeQuestion()
	{
		canDrag = false;
		questionsPanel.MakeQuestion();
        StartCoroutine("WaitMove");
		
	}
}
