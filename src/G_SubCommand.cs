/*
 * Runs the game scene's screen flow for match and practice rounds, frame by frame. Update reads
 * G_Command's state, shows panels through SetMain (GamePanels.SetType plus TitlePanel), advances
 * the clocks in TimeDatas and moves G_Command to its next state. A second state machine,
 * warningTimeState, switches the warning-line effects in Lines based on question time plus
 * penalty. In match mode the opponent is replayed from JSON entries in G_DAO's gamePlayData; each
 * entry carries a PickTime, a Result and an IQ change. Start calls Init, and SetType does nothing
 * until InitPrefabs has built info, game and result and SetObjects has found time.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System;
using UnityEngine.UI;

/// <summary>
/// Reached from other code as SingleTon&lt;G_SubCommand&gt;.instance, which is how Update itself
/// reads timeDatas when it scores an opponent pick.
/// </summary>
public class G_SubCommand : SingleTon<G_SubCommand>
{
	/// <summary>
	/// Update handles isChangeGameSchedule only once this is true, so the first round's prefabs are
	/// built only after Start has run Init.
	/// </summary>
	[System.NonSerialized] public bool isStart = false;
	/// <summary>
	/// Child 0 is the single-player panel and child 1 is the match panel; SetRightPanel expects
	/// both to exist.
	/// </summary>
	public GameObject rightPanel = null;

	[SerializeField] public CommonObjects commonObjects = new CommonObjects();
	/// <summary>
	/// Starts at isReady, where the warning lines are kept hidden.
	/// </summary>
	[SerializeField] public WarningTimeState warningTimeState = WarningTimeState.isReady;
	[SerializeField] public Lines lines = new Lines();
	[SerializeField] public TitlePanel titlePanel = new TitlePanel();
	[SerializeField] public GamePanels gamePanels = new GamePanels();
	[SerializeField] public ProfileDatas myProfileDatas = new ProfileDatas();
	[SerializeField] public ProfileDatas otherProfileDatas = new ProfileDatas();
	[SerializeField] public TimeDatas timeDatas = new TimeDatas();
	
	void Start()
	{
		isStart = true;
		
		Init();
	}

	/// <summary>
	/// Builds the TimeCount lookup, picks the right panel for the mode, then copies the player's
	/// and the opponent's nickname, photo and flag into the profile UI.
	/// </summary>
	public void Init()
	{
		gamePanels.SetObjects();
		SetRightPanel();

		myProfileDatas.nickName.GetComponent<Text>().text = GD.PlayerInfoData.UserNick;
		myProfileDatas.photo.GetComponent<Image>().sprite = GD.PlayerInfoData.spritePic;
		myProfileDatas.flag.GetComponent<Image>().sprite = GD.PlayerInfoData.spriteCountry;

		otherProfileDatas.nickName.GetComponent<Text>().text = GD.DeliveryToGameSceneData.userName;
		otherProfileDatas.photo.GetComponent<Image>().sprite = GD.DeliveryToGameSceneData.pic;
		// The opponent's flag is looked up by GD.GetCountrySprite from the delivered country
		// value, not passed in as a sprite.
		otherProfileDatas.flag.GetComponent<Image>().sprite = GD.GetCountrySprite(GD.DeliveryToGameSceneData.uCounrty);

		// The path is a fixed chain of child names under this object; because FindChild returns
		// null for a missing name, any broken link throws when the next call runs on it.
		GameObject starText = this.gameObject.transform.FindChild("TitleTheme1").FindChild("ProfilePanel").FindChild("MyProfile").FindChild("StarPanel").FindChild("StarText").gameObject;
		starText.GetComponent<Text>().text = GD.PlayerInfoData.Star.ToString();
	}

	/// <summary>
	/// Reads the three item values through out parameters, stores them in gameItemAbility, and then
	/// refreshes the shield item in G_CommonView.
	/// </summary>
	public void InitItem()
	{
		int _iq = 0;
		int _exp = 0;
		int _star = 0;

		ItemInventory.GetItemValue(out _iq, out _exp, out _star);
		SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.iq = _iq;
		SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.exp = _exp;
		SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.star = _star;
		
		SingleTon<G_CommonView>.instance.InitShieldItem();
	}

	/// <summary>
	/// Puts both players back at the start of a round: clocks at zero, both IQ texts at "0", both
	/// bars full.
	/// </summary>
	public void InitGameDatas()
	{
		timeDatas.InitTime();
		timeDatas.otherQuestionTime = 0;
		timeDatas.otherPenaltiTime = 0;

		myProfileDatas.iq.GetComponent<Text>().text = "0";
		otherProfileDatas.iq.GetComponent<Text>().text = "0";
		
		// The bars are set as percentages, 0 to 100, which matches the *100f in the play-schedule
		// bar code.
		timeDatas.otherTimeBar.value = 100;
		timeDatas.timeBar.value = 100;

		// Restarts the opponent replay at the first JSON entry of the round.
		otherProfileDatas.currentDataIndexNum = 0;
	}

	void Update()
	{
		#region warningTimeState
		// Warning-line state machine. isReady hides the lines each frame until question time plus
		// penalty reaches timeLineTime. isTimeLine starts the blinking once, and
		// isTimeLineSchedule waits for that time to fall back, which happens when a new question
		// resets it. isWarningLine shows the wrong line once, and isWarningLineSchedule returns to
		// isReady after wrongLimitTime seconds.
		switch (warningTimeState) {
		case WarningTimeState.isReady: {
			lines.SetActiveFalse();
			// Penalty counts too. With a threshold of 7, a questionTime of 5 plus a penalty of 2
			// starts the warning already.
			if (timeDatas.GetCurrentQuestionTime() >= Define.GameData.timeLineTime) {
				SetChangeTimeState(WarningTimeState.isTimeLine);
			}
			break;
		}
		case WarningTimeState.isTimeLine: {
			lines.RunTimeLine();
			SetChangeTimeState(WarningTimeState.isTimeLineSchedule);
			break;
		}
		case WarningTimeState.isTimeLineSchedule: {
			// Question time only grows while playing, so this is met when InitTime or
			// InitQuestionTime sets it back to zero.
			if (timeDatas.GetCurrentQuestionTime() <= Define.GameData.timeLineTime) {
				SetChangeTimeState(WarningTimeState.isReady);
			}
			break;
		}
		case WarningTimeState.isWarningLine: {
			lines.RunWrongLine();
			timeDatas.wrongLineTickTime = 0;
			SetChangeTimeState(WarningTimeState.isWarningLineSchedule);
			break;
		}
		case WarningTimeState.isWarningLineSchedule: {
			// The wrong line is timed in real frame time, independent of the question clock.
			timeDatas.wrongLineTickTime += Time.deltaTime;
			if(timeDatas.wrongLineTickTime >= Define.GameData.wrongLimitTime) {
				SetChangeTimeState(WarningTimeState.isReady);
			}
			break;
		}
		}
		#endregion

		#region Controller
		// Main flow. States ending in Schedule run every frame; the others do their setup once and
		// move G_Command straight on.
		switch (SingleTon<G_Command>.instance.state) {
		case G_Command.CommandState.isChangeGameSchedule: {
			if(isStart)
			{
				SingleTon<G_DAO>.instance.gamePlayData.AddPlayCount();
				// The round prefab is rebuilt each round, and it must exist before SetMain can
				// show anything.
				InitPrefabs();
				// AddPlayCount runs first, so a count of 1 means the first round. In match mode
				// that round gets the 3-second countdown; practice mode and later rounds go
				// straight to the info screen.
				if (SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount == 1) {
					SingleTon<G_Command>.instance.SetChangeStatus((GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH ? G_Command.CommandState.isTimeCount : G_Command.CommandState.isInfo));
				} else {
					SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isInfo);
				}
			}
			break;
		}
		case G_Command.CommandState.isReady: {
			// only schedule
			break;
		}
		case G_Command.CommandState.isTimeCount: {
			SetMain(GamePanels.Type.isTime);
			SetTitle(TitlePanel.Type.isTime);
			// Resets the countdown to its last sprite (index 2) with an empty fill.
			timeDatas.InitTimeCount();
			SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isTimeCountSchedule);
			break;
		}
		case G_Command.CommandState.isTimeCountSchedule: {
			timeDatas.SetTimeCount();
			// Traced from InitTimeCount: after 1 s sprite 1 shows, after 2 s sprite 0, after 3 s
			// the index would go below zero, so checkTime becomes true and the info screen
			// follows.
			if (timeDatas.CheckTimeCount()) {
				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isInfo);
			}
			break;
		}
		case G_Command.CommandState.isInfo: {
			ADManager.ShowAD(ADManager.AdType.Bottom); // 정보창으로 이동할때 광고를 출력
			// Clocks, IQ texts and bars are reset before the info screen opens.
			InitGameDatas();
			SetMain(GamePanels.Type.isInfo);
			SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isInfoSchedule);
			break;
		}
		case G_Command.CommandState.isInfoSchedule: {
			timeDatas.SetTime();
			// Shows the seconds left, rounded up. With infoTime 5 and gameTime 0.2 this is
			// CeilToInt(4.8) = 5; on the frame that passes infoTime the value rounds to 0.
			timeDatas.SetStageTimeText(Mathf.CeilToInt(Define.GameData.infoTime - timeDatas.gameTime));
			if (timeDatas.gameTime >= Define.GameData.infoTime) {
				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGame);
			}
			// Keeps the O/X marks fading during the info screen as well.
			myProfileDatas.CheckOXImageAlpha();
			otherProfileDatas.CheckOXImageAlpha();
			break;
		}
		case G_Command.CommandState.isPlayGame: {
			// Resets every clock, including the opponent's, and clears timeUp before the game
			// panel appears.
			timeDatas.InitTime();
			timeDatas.otherQuestionTime = 0;
			timeDatas.otherPenaltiTime = 0;
			timeDatas.timeUp = false;
			SetMain(GamePanels.Type.isGame);
			// Searches again for the WarningLines objects under lines.parent, so the references
			// follow whatever hierarchy exists now.
			lines.Init();
			// Nothing in this switch leaves isPlayGameReady, so the clocks stay still until state
			// is set to isPlayGameSchedule.
			SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameReady);
			
			break;
		}
		case G_Command.CommandState.isPlayGameReady: {
			// schedule only
			break;
		}
		case G_Command.CommandState.isPlayGameSchedule: {
			timeDatas.SetTime();
			
			// Per-question bar: percent of the question limit left after question time and
			// penalty. With limit 10, time 3 and penalty 2 it reads (10-5)/10*100 = 50; timeUp
			// forces 0.
			if(timeDatas.isQuestionCountBar){
				float _timeBar = timeDatas.questionLimitTime - (timeDatas.questionTime + timeDatas.penaltiTime);
				timeDatas.timeBar.value = (timeDatas.timeUp ? 0 : (_timeBar / timeDatas.questionLimitTime) * 100f);
				
				// The opponent's bar uses its own clock and penalty against the same question
				// limit.
				if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH){
					_timeBar = timeDatas.questionLimitTime - (timeDatas.otherQuestionTime + timeDatas.otherPenaltiTime);
					timeDatas.otherTimeBar.value = (timeDatas.timeUp ? 0 : (_timeBar / timeDatas.questionLimitTime) * 100f);
				}
			}else{
				// Whole-game bar: both players share the game clock, so in match mode both bars
				// show the same value.
				float _timeBar = timeDatas.gameLimitTime - timeDatas.gameTime;
				timeDatas.timeBar.value = (timeDatas.timeUp ? 0 : (_timeBar / timeDatas.gameLimitTime) * 100f);
				
				if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH){
					timeDatas.otherTimeBar.value = (timeDatas.timeUp ? 0 : (_timeBar / timeDatas.gameLimitTime) * 100f);
				}
			}

			// The opponent advances only in match mode, while entries remain in this round's list
			// (gameJsonData is indexed by currentPlayCount - 1) and time is not up.
			if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH && otherProfileDatas.currentDataIndexNum < SingleTon<G_DAO>.instance.gamePlayData.gameJsonData[SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount - 1].Count && !timeDatas.timeUp){
				int _playCount = SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount;
				int _currentDataIndexNum = otherProfileDatas.currentDataIndexNum;
				LitJson.JsonData _jsonData = SingleTon<G_DAO>.instance.gamePlayData.gameJsonData[_playCount - 1][_currentDataIndexNum];
				
				// PickTime is divided by 1000 to compare it with the seconds clock, so 2500 means
				// 2.5 s after the opponent's previous pick.
				float _pickTime = float.Parse(_jsonData["PickTime"].ToString());
				if(timeDatas.otherQuestionTime >= _pickTime/1000f){ // pickTime 현재 게이지 성격
					otherProfileDatas.currentDataIndexNum++;
					// Resetting the opponent's clock makes the next entry's PickTime count from
					// this pick.
					timeDatas.otherQuestionTime = 0;
					
					// A Result of 1 shows O and calls OnSuccess with this player's current
					// question time and false; 0 shows X; any other value shows neither.
					int _result = int.Parse(_jsonData["Result"].ToString());
					if(_result == 1){
						otherProfileDatas.RunOXImage(true); // O
						SingleTon<G_DAO>.instance.scoreDatas.OnSuccess(SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime(), false);
					}else if(_result == 0){
						otherProfileDatas.RunOXImage(false); // x
					}

					// The opponent's running IQ lives only in this text. Each entry's IQ is added
					// to it, and totals below zero stay at 0, so 3 plus -5 shows 0.
					if(otherProfileDatas.iq.GetComponent<Text>()){
						int _iq = int.Parse(otherProfileDatas.iq.GetComponent<Text>().text) + int.Parse(_jsonData["IQ"].ToString());
						if(_iq < 0){
							_iq = 0;
						}
						otherProfileDatas.iq.GetComponent<Text>().text = _iq.ToString();
					}
				}
			}
			
			myProfileDatas.CheckOXImageAlpha();
			otherProfileDatas.CheckOXImageAlpha();
			// The stage timer shows whole seconds left, rounded up, and 0 once time is up.
			timeDatas.SetStageTimeText(timeDatas.timeUp ? 0 : Mathf.CeilToInt(timeDatas.gameLimitTime - timeDatas.gameTime));
			// Caps currentPlayCount at the number of per-round records, so a count of 4 with 3
			// records becomes 3 and the index below is 2.
			if(SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame.Length <= SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount -1 ){
				SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount = SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame.Length;
			}

			// Practice shows the running myIQ; a match shows this round's record. Both are rounded
			// up before SetIQ.
			if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE){
				myProfileDatas.SetIQ(Mathf.CeilToInt(SingleTon<G_DAO>.instance.gamePlayData.myIQ));
			}else{
				myProfileDatas.SetIQ(Mathf.CeilToInt(SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount - 1].iq));
			}
			break;
		}
		case G_Command.CommandState.isResult: {
			// Random.Range with int bounds excludes the upper bound, so _randomLoad is 0 or 1 and
			// the ad path runs about half the time.
			int _randomLoad = UnityEngine.Random.Range(0, 2);
			if(_randomLoad == 0){
				ADManager.ShowAD(ADManager.AdType.GameResult);	// 횟수 조절하고 광고를 출력
			}
			SetMain(GamePanels.Type.isResult);
			// isResultReady has no case in this switch, so this frame's setup runs only once.
			SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isResultReady);
			break;
		}
		case G_Command.CommandState.isResultSchedule: {
			break;
		}
		}
		#endregion
	}

	/// <summary>
	/// Match mode shows the match panel; every other mode shows the single panel. A null rightPanel
	/// leaves both as they are.
	/// </summary>
	public void SetRightPanel()
	{
		if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH){ // 매칭
			if(rightPanel != null){
				GameObject _singlePanel = rightPanel.transform.GetChild(0).gameObject;
				GameObject _matchPanel = rightPanel.transform.GetChild(1).gameObject;

				_singlePanel.SetActive(false);
				_matchPanel.SetActive(true);
			}
		}else if(rightPanel != null){ // 연습하기
			GameObject _singlePanel = rightPanel.transform.GetChild(0).gameObject;
			GameObject _matchPanel = rightPanel.transform.GetChild(1).gameObject;
			
			_singlePanel.SetActive(true);
			_matchPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the panel and then the matching title. isTime and isNone get no title here, which is
	/// why the isTimeCount case calls SetTitle itself.
	/// </summary>
	public void SetMain(GamePanels.Type _type)
	{
		gamePanels.SetType(_type);
		switch (_type) {
		case GamePanels.Type.isInfo: {
			SetTitle(TitlePanel.Type.isInfo); break;
		}
		case GamePanels.Type.isGame: {
			SetTitle(TitlePanel.Type.isGame); break;
		}
		case GamePanels.Type.isTimeUp: {
			SetTitle(TitlePanel.Type.isTimeUp); break;
		}
		case GamePanels.Type.isResult: {
			SetTitle(TitlePanel.Type.isResult); break;
		}
		}
	}

	public void SetTitle(TitlePanel.Type _type)
	{
		titlePanel.SetTitlePanel(_type);
	}

	public void SetChangeTimeState(WarningTimeState _state)
	{
		warningTimeState = _state;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the old references are cleared right away
	/// and the new round prefab is never confused with the old one.
	/// </summary>
	public void InitPrefabs()
	{
		if(gamePanels.infoAndGame != null){
			GameObject.Destroy(gamePanels.infoAndGame);
			gamePanels.infoAndGame = null;
			gamePanels.info = null;
			gamePanels.game = null;
		}
		
		// The round prefab is loaded by gamePrefabName under main; its child 0 is used as info and
		// child 1 as game.
		gamePanels.infoAndGame = commonObjects.CreatePrefab(SingleTon<G_DAO>.instance.gamePlayData.gamePrefabName, gamePanels.main);
		if(gamePanels.infoAndGame != null){
			gamePanels.info = gamePanels.infoAndGame.transform.GetChild(0).gameObject;
			gamePanels.game = gamePanels.infoAndGame.transform.GetChild(1).gameObject;

			// Result, timeUp and commonView are created only once and kept across rounds;
			// commonView is parented to this object, not to main.
			if(gamePanels.result == null){
				gamePanels.result = commonObjects.CreatePrefab(CommonObjects.Type.isResult, gamePanels.main);
			}
			
			if(gamePanels.timeUp == null){
				gamePanels.timeUp = commonObjects.CreatePrefab(CommonObjects.Type.isTimeUp, gamePanels.main);
				// Stores the time-up text's resting position once, so CheckTimeUpAction can put it
				// back after shaking.
				gamePanels.SetTimeUpImgPosition();
			}
			
			if(gamePanels.commonView == null){ // 추가되는 공통 오브젝트 계속 추가도니다면,, 다시 만들어줘야함.
				gamePanels.commonView = commonObjects.CreatePrefab(CommonObjects.Type.isCommonView, this.gameObject);
			}

			// In Unity UI the last sibling draws on top, so the reused overlays are moved in front
			// of the newly built round prefab.
			gamePanels.timeUp.transform.SetAsLastSibling();
			gamePanels.result.transform.SetAsLastSibling();
			gamePanels.commonView.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Both limits are divisors in the play-schedule bar percentages, so they need to be set before
	/// isPlayGameSchedule runs.
	/// </summary>
	public void InitGameStart(float _qTime, float _sTime)
	{
		timeDatas.InitGameStart(_qTime, _sTime);
	}
	
	/// <summary>
	/// Shakes the whole screen object by _value on x and y for _time seconds.
	/// </summary>
	public void ShakeView(float _value, float _time)
	{
		iTween2.ShakePosition(this.gameObject, iTween2.Hash("amount", new Vector3(_value, _value, 0f), "time", _time));
	}

	[System.Serializable]
	public class CommonObjects
	{
		public enum Type
		{
			isResult = 1,
			isTimeUp,
			isCommonView,
		}
		
		[SerializeField] public ObjectGroup result = new ObjectGroup();
		[SerializeField] public ObjectGroup timeUp = new ObjectGroup();
		[SerializeField] public ObjectGroup commonView = new ObjectGroup();
		
		/// <summary>
		/// A type whose prefab is unassigned returns null. Otherwise the copy is parented with
		/// worldPositionStays false, so it keeps its local layout, and the "(Clone)" suffix is
		/// removed from its name.
		/// </summary>
		public GameObject CreatePrefab(Type _type, GameObject _parent)
		{
			GameObject _prefab = null;
			GameObject _target = null;
			switch (_type) {
			case Type.isResult: { _prefab = result.gPrefab; break; }
			case Type.isTimeUp: { _prefab = timeUp.gPrefab; break; }
			case Type.isCommonView: { _prefab = commonView.gPrefab; break; }
			}

			if(_prefab != null){
				_target = GameObject.Instantiate(_prefab);
				_target.transform.SetParent(_parent.transform, false);
				_target.name = _target.name.Replace("(Clone)", string.Empty);
			}
			return _target;
		}

		/// <summary>
		/// An empty path returns null. Any other path is loaded from Resources and must name a
		/// GameObject there, because the result is instantiated without a check.
		/// </summary>
		public GameObject CreatePrefab(string _prefabPath, GameObject _parent)
		{
			GameObject _prefab = null;
			GameObject _target = null;

			if(!_prefabPath.Equals(string.Empty)){
				_prefab = Resources.Load(_prefabPath) as GameObject;
				_target = GameObject.Instantiate(_prefab);
				_target.transform.SetParent(_parent.transform, false);
				_target.name = _target.name.Replace("(Clone)", string.Empty);
			}
			return _target;
		}
		
		[System.Serializable]
		public class ObjectGroup
		{
			public GameObject gPrefab;
			[System.NonSerialized] public GameObject gObject;
		}
	}

	/// <summary>
	/// Finds and runs the warning effects: one wrong-answer line and two blinking time lines.
	/// </summary>
	[System.Serializable]
	public class Lines
	{
		public GameObject parent;
		
		[System.NonSerialized] public GameObject WrongLine;
		[System.NonSerialized] public GameObject TimeLine1;
		[System.NonSerialized] public GameObject TimeLine2;
		
		public void Init()
		{
			// GetComponentsInChildren without includeInactive skips inactive objects and includes
			// parent itself; if several objects are named WarningLines, the last one found wins.
			Transform[] _transforms = parent.GetComponentsInChildren<Transform>();
			for (int i = 0; i < _transforms.Length; i++) {
				if(_transforms[i].gameObject.name.Equals("WarningLines")){
					GameObject _parent = _transforms[i].gameObject;
					// Child 0 is the wrong line; child 1 holds the two time lines as its first two
					// children.
					WrongLine = _parent.transform.GetChild(0).gameObject;
					TimeLine1 = _parent.transform.GetChild(1).GetChild(0).gameObject;
					TimeLine2 = _parent.transform.GetChild(1).GetChild(1).gameObject;
				}
			}
		}

		/// <summary>
		/// Unity objects that have been destroyed compare equal to null, so a destroyed line also
		/// triggers a new search.
		/// </summary>
		public void CheckLineObject()
		{
			if(WrongLine == null || TimeLine1 == null || TimeLine2 == null){ // 오브젝트가 null 이라면 다시 채워넣는다.
				Init();
			}
		}
		
		/// <summary>
		/// All three lines must be present. The blinking stops before the wrong line shows, so the
		/// two effects never show at the same time.
		/// </summary>
		public void RunWrongLine()
		{
			if(WrongLine == null || TimeLine1 == null || TimeLine2 == null){
				return;
			}
			StopTimeLine();
			WrongLine.SetActive(true);
		}
		
		public void RunTimeLine()
		{
			if(WrongLine == null || TimeLine1 == null || TimeLine2 == null){
				return;
			}
			WrongLine.SetActive(false);

			TimeLine1.SetActive(true);
			TimeLine2.SetActive(true);
			// Ping-pong looping swings the alpha between its starting value and 1 every 0.3 s;
			// after StopTimeLine that starting value is 0.3.
			iTween2.FadeTo(TimeLine1, iTween2.Hash("alpha", 1f, "time", 0.3f, "loopType", "pingPong"));
			iTween2.FadeTo(TimeLine2, iTween2.Hash("alpha", 1f, "time", 0.3f, "loopType", "pingPong"));
		}

		/// <summary>
		/// Stops any tweens, puts both time lines back at alpha 0.3 so the next blink starts from
		/// the same value, then hides them.
		/// </summary>
		public void StopTimeLine()
		{
			if(WrongLine == null || TimeLine1 == null || TimeLine2 == null){
				return;
			}
			
			if(TimeLine1.GetComponent<iTween2>()) { iTween2.Stop(TimeLine1); }
			if(TimeLine2.GetComponent<iTween2>()) { iTween2.Stop(TimeLine2); }

			Color _a = TimeLine1.GetComponent<Image>().color;
			Color _b = TimeLine2.GetComponent<Image>().color;
			_a.a = 0.3f;
			_b.a = 0.3f;
			TimeLine1.GetComponent<Image>().color = _a;
			TimeLine2.GetComponent<Image>().color = _b;

			TimeLine1.SetActive(false);
			TimeLine2.SetActive(false);
		}
		
		/// <summary>
		/// Runs every frame while warningTimeState is isReady, so the wrong line is deactivated
		/// only when it is active.
		/// </summary>
		public void SetActiveFalse()
		{
			if(WrongLine == null || TimeLine1 == null || TimeLine2 == null){
				return;
			}
			if(WrongLine.activeSelf)
			{
				WrongLine.SetActive(false);				
			}
			StopTimeLine();			
		}
	}

	[System.Serializable]
	public class TitlePanel
	{
		public enum Type
		{
			isTime = 1,
			isInfo,
			isGame,
			isTimeUp,
			isResult
		}

		[SerializeField] public GameObject profilePanel;
		[SerializeField] public GameObject titlePanel1;
		[SerializeField] public GameObject titlePanel2;
		[SerializeField] public GameObject titleTopPanel;

		/// <summary>
		/// Only titlePanel2 and profilePanel are checked, so titlePanel1 and titleTopPanel must be
		/// assigned. Every type except isResult gets the same layout; isResult hides all four
		/// panels.
		/// </summary>
		public void SetTitlePanel(Type _type)
		{
			if (titlePanel2 == null || profilePanel == null) {
				return;
			}
			switch (_type) {
			case Type.isTime: { titlePanel1.SetActive(true); titleTopPanel.SetActive(false); profilePanel.SetActive(true); titlePanel2.SetActive(false);	break; }
			case Type.isInfo: { titlePanel1.SetActive(true); titleTopPanel.SetActive(false); profilePanel.SetActive(true); titlePanel2.SetActive(false);	break; }
			case Type.isGame: { titlePanel1.SetActive(true); titleTopPanel.SetActive(false); profilePanel.SetActive(true); titlePanel2.SetActive(false);	break; }
			case Type.isTimeUp: { titlePanel1.SetActive(true); titleTopPanel.SetActive(false); profilePanel.SetActive(true); titlePanel2.SetActive(false); break; }
			case Type.isResult: {
				profilePanel.SetActive(false); titleTopPanel.SetActive(false);
				if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE){
					titlePanel1.SetActive(false);
					titlePanel2.SetActive(false);
				}else{
					titlePanel1.SetActive(false);
					titlePanel2.SetActive(false);
				}
				break;
			}
			}
		}
	}

	[System.Serializable]
	public class GamePanels
	{
		public enum Type
		{
			isTime = 1,
			isInfo,
			isGame,
			isTimeUp,
			isResult,
			isNone
		}
		
		[System.NonSerialized] public Vector3 timeUpPosition;
		[SerializeField] public GameObject main;
		[System.NonSerialized] public GameObject time;
		[System.NonSerialized] public GameObject info;
		[System.NonSerialized] public GameObject game;
		[System.NonSerialized] public GameObject timeUp;
		[System.NonSerialized] public GameObject result;
		[System.NonSerialized] public GameObject infoAndGame;
		[System.NonSerialized] public GameObject commonView;

		/// <summary>
		/// Keeps the last direct child of main named TimeCount. If there is none, time stays null
		/// and SetType returns without doing anything.
		/// </summary>
		public void SetObjects()
		{
			if(main == null){
				return;
			}
			
			for (int i = 0; i < main.transform.childCount; i++) {
				if(main.transform.GetChild(i).gameObject.name.Equals("TimeCount")){
					time = main.transform.GetChild(i).gameObject;
				}
			}
		}

        /// <summary>
        /// Shows the CameraShutter image and runs two alpha tweens in series. When both end, it
        /// hides the image and starts G_Result's TakeScreenshot coroutine on G_Result, so the
        /// coroutine lives with that object.
        /// </summary>
        public void RunCameraShutter()
        {
            SingleTon<G_CommonView>.instance.result.transform.FindChild("CameraShutter").gameObject.SetActive(true);

            FFaniMation shutter1 = FFani.Tween(SingleTon<G_CommonView>.instance.result.transform.FindChild("CameraShutter").gameObject.GetComponent<Image>(), "color.a", 0.7f, 0f, 0.1f, 0f);
            FFaniMation shutter2 = FFani.Tween(SingleTon<G_CommonView>.instance.result.transform.FindChild("CameraShutter").gameObject.GetComponent<Image>(), "color.a", 0, null, 0.2f, 0f);

            FFani.Serial(shutter1, shutter2).Remind(new FFani.Callback(delegate
            {
                SingleTon<G_CommonView>.instance.result.transform.FindChild("CameraShutter").gameObject.SetActive(false);
                SingleTon<G_Result>.instance.StartCoroutine(SingleTon<G_Result>.instance.TakeScreenshot());
            })).Start();
        }

        /// <summary>
        /// The first call on a target only attaches G_FadeOut; RunFadeOut runs from the second call
        /// on.
        /// </summary>
        public void RunFadeAction(GameObject _target)
		{
			if(_target.GetComponent<G_FadeOut>())
			{
				_target.GetComponent<G_FadeOut>().RunFadeOut(null, 0, 1, 0.3f);
			}
			else
			{
				_target.AddComponent<G_FadeOut>();
			}
		}

		/// <summary>
		/// Both shakes loop every 0.1 s, the clock turning by 5 on z and the text moving by 5 on x
		/// and y, until CheckTimeUpAction resets them.
		/// </summary>
		public void RunTimeUpAction()
		{
			GameObject _clock = timeUp.transform.FindChild("Bg").FindChild("Images").
						 FindChild("ClockImg").gameObject;
			GameObject _timeupText = timeUp.transform.FindChild("Bg").FindChild("Images").
						 FindChild("TimeUpTextImg").gameObject;

			iTween2.ShakeRotation(_clock, iTween2.Hash(new object[] { "amount", new Vector3(0, 0, 5), "time", 0.1f, "loopType", "loop" })); 
			iTween2.ShakePosition(_timeupText, iTween2.Hash(new object[] { "amount", new Vector3(5, 5, 0), "time", 0.1f, "loopType", "loop" }));

		}

		/// <summary>
		/// If an iTween2 is on either image, the clock's rotation goes back to zero and the text to
		/// timeUpPosition, both with time 0.
		/// </summary>
		public void CheckTimeUpAction()
		{
			GameObject _clock = timeUp.transform.FindChild("Bg").FindChild("Images").
						 FindChild("ClockImg").gameObject;
			GameObject _timeupText = timeUp.transform.FindChild("Bg").FindChild("Images").
						 FindChild("TimeUpTextImg").gameObject;

			if(_clock.GetComponent<iTween2>()){// ShakeAction 이면 
				iTween2.RotateTo(_clock, iTween2.Hash("rotation", new Vector3(0, 0, 0), "time", 0));
			}

			if(_timeupText.GetComponent<iTween2>()){ // ShakeAction 이면

				iTween2.MoveTo(_timeupText, iTween2.Hash("position", timeUpPosition, "time", 0));
			}
		}

		public void SetTimeUpImgPosition()
		{

			GameObject _timeUpText = timeUp.transform.FindChild("Bg").FindChild("Images").
					FindChild("TimeUpTextImg").gameObject;

			timeUpPosition = _timeUpText.transform.position;
		}

		/// <summary>
		/// infoAndGame and timeUp are not checked here, so they have to exist whenever info, game,
		/// result and time do.
		/// </summary>
		public void SetType(Type _type)
		{
			if(info == null || game == null || result == null || time == null){
				return;
			}

			CheckTimeUpAction(); // 이미지와 흔들기 액션이 있으면 되돌려서 저장시킴.

			switch (_type) {
			// The countdown shows alone: the round prefab and every overlay are hidden.
			case Type.isTime: {
				game.SetActive(false);
				result.SetActive(false);
				info.SetActive(false);
				infoAndGame.SetActive(false);
				SingleTon<G_CommonView>.instance.game.SetActive(false);
				timeUp.SetActive(false);
					time.SetActive(true);

				RunFadeAction(time); 
				break;
			}
			// Shows the info screen together with the common info view and its Skip button.
			case Type.isInfo: {
				time.SetActive(false);
				game.SetActive(false);
				result.SetActive(false);
				timeUp.SetActive(false);
				SingleTon<G_CommonView>.instance.game.SetActive(false);
				SingleTon<G_CommonView>.instance.result.SetActive(false);
				
				infoAndGame.SetActive(true);
				info.SetActive(true);
				SingleTon<G_CommonView>.instance.info.gameObject.SetActive(true);
				SingleTon<G_CommonView>.instance.info.transform.FindChild("Skip").gameObject.SetActive(true);
				
				RunFadeAction(info); 
				break;
			}
			case Type.isGame: {
				time.SetActive(false);
				info.SetActive(false);
				result.SetActive(false);
				timeUp.SetActive(false);
				SingleTon<G_CommonView>.instance.info.SetActive(false);
				SingleTon<G_CommonView>.instance.result.SetActive(false);
				// The common Shield child is hidden at the start of every game screen.
				SingleTon<G_CommonView>.instance.game.transform.FindChild("Shield").gameObject.SetActive(false);
				
				infoAndGame.SetActive(true);
				SingleTon<G_CommonView>.instance.game.SetActive(true);
				game.SetActive(true);

				RunFadeAction(game);
				break;
			}
			// The game panel stays active underneath while the time-up overlay shows and its shake
			// starts.
			case Type.isTimeUp: {
				time.SetActive(false);
				info.SetActive(false);
				result.SetActive(false);
				game.SetActive(true);

				infoAndGame.SetActive(true);
				SingleTon<G_CommonView>.instance.info.SetActive(false);
				SingleTon<G_CommonView>.instance.result.SetActive(false);
				SingleTon<G_CommonView>.instance.game.SetActive(false);
				timeUp.SetActive(true);

				RunTimeUpAction();
				break;
			}
			case Type.isResult: {
				
				time.SetActive(false);
				game.SetActive(false);
				info.SetActive(false);
				infoAndGame.SetActive(false);
				timeUp.SetActive(false);
				SingleTon<G_CommonView>.instance.info.SetActive(false);
				SingleTon<G_CommonView>.instance.game.SetActive(false);
				SingleTon<G_CommonView>.instance.result.SetActive(true);
				result.SetActive(true);

				RunFadeAction(result);
				break;
			}
			// Hides every panel and common view, and plays no animation.
			case Type.isNone: {				
				infoAndGame.SetActive(false);
				time.SetActive(false);
				game.SetActive(false);
				info.SetActive(false);
				result.SetActive(false);
				timeUp.SetActive(false);
				SingleTon<G_CommonView>.instance.info.SetActive(false);
				SingleTon<G_CommonView>.instance.game.SetActive(false);
				SingleTon<G_CommonView>.instance.result.SetActive(false);
				break;
			}
			}
		}
	}

	[System.Serializable]
	public class ProfileDatas
	{
		[System.Serializable] public class StatBar {
			[System.NonSerialized] public float avgScore;
			[System.NonSerialized] public float myScore;
			[System.NonSerialized] public Vector2 maxSize = new Vector2(420f, 27f);

			public GameObject bar;

			/// <summary>
			/// The bar length is my score as a percent of the average, kept between 17 and 100. Avg
			/// 80 and my 40 give 50; my 5 gives 6.25, shown as 17; avg 0 with a positive score
			/// gives infinity, shown as 100.
			/// </summary>
			public void SetGraphSize(float _avgScore, float _myScore)
			{
				if(bar == null){
					return;
				}

				float _rate = (_myScore / _avgScore) * 100f;
				if(_rate > 100f){
					_rate = 100f;
				}else if(_rate < 17f){
					_rate = 17f;
				}
				
				bar.GetComponent<Slider>().value = _rate;
				RunGraphAction();
                SoundManager.PlaySound(SoundManager.SOUND_TYPE.tick2);
			}

			/// <summary>
			/// Scales the bar's child(1).child(0) through the two tweens in series, so it pops out
			/// and back.
			/// </summary>
			public void RunGraphAction()
			{
				float _amount = 1.3f; 
				GameObject _target = bar.transform.GetChild(1).GetChild(0).gameObject;
				FFaniMation[] _anis = new FFaniMation[2];

				_anis[0] = FFani.Tween(_target.GetComponent<RectTransform>(), "localScale", new Vector3(_amount,_amount), new Vector3(1,1), 0.05f, 0f);
				_anis[1] = FFani.Tween(_target.GetComponent<RectTransform>(), "localScale", new Vector3(1,1), null, 0.1f, 0f);
				FFani.Serial(_anis).Start();
			}

			/// <summary>
			/// Eases the same child back to scale 1 over 0.6 s.
			/// </summary>
			public void SetBasicScale() {
				GameObject _target = bar.transform.GetChild(1).GetChild(0).gameObject;
				iTween2.ScaleTo(_target, iTween2.Hash("scale", new Vector3(1f, 1f), "time", 0.6f));
			}
		}

		[SerializeField] public GameObject nickName;
		[SerializeField] public GameObject photo;
		[SerializeField] public GameObject iq;
		[SerializeField] public GameObject flag;
		[SerializeField] public GameObject OXImage;

		[SerializeField] public Sprite OImage;
		[SerializeField] public Sprite XImage;

		/// <summary>
		/// SetBasicScale calls every element, so each of the slots must be filled.
		/// </summary>
		[SerializeField] public StatBar[] statBar = new StatBar[5];
		/// <summary>
		/// Position in this round's opponent JSON entries; only the opponent's copy is advanced.
		/// </summary>
		public int currentDataIndexNum;

		public void SetBasicScale() {
			for (int i = 0; i < statBar.Length; i++) {
				statBar[i].SetBasicScale();
			}
		}
		
		/// <summary>
		/// An empty text counts as "0" so that int.Parse succeeds. The punch animation plays only
		/// when the shown number changes.
		/// </summary>
		public void SetIQ(int _score)
		{
			if(iq.GetComponent<Text>().text.Equals(string.Empty)){
				iq.GetComponent<Text>().text = "0";
			}
			int _myScore = int.Parse(iq.GetComponent<Text>().text);
			if(_myScore != _score){
				iTween2.PunchScale(iq, iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0f), "time", 0.5f, "name", "punchScale"));
			}
			iq.GetComponent<Text>().text = _score.ToString();
		}
		
		public void SetOXImage(bool _type)
		{
			Sprite _sprite;
			if(_type){
				_sprite = OImage;
				OXImage.GetComponent<Image>().sprite = _sprite;
			}else{
				_sprite = XImage;
				OXImage.GetComponent<Image>().sprite = _sprite;
			}
		}
		
		/// <summary>
		/// Sets the O or X sprite, stops any running tween, then fades the mark from full alpha to
		/// 0 over 1 s.
		/// </summary>
		public void RunOXImage(bool _type)
		{
			SetOXImage(_type);

			if(OXImage.GetComponent<iTween2>()){
				iTween2.Stop(OXImage);
			}

			Color _alpha = OXImage.GetComponent<Image>().color;
			_alpha.a = 1;
			OXImage.GetComponent<Image>().color = _alpha;
			iTween2.FadeTo(OXImage, iTween2.Hash("alpha", 0, "time", 1f, "name", "oxAction"));
		}
		
		/// <summary>
		/// Called every frame in the info and play schedules. A mark that is still visible with no
		/// iTween2 on it restarts its fade from full alpha.
		/// </summary>
		public void CheckOXImageAlpha()
		{
			if(!OXImage.GetComponent<iTween2>()){
				if(OXImage.GetComponent<Image>().color.a != 0){
					Color _alpha1 = OXImage.GetComponent<Image>().color;
					_alpha1.a = 1;
					OXImage.GetComponent<Image>().color = _alpha1;
					iTween2.FadeTo(OXImage, iTween2.Hash("alpha", 0, "time", 1f, "name", "oxAction"));
				}
			}
		}
	}

	[System.Serializable]
	public class TimeDatas
	{
		[SerializeField] public Slider timeBar;
		[SerializeField] public Slider otherTimeBar;
		[SerializeField] public GameObject stageTime;

		[SerializeField] public Sprite[] countImageSprites = new Sprite[3];
		
		[SerializeField] public GameObject countActionObject;
		[SerializeField] public GameObject countImage;

		[System.NonSerialized] public bool isPointTimeControl = false;
		[System.NonSerialized] public bool timeUp = false;
		/// <summary>
		/// True selects the per-question bar in Update; false selects the whole-game bar.
		/// </summary>
		[System.NonSerialized] public bool isQuestionCountBar = true;
		/// <summary>
		/// Seconds since the stage started; InitTime zeroes it, InitQuestionTime leaves it alone.
		/// </summary>
		[System.NonSerialized] public float gameTime;
		[System.NonSerialized] public float questionTime;
		[System.NonSerialized] public float otherQuestionTime;
		[System.NonSerialized] public float wrongLineTickTime;
		/// <summary>
		/// Seconds added to questionTime by AddPenaltiTime; GetCurrentQuestionTime returns the sum.
		/// </summary>
		[System.NonSerialized] public float penaltiTime;
		public float otherPenaltiTime;
		[System.NonSerialized] public float questionLimitTime;
		[System.NonSerialized] public float gameLimitTime;
		[System.NonSerialized] public float startPointTime;
		[System.NonSerialized] public float timeCount;
		/// <summary>
		/// Index into countImageSprites of the number now shown; it counts down from 2.
		/// </summary>
		[System.NonSerialized] public int currentImageCountNum;
		[System.NonSerialized] public bool checkTime;

		/// <summary>
		/// Advances four clocks by the scaled Time.deltaTime, so a zero timeScale stops them.
		/// penaltiTime does not advance here.
		/// </summary>
		public void SetTime()
		{
			gameTime += Time.deltaTime;
			startPointTime += Time.deltaTime;
			questionTime += Time.deltaTime;
			otherQuestionTime += Time.deltaTime;
		}

		public float GetStageTime()
		{
			return gameTime;
		}

		public float GetStartPointTime()
		{
			return startPointTime;
		}
		
		public void SetStageTime(float _time)
		{
			gameTime = _time;
		}
		
		/// <summary>
		/// Question time as the bar and the warning lines use it: 4.2 s played plus 1.5 s penalty
		/// gives 5.7.
		/// </summary>
		public float GetCurrentQuestionTime()
		{
			return questionTime + penaltiTime;
		}
		
		public void SetCurrentQuestionTime(float _time)
		{
			questionTime = _time;
		}
		
		public void SetPenaltiTime(float _time)
		{
			penaltiTime = _time;
		}
		
		public void SetStartPointTime(float _time)
		{
			startPointTime = _time;
		}

		public void AddPenaltiTime(float _sum)
		{
			penaltiTime += _sum;
		}

		public void InitGameStart(float _qTime, float _sTime)
		{
			questionLimitTime = _qTime;
			gameLimitTime = _sTime;
		}
		
		public void StartPointTime()
		{
			startPointTime = 0;
		}
		
		public void InitTime()
		{
			SetStageTime(0);
			SetCurrentQuestionTime(0);
			SetStartPointTime(0);
			SetPenaltiTime(0);
		}

		/// <summary>
		/// Starts a new question and leaves the stage clock running.
		/// </summary>
		public void InitQuestionTime()
		{
			SetCurrentQuestionTime(0);
			SetStartPointTime(0);
			SetPenaltiTime(0);
		}

		/// <summary>
		/// countImageSprites needs at least three entries, because the count starts at index 2.
		/// </summary>
		public void InitTimeCount()
		{
			if(countActionObject == null || countImage == null){
				return;
			}

			timeCount = 0;
			currentImageCountNum = 2;
			checkTime = false;

			Sprite _newSprite = countImageSprites[2];
			countImage.GetComponent<Image>().sprite = _newSprite;
			countActionObject.GetComponent<Image>().fillAmount = 0;
		}

		public void SetTimeCount()
		{
			if(countActionObject == null){
				return;
			}
			
			timeCount += Time.deltaTime;
			// The fill goes from 0 to 1 over each second, then restarts with the next number.
			countActionObject.GetComponent<Image>().fillAmount = timeCount;
			if(timeCount >= 1){
				timeCount = 0;
				SetTimeNumberImage();
				SoundManager.PlaySound(SoundManager.SOUND_TYPE.StartCount);
			}
		}

		public void SetTimeNumberImage()
		{
			if(currentImageCountNum - 1 >= 0){
				Sprite _newSprite = countImageSprites[currentImageCountNum-1];
				countImage.GetComponent<Image>().sprite = _newSprite;
				currentImageCountNum--;
			}else{
				checkTime = true;
			}
		}
		
		public bool CheckTimeCount()
		{
			return checkTime;			
		}

		public void SetStageTimeText(int _value)
		{
			if(stageTime.GetComponent<Text>().text.Equals(string.Empty)){ //첫페이지 시간텍스트가 지속시간 이상으로 보일때가 있었음. 해당 문제 해결
				stageTime.GetComponent<Text>().text = "0";
			}
			// Parses the number shown now; because the empty text becomes "0", the punch plays
			// only when the whole-second value changes.
			int _shownValue = int.Parse(stageTime.GetComponent<Text>().text);
			if(_shownValue != _value){
				iTween2.PunchScale(stageTime, iTween2.Hash("amount", new Vector3(0.7f, 0.7f, 0f), "time", 0.9f, "name", "punchScale"));
			}
			stageTime.GetComponent<Text>().text = _value.ToString();
		}
	}

	/// <summary>
	/// Values start at 1, and warningTimeState's serialized default is isReady.
	/// </summary>
	public enum WarningTimeState
	{
		isReady = 1,
		isWarningLine,
		isWarningLineSchedule,
		isTimeLine,
		isTimeLineSchedule
	}
}
