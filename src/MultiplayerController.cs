/*
 * Runs the online match over SocketController, whose messages all arrive in _onMessage and are
 * dispatched by event name. GAME_STARTED builds the players from the room and starts the board,
 * and TURN_STARTED hands the turn to the named player. Remote players' placed or swapped gems go
 * through Board.ApplyMove. Whichever client is host plays the bots, and on HOST_CHANGED the bots
 * switch between local and remote.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The online match: finds a game, builds its players, follows the server's turns, sends this
/// client's moves and applies the others'. The room's host client plays the bots.
/// </summary>
public class MultiplayerController : MonoBehaviour
{
	public static MultiplayerController Instance;

	public GameObject goWaiting;
	public GameObject goConnect;
	public GoldPromoProduct PromoGold;

	private OnlineGameData _game;
	private string _hostId;

	void Awake()
	{
		Instance = this;
		SocketController.OnMessage += _onMessage;
	}

	void OnDestroy()
	{
		SocketController.OnMessage -= _onMessage;
	}

	public bool IsHost
	{
		// False until a game has named a host, because _hostId starts null.
		get { return _hostId != null && _hostId == SocketController.instance.playerId; }
	}

	/// <summary>
	/// Sends the profile: name, experience, the unlocked skins and cheers, gold and the promo packs
	/// bought on this device.
	/// </summary>
	public void saveData()
	{
		if (!SocketController.IsConnected)
			return;
		GameController gc = GameController.instance;
		Player player = gc.Player;
		SocketController.instance.saveData(
			player.name,
			player.Experience,
			string.Join(",", gc.CardSkins.Where(e => e.IsUnlocked).Select(e => e.name).ToArray()),
			player.Gold,
			string.Join(",", gc.Cheers.Where(e => e.IsUnlocked).Select(e => e.name).ToArray()),
			string.Join(",", GoldPromoProduct.BoughtPacks));
	}

	public void FindGame()
	{
		GameController gc = GameController.instance;
		SocketController.instance.emit(WebEvent.FIND_GAME, new OnlinePlayer
		{
			playerId = SocketController.instance.playerId,
			name = gc.Player.name,
			exp = gc.Player.Experience,
			card_skin = gc.CurrentCardSkin.name
		});
	}

	public void StopSearching()
	{
		SocketController.instance.emit(WebEvent.STOP_SEARCHING, new OnlinePlayer { playerId = SocketController.instance.playerId });
	}

	/// <summary>
	/// Sends the action of the turn, if any, then ends the turn.
	/// </summary>
	public void SendTurn(Player player, OnlineMoveData move)
	{
		// A turn that ended with no action, such as when the timer ran out, sends only END_TURN.
		if (move != null)
		{
			move.playerId = player.ID;
			move.name = player.name;
			// A move with no colour is a swap of tile0 and tile1; a move with a colour places a
			// gem on tile0.
			SocketController.instance.emit(string.IsNullOrEmpty(move.color) ? WebEvent.SWAP_GEMS : WebEvent.PLACE_GEM, move);
		}
		SocketController.instance.emit(WebEvent.END_TURN, new OnlineMoveData { playerId = player.ID, name = player.name });
	}

	/// <summary>
	/// Leaves the room.
	/// </summary>
	public void EndGame()
	{
		if (_game != null)
			SocketController.instance.emit(WebEvent.END_GAME, new OnlineGameData { roomId = _game.roomId });
		_game = null;
		GameController.instance.IsMultiplayer = false;
	}

	void _onMessage(string eventName, JToken data)
	{
		switch (eventName)
		{
			case WebEvent.GAME_STARTED:
				_startGame(data["game"].ToObject<OnlineGameData>(), data["state"].ToObject<OnlineGameState>());
				break;
			case WebEvent.TURN_STARTED:
				_startTurn(data.ToObject<OnlineTurnData>().currentId);
				break;
			case WebEvent.GEM_PLACED:
			case WebEvent.GEMS_SWAPPED:
				OnlineMoveData move = data.ToObject<OnlineMoveData>();
				Player mover = _find(move.playerId);
				// Only moves by a remote player whose turn the board is showing are applied. Moves
				// by this client's own players, including bots the host plays locally, were
				// already applied by the board.
				if (mover != null && mover.isRemote && Board.instance.currentPlayer == mover)
					Board.instance.ApplyMove(move);
				break;
			case WebEvent.PLAYER_DISCONNECTED:
				Player left = _find((string)data["playerId"]);
				if (left != null)
					foreach (Card card in left.cards)
						card.IsPlayerDisconnected = true;
				break;
			case WebEvent.HOST_CHANGED:
				_hostId = (string)data["newHostId"];
				_updateBots();
				break;
		}
	}

	void _startGame(OnlineGameData game, OnlineGameState state)
	{
		GameController gc = GameController.instance;
		_game = game;
		_hostId = game.hostId;
		gc.players = game.players.Select(_player).ToArray();
		gc.isElimination = false;
		gc.IsMultiplayer = true;
		goWaiting.SetActive(false);
		// The server sends milliseconds, so 30000 becomes a 30-second turn.
		Board.instance.turnTime = state.turnTimeMs / 1000f;
		gc.startGame();
		_startTurn(state.currentPlayerId);
	}

	Player _player(OnlinePlayer online)
	{
		GameController gc = GameController.instance;
		// The local player keeps its own Player object. Any other player gets a new one, and a bot
		// is local (not remote) only when this client is host.
		Player player = online.playerId == SocketController.instance.playerId ? gc.Player : new Player
		{
			name = online.name,
			ID = online.playerId,
			isAI = online.isBot,
			isRemote = !(online.isBot && IsHost),
			skin = gc.CardSkins.FirstOrDefault(s => s.name == online.card_skin) ?? gc.CardSkins[0]
		};
		// Each online player holds exactly one card: the deck card whose cardId, as text, equals
		// the server's. First throws if none matches.
		player.cards = new[] { gc.deck.cards.First(c => c.cardId.ToString() == online.cardId) };
		return player;
	}

	void _startTurn(string playerId)
	{
		Player player = _find(playerId);
		// Ignored when the board is hidden or the match is over.
		if (player == null || !Board.instance.gameObject.activeSelf || Board.instance.IsOver)
			return;
		Board.instance.currentPlayer = player;
		GameController.instance.gui.startGame();
	}

	void _updateBots()
	{
		if (_game == null)
			return;
		foreach (Player bot in GameController.instance.players.Where(p => p.isAI))
			bot.isRemote = !IsHost;
		Player current = Board.instance.currentPlayer;
		if (current != null && current.isAI && IsHost)
			Board.instance.currentPlayer = current;
	}

	Player _find(string playerId)
	{
		return _game == null ? null : GameController.instance.players.FirstOrDefault(p => p.ID == playerId);
	}
}
