/*
 * Holds the game's global state in static fields and nested static classes: audio settings, login
 * and profile data, values carried into the game scene, and achievement and leaderboard IDs, plus
 * shared helpers. Server replies arrive as LitJson data, and a reply whose "flag" is "0" counts as
 * success. PlayerInfoData.SetData copies profile fields into statics and pushes them to
 * MainUIManager only when that instance exists. LoadGameScene and LoadMainScene keep currentScene
 * in step. ResetLoginData clears the three login-related classes together. Log output is gated by
 * isShowLog, while E_Log always writes a warning.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;

using LitJson;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;

public static class GD 
{
    #region STATIC FIELD
	public const int AppStoreType = 0;
    public static string gcmId = System.String.Empty;
    public static string countryCode = System.String.Empty;

    public const string gateUrl = "http://www.gate.example/PSBrain/Gate_A.asp";
    public const string md5key = "MD5_KEY_PLACEHOLDER";

    public const string AppLink = "market://details?id=com.ralvanex.brainmaker";

    public const int clientVersion = 130;
    public static string cPost;
    public static int serverVersion;

    public const string helpUrl = "https://game.nanoo.so/Brain";

    public const int LangTest = 0;

	/// <summary>
	/// Set to Game by LoadGameScene and to Main by LoadMainScene; LoadMainScene reads it to decide
	/// whether the game objects must be destroyed.
	/// </summary>
	public static E_Scene currentScene = E_Scene.Intro;

    /// <summary>
    /// Records which main screen LoadMainScene was asked to open; None is that method's default
    /// argument.
    /// </summary>
    public static E_MainType mainType = E_MainType.None;
	#endregion

       
    /// <summary>
    /// Read through IsShowLog by Log and by every GetLog builder; E_Log ignores it.
    /// </summary>
    internal static  bool isShowLog;

    public enum LOGIN_TYPE
    {
        GUEST,
        FACEBOOK,
        GOOLGEPLUE,
		NAVER
    }

    public enum E_MainType
    {
        Home,
        Training,
        Match,
        Record,
        Rank,
        Friend,
        Help,
        Setting,
        Login,
        None
    }

    public enum E_Scene
    {
        Main,
        Game,
        Intro
    }

    public enum Games
    {
        POPCORN,
        MUSHROOM,
        JELLY,
        HOTDOG,
        CARROT
    }

    /// <summary>
    /// Explicit values fix the numeric codes, so reordering members does not change them: CORRECT
    /// is 1, WRONG 0 and TIMEOUT 2.
    /// </summary>
    public enum GameResult
    {
        CORRECT = 1,
        WRONG = 0,
        TIMEOUT = 2
    }

    #region Setting STATIC FIELD

    /// <summary>
    /// Background music, sound effect and vibration switches, cached in statics and stored in
    /// PlayerPrefs as 1 or 0.
    /// </summary>
    public static class Setting
    {
        public static bool BGM;
        public static bool SE;
        public static bool VIB;

        public static void LoadData()
        {
            // A missing key reads as 1, so each switch is on at first launch.
            BGM = PlayerPrefs.GetInt("BGM", 1) == 1;
            SE = PlayerPrefs.GetInt("SE", 1) == 1;
            VIB = PlayerPrefs.GetInt("VIB", 1) == 1;
        }

        public static void SaveData(bool bgm, bool se, bool vib)
        {
            BGM = bgm;
            SE = se;
            VIB = vib;
            // Only background music is pushed to a manager here; SE and VIB are just stored.
            SingleTon<BGMManager>.instance.SetBgm(BGM);

            PlayerPrefs.SetInt("BGM", BGM ? 1 : 0);
            PlayerPrefs.SetInt("SE", SE ? 1 : 0);
            PlayerPrefs.SetInt("VIB", VIB ? 1 : 0);
        }
        
    }
    #endregion

    #region SnsData STATIC FIELD
    public static class SnsData
    {
        public static string ID = System.String.Empty;
        private static string picUrl = System.String.Empty;

        public static System.String Country = String.Empty;
        /// <summary>
        /// Setting this also copies the URL into PlayerInfoData.PicURL and starts LoadPicture on
        /// the MainUIManager instance, whose finished sprite reaches PlayerInfoData.spritePic
        /// through PlayerInfoData.Callback.
        /// </summary>
        public static string PicUrl
        {
            get
            {
                return picUrl;
            }
            set
            {
                picUrl = value;
                PlayerInfoData.PicURL = value;
                SingleTon<MainUIManager>.instance.StartCoroutine(LoadPicture(value, new CallBack(PlayerInfoData.Callback)));
            }
        }

        /// <summary>
        /// Format string for a profile picture URL, with the account ID placed at {0}.
        /// </summary>
        public const string PicFormat = "https://graph.facebook.com/{0}/picture?type=large";
        public static GD.LOGIN_TYPE LoginType;

		public static UnityEngine.Sprite Picture;

        /// <summary>
        /// Writes picUrl directly instead of through the property, so PlayerInfoData.PicURL is left
        /// alone; with an empty URL the started LoadPicture delivers the bundled default photo to
        /// PlayerInfoData.spritePic.
        /// </summary>
        internal static void Reset()
        {
            LoginType = GD.LOGIN_TYPE.GUEST;
            ID = System.String.Empty;
            picUrl = System.String.Empty;
            SingleTon<MainUIManager>.instance.StartCoroutine(LoadPicture(picUrl, new CallBack(PlayerInfoData.Callback)));
        }

     

    }

    
   

    #endregion

    #region LoginData STATIC FIELD
    public static class LoginData
    {
        public static string IK = null;
        public static int Seq;
        public static string UserNick;
        public static float EPP;
        public static bool isLogined;
        public static int SView;

        /// <summary>
        /// Fills the session from a login reply; every key must be present and the numeric ones
        /// must parse, or int.Parse or float.Parse throws to the caller.
        /// </summary>
        public static void SetData(JsonData data)
        {
            isLogined = true;
            IK = data["IK"].ToString();
            Seq = int.Parse(data["Seq"].ToString());
            UserNick = data["UserNick"].ToString();
			// Invariant culture makes a value such as "1.5" parse the same on devices whose locale
			// uses a comma as the decimal separator.
			EPP = float.Parse(data["EPP"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            SView = int.Parse(data["SView"].ToString());
        }

        /// <summary>
        /// Returns an empty string when logging is off, so callers can pass it to Log without
        /// building text.
        /// </summary>
        internal static string GetLog()
        {
            if (!GD.IsShowLog())
                return string.Empty;
            var builder = new StringBuilder();
            builder.Append("\n");
            builder.Append("IK : ");
            builder.Append(IK);
            builder.Append("\n");
            builder.Append("Seq : ");
            builder.Append(Seq);
            builder.Append("\n");
            builder.Append("UserNick : ");
            builder.Append(UserNick);
            builder.Append("\n");
			builder.Append("EPP : ");
			builder.Append(EPP);
			builder.Append("\n");
            return builder.ToString();
        }

        /// <summary>
        /// IK becomes empty here rather than its initial null.
        /// </summary>
        internal static void Reset()
        {
            IK = System.String.Empty;
            Seq = 0;
            UserNick = System.String.Empty;
            EPP = 0;
            isLogined = false;
            SView = 0;
        }
        

    }
    #endregion

    #region PlayerInfoData STATIC FIELD
    /// <summary>
    /// Player profile cached from the server; the zero values left by Reset act as "not loaded yet"
    /// markers for the level-up and star effects in SetData.
    /// </summary>
    public static class PlayerInfoData
    {
        public static string uCountry = String.Empty;
        public static string LvText = String.Empty;
        public static string UserNick = String.Empty;
        public static string PicURL = String.Empty;

        public static UnityEngine.Sprite spriteCountry;
        public static int IQ;
        public static int rank;
        public static int Grade;
        public static int ExpPercent;
        public static int Star;
        public static UnityEngine.Sprite spritePic;
        public static int Lvidx;
        public static int RankPoint;
        /// <summary>
        /// Compares each new value with the cached one to fire one-off effects (rank reward, level
        /// box, achievement points, star rain, grade picture, photo), then stores it and updates
        /// MainUIManager only when that instance exists.
        /// </summary>
        public static void SetData(JsonData data)
        {
            IQ = int.Parse(data["IQ"].ToString());
            int oldRank = rank;
            rank = int.Parse(data["urank"].ToString());
            // A change into rank 1, 2 or 3 posts the matching reward request; on success the
            // coupon is handled and RequestPlayInfo fetches fresh data, which re-enters SetData
            // with the rank now unchanged, so no second request goes out. Exceptions in the reply
            // handler are logged, not rethrown.
            if (oldRank != rank)
            {
                if(rank == 1)
                {
                    SingleTon<NetworkManager>.instance.PostRequestStarReward("AchiveRank1", (JsonData jsondata) => { 
                        try
                        {
                            if (jsondata["flag"].ToString().Equals("0"))
                            {
                                GD.CheckCoupon(jsondata);
                                RequestPlayInfo();
                            }
                        }
                        catch (Exception e)
                        {
                            GD.E_Log(e.Message);
                            GD.E_Log(jsondata.ToString());
                        }
                    });
                }
                else if(rank==2)
                {
                    SingleTon<NetworkManager>.instance.PostRequestStarReward("AchiveRank2", (JsonData jsondata) =>
                    {
                        try
                        {
                            if (jsondata["flag"].ToString().Equals("0"))
                            {
                                GD.CheckCoupon(jsondata);
                                RequestPlayInfo();
                            }
                        }
                        catch (Exception e)
                        {
                            GD.E_Log(e.Message);
                            GD.E_Log(jsondata.ToString());
                        }
                    });
                }
                else if(rank ==3)
                {
                    SingleTon<NetworkManager>.instance.PostRequestStarReward("AchiveRank3", (JsonData jsondata) =>
                    {
                        try
                        {
                            if (jsondata["flag"].ToString().Equals("0"))
                            {
                                GD.CheckCoupon(jsondata);
                                RequestPlayInfo();
                            }
                        }
                        catch (Exception e)
                        {
                            GD.E_Log(e.Message);
                            GD.E_Log(jsondata.ToString());
                        }
                    });
                }
            }
            RankPoint = int.Parse(data["RankPoint"].ToString());
            ExpPercent = int.Parse(data["ExpPercent"].ToString());
            UserNick = data["UserNick"].ToString();
            LvText = data["LvText"].ToString();
            if (SingleTon<MainUIManager>.haveInstance())
            {
                SingleTon<MainUIManager>.instance.SetIQ(IQ);
                SingleTon<MainUIManager>.instance.SetRank(rank);
                SingleTon<MainUIManager>.instance.SetName(UserNick);
            }
            int newGrade = int.Parse(data["Grade"].ToString());
            // Grade 0 means nothing loaded since Reset, so the first reply after login shows no
            // box; for example Grade 4 to 5 shows a level up, and 5 to 4 passes false for a level
            // down.
            if (Grade != 0 && newGrade != Grade)
            {
                Debug.Log(newGrade + ":" + Grade);
                MessageBox.ShowLevupBox(newGrade, (newGrade > Grade));
            }
            // Unlike the box, achievement points are also reported on the first load, when Grade
            // moves from 0.
            if (newGrade != Grade)
            {
                SingleTon<SNSManager>.instance.AddAchievePoint(GoogleAchieveDatas.AchieveType.Level, newGrade);
            }
            Grade = newGrade;
            

            if (SingleTon<MainUIManager>.haveInstance())
            {
                SingleTon<MainUIManager>.instance.SetGrade(Grade, LvText, ExpPercent);
            }
            int newStar = int.Parse(data["Star"].ToString());
            bool isStarRain = false;
            // With a nonzero cached count and an increase, for example Star 10 to 13,
            // RainingStar(3) plays and the direct SetStar call is skipped; a first load or a drop
            // just sets the label.
            if (Star != 0 && newStar != Star && newStar > Star)
            {
                StarRain.RainingStar(newStar - Star);
                isStarRain = true;
            }
            Star = newStar;
            if (SingleTon<MainUIManager>.haveInstance() && !isStarRain)
            {
                SingleTon<MainUIManager>.instance.SetStar(Star);
            }
            int newLvidx = int.Parse(data["LvIdx"].ToString());
            // The grade picture is refreshed only when LvIdx differs from the cached index.
            if (newLvidx != Lvidx)
            {
                Lvidx = newLvidx;

                if (SingleTon<MainUIManager>.haveInstance())
                {
                    SingleTon<MainUIManager>.instance.SetGradePic();
                }
            }
            String newPicURL = data["PicURL"].ToString();
		
			// Country comes from GD.countryCode rather than from the reply, and GetCountrySprite
			// falls back to the "UN" sprite.
			uCountry = GetCountryCode ();
			spriteCountry = GetCountrySprite (uCountry);
			if (SingleTon<MainUIManager>.haveInstance ()) {
				SingleTon<MainUIManager>.instance.SetCountry (spriteCountry);
			}
			
            // Same URL as before: keep the current sprite, loading the bundled default only if
            // none is cached yet.
            if (PicURL.Equals(newPicURL))
            {
                if(spritePic == null)
                {
                    spritePic = Resources.Load<Sprite>("Common/Image/Profile/photo_normal");
                }
                if (SingleTon<MainUIManager>.haveInstance())
                {
                   SingleTon<MainUIManager>.instance.SetPic(spritePic);
                }
             }
            else
            {
				PicURL = newPicURL;
                
                // An empty URL means no photo, so the default is shown at once without a download.
                if (PicURL.Equals(String.Empty))
                {
                    spritePic = Resources.Load<Sprite>("Common/Image/Profile/photo_normal");
					if (SingleTon<MainUIManager>.haveInstance())
					{
						SingleTon<MainUIManager>.instance.SetPic(spritePic);
					}
				}else{
					if (SingleTon<MainUIManager>.haveInstance())
					{
						SingleTon<MainUIManager>.instance.StartCoroutine(LoadPicture(PicURL, new CallBack(Callback)));
					}
					else
					{
						// Without a UI to run the coroutine, PicURL is cleared so that the next
						// reply differs from it and the download is tried again.
						PicURL = String.Empty;
					}
				}
		}
        }

	/// <summary>
	/// Target of LoadPicture's callback; stores the sprite without touching the UI.
	/// </summary>
	internal static void Callback(Sprite sprite)
	{
		spritePic = sprite;
	}

        internal static string GetLog()
        {
            if (!GD.IsShowLog())
                return string.Empty;
            var builder = new StringBuilder();
            builder.Append("\n");
            builder.Append("IQ : ");
            builder.Append(IQ);
            builder.Append("\n");
            builder.Append("rank : ");
            builder.Append(rank);
            builder.Append("\n");
            builder.Append("Grade : ");
            builder.Append(Grade);
            builder.Append("\n");
            builder.Append("UserNick : ");
            builder.Append(UserNick);
            builder.Append("\n");
            builder.Append("PicURL : ");
            builder.Append(PicURL);
            builder.Append("\n");
            return builder.ToString();
        }

        internal static void Reset()
        {
            uCountry = System.String.Empty;
            spriteCountry = null;
            IQ = 0;
            rank = 0;
            RankPoint = 0;
            Grade = 0;
            ExpPercent = 0;
            Star = 0;
            LvText = System.String.Empty;

            UserNick = System.String.Empty;
            PicURL = System.String.Empty;
            spritePic = null;

            Lvidx = 0;
            Debug.Log("Reset:" + Grade);
        }
    }
    #endregion

    #region DeliveryToGameSceneData STATIC FIELD
    /// <summary>
    /// Values carried from the main screens into the game through static fields, which keep their
    /// values across the switch.
    /// </summary>
    public static class DeliveryToGameSceneData
    {
        public enum MODE
        {
            TRAINING,
            MATCH,
            PRACTICE,
            NONE//처음실행시 사용
        }
        public static MODE mode = MODE.NONE;
        public static string practiceIndex = string.Empty;
        public static string uCounrty = string.Empty;
        public static string userName = string.Empty;

        public static UnityEngine.Sprite pic;

        public static int iQ;

        public static int seq;
        public static string groupNO = System.String.Empty;
        public static JsonData gameData;
    }
    #endregion

    public delegate void CallBack(Sprite sprite);

    #region GoogleAchieveDatas STATIC FIELD
    public static class GoogleAchieveDatas
    {
        public enum AchieveType
        {
            Level = 1,
            TrainingScore = 2,
            MatchWin = 3
        }
        public enum LeaderBoardType
        {
            TrainingAndMatch,
            Single
        }
        /// <summary>
        /// IDs and values are parallel arrays: AchieveValues[i] is the threshold paired with
        /// AchieveIDs[i].
        /// </summary>
        public class AchiveDatas
        {
            public string[] AchieveIDs;
            public string[] AchieveValues;
            public AchiveDatas(string[] _achieveIDs, string[] _achieveValues)
            {
                AchieveIDs = _achieveIDs;
                AchieveValues = _achieveValues;
            }
        }

        /// <summary>
        /// Indexed by the LeaderBoardType position, so entries must stay in enum order.
        /// </summary>
        public static string[] leaderBoardID = { "LEADERBOARD_ID_TRAINING_AND_MATCH", "LEADERBOARD_ID_SINGLE" };

        public static AchiveDatas levelAchiveDatas = new AchiveDatas(new string[] {
            "ACHIEVEMENT_ID_LEVEL_5",
            "ACHIEVEMENT_ID_LEVEL_10",
            "ACHIEVEMENT_ID_LEVEL_20",
            "ACHIEVEMENT_ID_LEVEL_30",
            "ACHIEVEMENT_ID_LEVEL_40",
            "ACHIEVEMENT_ID_LEVEL_50",
            "ACHIEVEMENT_ID_LEVEL_60",
            "ACHIEVEMENT_ID_LEVEL_70",
            "ACHIEVEMENT_ID_LEVEL_80",
            "ACHIEVEMENT_ID_LEVEL_90",
            "ACHIEVEMENT_ID_LEVEL_100"
        }, new string[] {
            "5",
            "10",
            "20",
            "30",
            "40",
            "50",
            "60",
            "70",
            "80",
            "90",
            "100"});

        public static AchiveDatas trainingScoreAchiveDatas = new AchiveDatas(new string[] {
            "ACHIEVEMENT_ID_TRAINING_SCORE_500"
        }, new string[] {
            "500",
        });

        public static AchiveDatas matchWinAchiveDatas = new AchiveDatas(new string[] {
            "ACHIEVEMENT_ID_MATCH_WIN_1",
            "ACHIEVEMENT_ID_MATCH_WIN_10"
        }, new string[] {
            "1",
            "10",
        });

        /// <summary>
        /// Returns null for any AchieveType value without a case; GetValues does the same.
        /// </summary>
        public static string[] GetIDs(AchieveType _type)
        {
            switch (_type)
            {
                case AchieveType.Level:
                    return levelAchiveDatas.AchieveIDs;
                case AchieveType.TrainingScore:
                    return trainingScoreAchiveDatas.AchieveIDs;
                case AchieveType.MatchWin:
                    return matchWinAchiveDatas.AchieveIDs;
            }
            return null;
        }

        public static string[] GetValues(AchieveType _type)
        {
            switch (_type)
            {
                case AchieveType.Level:
                    return levelAchiveDatas.AchieveValues;
                case AchieveType.TrainingScore:
                    return trainingScoreAchiveDatas.AchieveValues;
                case AchieveType.MatchWin:
                    return matchWinAchiveDatas.AchieveValues;
            }
            return null;
        }

        public static string GetLeaderBoardID(LeaderBoardType _type)
        {
            // Casts the enum to its position: TrainingAndMatch reads index 0 and Single index 1; a
            // new member without a matching entry throws IndexOutOfRangeException.
            return leaderBoardID[(int)_type];
        }
    }
    #endregion

    internal static void OpenFacebookCommunity()
    {
        Application.OpenURL(communityFacebook);
    }
    public const string communityFacebook = "https://www.facebook.com/brainmakerofficial/ ";
    public const string communityFacebook2 = "https://www.facebook.com/examplecommunity";
	public const string community = "https://game.nanoo.so/Brain";
    internal static void OpenCommunity()
    {
        Application.OpenURL(community);
    }

    #region  Custom

    /// <summary>
    /// Shows the coupon box and reloads the item list only when CouponOn is 1 to 5; "0" or "7" does
    /// nothing, and a missing or non-numeric value is swallowed by the empty catch.
    /// </summary>
    internal static void CheckCoupon(JsonData jsondata)
    {
        try
        {
            int coupon = int.Parse(jsondata["CouponOn"].ToString());
            if (coupon > 0 && coupon <= 5)
            {
                MessageBox.ShowCoupon(coupon);
                ItemInventory.GetItemList();

            }
        }
        catch (Exception)
        {

        }
    }
    /// <summary>
    /// Round trip: the reply goes to CallbackPlayerInfo, which hands it to PlayerInfoData.SetData
    /// when flag is "0".
    /// </summary>
    internal static void RequestPlayInfo()
    {
        SingleTon<NetworkManager>.instance.PostRequestPlayerInfo(new NetworkManager.NetworkCallBack(CallbackPlayerInfo));
    }

    internal static void CallbackPlayerInfo(JsonData returnData)
    {
        if (returnData["flag"].ToString().Equals("0"))
        {

            PlayerInfoData.SetData(returnData);
            GD.Log(PlayerInfoData.GetLog());
        }
        else
        {
            // On failure the reply's ReturnValue is written to the debug log.
            GD.Log("로그인 실패 return code : " + returnData["ReturnValue"].ToString());
        }

    }
    #endregion



    #region custom 함수들

    /// <summary>
    /// Single switch for debug output, read by Log and by every GetLog.
    /// </summary>
    internal static bool IsShowLog() {
        if (isShowLog)
            return true;

        return false;
    }

    internal static void Log(string msg)
    {
        if (IsShowLog())
            UnityEngine.Debug.Log(msg);
    }
    internal static void Log(string msg, UnityEngine.Object context)
    {
        if(IsShowLog())
            UnityEngine.Debug.Log(msg, context);
    }
    /// <summary>
    /// Warnings skip the isShowLog check, so errors are written even when debug logging is off.
    /// </summary>
    internal static void E_Log(string msg, UnityEngine.Object context)
    {

        UnityEngine.Debug.LogWarning("ERROR!! : " + msg, context);
    }
    internal static void E_Log(string msg)
    {
        UnityEngine.Debug.LogWarning("ERROR!! : " + msg);
    }
    /// <summary>
    /// Quits the application whatever value is passed.
    /// </summary>
    public static void CallbackExit(int i)
    {
        Application.Quit();
    }
    
	/// <summary>
	/// An empty URL loads the bundled default photo; otherwise the image is downloaded with WWW and
	/// wrapped in a sprite covering the whole texture. The callback runs at least one frame after
	/// the coroutine starts, because of the extra yield.
	/// </summary>
	public static IEnumerator LoadPicture(String PicURL, CallBack callback)
    {
		Sprite sprite;
		if(PicURL.Equals(String.Empty))
		{
			sprite =Resources.Load<Sprite>("Common/Image/Profile/photo_normal");
		}else{
		    UnityEngine.WWW www = new UnityEngine.WWW(PicURL);
    		yield return (www);
             // new Vector2() places the pivot at the bottom-left corner (0,0).
             sprite = Sprite.Create(www.texture,
                                        new Rect(0, 0, www.texture.width, www.texture.height),
                                        new Vector2());
		    www.Dispose();
		}
        yield return null;

        callback(sprite);
    }

	/// <summary>
	/// Hashes the UTF-8 bytes of the input and writes each of the 16 digest bytes as two lowercase
	/// hex digits, giving 32 characters; for example a byte of 10 becomes "0a".
	/// </summary>
	internal static string MD5HashFunc(string input)
	{
		// Use input string to calculate MD5 hash

		MD5 md5 = System.Security.Cryptography.MD5.Create ();
		var result = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
		md5.Clear();

        // Convert the byte array to hexadecimal string
        StringBuilder strBuilder = new StringBuilder ();
		for (int i = 0; i < result.Length; i++) {
			strBuilder.Append (result [i].ToString ("x2"));
		}
		return strBuilder.ToString ();
	}
	internal static string GetSecureKey()
	{
        // When SnsData.ID is empty, GetAndroidID returns the device ID, so the device ID then
        // appears twice in the hashed input.
        return MD5HashFunc (GetAndroidID() + GetDeviceID() + md5key);
	}
    internal static string GetSecureKey2()
    {
        // Same hash without the separate device ID segment.
        return MD5HashFunc(GetAndroidID() + md5key);
    }

    internal static string GetAndroidID()
    {
        // A non-empty SnsData.ID takes precedence; otherwise the device identifier is used.
        if (SnsData.ID.Equals(string.Empty))
        {
            return GetDeviceID();
        }
        else
        {
            return SnsData.ID;
        }
    }

    internal static string GetDeviceID()
    {
		return SystemInfo.deviceUniqueIdentifier;
	}

    internal static string GetPhoneNumber()
    {
        return "01012341234";
    }

    internal static string GetPicURL()
    {
        return SnsData.PicUrl;

    }

    internal static string GetCountryCode()
    {
        // Empty means not set, and "US" is reported instead.
        if (countryCode.Equals(System.String.Empty))
            return "US";
        else
            return countryCode;
    }

    internal static string GetLanguage()
    {
        string language;
        // Maps the OS language to a two-letter code; all three Chinese variants give "ZH", and any
        // unlisted language gives "EN".
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                language = "KO";

                break;

            case SystemLanguage.Japanese:
                language = "JA";

                break;
            case SystemLanguage.English:
                language = "EN";

                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                language = "ZH";

                break;
            default:
                language = "EN";
                break;
        }
        return language;
    }

    /// <summary>
    /// Switches to the game without loading a scene: the main StateManager object is deactivated
    /// and the GameCommand prefab is instantiated alongside it.
    /// </summary>
    internal static void LoadGameScene()
    {
        GD.Log("LoadGameScene");
        MessageBox.ReSet();
        MyTnkHandler.ReSet();
        // currentScene must be Game before LoadMainScene runs, since that is what triggers
        // DestroyGame on the way back.
        GD.currentScene = GD.E_Scene.Game;
        SingleTon<AnalyticsManager>.instance.SetSrceen();
        LoadingBox.Hide();
        SingleTon<StateManager>.instance.gameObject.SetActive(false);
        GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/GameCommand"));
        SingleTon<BGMManager>.instance.PlayBGM();
    }



    internal static void LoadMainScene(E_MainType type = E_MainType.None)
    {
        // Ticks are 100 ns each, so dividing by TicksPerSecond (10,000,000) truncates to whole
        // seconds since DateTime's epoch.
        Define.exitTime = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond;
        GD.mainType = type;
        // Checked before currentScene is overwritten, or the game objects would stay alive.
        if (GD.currentScene == GD.E_Scene.Game)
            DestroyGame();
        GD.currentScene = GD.E_Scene.Main;
        LoadingBox.Hide();
        if (SingleTon<SettingUIManager>.haveInstance() && SingleTon<SettingUIManager>.instance.isEnable())
        {
            SingleTon<SettingUIManager>.instance.Hide(false);
        }
        // Returning to the login screen stops the info loop and clears login, profile and account
        // data.
        if (type.Equals(E_MainType.Login))
        {
            SingleTon<MainUIManager>.instance.StopInfoLoop();
            ResetLoginData();
        }
        // A StateManager still present, hidden by LoadGameScene, is reactivated and resumed;
        // otherwise the Main scene is loaded asynchronously.
        if (SingleTon<StateManager>.haveInstance())
        {
            SingleTon<StateManager>.instance.gameObject.SetActive(true);
            SingleTon<StateManager>.instance.ResumeMain();
        }else{
            Application.LoadLevelAsync("Main");
        }
    }

    /// <summary>
    /// Stops running animations, then destroys the command object and the object named "Game",
    /// skipping each one that is absent.
    /// </summary>
    private static void DestroyGame()
    {
        FFaniManager.Instance().StopAllAction();
        if (SingleTon<G_Command>.haveInstance())
            GameObject.Destroy(SingleTon<G_Command>.instance.gameObject);
        GameObject gameobj = GameObject.Find("Game");
        if(gameobj != null)
            GameObject.Destroy(gameobj);
    }

    /// <summary>
    /// An array reply is judged by its first element, reparsed through JSON text; success means
    /// flag equals "0". Any exception, such as an empty array or a missing flag, is logged and
    /// reported as false.
    /// </summary>
    internal static bool CheckReturnData(JsonData jsonData)
    {
        try
        {
            if (jsonData.IsArray)
            {
                jsonData = JsonMapper.ToObject(jsonData[0].ToJson());
            }
            if (jsonData["flag"].ToString().Equals("0"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch(Exception e)
        {
            E_Log(e.ToString());
            return false;
        }
    }

    internal static string Numberic(int iq)
    {
        // Groups thousands with the current culture's separator, for example 1234567 as
        // "1,234,567" under a comma culture; 0 stays "0".
        return string.Format("{0:#,##0}", iq);

    }

    internal static Sprite GetCountrySprite(string country)
    {
        // Looks up a sprite named by the country code, falling back to the "UN" sprite when none
        // exists.
        Sprite ret = Resources.Load<Sprite>("Common/Image/Profile/Country/"+country);
        if (ret == null)
        {
            ret = Resources.Load<Sprite>("Common/Image/Profile/Country/" + "UN");
        }
        return ret;
    }


    /// <summary>
    /// PlayerInfoData.Reset nulls spritePic before SnsData.Reset starts the default-photo load,
    /// whose callback refills it a frame or more later.
    /// </summary>
    internal static void ResetLoginData()
    {
        GD.LoginData.Reset();
        GD.PlayerInfoData.Reset();
        GD.SnsData.Reset();
    }
    #endregion
}
