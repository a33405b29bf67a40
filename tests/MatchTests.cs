/*
 * Drives local matches through a fresh host per test, the way a player would, by sending menu
 * clicks and board presses and reading back the printed screen. The helpers chain in a fixed
 * order: Setup picks players and mode, ButtonStart and the start tip's OK open the board, then
 * Place and Swap make moves. Cards are planted straight into the game's objects so a match can end
 * in a few moves. Board rows are read from the printed screen. Tile names are column then row:
 * Tile43 is column 4 of row 3, which the expected rows bear out.
 */
using System.Linq;
using Xunit;

/// <summary>Setting up and playing a local match, and the board's rules.</summary>
public class MatchTests
{
	/// <summary>
	/// The player count starts at two, so it takes players minus two clicks on plus; for three
	/// players that is one click. Returns the screen printed after the mode is chosen.
	/// </summary>
	static string Setup(HostSession host, int players, string mode = "ButtonPlayNormal")
	{
		host.Do("click ButtonPlay", "click ButtonLocal");
		for (int i = 2; i < players; i++)
			host.Do("click Players/Button_plus");
		return host.Do("click " + mode, "show");
	}

	/// <summary>Gives the first player the straight card (Red/Green, five in a row), the others the next cards.</summary>
	static void StraightCardForFirst(HostSession host)
	{
		var game = host.Game;
		// Player i gets deck card i alone. Array.CreateInstance uses the Card type as the host
		// loaded it, so the array's element type matches the field it is assigned to.
		for (int i = 0; i < ((System.Array)game.players).Length; i++)
		{
			var cards = System.Array.CreateInstance(host.Type("Card"), 1);
			cards.SetValue(game.deck.cards[i], 0);
			game.players[i].cards = (dynamic)cards;
		}
	}

	static string Place(HostSession host, string color, string tile, bool turnWindow = true)
	{
		// Pass false when the move comes without the turn window, as after an AI's turn or an
		// undo.
		if (turnWindow)
			host.Do("click TurnWindow/ButtonOk");
		return host.Do("press Palette/" + color, "release Palette/" + color, "press Board/Tile" + tile, "release Board/Tile" + tile, "show");
	}

	static string Swap(HostSession host, string a, string b)
	{
		host.Do("click TurnWindow/ButtonOk");
		return host.Do("press Board/Tile" + a, "release Board/Tile" + a, "press Board/Tile" + b, "release Board/Tile" + b, "show");
	}

	static string Rows(string screen)
	{
		// Keeps only the board's rows: lines that start with two spaces followed by a digit at
		// index 2, the row number.
		return string.Join("\n", screen.Split('\n').Where(l => l.Length > 3 && l.StartsWith("  ") && char.IsDigit(l[2])));
	}

