// Stand-in for the game engine's UI: events, the event system and the UI components. Nothing is
// drawn; each component keeps its state and fires its events as the engine's does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Runtime listeners, and persistent ones (a target object and a method name, as a scene
	/// stores them) that a clone re-points to its own objects.</summary>
	public abstract class UnityEventBase
	{
		internal List<(object target, string method, object[] args)> persistent = new List<(object, string, object[])>();
		internal List<Delegate> listeners = new List<Delegate>();

		/// <summary>Calls target's method by name; with no args, it takes the event's own arguments.</summary>
		public void AddPersistentListener(Object target, string method, params object[] args) { persistent.Add((target, method, args)); }
		public void RemoveAllListeners() { listeners.Clear(); }

		internal UnityEventBase CloneFor(Func<object, object> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			copy.persistent = persistent.Select(p => (remap(p.target), p.method, p.args.Select(remap).ToArray())).ToList();
			return copy;
		}

		protected void InvokeAll(object[] eventArgs)
		{
			foreach (var p in persistent.ToList())
			{
				if (p.target is Object o && !o) continue;
				var args = p.args.Length > 0 ? p.args : eventArgs;
				var m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.First(x => x.Name == p.method && x.GetParameters().Length == args.Length);
				try { m.Invoke(p.target, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			foreach (var d in listeners.ToList()) d.DynamicInvoke(eventArgs);
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { InvokeAll(new object[0]); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public Vector3 worldPosition;
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public RaycastResult pointerCurrentRaycast;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }

	/// <summary>Its ray cast reports the object under the pointer and its parents. Selection is not kept: nothing reads it.</summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
		/// <summary>
		/// The selection is dropped here, unlike Unity's EventSystem, which stores it as
		/// currentSelectedGameObject and sends deselect and select events.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { }
		/// <summary>
		/// Unity's RaycastAll asks each active raycaster what lies under eventData.position. This
		/// stub ignores the position and lists the object already in pointerCurrentRaycast, then
		/// each of its parents upward, all with that result's world position.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> results)
		{
			for (var t = eventData.pointerCurrentRaycast.gameObject ? eventData.pointerCurrentRaycast.gameObject.transform : null; t != null; t = t.parent)
				results.Add(new RaycastResult { gameObject = t.gameObject, worldPosition = eventData.pointerCurrentRaycast.worldPosition });
		}
	}

	public static class ExecuteEvents
	{
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root ? root.transform : null; t != null; t = t.parent)
				if (t.gameObject.GetComponents<T>().Length > 0) return t.gameObject;
			return null;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public static Material defaultGraphicMaterial = new Material();
		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public float lineSpacing = 1;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class CanvasRenderer : Component
	{
		public Mesh mesh;
		public Material material;
		public void Clear() { mesh = null; material = null; }
		/// <summary>
		/// The texture argument is ignored here, while Unity's CanvasRenderer also sets it as the
		/// main texture.
		/// </summary>
		public void SetMaterial(Material material, Texture texture) { this.material = material; }
		public void SetMesh(Mesh mesh) { this.mesh = mesh; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		internal List<Toggle> toggles = new List<Toggle>();
	}

	/// <summary>Setting isOn fires onValueChanged when it changes; turning one on turns the rest of its group off.</summary>
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup _group;
		bool _isOn;

		public ToggleGroup group
		{
			get { return _group; }
			set
			{
				if (_group) _group.toggles.Remove(this);
				_group = value;
				if (_group)
				{
					_group.toggles.Add(this);
					if (_isOn) TurnOthersOff();
				}
			}
		}

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				if (!value && _group && !_group.allowSwitchOff && !_group.toggles.Any(t => t != this && t && t.isOn && t.gameObject.activeInHierarchy) && gameObject.activeInHierarchy && _group.toggles.Contains(this))
					return;
				_isOn = value;
				if (value) TurnOthersOff();
				onValueChanged.Invoke(value);
			}
		}

		void TurnOthersOff()
		{
			foreach (var t in _group ? _group.toggles.ToList() : new List<Toggle>())
				if (t != this && t && t._isOn) { t._isOn = false; t.onValueChanged.Invoke(false); }
		}
	}

	/// <summary>Setting text fires onValueChanged when it changes; the host ends an edit with onEndEdit.</summary>
	public class InputField : Selectable, IPointerClickHandler
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public bool isFocused { get; private set; }
		string _text = "";

		public string text
		{
			get { return _text; }
			set
			{
				value = value ?? "";
				if (_text == value) return;
				_text = value;
				onValueChanged.Invoke(value);
			}
		}

		public void OnPointerClick(PointerEventData eventData) { if (interactable) isFocused = true; }
		public void DeactivateInputField()
		{
			isFocused = false;
			onEndEdit.Invoke(_text);
		}
	}

	public class Slider : Selectable
	{
		public float minValue = 0, maxValue = 1;
		float _value;
		/// <summary>
		/// Setting value only clamps here. Unity's Slider also rounds when wholeNumbers is set and
		/// fires onValueChanged on a change, and this stub has neither.
		/// </summary>
		public float value { get { return _value; } set { _value = Mathf.Clamp(value, minValue, maxValue); } }
	}

	/// <summary>Content scrolled by dragging: a drag of one screen width moves a whole page.</summary>
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Vector2 normalizedPosition;
		public Vector2 velocity;
		Vector2 _start, _pointerStart;

		public void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
		public void OnBeginDrag(PointerEventData eventData) { _start = normalizedPosition; _pointerStart = eventData.position; }
		public void OnDrag(PointerEventData eventData)
		{
			var d = eventData.position - _pointerStart;
			normalizedPosition = new Vector2(Mathf.Clamp01(_start.x - d.x / Screen.width), Mathf.Clamp01(_start.y - d.y / Screen.height));
		}
		public void OnEndDrag(PointerEventData eventData) { }
	}
}
