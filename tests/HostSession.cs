using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the host, as a process would have it: the game's assemblies load anew, so every
/// static starts fresh. Commands go in as typed; what the host prints comes back.
/// </summary>
sealed class HostSession : IDisposable
{
	sealed class Context : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			if (!(name.Name is "Host" or "Game" or "UnityEngine"))
				return null;
			return Assemblies.FirstOrDefault(a => a.GetName().Name == name.Name) ?? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}

	readonly Context _context = new Context();
	readonly StringWriter _out = new StringWriter();
	readonly Type _program;

	public static string NewDataPath()
	{
		return Path.Combine(Path.GetTempPath(), "gems-tests", Guid.NewGuid().ToString("N"));
	}

	public HostSession(string dataPath, string server = null, Action<HostSession> beforeStart = null, int speed = 30)
	{
		Environment.SetEnvironmentVariable("GAME_SPEED", speed.ToString());
		// The binary formatter caches types by name for the whole process; a new start must not
		// find the last one's.
		var names = typeof(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter).Assembly
			.GetType("System.Runtime.Serialization.Formatters.Binary.NameCache").GetField("s_ht", BindingFlags.NonPublic | BindingFlags.Static);
		((System.Collections.IDictionary)names.GetValue(null)).Clear();
		_program = _context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Program");
		beforeStart?.Invoke(this);
		using (_context.EnterContextualReflection())
			_program.GetMethod("Start").Invoke(null, new object[] { _out, dataPath, server });
	}

	/// <summary>Runs the lines and returns what they printed.</summary>
	public string Do(params string[] lines)
	{
		int start = _out.GetStringBuilder().Length;
		using (_context.EnterContextualReflection())
			foreach (var line in lines)
				_program.GetMethod("Execute", new[] { typeof(string) }).Invoke(null, new object[] { line });
		return _out.ToString().Substring(start);
	}

	public Type Type(string name)
	{
		return _context.Assemblies.Select(a => a.GetType(name)).First(t => t != null);
	}

	public dynamic Static(string type, string member)
	{
		var t = Type(type);
		var field = t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		return field != null ? field.GetValue(null) : t.GetProperty(member).GetValue(null);
	}

	public object Enum(string type, string value)
	{
		return System.Enum.Parse(Type(type), value);
	}

	/// <summary>The active objects' components of the named type, as the engine finds them.</summary>
	public dynamic[] Find(string type)
	{
		var find = Type("UnityEngine.Object").GetMethod("FindObjectsOfType").MakeGenericMethod(Type(type));
		return ((System.Array)find.Invoke(null, null)).Cast<object>().ToArray();
	}

	public dynamic Game { get { return Static("GameController", "instance"); } }

	public void Dispose()
	{
		using (_context.EnterContextualReflection())
			_program.GetMethod("Stop").Invoke(null, null);
	}
}
