/*
 * Runs the game scene as a state machine in Update. Start first builds the list of games to play:
 * in match mode it splits the delivered JSON into groups by game type, otherwise it queues
 * shuffled test games or randomly chosen training games. In isReady or isChangeGame, Update then
 * picks the next game name, stores it in the shared G_DAO play data, creates the base prefab once,
 * and moves to isChangeGameSchedule. This class never leaves the remaining states on its own;
 * SetChangeStatus is public. Pause saves the current state and resume restores it.
 */
using UnityEngine;

using LitJson;
using System.Collections.Generic;

public class G_Command : SingleTon<G_Command>
{
    /// <summary>
    /// Created only on the first SetChangePrefab call; later calls only change gamePrefabName.
    /// </summary>
    GameObject gamePlace;

    public bool isServer = true;
    /// <summary>
    /// When the mode is NONE and this is false, SetChangePrefab returns without storing a name or
    /// creating anything.
    /// </summary>
    public bool isLoadPrefab = true;
    /// <summary>
    /// Used only when the mode is NONE and isLoadPrefab is true, replacing whatever name is passed
    /// in.
    /// </summary>
    public string testGameName = "G4_1";

    public enum CommandState
    {
        isReady = 1,		//실제 게임컨트롤러 시작.
        isTimeCount,        //실제 게임 준비 카운트 다운.
        isTimeCountSchedule,//카운트 다운 스케줄. 다운이 끝나면 isInfo로 넘어감.
        isInfo,				//게임 설명해줌.
        isInfoSchedule,		//게임 설명 스케줄. 끝나면 isPlayGame로 넘어감.
        isPlayGame,			//실제 게임 시작.
        isPlayGameReady,	//준비.
        isPlayGameSchedule, //실제 게임 스케줄.
        isChangeGame,		//게임 종료 후 다음 게임을 위한 변경작업.
        isChangeGameSchedule, //메인게임 종료후 스케줄.
        isSendResult,       //결과값을 서버로 보냄.
        isSendResultSchedule,//결과값을 보낸후 스케줄. 끝나면 isResult로 넘어감.
        isResult,			//게임의 결과를 보여준다.
        isResultReady,      //게임 결과 나오기전 카운트 다운.
        isResultSchedule,	//결과 스케줄. 끝나면 isChangeGame으로 넘어감.
        isPause,			//Home버튼 누르면 일시정지.
        isNone,
    };

    public CommandState state = CommandState.isReady;
    /// <summary>
    /// Holds isNone until the first pause, so a resume without a pause sets isNone, which no Update
    /// case handles.
    /// </summary>
    public CommandState prevState = CommandState.isNone;

    void Awake()
    {
        LocalizeString.Init();

        //현재 게임 등급은 무조건 초보로 한다.
        Define.GameData.levelGrade = 0;
    }

    // Use this for initialization
    void Start() {

        if (GD.currentScene != GD.E_Scene.Game)
        {
            GD.currentScene = GD.E_Scene.Game;
        }

        if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
        {
            SetJsonData();
        }
        else
        {
            SetGameList();
        }

        if (GD.DeliveryToGameSceneData.mode != GD.DeliveryToGameSceneData.MODE.NONE)
        {

            // Only PRACTICE turns the server flag off; in NONE mode the Inspector value is kept.
            isServer = (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE)?false:true;
            
            isLoadPrefab = true;
        }
    }



