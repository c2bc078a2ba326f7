// Stand-in for Unity's UI, events and event-system types (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A call wired in the scene (inspector): a method by name on a target, with an optional argument.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public object argument;
		public bool hasArgument;
	}

	public class UnityEventBase : ICloneForInstance
	{
		internal List<PersistentCall> persistent = new List<PersistentCall>();

		/// <summary>Wires a call as the scene did: target.method(argument).</summary>
		public void AddPersistentListener(Object target, string method, object argument = null, bool hasArgument = false)
		{
			persistent.Add(new PersistentCall { target = target, method = method, argument = argument, hasArgument = hasArgument || argument != null });
		}
		public IEnumerable<PersistentCall> PersistentCalls { get { return persistent; } }

		/// <summary>
		/// Runs only calls wired through AddPersistentListener; this stub keeps no runtime
		/// listeners, unlike Unity, whose AddListener callbacks also run on Invoke.
		/// </summary>
		protected void InvokePersistent(object dynamicArg, bool hasDynamic)
		{
			foreach (PersistentCall c in persistent.ToArray())
			{
				if (c.target == null) continue;
				object arg = c.hasArgument ? c.argument : (hasDynamic ? dynamicArg : null);
				Component comp = c.target as Component;
				if (comp != null) Engine.CallByName(comp, c.method, arg);
				else if (c.target is GameObject) ((GameObject)c.target).SendMessage(c.method, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		object ICloneForInstance.CloneFor(Func<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)MemberwiseClone();
			copy.persistent = persistent.Select(c => new PersistentCall { target = map(c.target), method = c.method, argument = c.argument is Object ? map((Object)c.argument) : c.argument, hasArgument = c.hasArgument }).ToList();
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void Invoke() { InvokePersistent(null, false); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg) { InvokePersistent(arg, true); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 delta;
		public GameObject pointerPress;
		public PointerEventData(EventSystem system) { }
		public PointerEventData() { }
	}
	public class EventSystem : Behaviour
	{
		public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Only makes `using UnityEngine.SceneManagement;` compile: a namespace exists only if it holds a type.</summary>
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public virtual void SetAllDirty() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public float fillAmount = 1f;
		public Type type;
		public bool preserveAspect;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		/// <summary>
		/// Both preferred sizes are rough estimates from character and line counts, unlike Unity,
		/// which measures the laid-out text with its font. For example, "abc" at size 14 gives a
		/// width of 25.2 and a height of 16.8.
		/// </summary>
		public float preferredWidth { get { return text.Length * fontSize * 0.6f; } }
		public float preferredHeight { get { return fontSize * 1.2f * (1 + text.Count(c => c == '\n')); } }
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public SpriteState spriteState;
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
		/// <summary>
		/// Parent CanvasGroups are not consulted, unlike Unity, where an ancestor group with
		/// interactable off makes this false.
		/// </summary>
		public bool IsInteractable() { return interactable && enabled; }
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A tap, as the event system delivers it.</summary>
		public void Press() { if (IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		bool on;
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (on && group != null) foreach (Toggle t in group.toggles.ToArray()) if (t != this && t.on) t.isOn = false;
				onValueChanged.Invoke(on);
			}
		}
		/// <summary>A tap: a toggle of a group that disallows switching off stays on.</summary>
		public void Press()
		{
			if (!IsInteractable()) return;
			if (on && group != null && !group.allowSwitchOff) return;
			isOn = !on;
		}
		void Awake() { if (group != null && !group.toggles.Contains(this)) group.toggles.Add(this); }
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
		internal List<Toggle> toggles = new List<Toggle>();
		public void SetAllTogglesOff() { foreach (Toggle t in toggles.ToArray()) t.isOn = false; }
		public void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		float v;
		public float value { get { return v; } set { float n = Mathf.Clamp(value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(v); } }
		public float normalizedValue { get { return maxValue == minValue ? 0 : (v - minValue) / (maxValue - minValue); } }
	}

	public class Scrollbar : Selectable
	{
		public float value;
		public float size = 1f;
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition = 1f;
		public float horizontalNormalizedPosition;
		public bool vertical = true, horizontal;
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public Text textComponent;
		string t = "";
		public string text { get { return t; } set { t = value ?? ""; if (textComponent != null) textComponent.text = t; } }
	}

	public class LayoutElement : Behaviour
	{
		public float preferredWidth = -1, preferredHeight = -1, minWidth = -1, minHeight = -1;
	}

	public class ContentSizeFitter : Behaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit, verticalFit;
	}

	public class GridLayoutGroup : Behaviour { }
	public class VerticalLayoutGroup : Behaviour { }
	public class HorizontalLayoutGroup : Behaviour { }
	public class Mask : Behaviour { }
	public class Outline : Behaviour { }
	public class Shadow : Behaviour { }
	public class CanvasScaler : Behaviour { }
	public class GraphicRaycaster : Behaviour { }
}
