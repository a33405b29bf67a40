// Stand-in for the game engine's platform services (time, application, screen, saved prefs,
// input, log, resources, JSON), its camera and physics ray casts against box colliders, and its
// assets, which are plain data: art and sound are blank placeholders, and there is no sound device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
		public static float timeScale = 1;
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			// This grows only by the steps the host passes in, while Unity's realtimeSinceStartup
			// follows the wall clock.
			realtimeSinceStartup += dt;
		}
	}

	public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxPlayer, Android, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Application
	{
		/// <summary>The data folder, from the GAME_DATA setting, else a folder under the user's profile.</summary>
		public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "gem-board-game");
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isPlaying = true;
		public static int targetFrameRate;
		/// <summary>A placeholder; the real id comes from the app's build settings.</summary>
		public static string bundleIdentifier = "com.example.game";
		public static bool quitRequested;
		/// <summary>
		/// This stub only prints the address, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }
		/// <summary>
		/// This only sets quitRequested for the host to read; Unity ends the player here.
		/// </summary>
		public static void Quit() { quitRequested = true; }
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;
		public static int sleepTimeout;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JToken> _values;
		static string _loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, JToken> Values
		{
			get
			{
				if (_values == null || _loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JToken>();
				}
				return _values;
			}
		}
		static void Set(string key, JToken value)
		{
			Values[key] = value;
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
		public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : def; }
		public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : def; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public enum KeyCode { None, Backspace, Return, Escape, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	/// <summary>Fed by the host: the mouse, key presses and the device's tilt.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		static bool _button, _down, _up;
		static HashSet<KeyCode> _keys = new HashSet<KeyCode>();

		public static void SetMouseButton(bool pressed)
		{
			if (pressed != _button) { if (pressed) _down = true; else _up = true; }
			_button = pressed;
		}
		public static void PressKey(KeyCode key) { _keys.Add(key); }
		/// <summary>
		/// Only button 0 ever reports a press or release in this stub; Unity also reports the other
		/// mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }
		public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
		internal static void EndFrame() { _down = _up = false; _keys.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Reads the game's Resources folder, copied beside the game's assembly.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(dir, f), null).Replace('\\', '/') == path) : null;
			// Any type other than TextAsset gives null in this stub, where Unity loads textures,
			// prefabs and other assets too.
			if (file == null || typeof(T) != typeof(TextAsset)) return null;
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) } as T;
		}
	}

	/// <summary>Fills public and [SerializeField] fields, as the engine's serializer does.</summary>
	public static class JsonUtility
	{
		class Fields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var list = new List<MemberInfo>();
				for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !typeof(Object).IsAssignableFrom(f.FieldType)));
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization)
			{
				var p = base.CreateProperty(member, serialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new Fields(), ObjectCreationHandling = ObjectCreationHandling.Replace };
		public static void FromJsonOverwrite(string json, object target) { JsonConvert.PopulateObject(json, target, _settings); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The type is dropped and this stub adds nothing, unlike Unity, which adds the required
	/// component when this one is added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	/// <summary>A top-down orthographic view: the screen's x and y are the world's x and z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>
		/// This stub returns whichever Camera is found, where Unity returns the enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			var c = transform.position;
			// The ray always points straight down from the camera's height and ignores its
			// rotation, where Unity uses the camera's own orientation and projection.
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y, c.z + (p.y - Screen.height / 2f) / PixelsPerUnit), -Vector3.up);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.z - c.z) * PixelsPerUnit + Screen.height / 2f, c.y - w.y);
		}
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	/// <summary>Its bounds follow the transform's position and scale; rotations of a quarter turn keep a square box the same.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)));
			}
		}
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			// Hits are sorted nearest first in this stub, where Unity gives RaycastAll results in
			// no set order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			var hits = RaycastAll(ray, maxDistance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		/// <summary>
		/// The force goes straight into velocity whatever the mode, with no mass or time step,
		/// where Unity divides by mass and scales Force by the physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += force; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class Animator : Behaviour
	{
		public string state;
		public List<string> triggers = new List<string>();
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class Font : Object { }
	public class Material : Object { }

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>Plays nothing aloud: it keeps what would be playing. It plays on enable when playOnAwake is set, as the engine's does.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool playOnAwake = true;
		bool _playing;
		public bool isPlaying { get { return _playing && live; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() { Stop(); }
	}

	/// <summary>Plain mesh data; a blank placeholder stands for each model.</summary>
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		List<Vector2> _uvs = new List<Vector2>();
		int[] _triangles = new int[0];
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				var min = vertices.Aggregate(Vector3.Min);
				var max = vertices.Aggregate(Vector3.Max);
				return new Bounds((min + max) / 2, max - min);
			}
		}
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; _uvs.Clear(); _triangles = new int[0]; }
		public void SetVertices(List<Vector3> list) { vertices = list.ToArray(); }
		public void SetNormals(List<Vector3> list) { normals = list.ToArray(); }
		/// <summary>
		/// The channel is ignored, so all channels share one list, unlike Unity, which keeps each
		/// channel apart.
		/// </summary>
		public void SetUVs(int channel, List<Vector2> list) { _uvs = list.ToList(); }
		public void GetUVs(int channel, List<Vector2> list) { list.AddRange(_uvs); }
		public void SetTriangles(int[] triangles, int submesh) { _triangles = triangles.ToArray(); }
		public int[] GetTriangles(int submesh) { return _triangles.ToArray(); }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// This stub returns the shared mesh itself, where Unity's mesh getter makes and returns a
		/// copy owned by this filter.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials = new Material[0];
	}
	public class MeshRenderer : Renderer { }

	/// <summary>Sends a real ping; isDone turns true only when a reply comes.</summary>
	public sealed class Ping
	{
		volatile bool _done;
		public Ping(string address)
		{
			System.Threading.Tasks.Task.Run(() =>
			{
				try { _done = new System.Net.NetworkInformation.Ping().Send(address, 5000).Status == System.Net.NetworkInformation.IPStatus.Success; }
				catch { }
			});
		}
		public bool isDone { get { return _done; } }
	}

	/// <summary>A device stand-in: answers the Java calls that the game makes with this machine's own values.</summary>
	public class AndroidJavaObject
	{
		protected string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public T Call<T>(string method, params object[] args) { return Answer<T>(method, args); }
		public T CallStatic<T>(string method, params object[] args) { return Answer<T>(method, args); }
		public T GetStatic<T>(string field) { return Answer<T>(field, new object[0]); }
		T Answer<T>(string member, object[] args)
		{
			if (typeof(T) == typeof(string))
				return (T)(object)(args.Length > 1 && "android_id".Equals(args[1]) ? Environment.MachineName : string.Empty);
			return (T)Activator.CreateInstance(typeof(T), className + "." + member, new object[0]);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
