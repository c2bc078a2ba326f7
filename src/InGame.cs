/*
 * Shared base for minigame controllers that handles per-answer scoring, shields, timing and result
 * upload. State lives in singletons: G_SubCommand holds the timers, G_DAO the score and play data,
 * and G_Command the command state that InGameUpdate switches on. During isPlayGameSchedule it
 * times out questions and handles the end of the game's time. isSendResult fires the friend-rank
 * and result requests, and isSendResultSchedule waits until both callbacks have set their flags
 * before moving to isResult. AddCorrectQuestion and AddWrongQuestion are the subclass's hooks for
 * each answer.
 */
using UnityEngine;
using LitJson;
using System;

public abstract class InGame<T> : MonoBehaviour where T : MonoBehaviour {

    public bool isResultOk; // 결과 화면에서 받아야할 데이터를 다 받았는가
    public bool isIngameRankListOk; // 이 플레이어의 랭킹을 받았는가

    public void InitGameStart(float _qTime , float _sTime){
        SingleTon<G_SubCommand>.instance.InitGameStart(_qTime, _sTime);
    }
    
    /// <summary>
    /// Also records the game type as the runtime class name with every "_GC" removed, so a class
    /// named Sample_GC is stored as Sample.
    /// </summary>
    public void InitGameStart(T _game , float _qTime , float _sTime) {
        SingleTon<G_SubCommand>.instance.InitGameStart(_qTime, _sTime);
        string classType = _game.GetType().ToString();
        string gameType = classType.Replace("_GC" , string.Empty);
        SingleTon<G_DAO>.instance.gamePlayData.currentGameType = gameType;
    }

    /// <summary>
    /// When enabled, AddCorrectQuestion scores by GetStartPointTime instead of the current
    /// question's elapsed time.
    /// </summary>
    public void SetPointTimeControl(bool _enable) {
        SingleTon<G_SubCommand>.instance.timeDatas.isPointTimeControl = _enable;
    }

    public void StartPointTime() {
        SingleTon<G_SubCommand>.instance.timeDatas.StartPointTime();
    }

    public void InitScoreData(int _qPoint , int _eTimeCount , params G_DAO.ScoreDatas.Scores[] _scores) {
        SingleTon<G_DAO>.instance.scoreDatas.Init(_qPoint, _eTimeCount, _scores);
    }

    public void SetIsNeedQuestionCount(bool _enable) {
        SingleTon<G_SubCommand>.instance.timeDatas.isQuestionCountBar = _enable;
    }

    void NextQuestion() {
        SingleTon<G_SubCommand>.instance.timeDatas.InitQuestionTime();
    }

    /// <summary>
    /// Skipped once time is up. Otherwise it plays the IQ-up sound on every call, including the
    /// zero points of a shielded wrong answer.
    /// </summary>
    void AddIQ(float _sumScore) {
        if (SingleTon<G_SubCommand>.instance.timeDatas.timeUp)
            return;
        SoundManager.PlaySound(SoundManager.SOUND_TYPE.IqUp);
        SingleTon<G_DAO>.instance.gamePlayData.AddIQ(_sumScore , true);
    }

    public void AddCorrectQuestion() {
        if (SingleTon<G_SubCommand>.instance.timeDatas.timeUp)
            return;
        SoundManager.PlaySound(SoundManager.SOUND_TYPE.Correct);
        SingleTon<G_DAO>.instance.gamePlayData.AddCorrectQuestion();
        SingleTon<G_SubCommand>.instance.myProfileDatas.RunOXImage(true);
		// The scoring time comes from the point timer when point time control is on, otherwise
		// from the current question. The time sent to the server is always the question time.
		float time = SingleTon<G_SubCommand>.instance.timeDatas.isPointTimeControl ? SingleTon<G_SubCommand>.instance.timeDatas.GetStartPointTime() : SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime();
        float sumScore = SingleTon<G_DAO>.instance.scoreDatas.OnSuccess(time , true);
        AddIQ(sumScore);
		// Scoring and reporting happen before NextQuestion reinitialises the question time, since
		// both read it.
		SendServerGameData (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime (), sumScore, (int)GD.GameResult.CORRECT);
        NextQuestion();
    }

