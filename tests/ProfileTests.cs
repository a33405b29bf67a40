/*
 * Checks the menu's profile, settings, nickname and language against a fresh host, restarting on
 * the same data folder where a value must persist. Two tests call the game's Player level
 * functions and a mesh directly rather than through menu commands. Console output is captured
 * around a call where the host prints to the console rather than to the screen.
 */
using System.IO;
using Xunit;

/// <summary>The menu's profile, the nickname, the settings and the languages.</summary>
public class ProfileTests
{
	[Fact]
	public void StartShowsProfileAndMenuMusic()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var screen = host.Do("show");
			Assert.Contains("[Menu]", screen);
			// A new profile is at level 1 with 0 of the 100 experience that level needs.
			Assert.Contains("PlayerStatus/Level/Digit: 1", screen);
			Assert.Contains("PlayerStatus/Xp: XP 0/100", screen);
			Assert.Contains("Trophies: Trophies: 1/7", screen);
			Assert.Contains("music: MenuMusic", screen);
		}
	}

	[Fact]
	public void NickFromSettingsSurvivesRestartAndEmptyIsIgnored()
	{
		var data = HostSession.NewDataPath();
		using (var host = new HostSession(data))
			host.Do("click ButtonSettings", "type Nick Alice", "type Nick", "click ButtonReturn");
		Assert.True(File.Exists(Path.Combine(data, "player.player")));
		using (var host = new HostSession(data))
		{
			Assert.Contains("PlayerStatus/Name: Alice", host.Do("show"));
			Assert.Contains("Nick: [Alice]", host.Do("click ButtonSettings", "show"));
		}
	}

	[Fact]
	public void NickWindowKeepsOkOffWhileEmpty()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var screen = host.Do("click ButtonOnline", "show");
			Assert.Contains("[NickWindow]", screen);
			Assert.Contains("ButtonOk (disabled)", screen);
			Assert.DoesNotContain("ButtonOk (disabled)", host.Do("type NickWindow/Input Bob", "show"));
		}
	}

	[Fact]
	public void MusicToggleStopsMusicAndIsKept()
	{
		var data = HostSession.NewDataPath();
		using (var host = new HostSession(data))
			Assert.Contains("music: off", host.Do("click ButtonSettings", "click Music", "show"));
		using (var host = new HostSession(data))
		{
			Assert.Contains("music: off", host.Do("show"));
			Assert.Contains("Music: [ ]", host.Do("click ButtonSettings", "show"));
		}
	}

	[Fact]
	public void SettingsDriveTheGame()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			// Each click flips a toggle from its default: the timer goes on, while moves, the
			// objective and sounds go off.
			host.Do("click ButtonSettings", "click Timer", "click Moves", "click Objective", "click Accept", "click Sounds");
			Assert.True(host.Game.useTimer);
			Assert.False(host.Game.isTipped);
			Assert.False(host.Game.isObjective);
			Assert.False(host.Static("SoundManager", "IsSoundsEnabled"));
			Assert.Contains("open URL: market://", RunCapturingConsole(() => host.Do("click ButtonRate")));
			// Pressing Rate both opens the store link and stores isRated as 1 in PlayerPrefs.
			Assert.Equal(1, (int)host.Type("UnityEngine.PlayerPrefs").GetMethod("GetInt", new[] { typeof(string), typeof(int) }).Invoke(null, new object[] { "isRated", 0 }));
			host.Do("click ButtonResetRate", "click ButtonRevert");
			// The Revert button flips the screen orientation to PortraitUpsideDown.
			Assert.Equal("PortraitUpsideDown", host.Static("UnityEngine.Screen", "orientation").ToString());
			host.Do("click ButtonQuit");
			Assert.True(host.Static("UnityEngine.Application", "quitRequested"));
		}
	}

	[Fact]
	public void SwitchingLanguageTranslatesTheMenu()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var screen = host.Do("click ButtonSettings", "click PL", "click ButtonReturn", "show");
			Assert.Contains("ButtonShop/Text: Sklep", screen);
			Assert.Contains("ButtonSettings/Text: Ustawienia", screen);
			Assert.Equal("PL", host.Static("I18N", "instance").gameLang.ToString());
			host.Do("click ButtonSettings", "click JP");
			// Japanese changes the custom font as well as the text.
			Assert.Equal("FontJP", host.Static("I18N", "instance").customFont.font.name);
		}
	}

	[Fact]
	public void TheLogoMeshIsCentredInItsRect()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var vector = host.Type("UnityEngine.Vector3");
			var vertices = System.Array.CreateInstance(vector, 2);
			vertices.SetValue(System.Activator.CreateInstance(vector, 1f, 0f, 1f), 0);
			// These vertices have bounds centred at x 2, y 0 before the logo takes them. The
			// renderer's mesh must come out centred at 0 in x and y.
			vertices.SetValue(System.Activator.CreateInstance(vector, 3f, 0f, 2f), 1);
			dynamic mesh = System.Activator.CreateInstance(host.Type("UnityEngine.Mesh"));
			mesh.vertices = (dynamic)vertices;
			host.Find("CanvasMesh")[0].Mesh = mesh;
			var center = host.Find("UnityEngine.UI.CanvasRenderer")[0].mesh.bounds.center;
			Assert.Equal(0f, (float)center.x, 3);
			Assert.Equal(0f, (float)center.y, 3);
		}
	}

	[Fact]
	public void LevelCurveAtItsEdges()
	{
		// Experience 0 to 99 is level 1 and 100 starts level 2. Level 0 needs nothing, and level 2
		// needs 200 more.
		Assert.Equal(0, Player.ExpToNextLevel(0));
		Assert.Equal(1, Player.LevelFromExp(0));
		Assert.Equal(1, Player.LevelFromExp(99));
		Assert.Equal(2, Player.LevelFromExp(100));
		Assert.Equal(200, Player.ExpToNextLevel(Player.LevelFromExp(100)));
	}

	[Fact]
	public void MissingKeyComesBackAsItIs()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var i18n = host.Static("I18N", "instance");
			// A key marked with ^ that is missing comes back unchanged. Text without the mark is
			// returned as it is, and a known key is translated.
			Assert.Equal("^no_such_key", i18n.getValue("^no_such_key"));
			Assert.Equal("plain", i18n.getValue("plain"));
			Assert.Equal("Victory!", i18n.getValue("^text_victory"));
		}
	}

	static string RunCapturingConsole(System.Action action)
	{
		var saved = System.Console.Out;
		var capture = new StringWriter();
		System.Console.SetOut(capture);
		// The previous Console.Out is put back even if the action throws.
		try { action(); } finally { System.Console.SetOut(saved); }
		return capture.ToString();
	}
}
