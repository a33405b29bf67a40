// Stand-in for the game engine's object model: objects, game objects, components, transforms,
// the engine's messages, coroutines and the frame loop. It is not the engine; it runs the game's
// scripts in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return _name; }
		internal virtual void SetName(string value) { _name = value; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aLive = a, bLive = b;
			if (!aLive || !bLive) return aLive == bLive;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var clone = Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
			return clone;
		}
		public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }
		/// <summary>
		/// Does nothing here, as the stub has no scene loading; in Unity it keeps the object alive
		/// when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.all.Where(g => g && g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		bool _active = true;
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			comps.Add(transform);
			Engine.all.Add(this);
			foreach (var t in components.Where(t => t != typeof(RectTransform)))
				AddComponent(t);
		}
		internal GameObject(Transform t, string name)
		{
			this.name = name;
			transform = t;
			t.gameObject = this;
			comps.Add(t);
			Engine.all.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } internal set { _active = value; } }
		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			Engine.ActivityChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			if (activeInHierarchy && c is Behaviour b) Engine.Wake(b);
			return c;
		}

		public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Engine.Walk(this, g => { if (includeInactive || g.activeInHierarchy) list.AddRange(g.comps.OfType<T>()); });
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		internal override string GetName() { return gameObject != null ? gameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (gameObject != null) gameObject.name = value; else base.SetName(value); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		internal Component ShallowClone() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awake, live, started;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!awake || !gameObject.activeInHierarchy) return;
				if (value) Engine.Enable(this); else Engine.Disable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		internal ScriptableObject ShallowClone() { return (ScriptableObject)MemberwiseClone(); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			bool was = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (_parent != null) _parent.children.Remove(this);
			_parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			// Only position and rotation are kept; Unity also keeps the world scale when
			// worldPositionStays is true, while here localScale is left as it was, so lossyScale
			// changes under a scaled parent.
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			Engine.ActivityChanged(gameObject, was);
		}

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
	}

	public class RectTransform : Transform
	{
		Rect _rect = new Rect(-50, -50, 100, 100);
		public Rect rect { get { return _rect; } }
		public Vector2 sizeDelta
		{
			get { return _rect.size; }
			set
			{
				// The rect is always centred with the size given; there are no anchors or pivot,
				// whereas in Unity sizeDelta equals the rect size only when the anchors meet.
				_rect = new Rect(-value.x / 2, -value.y / 2, value.x, value.y);
				foreach (var c in gameObject.comps.ToList()) Engine.Send(c, "OnRectTransformDimensionsChange");
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		Func<bool> _ready = () => true;

		internal void Advance()
		{
			while (!done && _ready())
			{
				// A coroutine whose owner is inactive or destroyed just ends here without a
				// message, whereas Unity logs an error when StartCoroutine is called on an
				// inactive object.
				if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
				var top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				int frame = Engine.frame;
				if (y is WaitForSeconds w) { float until = Time.time + w.seconds; _ready = () => Time.time >= until; }
				else if (y is Coroutine c) _ready = () => c.done;
				else _ready = () => Engine.frame > frame;
			}
		}
	}

	/// <summary>The stand-in's frame loop and message dispatch. Step runs one frame.</summary>
	public static class Engine
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;
		static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static GameObject _mouseOver, _mouseDown;

		public static IEnumerable<GameObject> Roots { get { return all.Where(g => g && g.transform.parent == null); } }

		internal static void Send(Component c, string message)
		{
			var type = c.GetType();
			if (!_methods.TryGetValue((type, message), out var m))
			{
				for (var t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				_methods[(type, message)] = m;
			}
			if (m == null) return;
			// A message method that returns IEnumerator, such as a coroutine Start, is invoked but
			// its enumerator is dropped, so none of its body runs; Unity runs such a method as a
			// coroutine.
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Walk(GameObject g, Action<GameObject> action)
		{
			action(g);
			foreach (var child in g.transform.children.ToList()) Walk(child.gameObject, action);
		}

		internal static void Wake(Behaviour b)
		{
			if (!b.awake) { b.awake = true; Send(b, "Awake"); }
			if (b.enabled && !b.live && b && b.gameObject.activeInHierarchy) Enable(b);
		}
		internal static void Enable(Behaviour b) { b.live = true; Send(b, "OnEnable"); }
		internal static void Disable(Behaviour b)
		{
			b.live = false;
			Send(b, "OnDisable");
		}

		internal static void ActivityChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was == now) return;
			Walk(g, o =>
			{
				if (now != o.activeInHierarchy) return;
				foreach (var b in o.comps.OfType<Behaviour>().ToList())
				{
					if (now) Wake(b);
					else
					{
						foreach (var c in coroutines.Where(c => c.owner == b)) c.done = true;
						if (b.live) Disable(b);
					}
				}
			});
		}

		/// <summary>Instantiate: clones a whole hierarchy with its components and re-points the references inside it.</summary>
		internal static Object Clone(Object original, Action<Transform> place = null)
		{
			// A ScriptableObject is copied member by member, so its arrays and other reference
			// fields stay shared with the original; Unity's Instantiate serializes it, giving the
			// copy its own arrays.
			if (original is ScriptableObject so) return so.ShallowClone();
			var source = original is Component comp ? comp.gameObject : (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(source, map);
			foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				Remap(c, map);
			place?.Invoke(root.transform);
			if (root.activeSelf)
			{
				root.activeSelf = false;
				root.SetActive(true);
			}
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var t = (Transform)source.transform.ShallowClone();
			t.children = new List<Transform>();
			t._parent = null;
			// The clone keeps the source's name; Unity appends " (Clone)" to the root object's
			// name.
			var g = new GameObject(t, source.name) { layer = source.layer };
			g.activeSelf = source.activeSelf;
			map[source] = g;
			map[source.transform] = t;
			foreach (var c in source.comps.Skip(1))
			{
				// Every field is copied, private and NonSerialized ones too; Unity's Instantiate
				// copies only serialized fields and leaves the rest at their defaults.
				var copy = c.ShallowClone();
				copy.gameObject = g;
				if (copy is Behaviour b) { b.awake = b.live = b.started = false; }
				g.comps.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children)
			{
				var ct = CloneTree(child.gameObject, map).transform;
				ct._parent = t;
				t.children.Add(ct);
			}
			return g;
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(c);
					if (v == null || f.FieldType.IsValueType && !(v is IList)) continue;
					f.SetValue(c, RemapValue(v, map));
				}
			}
		}

		static object RemapValue(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var item in list) copy.Add(item == null ? null : RemapValue(item, map));
				return copy;
			}
			if (v is Events.UnityEventBase e) return e.CloneFor(x => x is Object xo && map.TryGetValue(xo, out var mx) ? mx : x);
			return v;
		}

		static IEnumerable<Behaviour> Live()
		{
			return all.ToList().Where(g => g && g.activeInHierarchy).SelectMany(g => g.comps.OfType<Behaviour>().ToList());
		}

		/// <summary>Steps one frame of deltaTime seconds: mouse messages, Start, Update, coroutines, LateUpdate, then the destroys of the frame.</summary>
		public static void Step(float deltaTime)
		{
			frame++;
			Time.Advance(deltaTime);
			SendMouseEvents();
			foreach (var b in Live().Where(b => b.live && !b.started).ToList())
			{
				b.started = true;
				Send(b, "Start");
			}
			// No FixedUpdate is sent; Unity calls FixedUpdate on its own fixed timestep, apart
			// from the frame's deltaTime.
			foreach (var b in Live()) if (b.live && b.started) Send(b, "Update");
			foreach (var c in coroutines.ToList()) c.Advance();
			coroutines.RemoveAll(c => c.done);
			foreach (var b in Live()) if (b.live && b.started) Send(b, "LateUpdate");
			FlushDestroy();
			Input.EndFrame();
		}

		static void SendMouse(GameObject g, string message)
		{
			if (g && g.activeInHierarchy)
				foreach (var b in g.comps.OfType<MonoBehaviour>().ToList()) if (b.live) Send(b, message);
		}

		static void SendMouseEvents()
		{
			var cam = Camera.main;
			GameObject over = null;
			if (cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, 10000f, -1))
				over = hit.collider.gameObject;
			if (over != _mouseOver)
			{
				SendMouse(_mouseOver, "OnMouseExit");
				SendMouse(over, "OnMouseEnter");
				_mouseOver = over;
			}
			if (Input.GetMouseButtonDown(0))
			{
				_mouseDown = over;
				SendMouse(over, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && _mouseDown)
			{
				SendMouse(_mouseDown, "OnMouseUp");
				if (_mouseDown == over) SendMouse(over, "OnMouseUpAsButton");
				_mouseDown = null;
			}
		}

		static void FlushDestroy()
		{
			var list = pendingDestroy.ToList();
			pendingDestroy.Clear();
			foreach (var o in list.Where(o => o))
			{
				if (o is GameObject g)
				{
					if (g.activeInHierarchy) { bool was = true; g.activeSelf = false; ActivityChanged(g, was); }
					Walk(g, x =>
					{
						foreach (var b in x.comps.OfType<Behaviour>().ToList()) if (b.awake) Send(b, "OnDestroy");
						foreach (var c in x.comps) c.destroyed = true;
						x.destroyed = true;
						all.Remove(x);
					});
					if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
				}
				else if (o is Component c)
				{
					if (c is Behaviour b)
					{
						if (b.live) Disable(b);
						if (b.awake) Send(b, "OnDestroy");
					}
					c.gameObject.comps.Remove(c);
					c.destroyed = true;
				}
				else o.destroyed = true;
			}
		}
	}
}
