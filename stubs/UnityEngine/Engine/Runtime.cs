// Stand-in for Unity's runtime services: Time, Input, Application, Screen, SystemInfo, Debug, PlayerPrefs, Resources and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		/// <summary>The host presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key) { down.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// True only in the frame after PressKey, as GetKeyDown is; in Unity, GetKey stays true for
		/// as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { down.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Application
	{
		/// <summary>The device's language: the setting SYSTEM_LANGUAGE (English when unset).</summary>
		public static SystemLanguage systemLanguage = ParseLanguage(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"));
		public static readonly List<string> openedUrls = new List<string>();
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// This is a fixed answer, unlike Unity, which reports the platform the player actually
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; }

		static SystemLanguage ParseLanguage(string s)
		{
			SystemLanguage l;
			return !string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out l) ? l : SystemLanguage.English;
		}

		/// <summary>
		/// Records and prints the URL and opens nothing, unlike Unity, which opens it in the
		/// device's browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[Quit]");
			Engine.quitRequested = true;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			loadedLevelName = name;
			Engine.pendingScene = name;
			Engine.pendingLoad = op;
			return op;
		}
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public static class SystemInfo
	{
		/// <summary>The device id: the setting DEVICE_ID, else one made for this machine.</summary>
		public static string deviceUniqueIdentifier = Environment.GetEnvironmentVariable("DEVICE_ID") ?? ("device-" + Environment.MachineName);
	}

	public static class Debug
	{
		/// <summary>Off hides Log and LogWarning (errors still print).</summary>
		public static bool quiet = Environment.GetEnvironmentVariable("UNITY_QUIET") == "1";
		public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { if (!quiet) Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string path;

		/// <summary>The file PlayerPrefs live in: the setting PLAYERPREFS_FILE, else a file in the home folder. Tests set their own.</summary>
		public static string filePath
		{
			get { return path ?? (path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".brain-playerprefs")); }
			set { path = value; values = null; }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(filePath))
					foreach (string line in File.ReadAllLines(filePath))
					{
						int i = line.IndexOf('\t');
						if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				return values;
			}
		}

		/// <summary>
		/// Rewrites the whole file on every set, unlike Unity, which writes preferences to disk on
		/// Save or when the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			File.WriteAllLines(filePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}

		public static int GetInt(string key, int defaultValue = 0) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture : Object
	{
		public int width = 4, height = 4;
		public FilterMode filterMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Texture2D() : this(4, 4) { }
		/// <summary>
		/// Coordinates outside the texture give Color.clear, unlike Unity, which clamps or repeats
		/// them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		/// <summary>Reads the screen: there is no renderer, so it reads a blank screen.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void Apply() { }
		/// <summary>
		/// Returns a fixed four bytes, not an encoded image, unlike Unity; LoadImage likewise
		/// reports success without reading its data or resizing the texture.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[] { 0x89, 0x50, 0x4E, 0x47 }; }
		public bool LoadImage(byte[] data) { return true; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop, playOnAwake;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>What was played, for a reader of the stand-in.</summary>
		public readonly List<string> played = new List<string>();
		public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip.name); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c.name); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
	}

	public class Animator : Behaviour
	{
		public int playing;
		public void Play(int stateNameHash) { playing = stateNameHash; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes any Camera found, unlike Unity, which returns the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
		public int sortingOrder;
		/// <summary>
		/// Does nothing here, because no layout runs in this stub, unlike Unity, which rebuilds the
		/// layout and graphics of every canvas at once.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}

	public static class Resources
	{
		/// <summary>Where the game's Resources folder is (src/Resources, copied beside the program).</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>The host's prefab table: a builder per Resources path.</summary>
		public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		/// <summary>The host's asset table: the names that LoadAll gives for a folder.</summary>
		public static readonly Dictionary<string, string[]> folders = new Dictionary<string, string[]>();
		static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

		internal static void ClearCache()
		{
			foreach (GameObject go in built.Values) Engine.DestroyNow(go);
			built.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject go;
				if (built.TryGetValue(path, out go) && go) return go;
				Func<GameObject> build;
				if (prefabs.TryGetValue(path, out build))
				{
					go = Engine.BuildAsset(() => { GameObject g = build(); Engine.Wire(g); return g; });
					built[path] = go;
					return go;
				}
				if (type == typeof(GameObject)) { Debug.LogWarning("Resources.Load: no prefab " + path); return null; }
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				foreach (string ext in new[] { ".json", ".txt", ".bytes" })
				{
					string file = Path.Combine(root, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
				if (type == typeof(TextAsset)) return null;
			}
			// A path with nothing behind it gives a blank Sprite or a new object of the asked
			// type, unlike Unity, which returns null.
			return Blank(type == typeof(Object) ? typeof(Sprite) : type, Path.GetFileName(path));
		}

		static Object Blank(Type type, string name)
		{
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D { name = name };
			if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D { name = name } };
			if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string[] names;
			if (!folders.TryGetValue(path, out names)) return new T[0];
			return names.Select(n => Load<T>(path + "/" + n)).Where(o => o != null).ToArray();
		}
	}
}
