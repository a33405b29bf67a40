using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match: the grid of tiles and its gems, whose turn it is, the moves, the card checks at each
/// turn's end and the end of the match. A move names a tile by two digits "xy".
/// </summary>
public class Board : MonoBehaviour
{
	public static Board instance;

	public TileView tilePrefab;
	[Range(3, 10)]
	public int size = 7;
	public float tileSpacing = 1f;
	public GemSelect[] palette;
	public HoldedGem holdedGem;
	public Slider timeBar;
	public GameObject goTurnWindow;
	public Text turnText;
	public Text playerText;
	public Transform cardContainer;
	public GameObject cross;
	public GameObject acceptButtons;
	public float animTime = 0.5f;
	public float winGemHeight = 1f;
	public float turnTime = 30f;
	public float aiDelay = 1f;

	[NonSerialized]
	public float Angle;
	[NonSerialized]
	public GemColor[,] map;
	[NonSerialized]
	public Dictionary<GemColor, int> gemCount = new Dictionary<GemColor, int>();

	public bool gemPlaced { get; private set; }
	public bool gemsSwapped { get; private set; }
	public bool WaitingForAccept { get; private set; }
	public bool ShowTurn { get; private set; }
	public float timeLeft { get; private set; }
	public bool IsOver { get { return _over; } }

	private BaseTileView[,] _tiles;
	private GemColor _color;
	private BaseTileView _selected;
	private BaseTileView[] _lastSwap = new BaseTileView[0];
	private BaseTileView[] _swap;
	private OnlineMoveData _move;
	private Player _current;
	private bool _turnEnded, _over;
	private List<Player> _winners = new List<Player>();
	private List<List<Player>> _outRounds = new List<List<Player>>();

	void Awake()
	{
		instance = this;
		map = new GemColor[size, size];
		_tiles = new BaseTileView[size, size];
		for (int x = 0; x < size; x++)
		{
			for (int y = 0; y < size; y++)
			{
				TileView tile = Instantiate(tilePrefab);
				tile.name = "Tile" + x + y;
				tile.transform.SetParent(transform, false);
				tile.transform.localPosition = new Vector3((x - (size - 1) / 2f) * tileSpacing, 0, (y - (size - 1) / 2f) * tileSpacing);
				tile.x = x;
				tile.y = y;
				_tiles[x, y] = tile;
			}
		}
		foreach (GemSelect gem in palette)
			gem.onClick += _pickColor;
		_count();
		// The board stays hidden until a match starts.
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		GameController.instance.gui.hud.SetActive(false);
	}

	public bool isPaused
	{
		get { return GameController.instance.isPaused || GameController.instance.gui.goPause.activeSelf; }
	}

	/// <summary>
	/// With accepting moves on, an action waits until the player accepts it or takes it back.
	/// </summary>
	public bool acceptMoves
	{
		get { return PlayerPrefs.GetInt("accept", 0) == 1; }
		set { PlayerPrefs.SetInt("accept", value ? 1 : 0); }
	}

	public bool cardCross
	{
		get { return cross.activeSelf; }
		set { cross.SetActive(value); }
	}

	public IEnumerable<Player> outPlayers
	{
		get { return _outRounds.SelectMany(r => r); }
	}

	/// <summary>
	/// Empties the grid but for the white gem in the centre; the first player starts, unless the
	/// server names the first player of an online match.
	/// </summary>
	public void StartMatch()
	{
		GameController gc = GameController.instance;
		_over = false;
		_outRounds.Clear();
		_winners.Clear();
		_lastSwap = new BaseTileView[0];
		foreach (BaseTileView tile in _tiles)
		{
			map[tile.x, tile.y] = GemColor.None;
			tile.placeGem(GemColor.None, true);
			tile.lastSwapped = false;
		}
		_setGem(size / 2, size / 2, GemColor.White, true);
		foreach (Card card in gc.players.SelectMany(p => p.cards))
		{
			card.isMatched = false;
			card.IsPlayerDisconnected = false;
		}
		if (timeBar)
			timeBar.gameObject.SetActive(gc.useTimer);
		if (!gc.IsMultiplayer)
			currentPlayer = gc.players[0];
	}

