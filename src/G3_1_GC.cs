/*
 * Runs a find-the-pair round: a panel of buttons shows pattern sprites in which exactly one
 * pattern appears twice, and the player taps two buttons to match them. OnButtonClicked tracks the
 * last two taps, and CheckResult compares their pattern indices. A match scores and builds the
 * next question; a mismatch scores as wrong, and a new question is built after failLimitCount
 * misses. Each new question recomputes a level from the success count, which picks one of three
 * button panels and the sprite set. Update also replaces a question whose time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using System.Collections;

public class G3_1_GC : InGame<G3_1_GC> {

	/// <summary>
	/// Taps since the last reset; a result is judged at two.
	/// </summary>
	private int clickedCount = 0;
	/// <summary>
	/// selectAnswer is the latest tapped button index and selectedAnswer the one before it; both
	/// are -1 after a reset.
	/// </summary>
	private int selectedAnswer;
	private int selectAnswer;
	
	private int questionCount = 0;
	private int successQuestion = 0;

	private int levelScale = 0;
	private bool isLevelChanged = false;
	/// <summary>
	/// Level of the last question; -1 makes the first question always count as a level change.
	/// </summary>
	private int preLv = -1;

	
	[System.Serializable]
	public class ButtonPanel{

		[System.NonSerialized]
		public Vector3 localScale;
		
		public int levelScale;

		public Sprite[] sAllPatterns;
		public Sprite[] sAlphabets;
		public Sprite[] sNumbers;
		public Sprite[] sShapes;
		private Sprite[] patterns;

		public Sprite selectedBG;
		public Sprite defaultBG;

		public int failCount = 0;

		public int targetPanel = 0;
		public GameObject[] bPanels;

		public List<GameObject> buttons = new List<GameObject>();
		public List<int> targetIdx = new List<int>();

		public void SetButtonObject(){
			for (int i = 0; i < bPanels [targetPanel].transform.childCount; ++i) {
				buttons.Add (bPanels [targetPanel].transform.GetChild (i).gameObject);
			}
		}

		public void ListClear(){
			buttons.Clear ();
		}
		
		/// <summary>
		/// Fills targetIdx with one entry per child of the active panel. A partial Fisher-Yates
		/// draw takes childCount - 1 distinct sprite indices, one of them is added again, and the
		/// list is shuffled by swapping each slot with a random one. With 6 buttons that gives 5
		/// distinct patterns, one of which appears twice. _length must be at least childCount - 1.
		/// </summary>
		public void SetArray(int _length) {
			int[] temp = new int[_length];
			for(int i = 0; i < _length; ++i) {
				temp[i] = i;
			}
			for(int i = 0; i < bPanels[targetPanel].transform.childCount - 1; i++) {
				int r = Random.Range(0, _length);
				targetIdx.Add(temp[r]);
				int t = temp[r];
				temp[r] = temp[_length - 1];
				temp[_length - 1] = t;
				_length--;
			}
			
			int rnd = Random.Range(0, targetIdx.Count);
			targetIdx.Add(targetIdx[rnd]);
			for(int i = 0; i < targetIdx.Count; i++) {
				int temp1;
				int r1 = Random.Range(0, targetIdx.Count);
				temp1 = targetIdx[i];
				targetIdx[i] = targetIdx[r1];
				targetIdx[r1] = temp1;
			}
		}
		
		/// <summary>
		/// Button i shows pattern targetIdx[i] on its first child image, so buttons must already
		/// hold the active panel's children.
		/// </summary>
		public void SetButton(){
			for (int i = 0; i < targetIdx.Count; i++) {
				buttons [i].transform.GetChild (0).GetComponent<Image> ().sprite = patterns [targetIdx [i]];
			}
		}

		public void SelectedButton(int _idx){
			buttons [_idx].GetComponent<Image> ().sprite = selectedBG;
		}
		
		public void ClearButton(){
			for (int i = 0; i < buttons.Count; ++i) {
				iTween2.Stop(buttons[i]);
				buttons [i].GetComponent<Image> ().sprite = defaultBG;
				buttons [i].transform.localScale = localScale;
			}
		}
		
		public void MakeQuestion(){
			targetIdx.Clear ();
			RandomPattern ();
			SetArray (patterns.Length);
			SetButton ();
		}
		
		/// <summary>
		/// Levels 0 and 1 pick a category below levelPattens for that level (0 alphabets, 1
		/// numbers, 2 shapes); level 2 always uses the mixed set.
		/// </summary>
		public void RandomPattern(){
			int category = 0;

			if (levelScale == 0)
				category = Random.Range(0, Define.G3_1Define.levelPattens[levelScale]);
			else if (levelScale == 1)
				category = Random.Range(0, Define.G3_1Define.levelPattens[levelScale]);
			else
				category = 3;
			
			switch(category){
			case 0:
				patterns = sAlphabets;
				break;
			case 1:
				patterns = sNumbers;
				break;
			case 2:
				patterns = sShapes;
				break;
			case 3:
				patterns = sAllPatterns;
				break;
			}
		}
	}

	public ButtonPanel buttonPanel = new ButtonPanel();

	/// <summary>
	/// The level and panel are settled first, so ClearButton and the new patterns act on the
	/// current panel's buttons.
	/// </summary>
	private void MakeQuestion(){
		buttonPanel.failCount = 0;
		questionCount++;
		LevelScale(successQuestion);
		IsLevelChanged ();
		
		if (isLevelChanged) {
			TargetPanelSet(levelScale);				
		}
		
		InitButtonSelected();
		buttonPanel.MakeQuestion();
		StartCoroutine ("PunchScale");
	}

	/// <summary>
	/// Resets every button's tween and scale, waits briefly, then starts a fresh punch on each
	/// button.
	/// </summary>
	private IEnumerator PunchScale(){
		for (int i = 0; i < buttonPanel.buttons.Count; i++) {
			iTween2.Stop (buttonPanel.buttons [i]);
			buttonPanel.buttons [i].transform.localScale = buttonPanel.localScale;
		}
		yield return new WaitForSeconds (0.01f);
		for (int i = 0; i < buttonPanel.buttons.Count; i++) {
			iTween2.PunchScale (buttonPanel.buttons[i], iTween2.Hash ("amount", new Vector3 (0.3f, 0.3f, 0.0f), "time", 0.5f, "name", "punchScale"));
		}
	}

	/// <summary>
	/// Thresholds come from the current level grade: with levelScale0 at 3 and levelScale1 at 6,
	/// for example, 0–2 successes give 0, 3–5 give 1, and more give 2.
	/// </summary>
	private int LevelScale(int _sCount){
		if (_sCount < Define.G3_1Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0) {
			return levelScale = 0;
		} else if (_sCount >= Define.G3_1Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0 
		           	&& _sCount < Define.G3_1Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale1) {
			return levelScale = 1;
		}
		return levelScale = 2;
	}

	private void IsLevelChanged(){
		if (preLv != levelScale) {
			isLevelChanged = true;
			preLv = levelScale;
		}else
			return;
	}

	/// <summary>
	/// Hides the previous panel except on the first question, when none is shown yet. It then
	/// selects the level's panel and rebuilds the buttons list from its children.
	/// </summary>
	private void TargetPanelSet(int _level){
		if (questionCount > 1) {
			buttonPanel.bPanels [buttonPanel.targetPanel].SetActive (false);
		}
		
		switch (_level) {
		case 0:
			buttonPanel.targetPanel = 0;
			buttonPanel.localScale = new Vector3(1.3f, 1.3f, 1f);
			break;
		case 1:
			buttonPanel.targetPanel = 1;
			break;
		case 2:
			buttonPanel.targetPanel = 2;
			buttonPanel.localScale = new Vector3(1f, 1f, 1f);
			break;
		}
		SetPanelValues(_level);
		buttonPanel.ListClear();
		buttonPanel.SetButtonObject();
		buttonPanel.bPanels[buttonPanel.targetPanel].SetActive(true);
		isLevelChanged = false;
	}

	private void SetPanelValues(int _level){
		buttonPanel.levelScale = _level;
	}

	/// <summary>
	/// Tapping the same button twice in a row clears the selection and resets clickedCount, so
	/// CheckResult then does nothing; a different button is highlighted instead. Taps outside the
	/// schedule state still shift the stored selections.
	/// </summary>
	public void OnButtonClicked(int _idx){
		selectedAnswer = selectAnswer;
		selectAnswer = _idx;
		clickedCount++;

		if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
			return;
		
		if (selectedAnswer != selectAnswer) {
			buttonPanel.SelectedButton (_idx);
		}
		else
			InitButtonSelected ();
		CheckResult (_idx);
	}

	private void InitButtonSelected(){
		selectAnswer = -1;
		selectedAnswer = -1;
		buttonPanel.ClearButton ();
		clickedCount = 0;
	}

	/// <summary>
	/// Compares pattern indices, not buttons, so two buttons showing the same pattern count as a
	/// match.
	/// </summary>
	private void CheckResult(int _idx){
		if (clickedCount >= 2) {
			if(buttonPanel.targetIdx[selectedAnswer] == buttonPanel.targetIdx[selectAnswer])
				OnSucceess();
			else
				OnFail();
		}
	}

	private void OnSucceess(){	
		successQuestion++;
		AddCorrectQuestion();
		InitButtonSelected ();
		MakeQuestion ();
	}
	
	/// <summary>
	/// MakeQuestion resets failCount, so the limit counts misses on the current question only.
	/// </summary>
	private void OnFail(){
		InitButtonSelected();

		AddWrongQuestion();

		buttonPanel.failCount++;
		if (buttonPanel.failCount >= Define.G3_1Define.failLimitCount) {
			MakeQuestion ();
		}
	}

	private void InitGame(){
		questionCount = 0;
		successQuestion = 0;
		levelScale = 0;
		preLv = -1;
		isLevelChanged = false;
	}

	void Start () {
		
	}

	void LateUpdate(){
		InGameUpdate ();
	}

	// Update is called once per frame
	void Update () {
		switch (SingleTon<G_Command>.instance.state) {
		case G_Command.CommandState.isPlayGameReady:
			InitGameStart(this, Define.G3_1Define.questionLimitTime, Define.G3_1Define.gameLimitTime);
			InitScoreData(Define.G3_1Define.questionPoint, Define.G3_1Define.exellentTimeCount,
			              new G_DAO.ScoreDatas.Scores(0, 1, 1),
			              new G_DAO.ScoreDatas.Scores(1, 2, 0.8f),
			              new G_DAO.ScoreDatas.Scores(2, 3, 0.6f),
			              new G_DAO.ScoreDatas.Scores(3, 4, 0.4f),
			              new G_DAO.ScoreDatas.Scores(4, 5, 0.2f));
			InitGame();
			MakeQuestion();
			SingleTon<G_Command>.instance.SetChangeStatus (G_Command.CommandState.isPlayGameSchedule);
			break;
		case G_Command.CommandState.isPlayGameSchedule:
			// A timed-out question is replaced; MakeQuestion itself records no wrong answer.
			if(SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime){
				MakeQuestion();
			}
			break;
		default:
			break;
		}
	}
}