	[Fact]
	public void SetupCountsPlayersNamesThemAndGoesBack()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			host.Do("click ButtonPlay", "click ButtonLocal");
			// At the minimum of two players, minus is refused with an error.
			Assert.StartsWith("error:", host.Do("click Players/Button_minus"));
			host.Do("click Players/Button_plus", "click Players/Button_plus");
			Assert.Contains("Count/Text: 4", host.Do("show"));
			var screen = host.Do("click Players/Button_minus", "click ButtonPlayElimination", "show");
			Assert.True(host.Game.isElimination);
			Assert.Contains("NameField#2/Input: [Player 3]", screen);
			Assert.DoesNotContain("NameField#3", screen);
			screen = host.Do("type NameField#1/Input Bartholomew the Great", "click NameField#2/AI", "show");
			// The input keeps only the first 12 characters, including the trailing space, and the
			// game takes the name as it is shown.
			Assert.Contains("NameField#1/Input: [Bartholomew ]", screen);
			Assert.Equal("Bartholomew ", host.Game.players[1].name);
			Assert.True(host.Game.players[2].isAI);
			Assert.Equal(3, ((System.Array)host.Game.players).Length);
			Assert.Contains("[PlayersNumber]", host.Do("click Players/ButtonBack", "show"));
		}
	}

	[Fact]
	public void HumansPlaceSwapAndFinishACardThenTheRankingShows()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			Setup(host, 3);
			host.Do("click ButtonStart");
			StraightCardForFirst(host);
			var screen = host.Do("click StartTip/ButtonOk", "show");
			Assert.Contains("[TurnWindow]", screen);
			Assert.Contains(", GameMusic", screen);
			Place(host, "Red", "43");
			Place(host, "Red", "23");
			Place(host, "Green", "53");
			screen = Swap(host, "43", "53");
			// Red at 43, Red at 23 and Green at 53, with the white gem at 33; the swap exchanges
			// 43 and 53, giving R W G R in columns 2 to 5.
			Assert.Contains("3  . . R W G R .", screen);
			// Red at 13 completes R R W G R across columns 1 to 5, the first player's card, so the
			// match ends.
			screen = Place(host, "Red", "13");
			Assert.Contains("[LeaderBoard]", screen);
			Assert.Contains("Player 1 matched", screen);
			var rows = screen.Split('\n').Where(l => l.Contains("Container/Rank")).ToArray();
			// Players 2 and 3 have matched nothing and share rank 2.
			Assert.Equal(new[] { "1.", "Player 1", "2.", "Player 2", "2.", "Player 3" }, rows.Select(r => r.Substring(r.IndexOf(": ") + 2).Trim()).ToArray());
			screen = host.Do("click ButtonContinue", "show");
			Assert.Contains("[Menu]", screen);
			Assert.DoesNotContain("board", screen);
		}
	}

	[Fact]
	public void AnAIPlayerMovesByItself()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			Setup(host, 2);
			host.Do("click NameField#1/AI", "click ButtonStart", "click StartTip/ButtonOk");
			// With an AI in the match, the human's first move goes in without clicking the turn
			// window's OK.
			var before = Place(host, "Red", "43", false);
			Assert.Contains("* Player 2 (AI)", before);
			// The wait lets the AI take its turn, which must change the board and hand the turn
			// back.
			var after = host.Do("wait 2", "show");
			Assert.Contains("* Player 1", after);
			Assert.NotEqual(Rows(before), Rows(after));
		}
	}

	[Fact]
	public void AGemNextToNothingIsRefused()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			Setup(host, 2);
			host.Do("click ButtonStart", "click StartTip/ButtonOk");
			// Tile00 touches no gem, so the red is not placed and the turn stays with player 1.
			var screen = Place(host, "Red", "00");
			Assert.Contains("0  . . . . . . .", screen);
			Assert.Contains("* Player 1", screen);
			// Tile32 lies next to the white gem at 33, so it is accepted using the colour still
			// picked, and the turn passes.
			Assert.Contains("* Player 2", host.Do("press Board/Tile32", "release Board/Tile32", "show"));
		}
	}

	[Fact]
	public void TheLastSwappedPairCannotBeSwappedBack()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			Setup(host, 2);
			host.Do("click ButtonStart", "click StartTip/ButtonOk");
			Place(host, "Red", "43");
			// The second player swaps white and red.
			Assert.Contains("3  . . . R W . .", Swap(host, "33", "43"));
			// The first player tries the same pair back. It is refused, so the row and the turn
			// stay unchanged.
			var screen = Swap(host, "33", "43");
			Assert.Contains("3  . . . R W . .", screen);
			Assert.Contains("* Player 1", screen);
		}
	}

	[Fact]
	public void AcceptingMovesWaitsAndUndoTakesBack()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			host.Do("click ButtonSettings", "click Accept", "click ButtonReturn");
			Setup(host, 2);
			host.Do("click ButtonStart", "click StartTip/ButtonOk");
			var screen = Place(host, "Red", "43");
			Assert.Contains("waiting for accept", screen);
			screen = host.Do("click ButtonUndo", "show");
			// The undo removes the red at 43 and keeps the same turn, so the next move needs no
			// turn window.
			Assert.Contains("3  . . . W . . .", screen);
			screen = Place(host, "Blue", "34", false);
			Assert.Contains("* Player 1", screen);
			Assert.Contains("* Player 2", host.Do("click ButtonAccept", "show"));
		}
	}

	[Fact]
	public void TimerPassesTheTurnAtZero()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			host.Do("click ButtonSettings", "click Timer", "click ButtonReturn");
			Setup(host, 2);
			host.Do("click ButtonStart", "click StartTip/ButtonOk", "click TurnWindow/ButtonOk", "wait 20");
			var left = host.Do("show").Split('\n').First(l => l.StartsWith("time left: "));
			// After 20 seconds, between 9 and 10 remain, so waiting 11 more runs past zero.
			Assert.InRange(float.Parse(left.Substring(11)), 9f, 10f);
			Assert.Contains("* Player 2", host.Do("wait 11", "show"));
		}
	}

	[Fact]
	public void EliminationKnocksOutABlockedPlayer()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			Setup(host, 2, "ButtonPlayElimination");
			host.Do("click ButtonStart", "click StartTip/ButtonOk");
			var game = host.Game;
			StraightCardForFirst(host);
			var other = System.Array.CreateInstance(host.Type("Card"), 1);
			other.SetValue(game.deck.cards[5], 0);
			game.players[1].cards = (dynamic)other;
			dynamic board = host.Static("Board", "instance");
			// Blue and Yellow, the second player's colours, are nowhere, and two tiles are left.
			for (int x = 0; x < 7; x++)
				for (int y = 0; y < 7; y++)
					if (board.map[x, y].ToString() == "None" && !(y == 0 && x < 2))
						((System.Array)board.map).SetValue(host.Enum("GemColor", y == 3 ? "Green" : "Red"), x, y);
			// Red at 10 fills one of the two free tiles, which leaves player 2 unable to use its
			// colours.
			var screen = Place(host, "Red", "10");
			Assert.Contains("Player 2 out", screen);
			Assert.Contains("[LeaderBoard]", screen);
		}
	}

	[Fact]
	public void RotatingTheBoardSnapsToQuarterTurns()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			Setup(host, 2);
			host.Do("click ButtonStart", "click StartTip/ButtonOk", "click TurnWindow/ButtonOk");
			Assert.Contains("board (angle 90)", host.Do("click ButtonRight", "wait 1", "show"));
			Assert.Contains("board (angle 0)", host.Do("click ButtonLeft", "wait 1", "show"));
			// The drag across RotateArea moves 100 pixels left and 100 down, and the board still
			// settles on a quarter turn. Each wait gives the rotation time to snap.
			Assert.Contains("board (angle 90)", host.Do("drag RotateArea 540 860 440 960", "wait 1", "show"));
		}
	}

	[Fact]
	public void StepperHidesItsButtonsAtTheLimits()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			host.Do("click ButtonPlay", "click ButtonLocal");
			// The card count starts at its minimum, so minus is hidden.
			Assert.DoesNotContain("Cards/Button_minus", host.Do("show"));
			var screen = host.Do("click Cards/Button_plus", "click Cards/Button_plus", "show");
			Assert.Contains("Cards/Text: 3", screen);
			// Two clicks reach 3, the maximum, and hide plus.
			Assert.DoesNotContain("Cards/Button_plus", screen);
			Assert.Contains("Cards/Button_minus", screen);
		}
	}
}
