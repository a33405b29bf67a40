/*
 * Plays online against a Server started in the test process: each test starts one, connects hosts
 * through Settings and the Online button, then polls until the expected state appears. Progress
 * crosses both sides: the server's JSON save holds experience and gold per player ID, and edits to
 * it between server runs show up in the host. Hosts run at game speed 4, and Until and
 * PlayToTheEnd advance game time in small waits, since replies come asynchronously.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Online play against the server's stand-in, and the post-game rewards.</summary>
public class OnlineTests
{
	/// <summary>A deck of one card gives every player the straight card, so a match ends soon.</summary>
	static Server StartServer(string saveFile, int roomSize = 2, int botWaitMs = 300, int deckSize = 1)
	{
		// The server's JSON save file is the same file the tests edit. A TurnTimeMs of 3000 keeps
		// stalled turns short.
		var server = new Server { RoomSize = roomSize, BotWaitMs = botWaitMs, TurnTimeMs = 3000, DeckSize = deckSize, SaveFile = saveFile };
		// Port 0 with Port read afterwards gives the address the hosts connect to.
		server.Start(0);
		return server;
	}

	static HostSession Connect(string data, Server server, string nick = "Alice")
	{
		// Speed 4 is passed to the host as GAME_SPEED.
		var host = new HostSession(data, "127.0.0.1:" + server.Port, speed: 4);
		host.Do("click ButtonSettings", "type Nick " + nick, "click ButtonReturn", "click ButtonOnline");
		return host;
	}

	/// <summary>Runs the game until the condition holds, as long as the server may take.</summary>
	static void Until(HostSession host, Func<bool> done)
	{
		Until(new[] { host }, done);
	}

	static void Until(HostSession[] hosts, Func<bool> done)
	{
		// Up to 100 rounds of 0.2 s per host, then the final check fails the test if the condition
		// still does not hold.
		for (int i = 0; i < 100 && !done(); i++)
			foreach (var host in hosts)
				host.Do("wait 0.2");
		Assert.True(done());
	}

	/// <summary>Closes the windows that wait for this player until the ranking shows.</summary>
	static string PlayToTheEnd(params HostSession[] hosts)
	{
		// Each round closes the start tip and the turn window wherever they are open, then waits
		// half a second. Sixty rounds without a ranking is a failure.
		for (int i = 0; i < 60; i++)
		{
			foreach (var host in hosts)
			{
				var screen = host.Do("show");
				if (screen.Contains("[LeaderBoard]"))
					return screen;
				if (screen.Contains("[StartTip]"))
					host.Do("click StartTip/ButtonOk");
				if (screen.Contains("[TurnWindow]"))
					host.Do("click TurnWindow/ButtonOk");
				host.Do("wait 0.5");
			}
		}
		throw new Exception("the match did not end");
	}

	[Fact]
	public void SavedProgressLoadsAndAWonMatchAgainstABotGivesXpAndTheLevelUpGold()
	{
		var data = HostSession.NewDataPath();
		var save = Path.Combine(data, "server.json");
		var server = StartServer(save);
		string id;
		using (var host = Connect(data, server))
		{
			Until(host, () => host.Game.Player.ID != null);
			id = (string)host.Game.Player.ID;
		}
		// The save is edited while the server is stopped, then read again when it restarts.
		// Experience 98 lies just under level 2 at 100.
		server.Stop();
		var saved = JObject.Parse(File.ReadAllText(save));
		saved[id]["exp"] = 98;
		saved[id]["gold"] = 70;
		File.WriteAllText(save, saved.ToString());
		server = StartServer(save);
		using (var host = Connect(data, server))
		{
			Until(host, () => host.Game.Player.Experience == 98);
			PlayToTheEnd(host);
			// The turn start that the server sends after the last turn must not reopen the turn window.
			var screen = host.Do("wait 1", "show");
			Assert.Contains("Container/Rank/Name: Alice", screen);
			Assert.DoesNotContain("[TurnWindow]", screen);
			screen = host.Do("click ButtonContinue", "wait 5", "show");
			Assert.Contains("Status: Victory!", screen);
			Assert.DoesNotContain("[TurnWindow]", screen);
			Assert.Contains("[RewardWindow]\n  Gold: 50 gold\n  LevelUp: Level up!", screen);
			// The win adds 5 experience, 98 to 103, which crosses 100, and 50 gold, 70 to 120.
			Assert.Equal(103, (int)host.Game.Player.Experience);
			Assert.Equal(120, (int)host.Game.Player.Gold);
			host.Do("click RewardWindow/ButtonOk", "click PostScreen/ButtonAd", "wait 4");
			// The ad adds 5 more experience, to 108, and then its button goes away. The same 108
			// reaches the server's save.
			Assert.Equal(108, (int)host.Game.Player.Experience);
			Assert.DoesNotContain("ButtonAd", host.Do("show"));
			Assert.Contains("[Menu]", host.Do("click PostScreen/ButtonContinue", "show"));
		}
		Assert.Equal(108, (int)JObject.Parse(File.ReadAllText(save))[id]["exp"]);
		server.Stop();
	}

	[Fact]
	public void PromoPacksBoughtOnTheDeviceAddTheirGoldToSavedProgress()
	{
		var data = HostSession.NewDataPath();
		// A bot wait of a minute keeps any match from starting during the test.
		var server = StartServer(Path.Combine(data, "server.json"), botWaitMs: 60000);
		using (var host = Connect(data, server))
			Until(host, () => File.Exists(Path.Combine(data, "server.json")));
		// The promo bought on the device is written into the prefs between runs. On the next
		// connect its 500 gold is added to the 50 the saved progress already holds.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"purchased_gold_promo1\": 1}");
		using (var host = Connect(data, server))
		{
			Until(host, () => host.Game.Player.Gold == 550);
			Assert.Contains("[RewardWindow]\n  Gold: 500 gold", host.Do("show"));
		}
		server.Stop();
	}

	[Fact]
	public void WithoutNetworkOnlyTheNotRespondingScreenShows()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			// Reachability is set on the UnityEngine stub that the host loaded, not on one in the
			// test's own context.
			host.Type("UnityEngine.Application").GetField("internetReachability").SetValue(null, host.Enum("UnityEngine.NetworkReachability", "NotReachable"));
			var screen = host.Do("click ButtonOnline", "show");
			Assert.Contains("[NotRespondingScreen]", screen);
			Assert.Contains("Connectivity: NotReachable", screen);
			Assert.DoesNotContain("NickWindow", screen);
			Assert.False(host.Static("SocketController", "IsConnected"));
		}
	}

	[Fact]
	public void NoGameInTimeShowsTheNotRespondingScreen()
	{
		var data = HostSession.NewDataPath();
		// No bot ever joins, so the host waits for a game until it gives up, within 60 seconds.
		var server = StartServer(Path.Combine(data, "server.json"), botWaitMs: 600000);
		using (var host = Connect(data, server))
		{
			Assert.Contains("[WaitingScreen]", host.Do("wait 1", "show"));
			Assert.Contains("[NotRespondingScreen]", host.Do("wait 60", "show"));
		}
		server.Stop();
	}

	[Fact]
	public void TwoHostsPlayEachOtherAndWhenTheRoomsHostLeavesTheOtherPlaysTheBotAndSkipsIt()
	{
		// Three seats but only two hosts, so after 1.5 s a bot fills the third. Twelve cards let
		// the match run on after a player leaves.
		var server = StartServer(Path.Combine(HostSession.NewDataPath(), "server.json"), roomSize: 3, botWaitMs: 1500, deckSize: 12);
		var alice = Connect(HostSession.NewDataPath(), server, "Alice");
		var bob = Connect(HostSession.NewDataPath(), server, "Bob");
		Until(new[] { alice, bob }, () => alice.Do("show").Contains("board") && bob.Do("show").Contains("board"));
		Assert.Contains("Alice (remote)", bob.Do("show"));
		Assert.Contains("Bob (remote)", alice.Do("show"));
		// Whichever host runs the room leaves, so that the other must take over.
		var leaving = (bool)alice.Static("MultiplayerController", "Instance").IsHost ? alice : bob;
		var staying = leaving == alice ? bob : alice;
		var left = leaving == alice ? "Alice" : "Bob";
		Assert.Contains("(AI) (remote)", staying.Do("show"));
		leaving.Dispose();
		// The staying host must see the leaver marked disconnected and become the room's host. Its
		// bot then no longer shows as remote.
		Until(staying, () => staying.Do("show").Contains(left + " (remote) disconnected") && staying.Static("MultiplayerController", "Instance").IsHost);
		Assert.DoesNotContain("(AI) (remote)", staying.Do("show"));
		var screen = "";
		for (int i = 0; i < 12 && !screen.Contains("[LeaderBoard]"); i++)
		{
			screen = staying.Do("show");
			// The player who left must never become the current player, marked with an asterisk.
			Assert.DoesNotContain("* " + left, screen);
			staying.Do("click TurnWindow/ButtonOk", "click StartTip/ButtonOk", "wait 1");
		}
		Assert.True(Rows(screen).Count(c => "RGBY".Contains(c)) > 0);
		staying.Dispose();
		server.Stop();
	}

	static string Rows(string screen)
	{
		// Joins the board rows without separators, so the caller can count gem letters across
		// them.
		return string.Concat(screen.Split('\n').Where(l => l.Length > 3 && l.StartsWith("  ") && char.IsDigit(l[2])));
	}
}
