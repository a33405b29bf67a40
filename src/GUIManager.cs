/*
 * Drives the game's menu and window UI: it finds its child windows by name, tracks which are open,
 * and wires the player-count and name-entry screens. Starting a local game builds the player
 * array, deals each player random cards from the deck and saves the local player to disk. Going
 * online either opens the nickname window or connects through SocketController, loads the saved
 * player data and then starts matchmaking, in that order. After a match it sorts players by rank
 * for the leaderboard or the post-game window, grants experience, and saves the player locally and
 * on the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// Must sit on a GameObject whose children carry the exact names searched for in Awake; the
/// inspector-assigned windows and prefabs must also be set.
/// </summary>
public class GUIManager : MonoBehaviour
{
	[SerializeField]
	private Color _colorGold;
	[SerializeField]
	private Color _colorSilver;
	[SerializeField]
	private Color _colorBronze;

	[SerializeField]
	private int _minPlayers = 2;

	[SerializeField]
	private int _maxFreePlayers = 3;
	[SerializeField]
	private GameObject _prefabNameField;
	[SerializeField]
	private GameObject _rankPrefab;
	public PostGameWindow PostWindow;

	public Image PostBack;
	public Sprite BackWin;
	public Sprite BackLose;


	[NonSerialized]
	public GameObject goPause;
	[NonSerialized]
	public GameObject goRateUs;
	[NonSerialized]
	public GameObject hud;
	[NonSerialized]
	public List<I18NText> textObjective = new List<I18NText>();

	public List<I18NText> textMode = new List<I18NText>();
	//The button available to press that will continue to the next window 
	[NonSerialized]
	public Button buttonContinue;
	[NonSerialized]
	public List<GameObject> windows = new List<GameObject>();

	[NonSerialized]
	public GameObject startTip;

	public Text TextTrophies;

	public InputField SettingsNick;

	private Button _buttonAddPlayer;
	private Button _buttonSubPlayer;
	private Button _closeSettings;

	private List<Button> _buttonsPlayerNames = new List<Button>();

	private Text _textPlayerCount;
	private ScrollRect _scrollPlayers;
	private Transform _nameContainer;
	private Button _buttonBack;
	private GameObject _goLeaderBoard;
	private Transform _rankContainer;
	private ScrollRect _scrollRank;
	private int _players = 2;
	private int _cards = 1;
	public GameObject NickWindow;
	public GameObject TrophyWindow;
	public GameObject ShopWindow;
	public RewardWindow RewardWindow;
	public CardUnlockWindow CardUnlockWindow;
	public CheerUnlockWindow CheerUnlockWindow;
	public GameObject WaitingScreen;

	/// <summary>
	/// Every lookup here depends on the child hierarchy and its names matching exactly. The windows
	/// list collects the screens that anyWindowOpened checks and endGame hides; TrophyWindow and
	/// ShopWindow come from the inspector rather than the hierarchy, so they are added last. Awake
	/// runs before Start, so these references are ready when Start wires the buttons.
	/// </summary>
	void Awake()
	{
		_buttonAddPlayer = transform.FindChild("PlayersNumber").FindChild("Players").FindChild("Button_plus").GetComponent<Button>();
		_buttonSubPlayer = transform.FindChild("PlayersNumber").FindChild("Players").FindChild("Button_minus").GetComponent<Button>();
		_buttonsPlayerNames.Add(transform.FindChild("PlayersNumber").FindChild("ButtonPlayNormal").GetComponent<Button>());
		_buttonsPlayerNames.Add(transform.FindChild("PlayersNumber").FindChild("ButtonPlayElimination").GetComponent<Button>());
		buttonContinue = transform.FindChild("LeaderBoard").FindChild("ButtonsPanel").FindChild("ButtonContinue").GetComponent<Button>();
		_textPlayerCount = transform.FindChild("PlayersNumber").FindChild("Players").FindChild("Count").FindChild("Text").GetComponent<Text>();
		_scrollPlayers = transform.FindChild("Players").FindChild("Scroll View").GetComponent<ScrollRect>();
		_nameContainer = transform.FindChild("Players").FindChild("Scroll View").FindChild("Viewport").FindChild("Container").FindChild("Container");
		_buttonBack = transform.FindChild("Players").FindChild("ButtonBack").GetComponent<Button>();
		_goLeaderBoard = transform.FindChild("LeaderBoard").gameObject;
		_rankContainer = transform.FindChild("LeaderBoard").FindChild("SettingsContent").FindChild("Scroll View").FindChild("Viewport").FindChild("GameObject").FindChild("Container");
		_scrollRank = transform.FindChild("LeaderBoard").FindChild("SettingsContent").FindChild("Scroll View").GetComponent<ScrollRect>();
		goPause = transform.FindChild("PauseWindow").gameObject;
		goRateUs = transform.FindChild("RateUs").gameObject;
		textObjective.Add(transform.FindChild("StartTip").FindChild("texttip").GetComponent<I18NText>());
		_closeSettings = transform.FindChild("Settings").FindChild("SettingsContent").FindChild("ButtonReturn").GetComponent<Button>();

		windows.Add(transform.FindChild("PlayersNumber").gameObject);
		windows.Add(transform.FindChild("Players").gameObject);
		windows.Add(transform.FindChild("LeaderBoard").gameObject);
		windows.Add(transform.FindChild("Settings").gameObject);
		windows.Add(transform.FindChild("TurnWindow").gameObject);
		windows.Add(transform.FindChild("Start").gameObject);
		windows.Add(transform.FindChild("Help").gameObject);
		windows.Add(transform.FindChild("Menu").gameObject);
		windows.Add(transform.FindChild("Delay").gameObject);
		windows.Add(transform.FindChild("PrivateLobby").gameObject);
		windows.Add(transform.FindChild("JoinGame").gameObject);
		windows.Add(transform.FindChild("HostGame").gameObject);
		windows.Add(transform.FindChild("WaitingScreen").gameObject);
		windows.Add(transform.FindChild("PostScreen").gameObject);
		windows.Add(transform.FindChild("NotRespondingScreen").gameObject);
		startTip = transform.FindChild("StartTip").gameObject;
		windows.Add(startTip);
		windows.Add(transform.FindChild("ExitWindow").gameObject);
		windows.Add(transform.FindChild("PauseWindow").gameObject);
		hud = transform.FindChild("HUD").gameObject;

		windows.Add(TrophyWindow);
		windows.Add(ShopWindow);

		I18N.OnLanguageChanged += I18N_OnLanguageChanged;
	}

	/// <summary>
	/// Fills the trophy label with unlocked items over all items, counting card skins and cheers
	/// together. For example, 3 unlocked skins and 1 unlocked cheer out of 10 skins and 5 cheers
	/// gives the format arguments 4 and 15.
	/// </summary>
	void I18N_OnLanguageChanged(LanguageCode newLanguage)
	{
		TextTrophies.text = string.Format(
			I18N.instance.getValue("^text_trophies"),
			GameController.instance.CardSkins.Count(e => e.IsUnlocked) + GameController.instance.Cheers.Count(e => e.IsUnlocked),
			GameController.instance.CardSkins.Length + GameController.instance.Cheers.Length
			);
	}

	/// <summary>
	/// Picks one of three paths: with no network it shows the not-responding screen; with no
	/// nickname it opens the nickname window; otherwise it shows the waiting screen and either
	/// connects first or starts matchmaking directly.
	/// </summary>
	public void ConnectOrSelectNick()
	{

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			transform.FindChild("NotRespondingScreen").gameObject.SetActive(true);
		}
		else if (string.IsNullOrEmpty(GameController.instance.Player.name))
		{
			NickWindow.SetActive(true);
			WaitingScreen.SetActive(false);
			NickWindow.GetComponentInChildren<InputField>().text = GameController.instance.Player.name;
		}
		else
		{
			WaitingScreen.SetActive(true);
			if (!SocketController.IsConnected)
			{
				// Removing the handler before adding it keeps repeated calls from subscribing it
				// twice, so the saved-data request is sent only once per successful connection.
				SocketController.OnConnectionSuccess -= SocketController_OnConnectionSuccess;
				SocketController.OnConnectionSuccess += SocketController_OnConnectionSuccess;
				SocketController.instance.connectToServer();
			}
			else
			{
				MultiplayerController.Instance.FindGame();
			}
			MultiplayerController.Instance.goWaiting.SetActive(true);
		}
	}

	/// <summary>
	/// First step after connecting: detaches itself so later reconnects don't rerun it, then asks
	/// the server for saved data; matchmaking waits until that data arrives.
	/// </summary>
	void SocketController_OnConnectionSuccess()
	{
		SocketController.OnConnectionSuccess -= SocketController_OnConnectionSuccess;
		SocketController.OnGetSavedData += SocketController_OnGetSavedData;
		SocketController.instance.getSavedData();
	}

	/// <summary>
	/// Replaces the player data only when the server returned some, then starts matchmaking either
	/// way, so a missing save still leads into a game.
	/// </summary>
	void SocketController_OnGetSavedData(OnlinePlayer savedData)
	{
		SocketController.OnGetSavedData -= SocketController_OnGetSavedData;
		if (savedData != null)
		{
			Preloader.PlayerData = savedData;
			GameController.instance.ReloadPlayer();
		}
		MultiplayerController.Instance.FindGame();
	}

	/// <summary>
	/// True as soon as any window in the list is active; null entries are skipped. As a side
	/// effect, finding none clears the game's paused flag.
	/// </summary>
	public bool anyWindowOpened
	{
		get
		{
			for (int i = 0; i < windows.Count; i++)
			{
				if (windows[i])
				{
					if (windows[i].activeSelf)
					{

						return true;
					}
				}
			}
			GameController.instance.isPaused = false;
			return false;
		}
	}

	// return to the home screen
	public void endGame()
	{
		// Hides every registered window, then shows only the main menu, hides the board and shows
		// the connect control.
		SoundManager.PlayMusic(false);
		for (int i = 0; i < windows.Count; i++)
		{
			windows[i].SetActive(false);
		}
		transform.FindChild("Menu").gameObject.SetActive(true);
		Board.instance.gameObject.SetActive(false);
		MultiplayerController.Instance.goConnect.SetActive(true);
	}

	/// <summary>
	/// The setter keeps the count label and the minus button in step with the value, so changes
	/// should go through it rather than through _players.
	/// </summary>
	public int players
	{
		get
		{
			return _players;
		}
		private set
		{
			_players = value;
			_textPlayerCount.text = value.ToString();
			// The minus button is enabled only while more than the minimum of players are set.
			_buttonSubPlayer.interactable = _players > _minPlayers;
		}
	}

	public int cards
	{
		get
		{
			return _cards;
		}
		set
		{
			_cards = value;
		}
	}

	/// <summary>
	/// Starts a local game. Name fields beyond the chosen count are destroyed and missing ones are
	/// instantiated, so the container ends with one field per player. Each player draws _cards
	/// cards at random from a copy of the deck, without replacement.
	/// </summary>
	void _clickPlayerNames()
	{
		for (int i = _players; i < _nameContainer.childCount; i++)
		{
			Destroy(_nameContainer.GetChild(i).gameObject);
		}

		// Drawing from this copy removes each card once, so no two players share a card; with 10
		// cards, 3 players and 1 card each, 7 cards remain after dealing.
		List<Card> availableCards = new List<Card>(GameController.instance.deck.cards);
		GameController.instance.players = new Player[_players];
		NameField nameField;

		// Player 0 is always the local player, copied from the saved player data; its skin is then
		// replaced with the currently selected card skin.
		GameController.instance.players[0] = new Player()
		{
			cards = GameController.instance.Player.cards,
			name = GameController.instance.Player.name,
			skin = GameController.instance.Player.skin,
			Cheer = GameController.instance.Player.Cheer,
			Gold = GameController.instance.Player.Gold,
			Experience = GameController.instance.Player.Experience
		};

		for (int i = _nameContainer.childCount; i < _players; i++)
		{
			nameField = Instantiate(_prefabNameField).GetComponentInChildren<NameField>();
			nameField.transform.SetParent(_nameContainer, false);
			nameField.number = i + 1;
		}
		GameController.instance.players[0].skin = GameController.instance.CurrentCardSkin;
		nameField = _nameContainer.GetChild(0).GetComponent<NameField>();
		Card[] cards = new Card[_cards];
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i] = availableCards[UnityEngine.Random.Range(0, availableCards.Count)];
			cards[i].isMatched = false;
			availableCards.Remove(cards[i]);
		}
		GameController.instance.players[0].cards = cards;
		nameField.player = GameController.instance.players[0];
		nameField.field.text = GameController.instance.players[0].name;
		// Invoking the end-edit event pushes the prefilled name through whatever handlers the
		// field has, as if the user had typed it.
		nameField.field.onEndEdit.Invoke(nameField.field.text);
		// Pick available card for every player and remove it from deck
		for (int i = 1; i < _players; i++)
		{
			nameField = _nameContainer.GetChild(i).GetComponent<NameField>();

			cards = new Card[_cards];
			for (int j = 0; j < cards.Length; j++)
			{
				cards[j] = availableCards[UnityEngine.Random.Range(0, availableCards.Count)];
				cards[j].isMatched = false;
				availableCards.Remove(cards[j]);
			}
			// Each other player gets a random skin taken only from the unlocked card skins, and
			// its name is read from its name field.
			CardSkin[] availableCardSkins = GameController.instance.CardSkins.Where(e => e.IsUnlocked).ToArray();

			GameController.instance.players[i] = new Player()
			{
				name = nameField.field.text,
				skin = availableCardSkins[UnityEngine.Random.Range(0, availableCardSkins.Length)],
				cards = cards,
				isAI = false
			};

			nameField.player = GameController.instance.players[i];
		}
		// Scrolls the name list back to the top.
		_scrollPlayers.normalizedPosition = Vector2.up;
		// Writes the local player to player.player under the persistent data path, replacing any
		// earlier file.
		BinaryFormatter bf = new BinaryFormatter();
		using (FileStream file = File.Create(Application.persistentDataPath + "/player.player"))
		{
			bf.Serialize(file, GameController.instance.Player);
		}
	}

	void Start()
	{
		// Assigning through the properties runs the setters, so the count label and minus button
		// match the starting values.
		players = _players;
		cards = _cards;

		_buttonAddPlayer.onClick.AddListener(() =>
		{
			// The player cap is the deck size divided by cards per player, so every player can be
			// dealt a full hand; with 20 cards and 2 cards each the cap is 10.
			if (players < GameController.instance.deck.cards.Length / cards)
			{
				players++;
			}
			_buttonAddPlayer.interactable = players < GameController.instance.deck.cards.Length / cards;

		});
		_buttonSubPlayer.onClick.AddListener(() =>
		{
			// Never goes below _minPlayers; after any decrease there is room again, so the plus
			// button is re-enabled.
			if (players > _minPlayers)
			{
				players--;
			}
			_buttonAddPlayer.interactable = true;
		});

		// Both play-mode buttons run the same setup; the handler itself does not tell them apart.
		_buttonsPlayerNames[0].onClick.AddListener(_clickPlayerNames);
		_buttonsPlayerNames[1].onClick.AddListener(_clickPlayerNames);

		_buttonBack.onClick.AddListener(() =>
		{
			transform.FindChild("Players").gameObject.SetActive(false);
			transform.FindChild("PlayersNumber").gameObject.SetActive(true);
		});
	}

	// Show the turn window if it is your turn
	public void startGame()
	{
		// Opens the turn window only in multiplayer, when a board and current player exist and the
		// current player's ID matches this client's socket player ID.
		if (GameController.instance.IsMultiplayer && Board.instance != null && Board.instance.currentPlayer != null && Board.instance.currentPlayer.ID == SocketController.instance.playerId)//Turn Window Opens
		{
			Board.instance.goTurnWindow.SetActive(true);
		}
	}

	// Show the ranking of all players
	public void openRanking()
	{

		// Clears the rows from the previous ranking before new ones are built.
		for (int i = 0; i < _rankContainer.childCount; i++)
		{
			Destroy(_rankContainer.GetChild(i).gameObject);
		}



		// Sort players by rank
		List<Player> players = GameController.instance.rankedPlayers;
		List<int> ranks = GameController.instance.playerRanks;

		// Exchange sort on ranks in ascending order, swapping players in the same positions so
		// each name stays with its rank; ranks 3, 1, 2 become 1, 2, 3.
		for (int i = 0; i < ranks.Count; i++)
		{
			for (int j = i + 1; j < ranks.Count; j++)
			{
				if (ranks[i] > ranks[j])
				{
					int rank = ranks[i];
					ranks[i] = ranks[j];
					ranks[j] = rank;

					Player player = players[i];
					players[i] = players[j];
					players[j] = player;
				}
			}
		}
		// Marks the game paused while the leaderboard is shown.
		GameController.instance.isPaused = true;
		for (int i = 0; i < GameController.instance.rankedPlayers.Count; i++)
		{
			// Row layout expected from the prefab: child 1 holds the rank number and child 2 the
			// player name.
			GameObject rank = Instantiate(_rankPrefab);
			rank.transform.SetParent(_rankContainer, false);

			// Rank Number
			rank.transform.GetChild(1).GetComponent<Text>().text = ranks[i] + ".";

			// Player Name
			rank.transform.GetChild(2).GetComponent<Text>().text = players[i].name;
		}


		_goLeaderBoard.SetActive(true);
		_scrollRank.normalizedPosition = Vector2.up;
	}

	/// <summary>
	/// Shows the post-game window for the local player, then sorts players by rank in the same way
	/// as openRanking.
	/// </summary>
	public void openPostWindow()
	{
		PostWindow.gameObject.SetActive(true);
		PostWindow.playerControl.Player = GameController.instance.Player;


		List<Player> topRankers = new List<Player>();
		List<Player> players = GameController.instance.rankedPlayers;
		List<int> ranks = GameController.instance.playerRanks;

		for (int i = 0; i < ranks.Count; i++)
		{
			for (int j = i + 1; j < ranks.Count; j++)
			{
				if (ranks[i] > ranks[j])
				{
					int rank = ranks[i];
					ranks[i] = ranks[j];
					ranks[j] = rank;

					Player player = players[i];
					players[i] = players[j];
					players[j] = player;
				}
			}
		}

		// Every player with rank 1 counts as a winner, so a tie for first still shows victory to
		// each tied player.
		for (int i = 0; i < players.Count; i++)
		{
			if (ranks[i] == 1)
				topRankers.Add(players[i]);
		}

		// A win grants 5 experience with the long fill animation over 2.5 seconds; a loss grants 1
		// with the short fill over 1 second, and neither grants gold.
		if (topRankers.Contains(GameController.instance.Player))
		{
			PostWindow.GameStatusText.text = I18N.instance.getValue("^text_victory");
			PostBack.sprite = BackWin;
			PostWindow.playerControl.AddXpAndGold(5, 0, "progressFillLong", 2.5f);
		}
		else
		{
			PostWindow.GameStatusText.text = I18N.instance.getValue("^text_lose");
			PostBack.sprite = BackLose;
			PostWindow.playerControl.AddXpAndGold(1, 0, "progressFillShort", 1f);
		}
		// The player is saved locally first and then sent to the server through saveData.
		BinaryFormatter bf = new BinaryFormatter();
		using (FileStream file = File.Create(Application.persistentDataPath + "/player.player"))
		{
			bf.Serialize(file, GameController.instance.Player);
		}
		MultiplayerController.Instance.saveData();
	}

	/// <summary>
	/// Selects the field in the event system and then sends a fake pointer click, so the field
	/// becomes focused as if the user had tapped it.
	/// </summary>
	public void clickInput(InputField field)
	{

		EventSystem.current.SetSelectedGameObject(field.gameObject, null);
		field.OnPointerClick(new PointerEventData(EventSystem.current));

	}
}
