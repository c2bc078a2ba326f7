// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public string name { get { return _name; } set { _name = value ?? ""; } }

		public override bool Equals(object o) { return this == (o as Object) && (o == null || o is Object); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			// Marks the root of the object's hierarchy even when obj is a child. Unity acts only
			// on root objects: for a child it logs a warning and marks nothing.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type) { return Engine.FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Engine.Instantiate(original, null);
			Transform t = copy is Component ? ((Component)(Object)copy).transform : ((GameObject)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool activeSelfFlag = true;
		internal bool dontDestroy;
		/// <summary>Not in the scene: a prefab asset (or a part of one); no script of it runs.</summary>
		internal bool isAsset;
		/// <summary>A placeholder for something the inspector wired: missing children and components are made on demand.</summary>
		internal bool isBlank;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			isAsset = Engine.buildingAssets > 0;
			_transform = rect ? new RectTransform() : new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool live { get { return !isAsset && !destroyed; } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActivationChanged(this, now);
		}

		public Component AddComponent(Type type)
		{
			Component c;
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(_transform is RectTransform)) Engine.SwapTransform(this, new RectTransform());
				return _transform;
			}
			c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (live && activeInHierarchy) Engine.Activate(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			// A placeholder makes the engine's and the game's components on demand, but not a running SDK script (a tween).
			if (isBlank && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)
				&& !(typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly)) return Engine.BlankComponent(this, type);
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject go in Engine.Walk(this, includeInactive))
				foreach (Component c in go.components) if (!c.destroyed && c is T) return (T)(object)c;
			if (isBlank) return GetComponent<T>();
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Engine.Walk(this, includeInactive).SelectMany(go => go.components).Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy || t.gameObject == this)
					foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Engine.CallByName(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public static GameObject Find(string name) { return Engine.Find(name); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool blankMade;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public new string name { get { return _gameObject == null ? base.name : _gameObject.name; } set { _gameObject.name = value; } }

		public Component GetComponent(Type t) { return _gameObject.GetComponent(t); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions o) { _gameObject.SendMessage(methodName, value, o); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.EnabledChanged(this, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isBlankScript;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<Engine.Invocation> invokes = new List<Engine.Invocation>();


		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
			Coroutine c = Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
			if (c != null) c.methodName = methodName;
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.routine == routine) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { invokes.Add(new Engine.Invocation { method = methodName, at = Time.time + time }); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking(string methodName) { return invokes.Any(i => i.method == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position
		{
			// Adds the parent's world position without applying the parent's rotation or scale.
			// Unity transforms the local position through the parent's full matrix instead.
			// Example: a parent at the origin rotated 90 degrees about z, with local (1, 0, 0),
			// gives world (1, 0, 0) here but (0, 1, 0) in Unity.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
		}
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			// Only the world position is kept when worldPositionStays is true. Unity also keeps
			// the world rotation and scale by recomputing the local ones.
			if (worldPositionStays) position = world;
			bool now = gameObject.activeInHierarchy;
			if (was != now) Engine.ActivationChanged(gameObject, now);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				// Under a placeholder, a missing child is made and attached instead of giving
				// Unity's null result, so a path whose parts are all missing builds the whole
				// chain.
				if (next == null)
				{
					if (!t.gameObject.isBlank) return null;
					GameObject blank = Engine.Blank(part, t.gameObject.isAsset);
					blank.transform.SetParent(t, false);
					next = blank.transform;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		/// <summary>
		/// The space argument is ignored and v is always added along world axes. Unity's default
		/// Space.Self moves along the object's own rotated axes.
		/// </summary>
		public void Translate(Vector3 v, Space space) { position = position + v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space)
		{
			if (space == Space.Self) localRotation = localRotation * Quaternion.Euler(euler);
			else rotation = Quaternion.Euler(euler) * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// anchorMin and anchorMax default to (0, 0) here, while a RectTransform made by Unity
		/// starts with both at (0.5, 0.5).
		/// </summary>
		public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Built from sizeDelta and pivot alone. Unity also adds the parent's size times (anchorMax
		/// - anchorMin), so stretched anchors give a larger rect there. Example: sizeDelta (100,
		/// 50) with pivot (0.5, 0.5) gives x -50, y -25, width 100, height 50.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}
}