    public void AddWrongQuestion() {
        if (SingleTon<G_SubCommand>.instance.timeDatas.timeUp)
            return;
        // A shield absorbs the wrong answer: one charge is spent, the penalty becomes 0 and the
        // shield blink replays. With no charges, wrongPoint takes the configured penalty and the
        // view shakes, with vibration if the setting allows it.
        if (SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.shield != 0) {
            SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.shield -= 1;
            SingleTon<G_DAO>.instance.gamePlayData.wrongPoint = 0;
            SingleTon<G_CommonView>.instance.RunShieldAction();
            SoundManager.PlaySound(SoundManager.SOUND_TYPE.shield);
            SingleTon<BGMManager>.instance.SetVolumeBGM(0.1f , 1f);
        }
        else {
            SingleTon<G_DAO>.instance.gamePlayData.wrongPoint = Define.GameData.wrongPoint;
            SoundManager.PlaySound(SoundManager.SOUND_TYPE.Wrong);
            if (GD.Setting.VIB)
                Handheld.Vibrate();
            SingleTon<G_SubCommand>.instance.ShakeView(10.0f, 0.7f);
        }
        // wrongPoint is set above before AddIQ and SendServerGameData, which both read it. The
        // warning time state is entered whether or not a shield was spent.
        SingleTon<G_DAO>.instance.gamePlayData.AddWrongQuestion();
        SingleTon<G_SubCommand>.instance.SetChangeTimeState(G_SubCommand.WarningTimeState.isWarningLine);
        AddIQ(SingleTon<G_DAO>.instance.gamePlayData.wrongPoint);
        SingleTon<G_SubCommand>.instance.myProfileDatas.RunOXImage(false);
		SendServerGameData (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime (), 0, (int)GD.GameResult.WRONG);
        SingleTon<G_DAO>.instance.scoreDatas.OnFail();
        NextQuestion();
    }

    public int GetCurrentPlayCount() {
        return SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount;
    }

    /// <summary>
    /// Clamps to at most _maxNumber - 1 and, unless _isMinus, to at least 0. With a max of 5: 7
    /// gives 4, and -3 gives 0, or stays -3 when _isMinus is true.
    /// </summary>
    public int GetSafeNumber(int _nowNumber , int _maxNumber , bool _isMinus) {
        if (_nowNumber >= _maxNumber)
            _nowNumber = _maxNumber - 1;
        if (_nowNumber < 0 && !_isMinus)
            _nowNumber = 0;
        return _nowNumber;
    }