	/// <summary>
	/// Setting the player starts their turn.
	/// </summary>
	public Player currentPlayer
	{
		get { return _current; }
		set
		{
			GameController gc = GameController.instance;
			_current = value;
			gemPlaced = gemsSwapped = WaitingForAccept = _turnEnded = false;
			_move = null;
			_swap = null;
			acceptButtons.SetActive(false);
			deselectTile();
			_pickColor(GemColor.None);
			timeLeft = turnTime;
			cardCross = false;
			playerText.text = value.name;
			turnText.text = value.name;
			for (int i = 0; i < cardContainer.childCount; i++)
				Destroy(cardContainer.GetChild(i).gameObject);
			if (value.skin)
				Instantiate(value.skin.Look).transform.SetParent(cardContainer, false);
			setTipsActive(gc.isTipped);
			// With more than one human at the device, the turn window names the player first.
			ShowTurn = !gc.IsMultiplayer && !value.isAI && gc.players.Count(p => !p.isAI) > 1;
			if (value.isAI && !value.isRemote)
				StartCoroutine(_aiTurn(value));
		}
	}

	void Update()
	{
		GameController gc = GameController.instance;
		if (ShowTurn && !gc.gui.anyWindowOpened)
		{
			ShowTurn = false;
			goTurnWindow.SetActive(true);
		}
		if (!gc.isPlaying || _over || _turnEnded || _current == null || !gc.useTimer || isPaused || gc.gui.anyWindowOpened)
			return;
		timeLeft -= Time.deltaTime;
		if (timeBar)
			timeBar.value = timeLeft / turnTime;
		// At zero the turn passes, with the action that waits for acceptance.
		if (timeLeft <= 0 && !_current.isRemote)
			EndTurn();
	}

	/// <summary>
	/// Highlights the empty tiles where a gem may go.
	/// </summary>
	public void setTipsActive(bool active)
	{
		// The tiles are refreshed at each turn; a hidden board has nothing to show.
		if (!gameObject.activeInHierarchy)
			return;
		foreach (BaseTileView tile in _tiles)
			tile.isHighlighted = active && _canPlace(tile);
	}

	public void deselectTile()
	{
		_selected = null;
		_refreshStates();
	}

	/// <summary>
	/// A click of the current local player: an empty tile takes the picked colour; a gem is picked,
	/// and a second gem beside it is swapped with it.
	/// </summary>
	public void tileClicked(BaseTileView tile)
	{
		if (_over || _current == null || GameController.instance.gui.anyWindowOpened || isPaused || _current.isAI || _current.isRemote
			|| WaitingForAccept || gemPlaced || gemsSwapped || goTurnWindow.activeSelf || ShowTurn)
			return;
		if (map[tile.x, tile.y] == GemColor.None)
		{
			if (_color != GemColor.None)
				ApplyMove(new OnlineMoveData { color = _color.ToString(), tile0 = _name(tile) });
			return;
		}
		_pickColor(GemColor.None);
		if (_selected != null && _selected != tile && _canSwap(_selected, tile))
		{
			ApplyMove(new OnlineMoveData { tile0 = _name(_selected), tile1 = _name(tile) });
			return;
		}
		_selected = _selected == tile ? null : tile;
		_refreshStates();
	}

	/// <summary>
	/// The one path of every action, local, AI or remote: a colour places a gem on tile0, no colour
	/// swaps tile0 and tile1. A move that breaks the rules is refused.
	/// </summary>
	public bool ApplyMove(OnlineMoveData move)
	{
		if (_over || _turnEnded || gemPlaced || gemsSwapped)
			return false;
		BaseTileView a = _tile(move.tile0);
		if (a == null)
			return false;
		if (!string.IsNullOrEmpty(move.color))
		{
			GemColor color = (GemColor)Enum.Parse(typeof(GemColor), move.color);
			if (color == GemColor.None || color == GemColor.White || !_canPlace(a))
				return false;
			_setGem(a.x, a.y, color, false);
			gemPlaced = true;
		}
		else
		{
			BaseTileView b = _tile(move.tile1);
			if (b == null || !_canSwap(a, b))
				return false;
			_swapGems(a, b, false);
			_swap = new[] { a, b };
			gemsSwapped = true;
		}
		_move = move;
		deselectTile();
		_pickColor(GemColor.None);
		setTipsActive(GameController.instance.isTipped);
		if (acceptMoves && !_current.isAI && !_current.isRemote)
		{
			WaitingForAccept = true;
			acceptButtons.SetActive(true);
		}
		else
		{
			EndTurn();
		}
		return true;
	}

	public void Accept()
	{
		if (WaitingForAccept)
			EndTurn();
	}

