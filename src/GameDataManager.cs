/*
 * Keeps a list of game records posted to the server and removes each one when its reply callback
 * arrives, whether the server reported success or not. ReSendData posts every listed record again
 * from a coroutine, one per frame. While that coroutine enumerates dataList, removals are parked
 * in removeDataList and applied at the end. A new record or a reset during a resend first stops
 * the coroutine, because changing dataList mid-enumeration would make the foreach throw. Records
 * are created only while GD.LoginData.isLogined is true.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;

public class GameDataManager : SingleTon<GameDataManager> {


    /// <summary>
    /// Static, so the list is shared by every instance and recreated in each Awake.
    /// </summary>
    static List<GameData> dataList;
    bool isResending;
    static List<GameData> removeDataList;
    void Awake()
    {
        dataList = new List<GameData>();
        removeDataList = new List<GameData>();
    }
    internal void AddIngameFriendRankList(NetworkManager.NetworkCallBack networkCallBack = null)
    {
        if (GD.LoginData.isLogined)
        {
            SingleTon<NetworkManager>.instance.PostRequestIngameFriendRank(networkCallBack);
        }
    }
    internal void AddTrainningGameData(DateTime groupNo, string gameType, int picktime, int iq, int result, DateTime regDate)
    {
        if (GD.LoginData.isLogined)
        {
            GameData data = new GameData(GameData.TYPE.GAME, groupNo, gameType, picktime, iq, result, regDate);
            AddGameData(data);
            // The record is listed before posting, so ReSendData can post it again until a reply
            // removes it.
            SingleTon<NetworkManager>.instance.PostGameData(data, new NetworkManager.NetworkTrainningCallBack(CallBackGameTrainningData));
        }
    }
    internal void AddTrainningResultData(DateTime groupNo, int iq, int ps, int pm, int pj, int po, int pc, int gameCount, DateTime regDate, GameCallBack gameCallback = null)
    {
        if (GD.LoginData.isLogined)
        {
            GameData data = new GameData(GameData.TYPE.TRAINING_RESULT, groupNo, iq, ps, pm, pj, po, pc, gameCount, regDate);
            AddGameData(data);

            SingleTon<NetworkManager>.instance.PostTrainingResult(data,
                new NetworkManager.NetworkTrainningCallBack(CallBackGameResult), gameCallback);
        }
    }
    internal void AddMatchResultData(DateTime groupNo, int iq, int ps, int pm, int pj, int po, int pc, int gameCount, DateTime regDate, int MatchSeq, string MatchGroupNO, GameCallBack gameCallback = null)
    {
        if (GD.LoginData.isLogined)
        {
            GameData data = new GameData(GameData.TYPE.MATCH_RESULT, groupNo, iq, ps, pm, pj, po, pc, gameCount, regDate, MatchSeq, MatchGroupNO);
            AddGameData(data);

            SingleTon<NetworkManager>.instance.PostMatchResult(data,
                new NetworkManager.NetworkTrainningCallBack(CallBackGameResult), gameCallback);
        }
    }


    void AddGameData(GameData gamedata)
    {
        // Stops the resend and applies the removals collected so far; records it had not reached
        // stay listed but are not posted again until the next ReSendData.
        if (isResending)
        {
            StopCoroutine(runningCoroutine);
            runningCoroutine = null;

            foreach (GameData removeData in removeDataList)
            {
                dataList.Remove(removeData);
            }
            removeDataList.Clear();
            isResending = false;
        }
        dataList.Add(gamedata);
        SaveData();
    }

    void RemoveGameData(GameData gamedata)
    {
        if (isResending)
        {
            // Removal waits while SendData's foreach is enumerating dataList.
            removeDataList.Add(gamedata);
        }
        else
        {
            // Remove returns false when the record is no longer listed, for example when a record
            // posted both originally and by a resend gets its second reply.
            if (dataList.Remove(gamedata))
            {
                GD.Log("서버로 전송된 데이타 삭제성공");
                SaveData();
            }
            else
            {
                GD.Log("삭제 에러");
            }
        }
    }

    internal void ReSetGameData()
    {
        if (isResending)
        {
            StopCoroutine(runningCoroutine);
            runningCoroutine = null;
            // Pending removals are dropped because the whole list is cleared next.
            removeDataList.Clear();
            isResending = false;
        }
        dataList.Clear();
        SaveData();
    }

    void SaveData()
    {
    }

    bool LoadData()
    {
        return false;
    }

    public delegate void GameCallBack(JsonData returnData);

    public void CallBackGameTrainningData(JsonData returnData, GameData gamedata)
    {
        GD.Log("CallBackGameTrainningData");
        // Both branches remove the record, so a failed reply is not kept for resending; only the
        // log differs.
        if (returnData["flag"].ToString().Equals("0"))
        {
            RemoveGameData(gamedata);

        }
        else
        {
            RemoveGameData(gamedata);
            GD.Log("에러");
        }
    }
    public void CallBackGameResult(JsonData returnData, GameData gamedata)
    {
        GD.Log("CallBackGameTrainningResult");
        if (returnData["flag"].ToString().Equals("0"))
        {
            // Only a successful result reply is checked for a coupon.
            GD.CheckCoupon(returnData);
            RemoveGameData(gamedata);
        }
        else
        {
            RemoveGameData(gamedata);
            GD.Log("에러");
        }
    }

    IEnumerator runningCoroutine = null;
    public void ReSendData()
    {
        // One resend at a time: the field is nulled when SendData finishes or when it is stopped
        // by AddGameData or ReSetGameData.
        if (runningCoroutine == null)
        {
            runningCoroutine = SendData();
            StartCoroutine(runningCoroutine);
        }
    }

	IEnumerator SendData()
	{	
        isResending = true;
        // Replies arriving during the yields go through RemoveGameData, which only collects them
        // while isResending is true.
        foreach (GameData gamedata in dataList)
        {
            if(gamedata.type == GameData.TYPE.GAME)
            {
                SingleTon<NetworkManager>.instance.PostGameData(gamedata, new NetworkManager.NetworkTrainningCallBack(CallBackGameTrainningData));
            }
            else if(gamedata.type == GameData.TYPE.TRAINING_RESULT)
            {
                SingleTon<NetworkManager>.instance.PostTrainingResult(gamedata,
                    new NetworkManager.NetworkTrainningCallBack(CallBackGameResult), null);
            }
            else if(gamedata.type == GameData.TYPE.MATCH_RESULT)
            {
                SingleTon<NetworkManager>.instance.PostMatchResult(gamedata,
                    new NetworkManager.NetworkTrainningCallBack(CallBackGameResult), null);
            }
            yield return null;
        }
        // After the last record, pending removals are applied and both flags are cleared so that a
        // later ReSendData can start.
        foreach (GameData removeData in removeDataList)
        {
            dataList.Remove(removeData);
        }
        removeDataList.Clear();
        SaveData();
        isResending = false;
        runningCoroutine = null;
	}

}