    public void InGameUpdate() {
        switch (SingleTon<G_Command>.instance.state) {
            case G_Command.CommandState.isPlayGameSchedule :
                // Question timeout: a TIMEOUT result is reported and the next question starts,
                // with no IQ change.
                if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime) {
                    SendServerGameData(SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime(), 0, (int)GD.GameResult.TIMEOUT);
                    NextQuestion();
                }
                // The time-up window runs from gameLimitTime to gameLimitTime plus timeUpTime,
                // inclusive. The timeUp flag lets its body run once, after which the answer
                // methods and SendServerGameData return early. Stopping all FFani actions also
                // halts any running shield blink.
                if (SingleTon<G_SubCommand>.instance.timeDatas.gameTime >= SingleTon<G_SubCommand>.instance.timeDatas.gameLimitTime && SingleTon<G_SubCommand>.instance.timeDatas.gameTime <= SingleTon<G_SubCommand>.instance.timeDatas.gameLimitTime + Define.GameData.timeUpTime) {
                    if (SingleTon<G_SubCommand>.instance.timeDatas.timeUp == false) {
                        SingleTon<G_SubCommand>.instance.timeDatas.timeUp = true;
                        FFaniManager.Instance().StopAllAction();
						if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.TRAINING)
							SingleTon<G_SubCommand>.instance.myProfileDatas.SetBasicScale();
                        SingleTon<G_SubCommand>.instance.SetMain(G_SubCommand.GamePanels.Type.isTimeUp);
                    }
                }
                else if (SingleTon<G_SubCommand>.instance.timeDatas.gameTime >= SingleTon<G_SubCommand>.instance.timeDatas.gameLimitTime + Define.GameData.timeUpTime) {
					SendServerGameData(SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime(), 0, (int)GD.GameResult.TIMEOUT);
					int gameCount = GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH ? SingleTon<G_DAO>.instance.gamePlayData.matchGameCount : Define.GameData.gameCount;
					if(Define.GameData.testGameCount != 0)
						gameCount = Define.GameData.testGameCount;
					if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE)
						SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isSendResult);
					else if(SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount == gameCount)
						SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isSendResult);
					else
                        SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isChangeGame);
				}
                break;
            case G_Command.CommandState.isSendResult :
				// The flags are cleared before the requests, so a callback that sets them, or a
				// mode that sets them at once, is not overwritten afterwards.
				isResultOk = false;
				isIngameRankListOk = false;
				SendServerIngameFriendRankList();
				SendServerResultData();
                break;
            case G_Command.CommandState.isSendResultSchedule :
                // Stays here until both the rank-list and result flags are true, whether set by
                // callbacks or immediately.
                if (isResultOk == true && isIngameRankListOk == true) {
                    SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isResult);
                }
                break;
        }
    }

	/// <summary>
	/// Nothing is recorded while isServer is false or after time-up. Pick time is sent in whole
	/// milliseconds, truncated, so 1.2345 s gives 1234. For a wrong answer the IQ sent is
	/// wrongPoint rather than _iq. Each record also increments the connect count that is later sent
	/// with the result.
	/// </summary>
	void SendServerGameData(float _pickTime , float _iq , int _result){
		if (!SingleTon<G_Command>.instance.isServer || SingleTon<G_SubCommand>.instance.timeDatas.timeUp)
			return;
		int pickTime = (int)(_pickTime * 1000f);
        int iq = (int)_iq;
		if (_result == (int)GD.GameResult.WRONG) {
            iq = SingleTon<G_DAO>.instance.gamePlayData.wrongPoint;
		}

        SingleTon<G_DAO>.instance.gamePlayData.AddConnectCount();
        SingleTon<GameDataManager>.instance.AddTrainningGameData(SingleTon<G_DAO>.instance.gamePlayData.startTime, SingleTon<G_DAO>.instance.gamePlayData.currentGameType, pickTime, iq, _result, DateTime.Now);
    }

    /// <summary>
    /// Only practice, training and match modes request the rank list; any other mode marks it
    /// received at once so the result wait can finish.
    /// </summary>
    void SendServerIngameFriendRankList() {
        if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE || GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.TRAINING || GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH) // 랭킹을 받아오는 부분
            SingleTon<GameDataManager>.instance.AddIngameFriendRankList(RecIngameFriendRankList);
        else
			isIngameRankListOk = true;
    }

    void SendServerResultData() { // 결과화면에 나올 나의 정보를 받아오는 부분
        // Practice, and any play with isServer false, need no result request and are marked done
        // at once. Match and training set isResultOk in their callbacks.
        if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE){
			isResultOk = true;
		}
		else if (!SingleTon<G_Command>.instance.isServer){
            isResultOk = true;
		}
		else if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
			SendServerResultMatching();
		else if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.TRAINING)
			SendServerResultTraining();
        
		// Practice and offline play also reach this line, since they call neither server request above.
		SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isSendResultSchedule);
    }

    /// <summary>
    /// Sends the start time, the total IQ and each of the five games' IQ, all truncated to int, in
    /// the fixed order popcorn, mushroom, jelly, hotdog, carrot. The connect count and the current
    /// time follow.
    /// </summary>
    void SendServerResultTraining() {
        SingleTon<GameDataManager>.instance.AddTrainningResultData(
            SingleTon<G_DAO>.instance.gamePlayData.startTime, // _startTime
            (int)SingleTon<G_DAO>.instance.gamePlayData.myIQ, // _iq
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.POPCORN].iq, // _pPs
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.MUSHROOM].iq, // _pPm
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.JELLY].iq, // _pPj
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.HOTDOG].iq, // _pPo
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.CARROT].iq, // _pPc
            SingleTon<G_DAO>.instance.gamePlayData.connectCount, // _connect
            System.DateTime.Now, // now
            RecResultDataTraining);
    }

    /// <summary>
    /// Same payload as the training request, plus the room sequence and groupNO of the match.
    /// </summary>
    void SendServerResultMatching() {
        SingleTon<GameDataManager>.instance.AddMatchResultData(
            SingleTon<G_DAO>.instance.gamePlayData.startTime, // _startTime
            (int)SingleTon<G_DAO>.instance.gamePlayData.myIQ, // _iq
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.POPCORN].iq, // _pPs
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.MUSHROOM].iq, // _pPm
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.JELLY].iq, // _pPj
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.HOTDOG].iq, // _pPo
            (int)SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.CARROT].iq, // _pPc
            SingleTon<G_DAO>.instance.gamePlayData.connectCount, // _connect
            System.DateTime.Now, // now
            GD.DeliveryToGameSceneData.seq, // 방 시퀀스
            GD.DeliveryToGameSceneData.groupNO,
            RecResultDataMatching);
    }

    /// <summary>
    /// Each array element is reparsed into its own JsonData, and only entries whose flag is "0" are
    /// added to the friend rank list, in the order received. A non-array response adds nothing. The
    /// flag is set on every path that reaches the end, so an error reply still lets the result wait
    /// finish; an exception from int.Parse on RankNO would stop before it.
    /// </summary>
    void RecIngameFriendRankList(LitJson.JsonData _json) {
        if (_json.IsArray) {
            for (int inx = 0; inx < _json.Count; inx++) {
                JsonData rank = JsonMapper.ToObject(_json[inx].ToJson());
                if (rank["flag"].ToString().Equals("0"))
                    SingleTon<G_DAO>.instance.ingameFriendRankList.SetRankList(int.Parse(rank["RankNO"].ToString()), rank["UserNick"].ToString(), rank["PicURL"].ToString(), rank["uCountry"].ToString());
                else
                    GD.Log("에러");
            }
        }
        isIngameRankListOk = true;
    }

	/// <summary>
	/// On flag "0", the server's IQ replaces the local myIQ, the PS to PC values become each game's
	/// avgIq, and the BNP and BP fields fill the world-best and personal-best arrays per game.
	/// isResultOk is set even on an error flag, which leaves the local values unchanged.
	/// </summary>
	void RecResultDataTraining(LitJson.JsonData _json){

		if (_json ["flag"].ToString ().Equals ("0")) {
			int iq = int.Parse(_json["IQ"].ToString ());
			int ps = int.Parse(_json["PS"].ToString ());
			int pm = int.Parse(_json["PM"].ToString ());
			int pj = int.Parse(_json["PJ"].ToString ());
			int po = int.Parse(_json["PO"].ToString ());
			int pc = int.Parse(_json["PC"].ToString ());
			GD.Log("Training = iq : "+iq+" ps : "+ps+" pm : "+pm+" pj : "+pj+" po : "+po+" pc : "+pc);
			print("Training = iq : "+iq+" ps : "+ps+" pm : "+pm+" pj : "+pj+" po : "+po+" pc : "+pc);
			SingleTon<G_DAO>.instance.gamePlayData.isWorldBestRecord[(int)GD.Games.POPCORN] = int.Parse( _json["BNPS"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isWorldBestRecord[(int)GD.Games.MUSHROOM] = int.Parse( _json["BNPM"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isWorldBestRecord[(int)GD.Games.JELLY] = int.Parse( _json["BNPJ"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isWorldBestRecord[(int)GD.Games.HOTDOG] = int.Parse( _json["BNPO"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isWorldBestRecord[(int)GD.Games.CARROT] = int.Parse( _json["BNPC"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isMyBestRecord[(int)GD.Games.POPCORN] = int.Parse( _json["BPS"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isMyBestRecord[(int)GD.Games.MUSHROOM] = int.Parse( _json["BPM"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isMyBestRecord[(int)GD.Games.JELLY] = int.Parse( _json["BPJ"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isMyBestRecord[(int)GD.Games.HOTDOG] = int.Parse( _json["BPO"].ToString () );
			SingleTon<G_DAO>.instance.gamePlayData.isMyBestRecord[(int)GD.Games.CARROT] = int.Parse( _json["BPC"].ToString () );
			// Logs the local IQ before the server value overwrites it below.
			GD.Log(SingleTon<G_DAO>.instance.gamePlayData.myIQ.ToString());
			SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.POPCORN].avgIq = ps;
			SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.MUSHROOM].avgIq = pm;
			SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.JELLY].avgIq = pj;
			SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.HOTDOG].avgIq = po;
			SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.CARROT].avgIq = pc;
			SingleTon<G_DAO>.instance.gamePlayData.myIQ = iq;
		} else {
			GD.Log ("에러");
		}
		isResultOk = true;
	}
	
	/// <summary>
	/// The same per-game averages from the response are written to both the opponent's and the
	/// player's game data. The opponent's per-game IQ comes from OtherGameData, already held in
	/// gamePlayData, and the opponent's total comes from GD.DeliveryToGameSceneData.iQ, not from
	/// this response.
	/// </summary>
	void RecResultDataMatching(LitJson.JsonData _json){	
			if (_json ["flag"].ToString ().Equals ("0")) {
				int iq = int.Parse(_json["IQ"].ToString ());
				int ps = int.Parse(_json["PS"].ToString ());
				int pm = int.Parse(_json["PM"].ToString ());
				int pj = int.Parse(_json["PJ"].ToString ());
				int po = int.Parse(_json["PO"].ToString ());
				int pc = int.Parse(_json["PC"].ToString ());
				Debug.Log("match = iq : "+iq+" ps : "+ps+" pm : "+pm+" pj : "+pj+" po : "+po+" pc : "+pc);
				Debug.Log(SingleTon<G_DAO>.instance.gamePlayData.myIQ);
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.POPCORN].avgIq = ps;
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.MUSHROOM].avgIq = pm;
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.JELLY].avgIq = pj;
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.HOTDOG].avgIq = po;
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.CARROT].avgIq = pc;
				SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.POPCORN].avgIq = ps;
				SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.MUSHROOM].avgIq = pm;
				SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.JELLY].avgIq = pj;
				SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.HOTDOG].avgIq = po;
				SingleTon<G_DAO>.instance.gamePlayData.myDataOfEachGame[(int)GD.Games.CARROT].avgIq = pc;
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.POPCORN].iq = float.Parse( SingleTon<G_DAO>.instance.gamePlayData.OtherGameData["PS"].ToString () );
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.MUSHROOM].iq = float.Parse( SingleTon<G_DAO>.instance.gamePlayData.OtherGameData["PM"].ToString () );
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.JELLY].iq = float.Parse( SingleTon<G_DAO>.instance.gamePlayData.OtherGameData["PJ"].ToString () );
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.HOTDOG].iq = float.Parse( SingleTon<G_DAO>.instance.gamePlayData.OtherGameData["PO"].ToString () );
				SingleTon<G_DAO>.instance.gamePlayData.otherDataOfEachGame[(int)GD.Games.CARROT].iq = float.Parse( SingleTon<G_DAO>.instance.gamePlayData.OtherGameData["PC"].ToString () );
				SingleTon<G_DAO>.instance.gamePlayData.myIQ = iq;
				SingleTon<G_DAO>.instance.gamePlayData.otherIQ = GD.DeliveryToGameSceneData.iQ;	
			}else{
					GD.Log ("에러");
			}
		
		// Set on both paths so the wait in isSendResultSchedule can end.
		isResultOk = true;
	}
}