	/// <summary>
	/// Takes back the action that waits for acceptance.
	/// </summary>
	public void Undo()
	{
		if (!WaitingForAccept)
			return;
		if (gemPlaced)
		{
			BaseTileView tile = _tile(_move.tile0);
			_setGem(tile.x, tile.y, GemColor.None, true);
		}
		else
		{
			_swapGems(_swap[0], _swap[1], true);
		}
		gemPlaced = gemsSwapped = WaitingForAccept = false;
		_move = null;
		_swap = null;
		acceptButtons.SetActive(false);
		setTipsActive(GameController.instance.isTipped);
	}

	/// <summary>
	/// Ends the turn: the action goes out in an online match, every player's cards are checked at
	/// the white gem, and the match ends or the next player's turn starts.
	/// </summary>
	public void EndTurn()
	{
		if (_turnEnded || _over)
			return;
		GameController gc = GameController.instance;
		_turnEnded = true;
		WaitingForAccept = false;
		acceptButtons.SetActive(false);
		_lastSwap = _swap ?? new BaseTileView[0];
		foreach (BaseTileView tile in _tiles)
			tile.lastSwapped = _lastSwap.Contains(tile);
		if (gc.IsMultiplayer && !_current.isRemote)
			MultiplayerController.Instance.SendTurn(_current, _move);
		if (_checkCards())
		{
			_endMatch();
			return;
		}
		if (!gc.IsMultiplayer)
			currentPlayer = _nextPlayer();
	}

	/// <summary>
	/// The move the AI picks for the player, or the first free place for its colour when it sees
	/// no gain.
	/// </summary>
	public OnlineMoveData AIMove(Player player)
	{
		GameController gc = GameController.instance;
		Card[] cards = gc.players.SelectMany(p => p.cards).ToArray();
		int[] last = _lastSwap.Length == 2 ? new[] { _lastSwap[0].x, _lastSwap[0].y, _lastSwap[1].x, _lastSwap[1].y } : new[] { -1, -1, -1, -1 };
		GemColor[,] board = (GemColor[,])map.Clone();
		OnlineMoveData move = gc.isElimination
			? AIController.GetBestMoveElimination(player, board, cards, last[0], last[1], last[2], last[3])
			: AIController.GetBestMoveStandard(player, board, cards, last[0], last[1], last[2], last[3]);
		if (move.tile0 == null)
		{
			BaseTileView free = _tiles.Cast<BaseTileView>().FirstOrDefault(_canPlace);
			if (free != null)
			{
				move.color = player.cards[0].color1.ToString();
				move.tile0 = _name(free);
			}
		}
		move.playerId = player.ID;
		move.name = player.name;
		return move;
	}

	IEnumerator _aiTurn(Player player)
	{
		yield return new WaitForSeconds(aiDelay);
		while (GameController.instance.gui.anyWindowOpened || isPaused)
			yield return null;
		if (_current != player || _over || _turnEnded)
			yield break;
		if (!ApplyMove(AIMove(player)))
			EndTurn();
	}

	bool _checkCards()
	{
		GameController gc = GameController.instance;
		int wx = 0, wy = 0, matched;
		foreach (BaseTileView tile in _tiles)
		{
			if (map[tile.x, tile.y] == GemColor.White)
			{
				wx = tile.x;
				wy = tile.y;
			}
		}
		List<Player> active = gc.players.Where(p => !outPlayers.Contains(p) && !p.cards.Any(c => c.IsPlayerDisconnected)).ToList();
		foreach (Card card in active.SelectMany(p => p.cards))
			card.isMatched = card.checkCard(ref map, wx, wy, out matched);
		_winners = active.Where(p => p.cards.All(c => c.isMatched)).ToList();
		if (gc.isElimination)
		{
			List<Player> blocked = active.Where(p => !_winners.Contains(p) && p.cards.Any(c => !c.isMatched && c.blocked)).ToList();
			if (blocked.Count > 0)
				_outRounds.Add(blocked);
			if (blocked.Contains(_current))
				cardCross = true;
		}
		return _winners.Count > 0 || active.Count(p => !outPlayers.Contains(p)) <= 1 || !_tiles.Cast<BaseTileView>().Any(_canPlace);
	}