    // Update is called once per frame
    void Update() {

        switch (state)
        {
            case CommandState.isReady:
                {
                    if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
                    { 
                        // Match games take the GameType of the first entry in group 0, so that
                        // group must hold at least one entry.
                        SetChangePrefab(Define.GameStringDatas.prefabPath 
                            + SingleTon<G_DAO>.instance.gamePlayData.gameJsonData[0][0]["GameType"].ToString() 
                            + "_Prefabs");
                    }
                    else if (Define.GameData.isTestGame)
                    {
                        // Dequeue needs the queue that Start filled to still be non-empty.
                        SetChangePrefab(Define.GameStringDatas.rotationGame[ SingleTon<G_DAO>.instance.gamePlayData.testGameList.Dequeue() ]);
                    }
                    else
                    {
                        SetChangePrefab(SingleTon<G_DAO>.instance.gamePlayData.trainingGameList.Dequeue());
                    }

                    SetChangeStatus(CommandState.isChangeGameSchedule);
                } break;

            case CommandState.isInfo:
                {
                } break;

            case CommandState.isInfoSchedule:
                {
                } break;

            case CommandState.isPlayGame:
                {
                }break;

            case CommandState.isPlayGameSchedule:
                {
                }break;

            case CommandState.isChangeGame:
                {
                    if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH)
                    {
                        SetChangePrefab(Define.GameStringDatas.prefabPath
                            + SingleTon<G_DAO>.instance.gamePlayData.gameJsonData[SingleTon<G_DAO>.instance.gamePlayData.currentPlayCount][0]["GameType"].ToString() 
                            + "_Prefabs");
                    }
                    else if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE)
                    {
                        
                        // The empty name is fine because SetChangePrefab replaces it with the name
                        // for practiceIndex in practice mode.
                        SingleTon<G_DAO>.instance.gamePlayData.myIQ = 0;

                        SetChangePrefab("");
                        
                    }
                    else if (Define.GameData.isTestGame)
                    {
                        SetChangePrefab(Define.GameStringDatas.rotationGame[SingleTon<G_DAO>.instance.gamePlayData.testGameList.Dequeue()]);
                    }
                    else
                    {
                        SetChangePrefab(SingleTon<G_DAO>.instance.gamePlayData.trainingGameList.Dequeue());
                    }

                    SetChangeStatus(CommandState.isChangeGameSchedule);
                }break;

