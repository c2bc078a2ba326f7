/*
 * Sends every server request as a form post to GD.cPost and hands the JSON reply back through a
 * callback. Each public Post method fills a new WWWForm through its SetForm helper. That helper
 * writes a ptx code naming the request, followed by that request's fields. The Post method then
 * starts one of three PostCorutine overloads, which waits for the reply, parses it with LitJson
 * and calls the callback, passing null when parsing fails. Most forms read GD.LoginData, and a few
 * read GD.PlayerInfoData, so those must be populated before those requests are made. Requests run
 * as independent coroutines, and nothing orders their replies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class NetworkManager : SingleTon<NetworkManager> {

    /// <summary>
    /// Appended as the last piece of every hash input built in this class and never added to a form
    /// by itself, so changing it changes every secure key field that is hashed here.
    /// </summary>
    private const string cSecureKey = "SECURE_KEY_PLACEHOLDER";

    //Delegate
    public delegate void NetworkCallBack(JsonData returnData);
    /// <summary>
    /// Gets the parsed reply and the GameData the form was built from; when the reply cannot be
    /// parsed, both arguments are null.
    /// </summary>
    public delegate void NetworkTrainningCallBack(JsonData returnData, GameData gamedata);
    /// <summary>
    /// Gets the reply together with the E_RankType that was asked for, so one handler can tell
    /// which list came back; the type is passed even when the reply is null.
    /// </summary>
    public delegate void NetworkRankingListCallBack(JsonData returnData, E_RankType type);

    /// <summary>
    /// Sent by name through ToString in SetFormRequestRankingList, so the numeric values never
    /// reach the form, and renaming a member changes the pType text that is sent.
    /// </summary>
    public enum E_RankType
    {
        RankALL=0,
        RankCountry,
        RankCountryDetail,
        RankMy,
        RankRecord
    }

    //Init
    private void Awake()
    {
        // Keeps this object across scene loads; the request coroutines run on it and would stop if
        // a scene change destroyed it.
        DontDestroyOnLoad(transform.gameObject);
    }

    #region PostCorutine

    /// <summary>
    /// Yields until the download finishes, passes the raw text to GD.Log, parses it and calls the
    /// callback. A parse failure leaves json null, so the callback gets null. If the callback
    /// itself throws after a good parse, json is already set, so the exception only goes to
    /// GD.E_Log and the callback is not called a second time.
    /// </summary>
    private IEnumerator PostCorutine(WWW www, NetworkCallBack callback) {
        yield return www;
        //Debug
        GD.Log("www text : " + www.text);
        JsonData json = null;
        try
        {
            json = JsonMapper.ToObject(www.text);
            callback(json);
        }
        catch (System.Exception e)
        {
            GD.E_Log(e.ToString());
            if (json == null)
                callback(null);
        }
        www.Dispose();
		yield break;
	}

    /// <summary>
    /// Same flow as the first overload, but the callback also receives gamedata, and the optional
    /// gameCallback runs afterwards with the same json, only when both parsing and the first
    /// callback succeed.
    /// </summary>
    private IEnumerator PostCorutine(WWW www, NetworkTrainningCallBack callback,GameData gamedata,GameDataManager.GameCallBack gameCallback = null)
    {
        yield return www;
        //Debug
        GD.Log("www text : " + www.text);
        JsonData json = null;
        try
        {
            json = JsonMapper.ToObject(www.text);
            callback(json,gamedata);

            if(gameCallback != null)
                gameCallback(json);
        }
        catch (System.Exception e)
        {
            GD.E_Log(e.ToString());
            // On a failed parse, the callback gets null for both the reply and gamedata, and
            // gameCallback is not called.
            if (json == null)
                callback(null, null);
        }
        www.Dispose();
        yield break;
    }

    /// <summary>
    /// Unlike the other overloads, there is no json null check, so any exception in the try block,
    /// whether from parsing or from the callback, leads to callback(null, type); the requested type
    /// is always handed back.
    /// </summary>
    private IEnumerator PostCorutine(WWW www, NetworkRankingListCallBack callback, E_RankType type)
    {
        yield return www;
        //Debug
        GD.Log("www text : " + www.text);
        try
        {
            JsonData json = JsonMapper.ToObject(www.text);
            callback(json, type);
        }
        catch (System.Exception e)
        {
            GD.E_Log(e.ToString());
            callback(null, type);
        }
        www.Dispose();
        yield break;
    }

    #endregion

    #region Post

    /// <summary>
    /// Builds the login form and posts it; the reply reaches callback through the plain
    /// PostCorutine overload.
    /// </summary>
    internal void PostLogin(NetworkCallBack callback)
    {
        GD.Log("PostLogin");
        WWWForm form = new WWWForm();

        SetFormLogin(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// Unlike most later forms, secure_key is taken as is from GD.GetSecureKey rather than hashed
    /// in this class; every field goes through the AddField wrapper, which masks that key in its
    /// GD.Log line.
    /// </summary>
    private void SetFormLogin(WWWForm form)
    {
        string ptx = "t001";
        AddField(form, "ptx", ptx);
        AddField(form, "secure_key", GD.GetSecureKey());
        AddField(form, "Android_ID", GD.GetAndroidID());
        AddField(form, "Device_ID", GD.GetDeviceID());
        AddField(form, "Phone", GD.GetPhoneNumber());
        AddField(form, "PicURL", GD.GetPicURL());
        AddField(form, "uCountry", GD.GetCountryCode());

        AddField(form, "uLang", GD.GetLanguage());
        

        // gcmId is read at the moment the form is built, so a value assigned after this call is
        // not sent.
        AddField(form, "GCM_ID", GD.gcmId);
    }

    internal void PostSetNick(string nick, NetworkCallBack callback)
    {
        GD.Log("PostSetNick");
        WWWForm form = new WWWForm();

        SetFormNick(form,nick);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// The secure_key depends only on the Android ID: for an ID "abc", the hash input is "abc"
    /// followed by cSecureKey. Fields are added with form.AddField directly, so none of them pass
    /// through the AddField wrapper.
    /// </summary>
    private void SetFormNick(WWWForm form, string nick)
    {
        string ptx = "t002";
        string android_id = GD.GetAndroidID();
        form.AddField("ptx", ptx);
        form.AddField("secure_key", GD.MD5HashFunc(android_id + cSecureKey));
        form.AddField("Android_ID", android_id);
        form.AddField("usernick", nick);
    }

    /// <summary>
    /// Posts a t012 form; gamedata is handed back to the callback with the reply, and no
    /// gameCallback is passed.
    /// </summary>
    internal void PostGameData(GameData gamedata, NetworkTrainningCallBack callback)
    {
        GD.Log("PostTrainingGame");
        WWWForm form = new WWWForm();

        SetFormGameData(form, gamedata);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback,gamedata));

    }

    private void SetFormGameData(WWWForm form, GameData gamedata)
    {
        string ptx = "t012";
        // InvariantCulture fixes the separators and digits whatever the device locale, giving a
        // 22-character text: four-digit year, month and day, then hours, minutes, seconds and two
        // fractional digits.
        string group_no = gamedata.groupID.ToString("yyyy-MM-dd HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture);
        string regdate = gamedata.regDate.ToString("yyyy-MM-dd HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture);
        // Group_no is the login Seq text followed directly by the timestamp, with no separator;
        // Seq 42 gives "42" and then the 22-character time.
        string GroupNo = GD.LoginData.Seq.ToString() + group_no;

        AddField(form, "ptx", ptx);
        AddField(form, "IK", GD.LoginData.IK);
        AddField(form, "Seq", GD.LoginData.Seq);
        // The hash input is Seq, then the same regdate string that is also sent as a field, then
        // cSecureKey, so the key is tied to that exact regdate text.
        AddField(form, "secure_key", GD.MD5HashFunc(GD.LoginData.Seq + regdate + cSecureKey));
        AddField(form, "Group_no", GroupNo);
        AddField(form, "gametype", gamedata.gameType);
        AddField(form, "picktime", gamedata.picktime);
        AddField(form, "IQ", gamedata.iq);
        AddField(form, "Result", gamedata.result);
        AddField(form, "regdate", regdate);
    }
    
    /// <summary>
    /// Passes "AddField name : value" to GD.Log, replacing the value with **** for fields named
    /// secure_key in any letter case, so the Secure_Key and Secure_key fields below are masked too;
    /// the value added to the form is unchanged.
    /// </summary>
    private void AddField(WWWForm form,string fieldName,string value)
    {
        bool isSecret = string.Equals(fieldName, "secure_key", System.StringComparison.OrdinalIgnoreCase);
        GD.Log("AddField " + fieldName + " : " + (isSecret ? "****" : value));
        form.AddField(fieldName, value);
    }
    /// <summary>
    /// The int overload passes the value to GD.Log without any masking.
    /// </summary>
    private void AddField(WWWForm form, string fieldName, int value)
    {
        GD.Log("AddField " + fieldName + " : " + value);
        form.AddField(fieldName, value);
    }

    /// <summary>
    /// Posts a t014 form; gameCallback, when given, runs with the same reply after callback, and
    /// only on success.
    /// </summary>
    internal void PostTrainingResult(GameData gamedata, NetworkTrainningCallBack callback, GameDataManager.GameCallBack gameCallback = null)
    {
        GD.Log("PostTrainingResult");
        WWWForm form = new WWWForm();

        SetFormTrainingResult(form, gamedata);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback, gamedata, gameCallback));
    }

    /// <summary>
    /// Builds the IK, Seq, secure_key, Group_no and regdate fields exactly as SetFormGameData does,
    /// and adds the question count plus iq, ps, pm, pj, po and pc from gamedata.
    /// </summary>
    private void SetFormTrainingResult(WWWForm form, GameData gamedata)
    {
        string ptx = "t014";
        string group_no = gamedata.groupID.ToString("yyyy-MM-dd HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture);
        string regdate = gamedata.regDate.ToString("yyyy-MM-dd HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture);
        string GroupNo = GD.LoginData.Seq.ToString() + group_no;

        AddField(form, "ptx", ptx);
        AddField(form, "IK", GD.LoginData.IK);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "secure_key", GD.MD5HashFunc(GD.LoginData.Seq + regdate + cSecureKey));
        AddField(form, "Group_no", GroupNo);

        AddField(form, "TotalQuestion", gamedata.dataCount);
        AddField(form, "iq", gamedata.iq);
        AddField(form, "ps", gamedata.ps);
        AddField(form, "pm", gamedata.pm);
        AddField(form, "pj", gamedata.pj);
        AddField(form, "po", gamedata.po);
        AddField(form, "pc", gamedata.pc);

        AddField(form, "regdate", regdate);
    }

    internal void PostMatchResult(GameData gamedata, NetworkTrainningCallBack callback, GameDataManager.GameCallBack gameCallback = null)
    {
        GD.Log("PostMatchResult");
        WWWForm form = new WWWForm();

        SetFormMatchResult(form, gamedata);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback, gamedata, gameCallback));
    }

    /// <summary>
    /// Same fields as SetFormTrainingResult plus MatchSeq and MatchGroupNO from gamedata, under ptx
    /// t015; the secure_key hash does not cover the match fields.
    /// </summary>
    private void SetFormMatchResult(WWWForm form, GameData gamedata)
    {
        string ptx = "t015";
        string group_no = gamedata.groupID.ToString("yyyy-MM-dd HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture);
        string regdate = gamedata.regDate.ToString("yyyy-MM-dd HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture);
        string GroupNo = GD.LoginData.Seq.ToString() + group_no;

        AddField(form, "ptx", ptx);
        AddField(form, "IK", GD.LoginData.IK);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "secure_key", GD.MD5HashFunc(GD.LoginData.Seq + regdate + cSecureKey));
        AddField(form, "Group_no", GroupNo);

        AddField(form, "TotalQuestion", gamedata.dataCount);
        AddField(form, "iq", gamedata.iq);
        AddField(form, "ps", gamedata.ps);
        AddField(form, "pm", gamedata.pm);
        AddField(form, "pj", gamedata.pj);
        AddField(form, "po", gamedata.po);
        AddField(form, "pc", gamedata.pc);

        AddField(form, "MatchSeq", gamedata.MatchSeq);
        AddField(form, "MatchGroupNO", gamedata.MatchGroupNO);

        AddField(form, "regdate", regdate);
    }


    internal void PostRequestBest3(NetworkCallBack callback)
    {
        GD.Log("PostRequestBest3");
        WWWForm form = new WWWForm();

        SetFormRequestBest3(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// Adds fields with form.AddField directly, so nothing reaches GD.Log; this sends only ptx and
    /// the login Seq, and SetFormRequestFenta below does the same with t011.
    /// </summary>
    private void SetFormRequestBest3(WWWForm form)
    {
        string ptx = "t010";
        form.AddField("ptx", ptx);
        form.AddField("Seq", GD.LoginData.Seq);
    }

    internal void PostRequestFenta(NetworkCallBack callback)
    {
        GD.Log("PostRequestFenta");
        WWWForm form = new WWWForm();

        SetFormRequestFenta(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestFenta(WWWForm form)
    {
        string ptx = "t011";
        form.AddField("ptx", ptx);
        form.AddField("Seq",GD.LoginData.Seq);
    }

    internal void PostRequestMachList(NetworkCallBack callback)
    {
        GD.Log("PostRequestMachList");
        WWWForm form = new WWWForm();

        SetFormRequestMachList(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// Sends ptx, IK and the login Seq.
    /// </summary>
    private void SetFormRequestMachList(WWWForm form)
    {
        string ptx = "t020";
        string android_id = GD.GetDeviceID();
        AddField(form, "ptx", ptx);

        AddField(form, "IK", GD.LoginData.IK);
        AddField(form, "Seq", GD.LoginData.Seq);
    }

    internal void PostRequestPlayerInfo(NetworkCallBack callback)
    {
        GD.Log("PostRequestPlayerInfo");
        WWWForm form = new WWWForm();

        SetFormRequestPlayerInfo(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestPlayerInfo(WWWForm form)
    {
        string ptx = "t003";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
    }

    internal void PostRequestMachData(int seq, string Group_no, NetworkCallBack callback)
    {
        GD.Log("PostRequestMachData");
        WWWForm form = new WWWForm();

        SetFormRequestMachData(seq, Group_no,form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// Unlike most forms, Seq here is the seq argument rather than GD.LoginData.Seq, and Group_no
    /// is sent exactly as the caller gives it.
    /// </summary>
    private void SetFormRequestMachData(int seq, string Group_no, WWWForm form)
    {
        string ptx = "t021";
        AddField(form, "ptx", ptx);
        AddField(form, "IK", GD.LoginData.IK);
        AddField(form, "Group_no", Group_no);
        AddField(form, "Seq", seq);
    }

    internal void PostFindMatchUser(NetworkCallBack callback)
    {
        GD.Log("PostFindMatchUser");
        WWWForm form = new WWWForm();

        SetFormFindMatchUser(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormFindMatchUser(WWWForm form)
    {
        string ptx = "t022";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
    }

    internal void PostRankMatchUser(int tSeq, NetworkCallBack callback)
    {
        GD.Log("PostRankMatchUser");
        WWWForm form = new WWWForm();

        SetFormRankMatchUser(tSeq,form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// Sends only ptx and the given tSeq; no login data is read.
    /// </summary>
    private void SetFormRankMatchUser(int tSeq, WWWForm form)
    {
        string ptx = "t023";
        AddField(form, "ptx", ptx);
        AddField(form, "tSeq", tSeq);
    }

    internal void PostRequestRankingList(E_RankType type, NetworkRankingListCallBack callback, string pContry = "")
    {
        GD.Log("PostRequestRankingList");
        WWWForm form = new WWWForm();

        SetFormRequestRankingList(type, pContry, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback, type));
    }

    private void SetFormRequestRankingList(E_RankType type, string pContry, WWWForm form)
    {
        string ptx = "t030";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        // pType is the member name, so E_RankType.RankCountry sends "RankCountry", not 1; pCountry
        // is an empty string when the caller omits it.
        AddField(form, "pType", type.ToString());
        AddField(form, "pCountry", pContry);
    }

    internal void PostRequestGameList(NetworkCallBack callback)
    {
        GD.Log("PostRequestGameList");
        WWWForm form = new WWWForm();

        SetFormRequestGameList(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestGameList(WWWForm form)
    {
        string ptx = "t004";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
    }

    internal void PostRequestGameUnlock(string GameIndex,NetworkCallBack callback)
    {
        GD.Log("PostRequestGameUnlock");
        WWWForm form = new WWWForm();

        SetFormRequestGameUnlock(GameIndex,form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestGameUnlock(string GameIndex,WWWForm form)
    {
        string ptx = "t005";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        // The hash input is the login Seq text, then the player's Grade text, then cSecureKey; the
        // field is named Secure_Key, a different letter case from the secure_key used in other
        // forms.
        AddField(form, "Secure_Key", GD.MD5HashFunc(GD.LoginData.Seq.ToString()
                                                  + GD.PlayerInfoData.Grade.ToString()
                                                  + cSecureKey));
        AddField(form, "GameIdx", GameIndex);
    }

    /// <summary>
    /// Numbering starts at 1, so FaceBookLike is 1 and NaverWrite is 6; the number, not the name,
    /// is sent as StarCode and enters the hash.
    /// </summary>
    public enum StarCode
    {
        FaceBookLike=1,
        GooglePuls,
        ScreenShot,
        TwitterWrite,
        FaceBookWrite,
        NaverWrite,
    }

    internal void PostRequestStar(StarCode StarCode, NetworkCallBack callback)
    {
        GD.Log("PostRequestStar");
        WWWForm form = new WWWForm();

        SetFormRequestStar(StarCode,form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestStar(StarCode StarCode, WWWForm form)
    {
        string ptx = "t006";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        // The hash input is Seq, the player's current Star value, the StarCode number and
        // cSecureKey; for ScreenShot the code part is "3".
        AddField(form, "Secure_Key", GD.MD5HashFunc(GD.LoginData.Seq.ToString()
                                                  + GD.PlayerInfoData.Star.ToString()
                                                  + ((int)StarCode).ToString()
                                                  + cSecureKey));
        AddField(form, "StarCode", ((int)StarCode).ToString());
    }

    internal void PostRequestFriendRank(string friandlist, NetworkCallBack callback)
    {
        GD.Log("PostRequestFriendRank");
        WWWForm form = new WWWForm();

        SetFormRequestFriendRank(friandlist, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestFriendRank(string friandlist, WWWForm form)
    {
        string ptx = "t040";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "ff", friandlist);
    }

    internal void PostRequestIngameFriendRank( NetworkCallBack callback)
    {
        GD.Log("PostRequestIngameFriendRank");
        WWWForm form = new WWWForm();

        SetFormRequestIngameFriendRank(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestIngameFriendRank(WWWForm form)
    {
        string ptx = "t041";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
    }
    

    internal void PostRequestStoreItem(NetworkCallBack callback)
    {
        GD.Log("PostRequestStoreItem");
        WWWForm form = new WWWForm();

        SetFormRequestStoreItem(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestStoreItem(WWWForm form)
    {
        string ptx = "t050";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
    }

    internal void PostRequestBuyItemByStar(int itemIndex, NetworkCallBack callback)
    {
        GD.Log("PostRequestBuyItemByStar");
        WWWForm form = new WWWForm();

        SetFormRequestBuyItemByStar(itemIndex, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestBuyItemByStar(int itemIndex, WWWForm form)
    {
        string ptx = "t051";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "ItemIdx", itemIndex.ToString());
        // This hash starts from IK rather than Seq; for item 7 the input is IK, then "7", then
        // cSecureKey.
        AddField(form, "Secure_key", GD.MD5HashFunc(GD.LoginData.IK
                                                    + itemIndex.ToString()
                                                    + cSecureKey));
    }

    internal void PostRequestItemList(NetworkCallBack callback)
    {
        GD.Log("PostRequestBuyItemByStar");
        WWWForm form = new WWWForm();

        SetFormRequestItemList(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestItemList(WWWForm form)
    {
        string ptx = "t052";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
    }

    internal void PostRequestBuyItemByInapp(int itemIndex, string orderid,string productid, NetworkCallBack callback)
    {
        GD.Log("PostRequestBuyItemByStar");
        WWWForm form = new WWWForm();

        SetFormRequestBuyItemByInapp(itemIndex,orderid, productid, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestBuyItemByInapp(int itemIndex,string orderid, string productid, WWWForm form)
    {
        string ptx = "t053";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "ItemIdx", itemIndex.ToString());
        // Hashes IK with the order id, not the item index. orderid must not be null: calling
        // ToString on it would throw NullReferenceException while the form is built, so no request
        // would be sent and callback would never run.
        AddField(form, "Secure_key", GD.MD5HashFunc(GD.LoginData.IK
                                                    + orderid.ToString()
                                                    + cSecureKey));
        AddField(form, "orderid", orderid);
        AddField(form, "productid", productid);
    }

    internal void PostRequestStarReward(string acCode, NetworkCallBack callback)
    {
        GD.Log("PostRequestStarReward");
        WWWForm form = new WWWForm();

        SetFormRequestStarReward(acCode, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestStarReward(string acCode, WWWForm form)
    {
        string ptx = "t007";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "Secure_key", GD.MD5HashFunc(GD.LoginData.Seq.ToString()
                                                    + acCode
                                                    + cSecureKey));
        AddField(form, "accode", acCode);
    }

    /// <summary>
    /// Overload by argument type: an int star builds a t008 form, while the string accode version
    /// above builds t007.
    /// </summary>
    internal void PostRequestStarReward(int star, NetworkCallBack callback)
    {
        GD.Log("PostRequestStarReward");
        WWWForm form = new WWWForm();

        SetFormRequestStarReward(star, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestStarReward(int star, WWWForm form)
    {
        string ptx = "t008";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "Secure_key", GD.MD5HashFunc(GD.LoginData.Seq.ToString()
                                                    + star.ToString()
                                                    + cSecureKey));
        AddField(form, "star", star.ToString());
    }

    internal void PostRequestStarBox(NetworkCallBack callback)
    {
        GD.Log("PostRequestStarReward");
        WWWForm form = new WWWForm();

        SetFormRequestStarBox( form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetFormRequestStarBox( WWWForm form)
    {
        string ptx = "t054";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        // The hash covers only Seq and cSecureKey, so it is the same for every star box request
        // with the same Seq.
        AddField(form, "Secure_key", GD.MD5HashFunc(GD.LoginData.Seq.ToString()
                                                    + cSecureKey));
    }

    internal void PostRequestCouponCode(string code, NetworkCallBack callback)
    {
        GD.Log("PostRequestStarReward");
        WWWForm form = new WWWForm();

        SetFormRequestCouponCode(code, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// Sends the gift code with no secure key field.
    /// </summary>
    private void SetFormRequestCouponCode(string code, WWWForm form)
    {
        string ptx = "t055";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "giftcode", code);
    }

    internal void PostRequestCouponList(NetworkCallBack callback)
    {
        GD.Log("PostRequestStarReward");
        WWWForm form = new WWWForm();

        SetFormRequestCouponList(form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    /// <summary>
    /// Like the t601 and t602 forms, uses GD.GetSecureKey2 and a lower-case android_id field
    /// instead of a hash built in this class.
    /// </summary>
    private void SetFormRequestCouponList(WWWForm form)
    {
        string ptx = "t603";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "android_id", GD.GetAndroidID());
        AddField(form, "Secure_key", GD.GetSecureKey2());
    }

    internal void PostRequestBarcode(string key, NetworkCallBack callback)
    {
        GD.Log("PostRequestBarcode");
        WWWForm form = new WWWForm();

        SetRequestBarcode(key,form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetRequestBarcode(string key, WWWForm form)
    {
        string ptx = "t601";
        AddField(form, "ptx", ptx);
        AddField(form, "Seq", GD.LoginData.Seq);
        AddField(form, "secure_key", GD.GetSecureKey2());
        AddField(form, "android_id", GD.GetAndroidID());
        AddField(form, "GiftNo", key);
    }

    internal void PostRequestDelete(string key, NetworkCallBack callback)
    {
        GD.Log("PostRequestBarcode");
        WWWForm form = new WWWForm();

        SetRequestDelete(key, form);
        WWW www = new WWW(GD.cPost, form);
        StartCoroutine(PostCorutine(www, callback));
    }

    private void SetRequestDelete(string key, WWWForm form)
    {
        // Sends no Seq, so only the gift number, android_id and secure_key go with the request.
        string ptx = "t602";
        AddField(form, "ptx", ptx);
        AddField(form, "secure_key", GD.GetSecureKey2());
        AddField(form, "android_id", GD.GetAndroidID());
        AddField(form, "GiftNo", key);
    }

    #endregion
}