	/// <summary>
	/// Ranks the players: the winners 1, then the players still in, then those out, a later one
	/// better; players of one group share a rank.
	/// </summary>
	void _endMatch()
	{
		GameController gc = GameController.instance;
		_over = true;
		List<List<Player>> groups = new List<List<Player>> { _winners };
		groups.Add(gc.players.Where(p => !_winners.Contains(p) && !outPlayers.Contains(p) && !p.cards.Any(c => c.IsPlayerDisconnected)).ToList());
		for (int i = _outRounds.Count - 1; i >= 0; i--)
			groups.Add(_outRounds[i]);
		groups.Add(gc.players.Where(p => p.cards.Any(c => c.IsPlayerDisconnected)).ToList());
		gc.rankedPlayers.Clear();
		gc.playerRanks.Clear();
		int rank = 1;
		foreach (List<Player> group in groups.Where(g => g.Count > 0))
		{
			foreach (Player player in group)
			{
				gc.rankedPlayers.Add(player);
				gc.playerRanks.Add(rank);
			}
			rank++;
		}
		// The winning cards' cells rise, and the first winner's cheer plays.
		foreach (Card card in _winners.SelectMany(p => p.cards))
		{
			for (int i = 0; i < card.machedX.Length; i++)
			{
				BaseTileView tile = _tiles[card.machedX[i], card.machedY[i]];
				if (tile.gem)
					tile.gem.Win(false);
			}
		}
		Player first = gc.rankedPlayers.FirstOrDefault();
		if (first != null && first.Cheer)
			first.Cheer.Play();
		gc.displayRateWindow();
		gc.gui.buttonContinue.onClick.RemoveAllListeners();
		if (gc.IsMultiplayer)
			gc.gui.buttonContinue.onClick.AddListener(gc.gui.openPostWindow);
		else
			gc.gui.buttonContinue.onClick.AddListener(gc.gui.endGame);
		gc.gui.openRanking();
	}

	Player _nextPlayer()
	{
		Player[] players = GameController.instance.players;
		int i = Array.IndexOf(players, _current);
		do
		{
			i = (i + 1) % players.Length;
		} while (outPlayers.Contains(players[i]) && players[i] != _current);
		return players[i];
	}

	void _pickColor(GemColor color)
	{
		_color = color;
		foreach (GemSelect gem in palette)
			gem.isSelected = color != GemColor.None && gem.color == color;
	}

	void _setGem(int x, int y, GemColor color, bool instant)
	{
		map[x, y] = color;
		_tiles[x, y].placeGem(color, instant);
		_count();
		_refreshStates();
	}

	void _swapGems(BaseTileView a, BaseTileView b, bool instant)
	{
		GemColor color = map[a.x, a.y];
		map[a.x, a.y] = map[b.x, b.y];
		map[b.x, b.y] = color;
		Gem gem = a.gem;
		a.takeGem(b.gem, instant);
		b.takeGem(gem, instant);
		_refreshStates();
	}

	void _count()
	{
		foreach (GemColor color in Enum.GetValues(typeof(GemColor)))
			gemCount[color] = map.Cast<GemColor>().Count(c => c == color);
	}

	void _refreshStates()
	{
		if (_tiles == null)
			return;
		foreach (BaseTileView tile in _tiles)
			tile.state = tile == _selected ? TileState.Selected : map[tile.x, tile.y] == GemColor.None ? TileState.Inactive : TileState.Active;
	}

	bool _canSwap(BaseTileView a, BaseTileView b)
	{
		return map[a.x, a.y] != GemColor.None && map[b.x, b.y] != GemColor.None
			&& Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) == 1
			&& !(_lastSwap.Contains(a) && _lastSwap.Contains(b));
	}

	/// <summary>
	/// A gem may go on an empty tile beside a gem.
	/// </summary>
	bool _canPlace(BaseTileView tile)
	{
		int x = tile.x, y = tile.y;
		return map[x, y] == GemColor.None && ((x > 0 && map[x - 1, y] != GemColor.None) || (x < size - 1 && map[x + 1, y] != GemColor.None)
			|| (y > 0 && map[x, y - 1] != GemColor.None) || (y < size - 1 && map[x, y + 1] != GemColor.None));
	}

	BaseTileView _tile(string name)
	{
		if (string.IsNullOrEmpty(name) || name.Length != 2)
			return null;
		int x = name[0] - '0', y = name[1] - '0';
		return x >= 0 && y >= 0 && x < size && y < size ? _tiles[x, y] : null;
	}

	static string _name(BaseTileView tile)
	{
		return string.Format("{0}{1}", tile.x, tile.y);
	}
}
