/*
 * Acts as a singleton data hub for a play session. It holds a friend rank list for in-game display
 * and PlayerPrefs-backed score history and win counters. It also keeps per-session play state: the
 * play counter, right and wrong counts, and IQ and bonus totals for the player and the opponent.
 * The last part is the scoring state for the current game. ScoreDatas.OnSuccess reaches back
 * through SingleTon<G_DAO>.instance to gamePlayData.AddBonus. AddIQ updates a G_SubCommand stat
 * bar in practice mode. Every per-play update indexes currentPlayCount - 1, so AddPlayCount must
 * run before them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

/// <summary>
/// 데이터버스 역할
/// </summary>
public class G_DAO : SingleTon<G_DAO>
{
	#region FriendRankLIst
	/// <summary>
	/// 인게임 하단에 보여줄 친구들의 랭크 리스트
	/// </summary>
	public class IngameFriendRankList
	{
		/// <summary>
		/// Each SetRankList call appends; nothing here clears the list, so refilling it without
		/// clearing keeps the old entries.
		/// </summary>
		public List<Datas> dataList = new List<Datas>();

		public void SetRankList(int _rank, string _userName, string _picURL, string _country)
		{
			dataList.Add(new Datas(_rank, _userName, _picURL, _country));
		}

		public class Datas
		{
			public int rank;
			public string userName;
			public string picURL;
			public string country;

			public Datas(int _rank, string _userName, string _picURL, string _country)
			{
				rank = _rank;
				userName = _userName;
				picURL = _picURL;
				country = _country;
			}
		}
	}
	/// <summary>
	/// 인게임 하단에 보여줄 친구들의 랭크 리스트
	/// </summary>
	public IngameFriendRankList ingameFriendRankList = new IngameFriendRankList();
	#endregion

	#region DB
	/// <summary>
	/// DB관련 데이터
	/// </summary>
	public class GameDBDatas
	{
		/// <summary>
		/// Built once, when gameDBDatas is constructed, from practiceIndex at that moment; a later
		/// change to practiceIndex does not rename the keys.
		/// </summary>
		public string ScoreKey = "G_SingleScoreKey_" + GD.DeliveryToGameSceneData.practiceIndex;
		public string MatchWinCountKey = "G_MatchWinCountKey";	//	친구와의 게임 승리 횟수

		/// <summary>
		/// Eight saved scores stored under ScoreKey plus "0" through "7"; slot 0 holds the most
		/// recent score.
		/// </summary>
		public int[] SingleScores = new int[8];

		public void SetSingleScoreDatas()
		{
			for(int i = 0; i < SingleScores.Length; i++)
			{
				// A slot never written reads as -1.
				SingleScores[i] = PlayerPrefs.GetInt(ScoreKey + i, -1);
			}
		}

		/// <summary>
		/// Reloads every slot from PlayerPrefs before reading, so the result reflects saved data,
		/// not stale memory. An index outside 0 to 7 logs a warning and returns 0.
		/// </summary>
		public int GetSingleScore(int _idx)
		{
			if(_idx < 0 || _idx >= SingleScores.Length)
			{
				Debug.Log("Warning! G_DAO.cs -> GetSingleScore()");

				return 0;
			}

			SetSingleScoreDatas();

			return SingleScores[_idx];
		}

		/// <summary>
		/// Insertion-sorts the saved scores in descending order into a zeroed array and returns the
		/// entry at rank _idx. Only values strictly greater than an existing entry are placed, so
		/// -1 slots and negative scores never enter and those ranks stay 0. Example: saved {30, -1,
		/// 50, rest -1} gives [50, 30, 0, ...]; rank 0 is 50 and rank 2 is 0.
		/// </summary>
		public int GetSingleBestScore(int _idx)
		{
			if(_idx < 0 || _idx >= SingleScores.Length)
			{
				Debug.Log("Warning! G_DAO.cs -> GetSingleBestScore()");

				return 0;
			}

			SetSingleScoreDatas();

			int[] scores = new int[SingleScores.Length];

			for(int i = 0; i < scores.Length; i++)
			{
				scores[i] = 0;
			}

			for(int i = 0; i < SingleScores.Length; i++)
			{
				bool isSorted = false;

				for(int j = 0; j < scores.Length; j++)
				{
					if(SingleScores[i] > scores[j] && !isSorted)
					{
						for(int k = scores.Length - 1; k > j; k--)
						{
							scores[k] = scores[k - 1];
						}

						scores[j] = SingleScores[i];
						isSorted = true;
					}
				}
			}

			return scores[_idx];
		}

		/// <summary>
		/// Shifts the saved history down one key and writes _score at key "0"; the old slot 7 is
		/// dropped. In memory only slot 0 is updated, which is enough because every getter reloads
		/// first.
		/// </summary>
		public void AddSingleScore(int _score)
		{
			SetSingleScoreDatas();

			for(int i = 0; i < SingleScores.Length - 1; i++)
			{
				PlayerPrefs.SetInt(ScoreKey + (i + 1).ToString(), SingleScores[i]);
			}

			PlayerPrefs.SetInt(ScoreKey + "0", _score);

			SingleScores[0] = _score;
		}

		/// <summary>
		/// One key per game type; GetLatestGameName returns 0 for a type never saved.
		/// </summary>
		public void SetLatestGameName(int _gameType, int _gameNum)
		{
			PlayerPrefs.SetInt("LatestPlayedGameNumber_" + _gameType.ToString(), _gameNum);
		}

		public int GetLatestGameName(int _gameType)
		{
			return PlayerPrefs.GetInt("LatestPlayedGameNumber_" + _gameType.ToString(), 0);
		}

		/// <summary>
		/// Read, increment, write on one PlayerPrefs key, starting from 0 when the key is absent.
		/// </summary>
		public void AddMatchWinCount()
		{
			int count = PlayerPrefs.GetInt(MatchWinCountKey, 0);

			++count;

			PlayerPrefs.SetInt(MatchWinCountKey, count);
		}

		public int GetMatchWinCount()
		{
			return PlayerPrefs.GetInt(MatchWinCountKey, 0);
		}
	}
	/// <summary>
	/// DB관련 데이터
	/// </summary>
	public GameDBDatas gameDBDatas = new GameDBDatas();
	#endregion

	#region GAMEPLAYDATA
	public class GamePlayData
	{
		public int matchGameCount;
		/// <summary>
		/// TestGame 관련 큐와 TrainingGame 관련 큐
		/// </summary>
		public Queue<int> testGameList = new Queue<int>();
		/// <summary>
		/// TestGame 관련 큐와 TrainingGame 관련 큐
		/// </summary>
		public Queue<string> trainingGameList = new Queue<string>();
		public JsonData OtherGameData;
		/// <summary>
		/// 게임 시작시간
		/// </summary>
		public DateTime startTime;
		/// <summary>
		/// GameScene에서 사용하는 프리팹명 (G1_1_Prefabs 요런거.)
		/// </summary>
		public string gamePrefabName = string.Empty;
		public int currentPlayCount;
		/// <summary>
		/// The array length comes from Define.GameData.gameCount when this object is built, and
		/// each element stays null until something assigns a list.
		/// </summary>
		public List<JsonData>[] gameJsonData = new List<JsonData>[Define.GameData.gameCount];
		/// <summary>
		/// 각 게임별 상세 정보.
		/// </summary>
		public class DataOfEachGame
		{
			public float iq = 0f;
			public float bonus = 0f;
			public float avgIq = 0f;
			public int correctCount;
			public int wrongCount;
		}
		/// <summary>
		/// 본인 데이터
		/// </summary>
		public DataOfEachGame[] myDataOfEachGame = new DataOfEachGame[5];
		/// <summary>
		/// 상대편 데이터
		/// </summary>
		public DataOfEachGame[] otherDataOfEachGame = new DataOfEachGame[5];
		/// <summary>
		/// 월드랭킹, 내랭킹에서 사용하는 신기록 표시
		/// 게임을 하고 신기록을 세웠을 경우에 체크해주는 배열
		/// </summary>
		public int[] isWorldBestRecord = new int[5];
		public int[] isMyBestRecord = new int[5];
		/// <summary>
		/// 정답, 오답 카운트
		/// </summary>
		public int correctQuestions;
		public int wrongQuestions;
		/// <summary>
		/// 틀렸을 때 마이너스 점수
		/// </summary>
		public int wrongPoint = Define.GameData.wrongPoint;
		/// <summary>
		/// 본인 IQ점수와 상대 IQ점수 : 통계보여줄 때 사용
		/// </summary>
		public float myIQ;
		public float myBonus;
		public float otherIQ;
		public float otherBonus;
		/// <summary>
		/// 아이템 능력치
		/// </summary>
		public class GameItemAbility
		{
			public float exp;
			public float iq;
			public float star;
			public int shield;

			public GameItemAbility()
			{
				exp = 0f;
				iq = 0f;
				star = 0f;
				shield = 0;
			}
		}
		public GameItemAbility gameItemAbility = new GameItemAbility();

		/// <summary>
		/// Fills both per-play arrays, so their null checks below pass unless an entry is replaced
		/// later.
		/// </summary>
		public GamePlayData()
		{
			currentPlayCount = 0;
			correctQuestions = 0;
			wrongQuestions = 0;

			for(int i = 0; i < myDataOfEachGame.Length; i++)
			{
				myDataOfEachGame[i] = new DataOfEachGame();
			}

			for(int i = 0; i < otherDataOfEachGame.Length; i++)
			{
				otherDataOfEachGame[i] = new DataOfEachGame();
			}
		}

		public string currentGameType;

		/// <summary>
		/// The per-play methods index currentPlayCount - 1 into five-slot arrays. So this must run
		/// before the first of them, and at most five times, or they throw an
		/// IndexOutOfRangeException.
		/// </summary>
		public void AddPlayCount()
		{
			currentPlayCount++;
		}

		public void AddCorrectQuestion()
		{
			++correctQuestions;

			if(myDataOfEachGame[currentPlayCount - 1] != null)
			{
				myDataOfEachGame[currentPlayCount - 1].correctCount++;
			}
		}

		public void AddWrongQuestion()
		{
			++wrongQuestions;

			if(myDataOfEachGame[currentPlayCount - 1] != null)
			{
				myDataOfEachGame[currentPlayCount - 1].wrongCount++;
			}
		}

		/// <summary>
		/// _myInfo picks the player's or the opponent's totals. Example: a play with iq 3 given -5
		/// drops myIQ by 3, not 5, and leaves the play at 0.
		/// </summary>
		public void AddIQ(float _score, bool _myInfo = true)
		{
			if(_myInfo)	//	본인 점수 갱신
			{
				if(myDataOfEachGame[currentPlayCount - 1] != null)
				{
					// The per-play IQ is clamped at zero; when it would go to zero or below, the
					// session total loses only what this play's IQ loses.
					if(myDataOfEachGame[currentPlayCount - 1].iq + _score <= 0.0f)
					{
						myIQ -= myDataOfEachGame[currentPlayCount - 1].iq;
						myDataOfEachGame[currentPlayCount - 1].iq = 0.0f;
					}
					else
					{
						myIQ += _score;
						myDataOfEachGame[currentPlayCount - 1].iq += _score;
					}

					if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.PRACTICE)
					{
						SingleTon<G_SubCommand>.instance.myProfileDatas.statBar[currentPlayCount - 1].SetGraphSize(130f, myDataOfEachGame[currentPlayCount - 1].iq);
					}
				}
			}
			else		//	상대 점수 갱신
			{
				if(otherDataOfEachGame[currentPlayCount - 1] != null)
				{
					if(otherDataOfEachGame[currentPlayCount - 1].iq + _score <= 0.0f)
					{
						otherIQ -= otherDataOfEachGame[currentPlayCount - 1].iq;
						otherDataOfEachGame[currentPlayCount - 1].iq = 0.0f;
					}
					else
					{
						otherIQ += _score;
						otherDataOfEachGame[currentPlayCount - 1].iq += _score;
					}
				}
			}
		}

		/// <summary>
		/// Unlike AddIQ, bonuses are not clamped; both the session total and the per-play value
		/// always add _bonusScore, negative or not.
		/// </summary>
		public void AddBonus(float _bonusScore, bool _myInfo)
		{
			if(_myInfo)	//	본인 점수 갱신
			{
				myBonus += _bonusScore;

				if(myDataOfEachGame[currentPlayCount - 1] != null)
				{
					myDataOfEachGame[currentPlayCount - 1].bonus += _bonusScore;
				}
			}
			else		//	상대 점수 갱신
			{
				otherBonus += _bonusScore;

				if(otherDataOfEachGame[currentPlayCount - 1] != null)
				{
					otherDataOfEachGame[currentPlayCount - 1].bonus += _bonusScore;
				}
			}
		}

		public int connectCount;

		public void AddConnectCount() { ++connectCount; }
	}
	public GamePlayData gamePlayData = new GamePlayData();
	#endregion

	#region SCOREDATA
	/// <summary>
	/// Per-game scoring state. Init must run before OnSuccess so the question points, threshold and
	/// bonus bands are set.
	/// </summary>
	public class ScoreDatas
	{
		public float score = 0f;
		public int feverCombo = 0;
		public int questionPoint = 0;
		public int exellentTimeCount = 0;			// 피버타임 발동 조건인 횟수
		public int successCount = 0;
		public int currentLevel = 0;
		public List<Scores> scores = new List<Scores>();

		/// <summary>
		/// Clears the old bands and counters first, so repeated Init calls do not stack bands.
		/// </summary>
		public void Init(int _qPoint, int _eTimeCount, Scores[] _scores)
		{
			SetDatas();

			for(int i = 0; i < _scores.Length; i++)
			{
				scores.Add(_scores[i]);
			}

			questionPoint = _qPoint;
			exellentTimeCount = _eTimeCount;
		}

		public void SetDatas()
		{
			if(scores.Count != 0)
			{
				scores.Clear();
			}

			questionPoint = 0;
			exellentTimeCount = 0;
			currentLevel = 0;
			successCount = 0;
			feverCombo = 0;
			score = 0f;
		}

		public float OnSuccess(float _currentTime, bool _myInfo = true)
		{
			float addScore = 0f;

			// Example: questionPoint 10, exellentTimeCount 5 and a single band (0, 2, 3). A fifth
			// success at t = 1.5 gives level 1. If the previous success was also level 1,
			// feverCombo rises, say to 2, and the call returns 10 + 3 × 2 = 16. If the level
			// changed, the combo restarts at 1 and the call returns 13.
			score += questionPoint;
			addScore += questionPoint;

			successCount++;

			int level = 0;

			// When bands overlap, the last matching band wins; if none matches, level stays 0 and
			// no bonus applies. With exellentTimeCount 0, the bonus branches apply from the first
			// success.
			for(int i = 0; i < scores.Count; i++)
			{
				if(scores[i].betweenA <= _currentTime && scores[i].betweenB >= _currentTime)
				{
					level = i + 1;
				}
			}

			if(level == currentLevel && successCount >= exellentTimeCount)	// 단계가 같으며 요구치에 도달했을 때 (피버 적용)
			{
				if(level != 0)
				{
					feverCombo++;
					score += scores[level - 1].score * feverCombo;
					addScore += scores[level - 1].score * feverCombo;
					SingleTon<G_DAO>.instance.gamePlayData.AddBonus(scores[level - 1].score * feverCombo, _myInfo);
				}
			}
			else if(successCount >= exellentTimeCount)	// 요구치에는 도달했지만 단계는 바뀌었을 때 (피버 미적용)
			{
				if(level != 0)
				{
					feverCombo = 1;
					score += scores[level - 1].score * feverCombo;
					addScore += scores[level - 1].score * feverCombo;
					SingleTon<G_DAO>.instance.gamePlayData.AddBonus(scores[level - 1].score * feverCombo, _myInfo);
				}
			}
			else										// 기준치에 도달 못했을 때 (피버 중단)
			{
				feverCombo = 0;
			}

			currentLevel = level;

			return addScore;
		}

		/// <summary>
		/// Resets the band and combo but keeps successCount and score, so a threshold once reached
		/// stays met after a failure.
		/// </summary>
		public void OnFail()
		{
			currentLevel = 0;
			feverCombo = 0;
		}

		/// <summary>
		/// A time band [betweenA, betweenB], inclusive at both ends, and the bonus per combo step
		/// that OnSuccess multiplies by feverCombo.
		/// </summary>
		public class Scores
		{
			public float betweenA;
			public float betweenB;
			public float score;

			public Scores(float _a, float _b, float _score)
			{
				betweenA = _a;
				betweenB = _b;
				score = _score;
			}
		}
	}
	public ScoreDatas scoreDatas = new ScoreDatas();
	#endregion

	private void Start()
	{
		// Stamps the session start with local time, not UTC.
		gamePlayData.startTime = DateTime.Now;
	}
}
