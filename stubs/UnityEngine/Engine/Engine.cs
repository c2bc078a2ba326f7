// Stand-in for Unity's player loop: the scene's objects, Awake/OnEnable/Start/Update/LateUpdate, coroutines,
// Invoke, Destroy, Instantiate, Find and the inspector's placeholders. The host (stubs/Player) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress here is only 0 until the load is done and 1 after it, unlike Unity, whose
		/// AsyncOperation reports values in between while the load runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal float resumeAt;
		internal bool done;

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}
	}

	public static class Engine
	{
		public class Invocation { public string method; public float at; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static int buildingAssets;

		/// <summary>The host's scene loader: called at the end of the frame in which Application.LoadLevelAsync asked for the scene.</summary>
		public static Action<string> sceneLoader;
		internal static string pendingScene;
		internal static AsyncOperation pendingLoad;
		/// <summary>Set by Application.Quit; the host ends.</summary>
		public static bool quitRequested;
		public static int frameCount { get; private set; }

		/// <summary>Forgets every object, the time and the caches: a fresh start for the next run or test.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			foreach (GameObject go in objects) foreach (Component c in go.components) c.destroyed = true;
			objects.Clear();
			destroyQueue.Clear();
			leftEmpty.Clear();
			pendingScene = null;
			Time.time = 0; Time.deltaTime = 0; frameCount = 0;
			quitRequested = false;
			Input.Reset();
			Resources.ClearCache();
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> AllLive() { return objects.Where(g => g.live).ToList(); }
		public static IEnumerable<GameObject> Roots() { return objects.Where(g => g.live && g.transform.parent == null).ToList(); }

		/// <summary>Builds assets (prefabs, scene parts before they go live): nothing of them runs until it is made live.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			buildingAssets++;
			try { return build(); }
			finally { buildingAssets--; }
		}

		/// <summary>Puts an asset-built scene object into the scene: its scripts wake up as in a scene load.</summary>
		public static void MakeLive(GameObject root)
		{
			List<GameObject> all = Walk(root, true).ToList();
			foreach (GameObject go in all) go.isAsset = false;
			foreach (GameObject go in all)
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Activate(c);
		}

		internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (GameObject g in Walk(c.gameObject, includeInactive)) yield return g;
		}

		// ---- lifecycle ----

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
						|| (ps.Length == 1 && ps[0].IsOptional))
					{
						if (found == null || (ps.Length == 1) == (arg != null)) found = m;
					}
				}
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, null);
			if (m == null || m.GetParameters().Length != 0) return;
			object r = Run(c, m, null);
			if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
		}

		static object Run(Component c, MethodInfo m, object[] args)
		{
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + c.GetType().Name + "." + m.Name + ")\n" + e.InnerException.StackTrace);
				if (ThrowErrors) throw e.InnerException;
				return null;
			}
		}

		/// <summary>Tests may set this so that an exception in a script fails the test instead of being logged.</summary>
		public static bool ThrowErrors;

		internal static bool CallByName(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name, arg);
			if (m == null) return false;
			object r = Run(c, m, m.GetParameters().Length == 0 ? null : new[] { arg ?? Type.Missing });
			if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			return true;
		}

		/// <summary>The object became active in the hierarchy: Awake (once) and OnEnable for its scripts.</summary>
		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.gameObject.live || mb.isBlankScript) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.isBlankScript) return;
			foreach (Coroutine co in mb.coroutines.ToArray()) co.Stop();
			if (mb.enabledFlag) Call(mb, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool now)
		{
			if (!go.live) return;
			foreach (GameObject g in Walk(go, true).ToList())
			{
				if (g != go && !g.activeSelf) continue;
				if (g != go && g.transform.parent != null && !g.transform.parent.gameObject.activeSelf) continue;
				foreach (Component c in g.components.ToArray())
					if (now) Activate(c); else Deactivate(c);
			}
		}

		internal static void EnabledChanged(Behaviour b, bool now)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !b.gameObject.live || !b.gameObject.activeInHierarchy || mb.isBlankScript) return;
			if (now) { if (!mb.awoken) Activate(mb); else Call(mb, "OnEnable"); }
			else if (mb.awoken) Call(mb, "OnDisable");
		}

		internal static void SwapTransform(GameObject go, Transform t)
		{
			Transform old = go._transform;
			t.gameObject = go;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			t._parent = old._parent;
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = t;
			foreach (Transform c in old.children) { c._parent = t; t.children.Add(c); }
			go.components[go.components.IndexOf(old)] = t;
			go._transform = t;
		}

		// ---- the frame ----

		static IEnumerable<MonoBehaviour> Running()
		{
			return objects.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(m => m.enabledFlag && !m.destroyed && !m.isBlankScript).ToList();
		}

		/// <summary>One frame of dt seconds, in Unity's order.</summary>
		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			frameCount++;
			List<MonoBehaviour> running = Running().ToList();
			foreach (MonoBehaviour mb in running)
				if (!mb.started && Alive(mb)) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in running)
				if (Alive(mb)) Call(mb, "Update");
			foreach (MonoBehaviour mb in AllBehaviours())
				RunInvokes(mb);
			ResumeCoroutines(false);
			foreach (MonoBehaviour mb in Running())
				if (mb.started && Alive(mb)) Call(mb, "LateUpdate");
			ResumeCoroutines(true);
			Input.EndFrame();
			RunDestroys();
			if (pendingScene != null) LoadPendingScene();
		}

		/// <summary>Loads the scene asked for, if any (the host also calls it before its first frame).</summary>
		public static void LoadPendingScene()
		{
			string scene = pendingScene;
			pendingScene = null;
			if (scene == null) return;
			if (sceneLoader != null) sceneLoader(scene);
			pendingLoad.isDone = true;
		}

		/// <summary>Marks a host-built object as a placeholder: missing children and components are made when looked up.</summary>
		public static void SetBlank(GameObject go) { go.isBlank = true; }
		public static bool IsBlank(GameObject go) { return go.isBlank; }

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0; t < seconds - 1e-4f && !quitRequested; t += dt) Step(dt);
		}

		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.gameObject.live && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> AllBehaviours()
		{
			return objects.Where(g => g.live).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.destroyed).ToList();
		}

		static void RunInvokes(MonoBehaviour mb)
		{
			foreach (Invocation inv in mb.invokes.ToArray())
			{
				if (inv.at > Time.time + 1e-5f || mb.destroyed || !mb.invokes.Contains(inv)) continue;
				mb.invokes.Remove(inv);
				CallByName(mb, inv.method, null);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy && owner.gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.waiting = null;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + co.owner.GetType().Name + ")\n" + e.StackTrace);
					co.Stop();
					if (ThrowErrors) throw;
					return;
				}
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine && ((Coroutine)y).done) continue;
				co.waiting = y ?? co;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waiting;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine && w != co) return ((Coroutine)w).done;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in AllBehaviours())
				foreach (Coroutine co in mb.coroutines.ToArray())
					if (!co.done && co.waiting != null && Ready(co, endOfFrame) && mb.gameObject.activeInHierarchy) Advance(co);
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		static void RunDestroys()
		{
			foreach (var kv in destroyQueue.ToArray())
			{
				if (kv.Value > Time.time + 1e-5f) continue;
				destroyQueue.Remove(kv);
				DestroyNow(kv.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.live && go.activeInHierarchy) foreach (GameObject g in Walk(go, false).ToList()) foreach (Component c in g.components.ToArray()) Deactivate(c);
				foreach (GameObject g in Walk(go, true).ToList())
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && g.live) Call(c, "OnDestroy");
						c.destroyed = true;
					}
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform destroys its whole GameObject in this stub, unlike Unity,
				// which refuses to destroy a Transform component and logs an error asking for the
				// GameObject to be destroyed instead.
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				if (comp.gameObject.live && comp.gameObject.activeInHierarchy) Deactivate(comp);
				if (comp is MonoBehaviour && ((MonoBehaviour)comp).awoken) Call(comp, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		/// <summary>Loads a scene: every root object not kept by DontDestroyOnLoad goes first.</summary>
		public static void UnloadScene()
		{
			foreach (GameObject go in Roots()) if (!go.dontDestroy) DestroyNow(go);
		}

		// ---- find ----

		internal static IEnumerable<Object> FindObjectsOfType(Type type)
		{
			IEnumerable<GameObject> active = objects.Where(g => g.live && g.activeInHierarchy).ToList();
			if (typeof(GameObject) == type) return active.Cast<Object>();
			var found = active.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
			return found.Where(c => !c.blankMade).Concat(found.Where(c => c.blankMade)).Cast<Object>();
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Roots())
					if (root.name == parts[0] && root.activeInHierarchy)
					{
						Transform t = root.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return objects.FirstOrDefault(g => g.live && g.name == name && g.activeInHierarchy && !g.isBlank)
				?? objects.FirstOrDefault(g => g.live && g.name == name && g.activeInHierarchy);
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Transform parent)
		{
			if ((object)original != null && !(original is Component) && !(original is GameObject))
			{
				// An asset (a texture, a sprite): a copy of it, with arrays of its own.
				Object asset = (Object)memberwiseClone.Invoke(original, null);
				foreach (FieldInfo f in Fields(asset.GetType()))
					if (f.GetValue(asset) is Array) f.SetValue(asset, ((Array)f.GetValue(asset)).Clone());
				asset.name = original.name + "(Clone)";
				return asset;
			}
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var kv in map.ToList())
				if (kv.Value is Component && !(kv.Value is Transform)) Remap(kv.Value, map);
			copy.transform.localPosition = source.transform.localPosition;
			if (parent != null) copy.transform.SetParent(parent, false);
			else if (source.transform.parent != null && !source.isAsset) copy.transform.localPosition = source.transform.position;
			if (buildingAssets == 0)
				foreach (GameObject go in Walk(copy, true).ToList())
					if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Activate(c);
			return map[original] as Object;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform);
			go.activeSelfFlag = src.activeSelfFlag;
			go.tag = src.tag; go.layer = src.layer;
			go.isBlank = src.isBlank;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (st is RectTransform)
			{
				RectTransform sr = (RectTransform)st, r = (RectTransform)t;
				r.sizeDelta = sr.sizeDelta; r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot;
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)memberwiseClone.Invoke(c, null);
				MonoBehaviour mb = n as MonoBehaviour;
				if (mb != null && c.GetType().Assembly != typeof(Engine).Assembly)
				{
					// A script's copy gets what Unity serializes; its other fields start as a new instance has them.
					n = (Component)Activator.CreateInstance(c.GetType(), true);
					foreach (FieldInfo f in Fields(c.GetType()))
						if (f.DeclaringType.Assembly != typeof(Engine).Assembly && Copied(f)) f.SetValue(n, f.GetValue(c));
					mb = (MonoBehaviour)n;
					mb.enabledFlag = c is Behaviour && ((Behaviour)c).enabledFlag;
					mb.isBlankScript = ((MonoBehaviour)c).isBlankScript;
					mb.blankMade = c.blankMade;
				}
				n.gameObject = go;
				n.destroyed = false;
				if (mb != null)
				{
					mb.awoken = false; mb.started = false;
					mb.coroutines = new List<Coroutine>();
					mb.invokes = new List<Invocation>();
				}
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children)
				if (!child.destroyed) CloneTree(child.gameObject, map).transform.SetParent(t, false);
			return go;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && !typeof(IEnumerable).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static void Remap(object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Behaviour)) continue;
				object v = f.GetValue(target);
				object n = RemapValue(v, f.FieldType, map);
				if (!ReferenceEquals(v, n)) f.SetValue(target, n);
			}
		}

		static object RemapValue(object v, Type type, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v is ICloneForInstance) return ((ICloneForInstance)v).CloneFor(o => (Object)RemapValue(o, typeof(Object), map));
			if (v is Array)
			{
				Array a = (Array)v;
				Type et = a.GetType().GetElementType();
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(RemapValue(a.GetValue(i), et, map), i);
				return n;
			}
			if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = v.GetType().GetGenericArguments()[0];
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) n.Add(RemapValue(o, et, map));
				return n;
			}
			if (IsPlainSerializable(v.GetType()))
			{
				if (map.TryGetValue(v, out mapped)) return mapped;
				// A new instance with the serialized fields: the others keep their initial values.
				Type t = v.GetType();
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in Fields(t))
					if (Copied(f)) f.SetValue(n, f.GetValue(v));
				map[v] = n;
				Remap(n, map);
				return n;
			}
			return v;
		}

		// ---- the inspector's placeholders ----

		internal static GameObject Blank(string name, bool asset)
		{
			buildingAssets += asset ? 1 : 0;
			try
			{
				GameObject go = new GameObject(name, true);
				go.isBlank = true;
				return go;
			}
			finally { buildingAssets -= asset ? 1 : 0; }
		}

		internal static Component BlankComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			c.blankMade = true;
			if (c is MonoBehaviour && type.Assembly != typeof(Engine).Assembly) ((MonoBehaviour)c).isBlankScript = true;
			go.components.Add(c);
			if (go.live && go.activeInHierarchy) Activate(c);
			return c;
		}

		static Object BlankFor(Type type, string name, bool asset)
		{
			if (type == typeof(GameObject)) return Blank(name, asset);
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) type = type == typeof(UI.Graphic) ? typeof(UI.Image) : null;
				if (type == null) return null;
				return BlankComponent(Blank(name, asset), type);
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		/// <summary>What Instantiate copies of a script: the fields Unity serializes.</summary>
		static bool Copied(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			// Any struct counts as serializable here, while Unity serializes only its own built-in
			// structs and those marked Serializable, so Instantiate copies struct fields that
			// Unity would leave at their defaults.
			return t.IsValueType || IsPlainSerializable(t);
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		/// <summary>
		/// What the inspector held: every serialized field of the object's scripts (and their children's) that the
		/// script leaves empty gets a blank object of its type named after the field; null strings become "" and
		/// null lists empty lists, as Unity's serializer gives them.
		/// </summary>
		public static void Wire(GameObject root)
		{
			foreach (GameObject go in Walk(root, true).ToList())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && c.GetType().Assembly != typeof(Engine).Assembly && !leftEmpty.Contains(c)) WireFields(c, go.isAsset, 0);
		}

		static readonly HashSet<Component> leftEmpty = new HashSet<Component>();
		/// <summary>A script whose empty fields the scene left empty: Wire gives it no placeholders.</summary>
		public static void LeaveEmpty(Component c) { leftEmpty.Add(c); }

		static void WireFields(object target, bool asset, int depth)
		{
			// Nested serializable objects get filled only down to depth 4 here, while Unity's
			// serializer goes down to a depth of 10, so null strings and lists deeper than that
			// stay null in this stub.
			if (depth > 4) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!Serialized(f) || f.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(target);
				if (ft == typeof(string)) { if (v == null) f.SetValue(target, ""); continue; }
				if (typeof(Object).IsAssignableFrom(ft))
				{
					// An unassigned reference field gets a placeholder object named after the
					// field, unlike Unity, where a reference the inspector left unassigned stays
					// null.
					if ((Object)v == null) f.SetValue(target, BlankFor(ft, f.Name, asset));
					continue;
				}
				if (ft.IsArray && v != null)
				{
					Array a = (Array)v;
					Type et = ft.GetElementType();
					for (int i = 0; i < a.Length; i++)
					{
						object e = a.GetValue(i);
						// Null elements of an array of objects get placeholders named after the
						// field followed by the index, while in Unity such elements stay null.
						if (typeof(Object).IsAssignableFrom(et)) { if ((Object)e == null) a.SetValue(BlankFor(et, f.Name + i, asset), i); }
						else if (IsPlainSerializable(et))
						{
							if (e == null) { e = Activator.CreateInstance(et, true); a.SetValue(e, i); }
							WireFields(e, asset, depth + 1);
						}
					}
					continue;
				}
				if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(target, Activator.CreateInstance(ft)); continue; }
				if (IsPlainSerializable(ft))
				{
					if (v == null && ft.GetConstructor(Type.EmptyTypes) != null) { v = Activator.CreateInstance(ft); f.SetValue(target, v); }
					if (v != null) WireFields(v, asset, depth + 1);
				}
			}
		}
	}

	/// <summary>A serialized value that Instantiate copies itself, pointing its objects inside the copy.</summary>
	internal interface ICloneForInstance { object CloneFor(Func<Object, Object> map); }
}