            case CommandState.isChangeGameSchedule:
                {
                }break;
        }
    }




    public void SetChangePrefab(string _prefabName)
    {
        //Test에 쓰일 것.
        if (isLoadPrefab && GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.NONE)
        {
            // Test path: the passed name is ignored and testGameName is used instead.
            _prefabName = Define.GameStringDatas.prefabPath + testGameName + "_Prefabs";
        }
        else if (!isLoadPrefab && GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.NONE)
        {
            return;
        }

        if (GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE) 
        {
            _prefabName = Define.GameStringDatas.GetPrefabName( GD.DeliveryToGameSceneData.practiceIndex);
        }

        SingleTon<G_DAO>.instance.gamePlayData.gamePrefabName = _prefabName;
        // The variable is reused for the base prefab path; the actual game name lives only in
        // gamePrefabName.
        _prefabName = Define.GameStringDatas.prefabPath + "G_Base_Prefab";

        // A second call keeps the existing instance, so a game change only swaps the stored name.
        if (gamePlace == null)
        {
            GameObject _prefabSource = Resources.Load(_prefabName) as GameObject;

            gamePlace = Instantiate(_prefabSource,
                new Vector3(0f, 0f, 0f), Quaternion.identity);

            gamePlace.name = "Game";
        }
    }


    public void SetChangeStatus(CommandState _state)
    {
        state = _state;
    }

    public void SetJsonData()
    {

        //json Data를 LitJson로 바꿔줌.

        for (int i = 0; i < SingleTon<G_DAO>.instance.gamePlayData.gameJsonData.Length; ++i)
        {
            // Clears every group; the array length is fixed before this runs.
            SingleTon<G_DAO>.instance.gamePlayData.gameJsonData[i] = new List<JsonData>();

        }

        if (GD.DeliveryToGameSceneData.gameData.IsArray)
        {
            int _group = 0;
            string _gameType = string.Empty;
            for (int i = 0; i < GD.DeliveryToGameSceneData.gameData.Count; ++i )
            {
                JsonData _entry = JsonMapper.ToObject(GD.DeliveryToGameSceneData.gameData[i].ToJson());
                // Groups follow runs of consecutive types, not distinct types: types A,A,B,A give
                // groups 0,0,1,2.
                if (_gameType.Equals(string.Empty))
                    _gameType = _entry["GameType"].ToString();
                else if (!_gameType.Equals(_entry["GameType"].ToString()))
                {
                    ++_group;
                    _gameType = _entry["GameType"].ToString();
                }
                // Only entries with flag "0" are kept, and groups past the array length are
                // dropped.
                if (_entry["flag"].ToString().Equals("0") && _group < SingleTon<G_DAO>.instance.gamePlayData.gameJsonData.Length)
                {
                    SingleTon<G_DAO>.instance.gamePlayData.gameJsonData[_group].Add(_entry);
                }
                // Entries with Result "-1" are stored here as well; if there are several, the last
                // one wins.
                if (_entry["Result"].ToString().Equals("-1"))
                {
                    SingleTon<G_DAO>.instance.gamePlayData.OtherGameData = _entry;
                }
            }
            // Stores the index of the last group, one less than the number of runs: three runs
            // give 2.
            SingleTon<G_DAO>.instance.gamePlayData.matchGameCount = _group;

        }


    }

    public void SetGameList()
    {        
        List<int> _gameList = new List<int>();

        if (Define.GameData.isTestGame )
        {
            for (int i = 0; i < Define.GameStringDatas.rotationGame.Length; ++i)
                _gameList.Add(i);

            for (int i = 0; i < Define.GameStringDatas.rotationGame.Length; ++i)
            {
                // Draws without replacement, so the queue ends up as a random order of every
                // index; with 3 games, for example, 2,0,1.
                int _game = _gameList[Random.Range(0, _gameList.Count)];

                SingleTon<G_DAO>.instance.gamePlayData.testGameList.Enqueue(_game);
                _gameList.Remove(_game);
            }
        }
        else
        {
            // One list per group; group i holds candidate game numbers starting from 1.
            List<int>[] _gamesOfGroup = new List<int>[5];

            for (int i = 0; i < _gamesOfGroup.Length; ++i)
            {
                _gamesOfGroup[i] = new List<int>();
            }

            for (int i = 0; i < Define.GameData.gameList.Length; ++i)
            {
                for (int j = 0; j < Define.GameData.gameList[i]; ++j)
                {
                    // Leaves out the game that group i+1 played last, so the same game is not
                    // chosen twice in a row; each group therefore needs at least one other game.
                    if (SingleTon<G_DAO>.instance.gameDBDatas.GetLatestGameName(i + 1) != j + 1)
                    {
                        _gamesOfGroup[i].Add(j + 1);
                    }
                }
            }

            for (int i = 1; i <= Define.GameData.gameCount; ++i)
            {
                // Only the first gameCount groups are used, one game each, in group order.
                int _gameNumber = _gamesOfGroup[i - 1][Random.Range(0, _gamesOfGroup[i - 1].Count)];

                // Group 2 with game number 3 gives "G2_3".
                string _gameName = "G" + i.ToString() + "_" + _gameNumber.ToString(); 

                SingleTon<G_DAO>.instance.gamePlayData.trainingGameList.Enqueue(
                        Define.GameStringDatas.GetPrefabName( _gameName));

                // Recorded so that the next call's exclusion check skips this game.
                SingleTon<G_DAO>.instance.gameDBDatas.SetLatestGameName(i, _gameNumber);
            }
        }
    }


    public void OnGamePause()
    {
        // Without this guard, a second pause would overwrite prevState with isPause and resume
        // would stay paused.
        if (state != CommandState.isPause)
        {
            prevState = state;
            SetChangeStatus(CommandState.isPause);
        }
    }

    public void OnGameResume()
    {
        // Restores whatever state was saved at pause, including a state in the middle of a
        // schedule.
        SetChangeStatus(prevState);
    }
};
