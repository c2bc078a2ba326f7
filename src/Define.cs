/*
 * Holds the game's shared settings as static fields, plus a few helpers for logging, swapping a UI
 * sprite, clamping an index and random picks. GameData carries settings used across games.
 * GameStringDatas builds Resources paths for the game prefabs. Each G*_*Define class groups one
 * game's timing, scoring and difficulty tables. Static initializers run in declaration order when
 * a class is first used. So fields built from other fields, and the difficult fields that index by
 * GameData.levelGrade, take their values once, at that first use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class Define {
	public static long exitTime = 0;
	/// <summary>
	/// Gates Log; when false, every Log call returns before any string is built.
	/// </summary>
	public static bool isLog = true;

	/// <summary>
	/// Writes _msg to the Unity console through Debug.Log, behind a fixed prefix.
	/// </summary>
	public static void Log(string _msg)
	{
		if(!isLog) return;

		string logPrefix = "Robin = ";

		Debug.Log(logPrefix + _msg);
	}

	/// <summary>
	/// 이미지를 변경 시키는 함수
	/// </summary>
	public static void SetSprite(GameObject _target, string _imgPath)
	{
		// Resources.Load takes a path relative to a Resources folder, without extension, and
		// returns null when nothing matches, so the Image then gets a null sprite instead of
		// keeping its old one.
		Sprite _sprite = Resources.Load<Sprite>(_imgPath);
		// A target with no UI Image is left unchanged, though the sprite is still loaded before
		// this check.
		if (_target.GetComponent<Image>() != null)
		{
			_target.GetComponent<Image>().sprite = _sprite;
		}
	}

	/// <summary>
	/// 게임 상수
	/// </summary>
	public static class GameData {
		/// <summary>
		/// Each Define class below whose difficult field indexes levels by this value reads it
		/// once, at that class's first use. It must be 0 to 3 at that moment, since those levels
		/// arrays hold four entries, or the type initializer throws.
		/// </summary>
		public static int levelGrade = 0;
		public static readonly int[] gameList = { 5, 5, 5, 5, 5 }; //test용 게임 리스트
		public static readonly float timeLineTime = 2f;
		public static readonly float wrongLimitTime = 1f;
		public static readonly int wrongPoint = -5;
		public static readonly float infoTime = 5f;
		public static readonly float timeUpTime = 1f;

		public static readonly bool isTestGame = false;     //Test game의 경우는 true , 서버 연동 후 Training game서버 연동 후 game play로 접속 시는 false로 설정한다.

		/// <summary>
		/// Sizes G_DAO.GamePlayData.gameJsonData when that object is built; changing it later does
		/// not resize that array.
		/// </summary>
		public static int gameCount = 5;
		public static int testGameCount = 0;

		/// <summary>
		/// Clamps an index into 0 to _maxNumber - 1, or only caps the top when _isMinus is true.
		/// Examples: (7, 5) gives 4, (-2, 5) gives 0, (-2, 5, true) gives -2. With _maxNumber 0 the
		/// first step gives -1 and the second turns it to 0, unless _isMinus is set.
		/// </summary>
		public static int GetSafeNumber(int _nowNumber, int _maxNumber, bool _isMinus = false)
		{
			if (_nowNumber >= _maxNumber)
			{
				_nowNumber = _maxNumber - 1;
			}
			if (_nowNumber < 0 && _isMinus == false)
			{
				_nowNumber = 0;
			}
			return _nowNumber;
		}
	}
	/// <summary>
	/// prefabPath must stay declared above every field that concatenates it, and completedGames
	/// above rotationGame, because static fields initialize in textual order and an earlier
	/// reference would see null.
	/// </summary>
	public static class GameStringDatas {
		public static readonly string prefabPath = "Prefabs/Game/";
		public static readonly string G4_1PrefabName = prefabPath + "G4_1_Prefabs";

		public static readonly string[] completedGames = { "G4_1", "G3_1", "G2_1", "G2_2", "G1_1", "G5_1", "G3_2", "G1_2", "G2_3", "G4_2", "G4_3", "G5_2" };

		/// <summary>
		/// Holds the prefab paths of completedGames entries 0 and 2 through 11, eleven in all,
		/// without index 1. The indices are fixed, so reordering or shortening completedGames
		/// changes or breaks this list.
		/// </summary>
		public static readonly string[] rotationGame = {GetPrefabName(completedGames[0]), GetPrefabName(completedGames[2]),GetPrefabName(completedGames[3]),GetPrefabName(completedGames[4]),
															GetPrefabName(completedGames[5]),GetPrefabName(completedGames[6]),GetPrefabName(completedGames[7]),GetPrefabName(completedGames[8]),
															GetPrefabName(completedGames[9]),GetPrefabName(completedGames[10]),GetPrefabName(completedGames[11]) };

		/// <summary>
		/// Example: "G1_1" gives "Prefabs/Game/G1_1_Prefabs", the same form as G4_1PrefabName.
		/// </summary>
		public static string GetPrefabName(string _gameType)
		{
			return prefabPath + _gameType + "_Prefabs";
		}
	}

	#region  게임 코딩시 진행 상황 읽기 쉽게 상수 만들어 놓기
	public static class G1_1Define {
		public static int[] levels = { 4, 5, 6, 7 };
		/// <summary>
		/// Copies levels[levelGrade] once, when G1_1Define is first touched, so a later levelGrade
		/// change never reaches it. levels must stay declared above this line or the initializer
		/// reads a null array. G2_2, G2_3, G4_2, G4_3, G4_4, G5_3, G5_4 and G5_5 follow the same
		/// pattern.
		/// </summary>
		public static int difficult = levels[Define.GameData.levelGrade];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int questionPoint = 2;
		public static readonly int exellentTimeCount = 10;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G2_1Define {
		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static int[] levels = { 3, 3, 2, 1 };
		/// <summary>
		/// Always takes the first entry, whatever levelGrade holds; G3_4, G3_5 and G5_1 do the
		/// same.
		/// </summary>
		public static int difficult = levels[0];

		public static readonly int questionPoint = 15;
		public static readonly int exellentTimeCount = 5;
		public static int allButtonCount = 9;
	}
	public static class G2_2Define {
		public static int[] levels = { 3, 3, 4, 5 };
		public static int difficult = levels[Define.GameData.levelGrade];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 2;
		public static readonly int questionPoint = 10;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G2_3Define {
		public static int[] levels = { 7, 6, 4, 3 };
		public static int difficult = levels[Define.GameData.levelGrade];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float moveTime = 0.15f;
		public static readonly float stopTouchTime = 0.2f;
		public static readonly int questionPoint = 4;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G2_5Define {
		public static float movingTargetSpeed = 1.4f;
		public static float movingTargetDelay = 0.5f;

		public static readonly float defaultShootDelayTime = 0.3f;	//	이정도는 있어야 상대가 쏜 꽃잎을 감당이 가능한 수준. (화면 가려지지않게)

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;
		public static readonly float animTime = 0.025f;

		public static readonly int questionPoint = 5;
		public static readonly int exellentTimeCount = 3;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G3_3Define {
		public static int[] levels = { 1, 1, 2, 2 };
		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int questionPoint = 4;
		public static readonly int exellentTimeCount = 20;

		/// <summary>
		/// Unity's float Random.Range includes both ends, so each call returns a fresh value from
		/// 0.6 to 1 inclusive.
		/// </summary>
		public static float GetDelayTime()
		{
			return Random.Range(0.6f, 1f);
		}

		/// <summary>
		/// Picks a uniform index (the int Random.Range excludes its maximum), then removes by
		/// value. List.Remove deletes the first equal element, which with duplicates may be an
		/// earlier copy of the same value, so the list still shrinks by one. The caller's list is
		/// changed in place. A null or empty list yields 0f, which looks the same as picking a
		/// stored 0f.
		/// </summary>
		public static float GetRandomPickAndRemoveFloat(List<float> _list)
		{
			if(_list == null || _list.Count == 0)
			{
				return 0f;
			}

			float _picked = _list[Random.Range(0, _list.Count)];

			_list.Remove(_picked);

			return _picked;
		}
	}
	public static class G3_4Define {
		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int questionPoint = 17;
		public static readonly int exellentTimeCount = 0;

		public static int[] levels = { 2, 2, 1, 1 };
		public static int difficult = levels[0];

		public static float[] textSize = { 1, 0.6f, 0.3f, 0.2f };
		public static int[] changeBus = { 3, 5, 10 };

		public class BusNumber {
			/// <summary>
			/// The int Random.Range excludes its upper bound: level 0 gives 1 to 20, level 1 gives
			/// 21 to 40, level 2 gives 41 to 60, and level 3 or any other value gives 61 to 100.
			/// </summary>
			public int GetBusNumber(int _level) {
				switch (_level) {
					case 0:
						return Random.Range(1, 21);
					case 1:
						return Random.Range(21, 41);
					case 2:
						return Random.Range(41, 61);
					case 3:
						return Random.Range(61, 101);
					default:
						return Random.Range(61, 101);
				}
			}
		}

		/// <summary>
		/// BusNumber holds no fields, so this single shared instance serves every caller.
		/// </summary>
		public static BusNumber busNum = new BusNumber();
	}
	public static class G3_5Define {
		public static int[] levels = { 2, 2, 1, 1 };
		public static int difficult = levels[0];

		public static float[] cupSpeed = { 0.27f, 0.22f, 0.2f, 0.18f, 0.15f };
		public static float[] cupWaitTime = { 0.03f, 0.02f, 0.01f };
		public static int[] shakeCount = { 2, 4, 6, 8 };

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int questionPoint = 12;
		public static readonly int exellentTimeCount = 1;
	}
	public static class G4_1Define {
		/// <summary>
		/// Unlike most Define classes, this difficult is a fixed readonly value with no levels
		/// table and no dependence on levelGrade.
		/// </summary>
		public static readonly int difficult = 10;

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 10;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G4_2Define {
		public static int[] levels = { 5, 4, 3, 2 };
		public static int difficult = levels[Define.GameData.levelGrade];

		/// <summary>
		/// Each row lists three entries in non-increasing order that sum to 10, and answer4 below
		/// does the same with four entries. Both are rectangular arrays read as [row, column];
		/// GetLength(0) gives 8 rows here and 9 in answer4.
		/// </summary>
		public static int[,] answer3 = {
			{8, 1, 1}, {7, 2, 1}, {6, 2, 2}, {6, 3, 1}, {5, 3, 2}, 
			{5, 4, 1}, {4, 3, 3}, {4, 4, 2}
		};

		public static int[,] answer4 = {
			{7, 1, 1, 1}, {6, 2, 1, 1}, {5, 3, 1, 1}, {5, 2, 2, 1},
			{4, 4, 1, 1}, {4, 3, 2, 1}, {4, 2, 2, 2}, {3, 3, 3, 1}, {3, 3, 2, 2}
		};

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float moveTime = 0.2f;
		public static readonly int questionPoint = 7;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G4_3Define {
		public static int[] levels = { 9, 8, 6, 3 };
		public static int difficult = levels[Define.GameData.levelGrade];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float buttonTime = 1f;
		public static readonly int questionPoint = 7;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G4_4Define {
		public static int[] levels = { 1, 2, 3, 4 };
		public static int difficult = levels[Define.GameData.levelGrade];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float moveTime = 0.1f;
		public static readonly int questionPoint = 10;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G5_1Define {
		public static int[] levels = { 6, 6, 4, 3 };
		public static int difficult = levels[0];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int sameColorCount = 3;
		public static readonly int questionPoint = 20;
		public static readonly int exellentTimeCount = 5;
	}
	public static class G5_3Define {
		public static int[] levels = { 5, 4, 5, 2 };
		public static int difficult = levels[Define.GameData.levelGrade];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float moveTime = 0.15f;
		public static readonly int questionPoint = 6;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G5_4Define {
		public static int[] levels = { 4, 5, 6, 7 };
		public static int difficult = levels[Define.GameData.levelGrade];

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float moveTime = 0.1f;
		public static readonly int questionPoint = 12;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}
	public static class G5_5Define {
		public static int[] levels = { 1, 2, 3, 4 };
		public static int difficult = levels[Define.GameData.levelGrade];

		/// <summary>
		/// In each listNM name, N is the entry count of every row and M is the sum of every row,
		/// with entries in non-increasing order. For example, list48 rows are four entries summing
		/// to 8: {5,1,1,1}, {4,2,1,1}, {3,2,2,1}.
		/// </summary>
		public static int[][] list35 = new int[][] {
			 new int[]{3, 1, 1}
		};
		public static int[][] list36 = new int[][] {
			 new int[]{4, 1, 1}, new int[]{3, 2, 1}
		};
		public static int[][] list37 = new int[][] {
			 new int[]{5, 1, 1}, new int[]{4, 2, 1}, new int[]{3, 2, 2}
		};
		public static int[][] list38 = new int[][] {
			 new int[]{6, 1, 1}, new int[]{5, 2, 1}, new int[]{4, 3, 1}, new int[] {4, 2, 2}
		};
		public static int[][] list39 = new int[][] {
			 new int[]{7, 1, 1}, new int[]{6, 2, 1}, new int[]{5, 3, 1}, new int[]{5, 2, 2}, new int[]{4, 3, 2}
		};
		public static int[][] list45 = new int[][] {
			 new int[]{2, 1, 1, 1}
		};
		public static int[][] list46 = new int[][] {
			 new int[]{3, 1, 1, 1}
		};
		public static int[][] list47 = new int[][] {
			 new int[]{4, 1, 1, 1}, new int[]{3, 2, 1, 1}
		};
		public static int[][] list48 = new int[][] {
			 new int[]{5, 1, 1, 1}, new int[]{4, 2, 1, 1}, new int[]{3, 2, 2, 1}
		};
		public static int[][] list49 = new int[][] {
			 new int[]{6, 1, 1, 1}, new int[]{5, 2, 1, 1}, new int[]{4, 3, 1, 1}, 
			 new int[]{4, 2, 2, 1}, new int[]{3, 2, 2, 2}
		};

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float moveTime = 0.4f;
		public static readonly float waitTime = 0.1f;
		public static readonly int questionPoint = 12;
		public static readonly int exellentTimeCount = 5;
		public static readonly float penaltiPoint = 1f;
	}

	public static class G1_5Define {
		/// <summary>
		/// Three rows of two ascending values, read as [row, 0] and [row, 1]; cycleTime below has a
		/// matching three entries.
		/// </summary>
		public static readonly float[,] activeTime = { { 1.8f, 2.2f }, { 0.7f, 1.0f }, { 0.4f, 0.7f } };
		public static readonly float[] cycleTime = { 0.50f, 0.30f, 0.2f };

		/// <summary>
		/// Each Define class that needs LevelScales declares its own nested type. G1_5, G3_1, G3_2,
		/// G1_3, G1_4, G4_5 and G5_2 therefore have distinct types that cannot be assigned to one
		/// another.
		/// </summary>
		public class LevelScales {
			public int levelScale0;
			public int levelScale1;

			public LevelScales(int _lv0, int _lv1) {
				this.levelScale0 = _lv0;
				this.levelScale1 = _lv1;
			}
		}

		/// <summary>
		/// Four entries, each pair ascending. readonly only stops the array reference from being
		/// replaced; its elements and their public fields can still be changed at runtime.
		/// </summary>
		public static readonly LevelScales[] LevelScaleEachRank = {new LevelScales(4, 10), new LevelScales(3, 6), new LevelScales(2, 5), new LevelScales(0, 3)};

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 7;
		public static readonly int exellentTimeCount = 5;
	}
	public static class G3_1Define {
		public static readonly int[] levelPattens = { 2, 3 };

		public static readonly int commonAmount = 2;
		public static readonly int childAmount = 5;

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 10;
		public static readonly int exellentTimeCount = 5;

		public class LevelScales {
			public int levelScale0;
			public int levelScale1;

			public LevelScales(int _lv0, int _lv1) {
				this.levelScale0 = _lv0;
				this.levelScale1 = _lv1;
			}
		}

		public static readonly LevelScales[] LevelScaleEachRank = {
			new LevelScales(8, 18), new LevelScales(6, 15), new LevelScales(5, 14), new LevelScales(2, 13)
		};
	}

	public static class G3_2Define {
		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 10;
		public static readonly int exellentTimeCount = 5;

		public class LevelScales {
			public int levelScale0;
			public int levelScale1;
			public int levelScale2;

			public LevelScales(int _lv0, int _lv1, int _lv2) {
				this.levelScale0 = _lv0;
				this.levelScale1 = _lv1;
				this.levelScale2 = _lv2;
			}
		}

		public static readonly LevelScales[] LevelScaleEachRank = {
			new LevelScales(5, 12, 21), new LevelScales(4, 10, 18), new LevelScales(2, 7, 13), new LevelScales(0, 4, 9)
		};
	}
	public static class G1_2Define {
		public static int[] levelScale = { 3, 4, 5, 6 };
		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 5;
		public static readonly int exellentTimeCount = 5;
	}
	public static class G1_3Define {
		public static int[] discoveredCard = { 4, 5, 6, 7, 8 };

		public class LevelScales {
			public int levelScale0;
			public int levelScale1;
			public int levelScale2;
			public int levelScale3;

			public LevelScales(int _lv0, int _lv1, int _lv2, int _lv3) {
				this.levelScale0 = _lv0;
				this.levelScale1 = _lv1;
				this.levelScale2 = _lv2;
				this.levelScale3 = _lv3;
			}
		}

		public static readonly LevelScales[] LevelScaleEachRank = {
			new LevelScales(6, 15, 27, 42), new LevelScales(4, 12, 22, 32), new LevelScales(2, 10, 18, 28), new LevelScales(0, 6, 12, 20)
		};

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly float buttonTime = 3f;
		public static readonly int questionPoint = 5;
		public static readonly int exellentTimeCount = 5;
	}
	public static class G1_4Define {
		public static int[] levelScale = { 2, 3, 3, 4 };

		public class LevelScales {
			public int levelScale0;

			public LevelScales(int _lv0) {
				this.levelScale0 = _lv0;
			}
		}

		public static readonly LevelScales[] LevelScaleEachRank = {
			new LevelScales(15), new LevelScales(12), new LevelScales(8), new LevelScales(4)
		};

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 15;
		public static readonly int exellentTimeCount = 5;
	}
	public static class G2_4Define {
		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		/// <summary>
		/// Here difficult is a readonly int array rather than a single int, so callers must index
		/// it themselves.
		/// </summary>
		public static readonly int[] difficult = { 3, 4, 5, 6 };
		public static readonly int questionPoint = 4;
		public static readonly int exellentTimeCount = 5;
	}
	public static class G4_5Define {
		public static readonly int minusScale = 0;
		public static readonly int[] minuteScale = { 10, 5, 1 };
		public static readonly int[] hourScale = { 0, 1, 2 };

		public class LevelScales {
			public int levelScale0;
			public int levelScale1;

			public LevelScales(int _lv0, int _lv1) {
				this.levelScale0 = _lv0;
				this.levelScale1 = _lv1;
			}
		}

		public static readonly LevelScales[] LevelScaleEachRank = {
			new LevelScales(9, 18), new LevelScales(6, 15), new LevelScales(3, 12), new LevelScales(0, 6)
		};

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 15;
		public static readonly int exellentTimeCount = 5;
	}

	public static class G5_2Define {
		public static readonly int redScale = 4;
		public static readonly int[] rangeScales = { 5, 10 };
		public static readonly int[] answerScale = { 5, 10 };
		/// <summary>
		/// Copies answerScale[1], which is 10, once at initialization. answerScale must stay
		/// declared above this field, and later edits to answerScale's elements do not reach it.
		/// </summary>
		public static readonly int answerRange = answerScale[1];
		public static readonly int plusMinus = 5;

		public class LevelScales {
			public int levelScale0;
			public int levelScale1;
			public int levelScale2;

			public LevelScales(int _lv0, int _lv1, int _lv2) {
				this.levelScale0 = _lv0;
				this.levelScale1 = _lv1;
				this.levelScale2 = _lv2;
			}
		}

		public static readonly LevelScales[] LevelScaleEachRank = {
			new LevelScales(4, 10, 16), new LevelScales(3, 8, 12), new LevelScales(2, 6, 10), new LevelScales(1, 4, 8)
		};

		public static readonly float questionLimitTime = 5f;
		public static readonly float gameLimitTime = 15f;

		public static readonly int failLimitCount = 1;
		public static readonly int questionPoint = 15;
		public static readonly int exellentTimeCount = 5;
	}
	#endregion
}
