/*
 * Runs a dart-throwing round on a UI canvas: pressing pulls the arrow back, and releasing plays a
 * throw animation and then scores the hit by how far the current target's centre is from the
 * arrow's x. Update drives two alternating phases through the flags normal, fever and move. In the
 * swing phase one target sweeps left and right, and each throw adds fever points. Reaching the
 * level's fever limit stops the swing action; fever is only raised by WaitFever, which that
 * action's third Remind callback starts. The fever phase sends five shrinking targets across,
 * tracked in four parallel lists, and once all have passed, WaitNormal clears them and raises
 * normal for a new swing target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class G2_5_GC : InGame<G2_5_GC>, IPointerDownHandler, IPointerUpHandler {
	
	/// <summary>
	/// Raised to make Update build a new swing target on its next frame; set at game start and by
	/// WaitNormal.
	/// </summary>
	private bool normal = true;
	/// <summary>
	/// Fever targets the arrow has not yet passed, in spawn order; element 0 is the one a throw is
	/// scored against.
	/// </summary>
	List<GameObject> moveList = new List<GameObject> ();
	/// <summary>
	/// Fever targets still on screen for the end-of-phase check; when it empties, the fever phase
	/// ends. Its pass test uses the whole panel's width rather than the inner Target's.
	/// </summary>
	List<GameObject> inLineList = new List<GameObject> ();
	/// <summary>
	/// removeList and aniList hold every fever target and its tween until WaitNormal fades, stops
	/// and destroys them. A finished tween drops element 0 of both, so they rely on targets
	/// finishing in the order they were spawned.
	/// </summary>
	List<GameObject> removeList = new List<GameObject> ();
	List<FFaniMation> aniList = new List<FFaniMation> ();
	/// <summary>
	/// The current swing animation; SwingTarget replaces it on each pass, and stopping it ends the
	/// swing phase.
	/// </summary>
	FFaniSerialAnimation action = new FFaniSerialAnimation();
	/// <summary>
	/// Seconds left before another throw may start; a release sets it and Update counts it down to
	/// zero.
	/// </summary>
	public float shootDelayTime;

	/// <summary>
	/// Set by WaitFever; Update consumes it to spawn the fever targets.
	/// </summary>
	bool fever;
	/// <summary>
	/// True between an accepted press and its release, and cleared again after the throw animation.
	/// </summary>
	bool pressed;
	/// <summary>
	/// True while fever targets are crossing; it also keeps throws from adding fever points.
	/// </summary>
	bool move;

	/// <summary>
	/// Target the next throw is scored against: the swing target, the first fever target in
	/// moveList, or null between phases, which scores as a miss.
	/// </summary>
	GameObject currentTarget;

	[System.Serializable]
	public class QuestionPanel{
		public class Level{
			public float swingTargetSpeed;
			public float movingTargetSize;
			public int feverLimit;

			/// <summary>
			/// _dif is the level grade and _correct the hits so far. Swing time is 0.7 above grade
			/// 1, else 0.9. The per-step shrink of fever targets grows by 5 for each grade plus
			/// each six hits, capped at 5 steps: grade 2 with 6 hits gives 35 + 5 × 3 = 50.
			/// </summary>
			public void SetLevel(int _dif, int _correct){
				swingTargetSpeed = _dif > 1 ? 0.7f : 0.9f;
				movingTargetSize = 35 + 5 * (_dif + _correct / 6 > 5 ? 5 : _dif + _correct / 6);
				// Each step raises the fever gauge's limit by 2, capped at 4 steps: 6 to 14.
				feverLimit = 6 + ((_dif + _correct / 4) > 4 ? 4 : (_dif + _correct / 4)) * 2;
			}
		}
		public GameObject targetPanel;
		public GameObject inArrowPanel;
		public GameObject effect;
		public Vector3 targetLeft;
		public Vector3 targetRight;
		public Vector3 feverStart;
		public Vector3 feverEnd;
		[System.NonSerialized]
		public float arrowCenter;
		[System.NonSerialized]
		public float targetCenter;
		[System.NonSerialized]
		public float targetRadius;
		public float scaleFactor;
		public Sprite[] animSprite = new Sprite[4];
		/// <summary>
		/// Fever points indexed by the Range result: a miss (0) costs 2, and hits in the outer,
		/// middle and inner bands add 1, 2 and 3.
		/// </summary>
		public int[] feverPointList = {-2, 1, 2, 3};
		public GameObject arrow;
		public GameObject arrowAni;
		public GameObject arrowBack;
		public GameObject arrowMid;

		public Level level = new Level ();
		public float[] feverRange;
		public int correctAnswer;
		public int feverPoint;
		
		/// <summary>
		/// Half of the width plus 20, scaled by the canvas scale factor so it can be compared with
		/// position.x offsets: a width of 100 at scale 1 gives 60.
		/// </summary>
		public float GetRadius(Transform _target){
			return ((_target.GetComponent<RectTransform> ().rect.width + 20) * scaleFactor) * 0.5f;
		}
		
		/// <summary>
		/// A miss lowers the total, which is then clamped so it never drops below zero.
		/// </summary>
		public void AddFeverPoint(int _num){
			feverPoint += feverPointList [_num];
			if (feverPoint <= 0)
				feverPoint = 0;
		}
		
		/// <summary>
		/// Leaves a dart mark on the hit target. It is parented to the target so it travels with
		/// it, placed at the arrow's x with up to 10 units of vertical jitter, then punched, faded
		/// and destroyed after 0.9 s.
		/// </summary>
		public void SetInArrow(GameObject _target){
			GameObject hit = Instantiate (inArrowPanel);
			hit.name = "Dart";
			hit.transform.SetParent (_target.transform, false);
			hit.transform.position = new Vector3 (arrowCenter, hit.transform.position.y + Random.Range (-10f, 10f), hit.transform.position.z);
			iTween2.FadeTo (hit, iTween2.Hash("alpha", 1f, "time", 0f));
			iTween2.PunchRotation (hit.transform.FindChild ("InArrow").gameObject, iTween2.Hash("z", 80f, "time", 0.3f));
			iTween2.FadeTo (hit.transform.FindChild ("Effect").gameObject, iTween2.Hash("alpha", 0f, "time", 0.2f, "delay", 0.1f));
			iTween2.PunchScale (hit.transform.FindChild ("Effect").gameObject, iTween2.Hash("amount", new Vector3(1.2f, 1.2f, 1.2f), "time", 0.3f));
			iTween2.FadeTo (hit, iTween2.Hash("alpha", 0f, "time", 0.6f, "delay", 0.3f));
			Destroy (hit, 0.9f);
		}
		
		/// <summary>
		/// Scores a throw by the horizontal gap between the target's centre and the arrow: within
		/// 30% of the radius gives 3, within 70% gives 2, within the radius gives 1, and anything
		/// else 0. With radius 60, a gap of 30 falls in the 18–42 band and returns 2. It also
		/// refreshes targetCenter, targetRadius and feverRange.
		/// </summary>
		public int Range(GameObject _target){
			targetCenter = _target.transform.FindChild ("Target").position.x;
			float offset = Mathf.Abs (targetCenter - arrowCenter);
			targetRadius = GetRadius (_target.transform.FindChild ("Target"));
			feverRange = new float[] {targetRadius * 0.3f, targetRadius * 0.7f, targetRadius};
			
			if(offset < feverRange[0])
				return 3;
			else if(offset < feverRange[1])
				return 2;
			else if(offset < feverRange[2])
				return 1;
			else
				return 0;
		}

		/// <summary>
		/// Caches the arrow's x and the scene markers found by name. feverStart is the right marker
		/// and feverEnd the left, so fever targets travel right to left. It must run before any
		/// throw, because Range and GetRadius use these values.
		/// </summary>
		public void Init(float _scale){
			arrowCenter = arrow.transform.position.x;
			targetCenter = targetPanel.transform.position.x;
			targetRadius = GetRadius (targetPanel.transform.FindChild ("Target"));
			scaleFactor = _scale;
			targetLeft = GameObject.Find("LeftPos").transform.position;
			targetRight = GameObject.Find ("RightPos").transform.position;
			feverEnd = GameObject.Find("FeverLeftPos").transform.position;
			feverStart= GameObject.Find ("FeverRightPos").transform.position;
			feverRange = new float[] {targetRadius * 0.3f, targetRadius * 0.7f, targetRadius};
			correctAnswer = 0;
			iTween2.FadeTo (arrowAni, iTween2.Hash("alpha", 1f, "time", 0f));
			arrowAni.SetActive (false);
			level.SetLevel(Define.GameData.levelGrade, correctAnswer);
		}
	}

	public QuestionPanel questionsPanel = new QuestionPanel();

	/// <summary>
	/// Scale factor of the nearest parent Canvas, handed to Init for the radius calculations.
	/// </summary>
	public float ReturnCanvas(){
		Canvas _canvas = gameObject.GetComponentInParent<Canvas> ();
		return _canvas.scaleFactor;
	}
	
	/// <summary>
	/// Ignored until the shot delay has run out; otherwise it pulls the arrow down to the back
	/// marker over 0.1 s.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData){
		if (shootDelayTime <= 0) {
			pressed = true;
			iTween2.MoveTo (questionsPanel.arrow, iTween2.Hash ("y", questionsPanel.arrowBack.transform.position.y, "time", 0.1f, "easetype", "linear"));
		}
	}
	
	public void OnPointerUp(PointerEventData eventData){
		if(pressed){
			// One release throws once; a second release during the throw finds no press.
			pressed = false;
			shootDelayTime = Define.G2_5Define.defaultShootDelayTime;

			iTween2.MoveTo (questionsPanel.arrow, iTween2.Hash ("y", questionsPanel.arrowMid.transform.position.y, "time", 0.1f, "easetype", "linear"));

			StartCoroutine(AnimateArrow());
		}
	}

	/// <summary>
	/// Plays the throw: it swaps the arrow for its animation object and steps through each sprite
	/// with animTime between frames. It then restores the arrow and scores against whatever
	/// currentTarget is at that moment, so a fever target may have changed during the animation.
	/// </summary>
	IEnumerator AnimateArrow(){
		questionsPanel.arrow.SetActive (false);
		questionsPanel.arrowAni.SetActive (true);

		for (int i = 0; i < questionsPanel.animSprite.Length; i++) {
			questionsPanel.arrowAni.GetComponent<Image> ().sprite = questionsPanel.animSprite [i];
			yield return new WaitForSeconds (Define.G2_5Define.animTime);
		}

		pressed = false;
		questionsPanel.arrow.SetActive (true);
		questionsPanel.arrowAni.SetActive (false);
		iTween2.MoveTo (questionsPanel.arrow, iTween2.Hash ("y", questionsPanel.arrowMid.transform.position.y, "time", 0f));
		
		int rangeNumber = currentTarget == null ? 0 : questionsPanel.Range (currentTarget);
		if (rangeNumber > 0) {
			OnSuccess ();
			// The level is refreshed before correctAnswer is incremented, so it reflects the hits
			// before this one.
			questionsPanel.level.SetLevel(Define.GameData.levelGrade, questionsPanel.correctAnswer);
			questionsPanel.SetInArrow (currentTarget);
			if(move)
				iTween2.PunchScale (currentTarget, iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0.3f), "time", 0.3f));
			questionsPanel.correctAnswer++;
		}
		else
			OnFail ();
		
		// Only throws at the swing target feed the fever gauge; throws during the fever phase
		// never do.
		if(!move)
			questionsPanel.AddFeverPoint (rangeNumber);
	}

	// Use this for initialization
	void Start () {
	}

	void LateUpdate(){
		InGameUpdate ();
	}

	// Update is called once per frame
	void Update () {

		// The ready state sets up scoring, the panel and the phase flags once, then switches to
		// the schedule state, which runs on every later frame.
		switch (SingleTon<G_Command>.instance.state) {
		case G_Command.CommandState.isPlayGameReady:
			InitGameStart(this, Define.G2_5Define.questionLimitTime, Define.G2_5Define.gameLimitTime);
			InitScoreData(Define.G2_5Define.questionPoint, Define.G2_5Define.exellentTimeCount,
			              new G_DAO.ScoreDatas.Scores(0, 0.5f, 3),
			              new G_DAO.ScoreDatas.Scores(0.5f, 0.7f, 2),
			              new G_DAO.ScoreDatas.Scores(0.7f, 0.9f, 1));
			SetIsNeedQuestionCount(false);
			questionsPanel.Init(ReturnCanvas());
			pressed = false;
			fever = false;
			normal = true;
			move = false;
			SingleTon<G_Command>.instance.SetChangeStatus (G_Command.CommandState.isPlayGameSchedule);
			break;
		case G_Command.CommandState.isPlayGameSchedule:
			if(SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime){
				
			}
			
			// Counts the throw cooldown down by frame time and clamps it at zero for
			// OnPointerDown's check.
			shootDelayTime -= Time.deltaTime;
			if (shootDelayTime <= 0) {
				shootDelayTime = 0;
			}
			
			// When the gauge is full, it is reset and the swing action is stopped; SwingTarget
			// registered WaitFever on that action.
			if(questionsPanel.feverPoint >= questionsPanel.level.feverLimit){
				questionsPanel.feverPoint = 0;
				action.Stop();
			}
			
			// Spawns five fever targets at once; each is smaller and starts later according to its
			// index.
			if (fever) {
				fever = false;
				for(int i = 0; i < 5; i ++){
					MovingTarget(questionsPanel.targetPanel, questionsPanel.feverStart, questionsPanel.feverEnd, i);
				}
				move = true;
			}
			
			if (move) {
				// Once the front target is left of the arrow by more than its Target radius, it
				// can no longer be hit, so the next one becomes currentTarget on the following
				// frame.
				if(moveList.Count != 0){
					currentTarget = moveList[0];
					if(currentTarget != null){
						if(questionsPanel.arrowCenter - currentTarget.transform.position.x > questionsPanel.GetRadius(currentTarget.transform.FindChild("Target"))){
							moveList.RemoveAt(0);
						}
					}
				}
				else if(moveList.Count == 0){
					currentTarget = null;
				}
				
				// Once every panel has passed the arrow by its own half-width, move is cleared at
				// once so that WaitNormal starts only once.
				if(inLineList.Count != 0){
					if(inLineList[0] != null){
						if(questionsPanel.arrowCenter - inLineList[0].transform.position.x > questionsPanel.GetRadius(inLineList[0].transform)){
							inLineList.RemoveAt(0);
						}
					}
				}	
				else if(inLineList.Count == 0){
					move = false;
					StartCoroutine(WaitNormal());
				}
			}
			
			// Builds a fresh swing target, destroying any leftover one first, and puts it at
			// sibling index 7 in the draw order.
			if (normal) {
				normal = false;
				questionsPanel.feverPoint = 0;
				if(gameObject.transform.FindChild("SwingTarget")){
					action.Stop();
					iTween2.Stop(gameObject.transform.FindChild("SwingTarget").gameObject);
					Destroy(gameObject.transform.FindChild("SwingTarget").gameObject);
				}
				GameObject panel = Instantiate (questionsPanel.targetPanel);
				panel.name = "SwingTarget";
				panel.transform.SetParent (gameObject.transform, false);
				iTween2.FadeTo (panel.transform.FindChild ("Target").gameObject, iTween2.Hash ("alpha", 1f, "time", 0.3f));
				panel.transform.SetSiblingIndex (7);
				currentTarget = panel;
				SwingTarget (panel, questionsPanel.targetLeft, questionsPanel.targetRight);
			}
			break;
		}
	}

	/// <summary>
	/// Fades all fever targets over 0.3 s, waits 0.4 s, then stops their tweens, destroys them and
	/// empties the four lists. A new swing phase is requested unless game time lies between the
	/// limit and the limit plus timeUpTime.
	/// </summary>
	IEnumerator WaitNormal(){
		foreach (GameObject go in removeList){
			iTween2.FadeTo(go, iTween2.Hash("alpha", 0f, "time", 0.3f));	
		}
		yield return new WaitForSeconds(0.4f);
		currentTarget = null;
		foreach (FFaniMation fm in aniList){
			fm.Stop();	
		}
		foreach (GameObject go in removeList){
			Destroy(go);	
		}
		aniList.Clear ();
		inLineList.Clear ();
		moveList.Clear ();
		removeList.Clear ();
		
		if (SingleTon<G_SubCommand>.instance.timeDatas.gameTime >= SingleTon<G_SubCommand>.instance.timeDatas.gameLimitTime 
		    && SingleTon<G_SubCommand>.instance.timeDatas.gameTime <= SingleTon<G_SubCommand>.instance.timeDatas.gameLimitTime + Define.GameData.timeUpTime)
			normal = false;
		else
			normal = true;
	}

	/// <summary>
	/// Ends the swing phase: it punches and fades the target, waits 0.5 s, destroys it, and raises
	/// fever unless game time is within the time-up window. A null target skips the animation and
	/// the wait.
	/// </summary>
	IEnumerator WaitFever(GameObject _target){
		if (_target != null) {
			iTween2.PunchScale (_target, iTween2.Hash ("amount", new Vector3 (0.4f, 0.4f, 0.4f), "time", 0.4f));
			iTween2.FadeTo (_target, iTween2.Hash ("alpha", 0f, "time", 0.4f));
			yield return new WaitForSeconds(0.5f);
		}
		currentTarget = null;
		Destroy (_target);
		if (SingleTon<G_SubCommand>.instance.timeDatas.gameTime >= SingleTon<G_SubCommand>.instance.timeDatas.gameLimitTime 
		    && SingleTon<G_SubCommand>.instance.timeDatas.gameTime <= SingleTon<G_SubCommand>.instance.timeDatas.gameLimitTime + Define.GameData.timeUpTime)
			fever = false;
		else
			fever = true;
	}

	/// <summary>
	/// Spawns fever target _i. Its Target child shrinks by movingTargetSize × _i on each axis,
	/// fades in after 0.55 × _i s and starts moving after movingTargetDelay × _i. With a size of
	/// 45, target 4 is 180 units smaller. The same object goes into all four tracking lists.
	/// </summary>
	public void MovingTarget(GameObject _target, Vector3 _start, Vector3 _end, int _i){
		GameObject movingTarget = Instantiate (_target);
		movingTarget.name = "MovingTarget";
		movingTarget.transform.SetParent (gameObject.transform, false);
		iTween2.FadeTo (movingTarget.transform.FindChild ("Target").gameObject, iTween2.Hash ("alpha", 1f, "time", 0.3f, "delay", 0.55f * _i));
		movingTarget.transform.SetSiblingIndex (7);

		RectTransform rect = movingTarget.transform.FindChild ("Target").GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2 (rect.sizeDelta.x - questionsPanel.level.movingTargetSize * _i, rect.sizeDelta.y - questionsPanel.level.movingTargetSize * _i);

		movingTarget.transform.position = _start;
		FFaniMation fa = FFani.Tween (movingTarget.transform, "position.x", _end.x, null, Define.G2_5Define.movingTargetSpeed, Define.G2_5Define.movingTargetDelay * _i);
		// The first callback removes element 0 of aniList and removeList, not this target's own
		// entries, and destroys the object; the third callback only destroys it.
		fa.Remind (delegate() {
			aniList.RemoveAt (0);
			removeList.RemoveAt (0);
			Destroy (movingTarget);
		}, null, delegate(){
			Destroy (movingTarget);
		}).Start ();
		aniList.Add (fa);
		moveList.Add (movingTarget);
		inLineList.Add (movingTarget);
		removeList.Add (movingTarget);
	}

	/// <summary>
	/// Tweens x from _start to _end and back, reading swingTargetSpeed each time, so level changes
	/// take effect on the next pass. The first Remind callback calls this method again to loop, and
	/// the third starts WaitFever.
	/// </summary>
	public void SwingTarget(GameObject _target, Vector3 _start, Vector3 _end){
		action = FFani.Serial (
			FFani.Tween (_target.transform, "position.x", _start.x, _end.x, questionsPanel.level.swingTargetSpeed),
			FFani.Tween (_target.transform, "position.x", _end.x, questionsPanel.level.swingTargetSpeed));
		action.Remind (delegate() {
			SwingTarget (_target, _start, _end);
		}, null, delegate() {
			StartCoroutine(WaitFever(_target));
		}).Start ();
		
	}
	
	void OnSuccess(){
		AddCorrectQuestion();
	}

	void OnFail(){
		AddWrongQuestion();
	}
}
