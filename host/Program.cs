// The start: builds the scene, runs the engine stand-in's frame loop and reads commands, one a line,
// from standard input. GAME_DATA names the data folder, GAME_SERVER the server's host:port,
// GAME_SPEED how many times faster than the clock the game runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	const float FrameTime = 1f / 30;
	static TextWriter _out;
	static float _speed;

	public static int Main()
	{
		Run(Console.In, Console.Out, Environment.GetEnvironmentVariable("GAME_DATA"), Environment.GetEnvironmentVariable("GAME_SERVER"));
		return 0;
	}

	public static void Run(TextReader input, TextWriter output, string dataPath, string server)
	{
		Start(output, dataPath, server);
		string line;
		while (!Application.quitRequested && (line = input.ReadLine()) != null)
			Execute(line);
		Stop();
	}

	public static void Start(TextWriter output, string dataPath, string server)
	{
		_out = output;
		// GAME_SPEED runs the game that many times faster than the clock; 1 by default.
		if (!float.TryParse(Environment.GetEnvironmentVariable("GAME_SPEED"), out _speed) || _speed <= 0)
			_speed = 1;
		if (dataPath != null)
			Application.persistentDataPath = dataPath;
		Directory.CreateDirectory(Application.persistentDataPath);
		Scene.Build(server);
		Frames(3);
	}

	/// <summary>Runs one command line; a bad one is answered with a message.</summary>
	public static void Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return;
		try
		{
			Execute(Split(line));
		}
		catch (Exception e)
		{
			_out.WriteLine("error: " + e.Message);
		}
		_out.Flush();
	}

	public static void Stop()
	{
		foreach (var root in Engine.Roots.ToList())
			UnityEngine.Object.Destroy(root);
		Engine.Step(0);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Application.quitRequested; i++)
		{
			Engine.Step(FrameTime);
			Thread.Sleep((int)(FrameTime * 1000 / _speed));
		}
	}

	static void Execute(string[] args)
	{
		switch (args[0])
		{
			case "click":
				Click(Find(args[1]));
				break;
			case "type":
				var field = Find(args[1]).GetComponent<InputField>() ?? throw new Exception(args[1] + " is no input field");
				field.OnPointerClick(new PointerEventData(EventSystem.current));
				field.text = string.Join(" ", args.Skip(2));
				field.DeactivateInputField();
				break;
			case "press":
			case "move":
			case "release":
				Input.mousePosition = Camera.main.WorldToScreenPoint(Find(args[1]).transform.position);
				if (args[0] != "move")
					Input.SetMouseButton(args[0] == "press");
				break;
			case "drag":
				Drag(Find(args[1]), args.Skip(2).Select(float.Parse).ToArray());
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[1], true));
				break;
			case "wait":
				Frames((int)Math.Round(float.Parse(args[1]) / FrameTime));
				return;
			case "show":
				Show();
				return;
			case "quit":
				Application.Quit();
				return;
			default:
				throw new Exception("unknown command " + args[0] + " (click, type, press, move, release, drag, key, wait, show, quit)");
		}
		Frames(3);
	}

	static void Click(GameObject target)
	{
		if (!target.activeInHierarchy)
			throw new Exception(Path(target) + " is hidden");
		var button = target.GetComponent<Button>();
		var toggle = target.GetComponent<Toggle>();
		var field = target.GetComponent<InputField>();
		if ((button ?? (Selectable)toggle ?? field) is Selectable s && !s.interactable)
			throw new Exception(Path(target) + " is disabled");
		if (button)
			button.onClick.Invoke();
		else if (toggle)
			toggle.isOn = !toggle.isOn || toggle.group;
		else if (field)
			field.OnPointerClick(new PointerEventData(EventSystem.current));
		else
			throw new Exception(Path(target) + " is no button, toggle or input field");
	}

	/// <summary>Drags from screen point (x0, y0) to (x1, y1) over the object, as the event system sends it.</summary>
	static void Drag(GameObject target, float[] p)
	{
		PointerEventData At(float x, float y)
		{
			var ray = Camera.main.ScreenPointToRay(new Vector3(x, y));
			return new PointerEventData(EventSystem.current)
			{
				position = new Vector2(x, y),
				pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = new Vector3(ray.origin.x, 0, ray.origin.z) }
			};
		}
		void Send<T>(PointerEventData data, Action<T, PointerEventData> call) where T : IEventSystemHandler
		{
			var handler = ExecuteEvents.GetEventHandler<T>(target);
			if (handler)
				foreach (var c in handler.GetComponents<T>())
					call(c, data);
		}
		var start = At(p[0], p[1]);
		Send<IPointerDownHandler>(start, (h, d) => h.OnPointerDown(d));
		Send<IInitializePotentialDragHandler>(start, (h, d) => h.OnInitializePotentialDrag(d));
		Send<IBeginDragHandler>(start, (h, d) => h.OnBeginDrag(d));
		PointerEventData step = start;
		for (int i = 1; i <= 5; i++)
		{
			step = At(p[0] + (p[2] - p[0]) * i / 5, p[1] + (p[3] - p[1]) * i / 5);
			Send<IDragHandler>(step, (h, d) => h.OnDrag(d));
			Frames(1);
		}
		Send<IEndDragHandler>(step, (h, d) => h.OnEndDrag(d));
		Send<IPointerUpHandler>(step, (h, d) => h.OnPointerUp(d));
	}

	static void Show()
	{
		var s = new StringBuilder();
		foreach (Transform window in Scene.Gui.transform)
		{
			if (!window.gameObject.activeSelf)
				continue;
			s.AppendLine("[" + window.name + "]");
			Describe(window, window.name.Length + 1, s);
		}
		var sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
		var music = sound.GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying && a.clip != null && a.clip.name.Contains("Music")).Select(a => a.clip.name);
		s.AppendLine("music: " + (music.Any() ? string.Join(", ", music) : "off"));
		var board = Board.instance;
		if (board && board.gameObject.activeInHierarchy)
			ShowBoard(board, s);
		_out.Write(s.ToString());
	}

	static void Describe(Transform parent, int cut, StringBuilder s)
	{
		foreach (Transform child in parent)
		{
			if (!child.gameObject.activeSelf)
				continue;
			var path = Path(child.gameObject).Substring(Path(Scene.Gui).Length + 1 + cut);
			var text = child.GetComponent<Text>();
			var toggle = child.GetComponent<Toggle>();
			var field = child.GetComponent<InputField>();
			var selectable = child.GetComponent<Selectable>();
			if (text && text.enabled && text.text.Length > 0)
				s.AppendLine("  " + path + ": " + text.text.Replace("\n", " | "));
			if (toggle)
				s.AppendLine("  " + path + ": " + (toggle.isOn ? "[x]" : "[ ]"));
			if (field)
				s.AppendLine("  " + path + ": [" + field.text + "]");
			if (selectable && !selectable.interactable)
				s.AppendLine("  " + path + " (disabled)");
			Describe(child, cut, s);
		}
	}

	static void ShowBoard(Board board, StringBuilder s)
	{
		var gc = GameController.instance;
		s.AppendLine("board (angle " + board.Angle + "):");
		for (int y = board.size - 1; y >= 0; y--)
		{
			s.Append("  " + y + " ");
			for (int x = 0; x < board.size; x++)
				s.Append(" " + (board.map[x, y] == GemColor.None ? "." : board.map[x, y].ToString().Substring(0, 1)));
			s.AppendLine();
		}
		s.AppendLine("    " + string.Concat(Enumerable.Range(0, board.size).Select(x => " " + x)));
		foreach (var player in gc.players)
		{
			var state = player.cards.All(c => c.isMatched) ? " matched" : board.outPlayers.Contains(player) ? " out" : player.cards.Any(c => c.IsPlayerDisconnected) ? " disconnected" : "";
			s.AppendLine((player == board.currentPlayer ? "* " : "  ") + player.name + (player.isAI ? " (AI)" : "") + (player.isRemote ? " (remote)" : "") + state + ": "
				+ string.Join("; ", player.cards.Select(c => c.color1 + "/" + c.color2 + " " + string.Join(" ", c.patternX.Select((x, i) => x + "," + c.patternY[i])))));
		}
		if (gc.useTimer)
			s.AppendLine("time left: " + Math.Max(0, board.timeLeft).ToString("0.0"));
		if (board.WaitingForAccept)
			s.AppendLine("waiting for accept");
	}

	static IEnumerable<GameObject> All()
	{
		var stack = new Stack<Transform>(Engine.Roots.Select(r => r.transform).Reverse());
		while (stack.Count > 0)
		{
			var t = stack.Pop();
			yield return t.gameObject;
			foreach (var child in t.Cast<Transform>().Reverse())
				stack.Push(child);
		}
	}

	/// <summary>The object's path from its root; a name that its siblings share takes #n, its place among them.</summary>
	static string Path(GameObject go)
	{
		var t = go.transform;
		var name = t.name;
		if (t.parent != null)
		{
			int index = t.parent.Cast<Transform>().Where(c => c.name == t.name).ToList().IndexOf(t);
			if (index > 0)
				name += "#" + index;
			return Path(t.parent.gameObject) + "/" + name;
		}
		return name;
	}

	/// <summary>An object by its whole path or by the end of it; active objects come first.</summary>
	static GameObject Find(string path)
	{
		var found = All().Where(g => { var p = Path(g); return p == path || p.EndsWith("/" + path); }).ToList();
		if (found.Count(g => g.activeInHierarchy) == 1)
			return found.First(g => g.activeInHierarchy);
		if (found.Count == 1)
			return found[0];
		if (found.Count == 0)
			throw new Exception("no object at " + path);
		throw new Exception(path + " names " + found.Count + " objects: " + string.Join(", ", found.Take(4).Select(Path)));
	}

	static string[] Split(string line)
	{
		var args = new List<string>();
		var current = new StringBuilder();
		bool quoted = false;
		foreach (char c in line + " ")
		{
			if (c == '"')
				quoted = !quoted;
			else if (c == ' ' && !quoted)
			{
				if (current.Length > 0)
					args.Add(current.ToString());
				current.Clear();
			}
			else
				current.Append(c);
		}
		return args.ToArray();
	}
}
