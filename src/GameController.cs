/*
 * Keeps one persistent controller that owns the local Player profile, the skin and cheer choices,
 * and settings kept in PlayerPrefs. The Player getter builds the profile lazily, from
 * Preloader.PlayerData when present or else from a binary file in persistentDataPath. The
 * PlayerName, PlayerCheer and Gold setters each write that file, call
 * MultiplayerController.Instance.saveData and raise OnPlayerChanged. Properties such as isPlaying,
 * isElimination and the tip options push each change into gui, Board.instance or SoundManager at
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
	[SerializeField] public Player[] players = {new Player()};
	[HideInInspector] public List<Player> rankedPlayers = new List<Player>();
	public List<int> playerRanks = new List<int>();
	public static GameController instance;
	public Deck deck;
	public CardSkin[] CardSkins;
	public RandomCardSkin RandomSkin;
	public Cheer[] Cheers;
	public RandomCheer RandomCheer;
	
	public GUIManager gui;
	private bool _isPlaying;
	public bool isPlaying
	{
		get { return _isPlaying; }
		set
		{
			_isPlaying = value;
			// The nick field is editable only outside a match with the board hidden; UpdateCroud
			// then starts or stops the crowd loop to match.
			gui.SettingsNick.interactable = !value && !Board.instance.gameObject.activeSelf;
			SoundManager.UpdateCroud();
		}
	}

	public bool isPaused { get; set; }
	public bool isPressed { get; set; }
	public bool isPost { get; set; }
	
	private bool _isElimination;
	public bool isElimination
	{
		get { return _isElimination; }
		set
		{
			_isElimination = value;
			for (int i = 0; i < gui.textObjective.Count; i++)
			{
				gui.textObjective[i].GetComponent<Text>().text = value ? "^tip_objective_elimination" : "^tip_objective_normal";
				gui.textObjective[i].updateTranslation();
			}

			for (int i = 0; i < gui.textMode.Count; i++)
			{
				gui.textMode[i].GetComponent<Text>().text = value ? "^text_mode_elimination" : "^text_mode_standard";
				gui.textMode[i].updateTranslation();
			}
		}
	}

	public static event Action OnPlayerChanged;

	private void Awake()
	{
		// A second copy from a reloaded scene is destroyed, so the first one survives scene loads
		// and stays in instance.
		if (instance)
		{
			Destroy(gameObject);
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			DontDestroyOnLoad(gameObject);
			instance = this;
			// Writing the stored value back persists the default of 1 and raises onUnlockChanged
			// for current listeners.
			isPremium = isPremium;
			Application.targetFrameRate = 60;
			AdController.OnRewarded += AdController_OnRewarded;
		}
	}

	private void AdController_OnRewarded(Reward obj)
	{
		// Rewards are ignored while isPost is set.
		if (isPost) return;
		Player.Gold += 50;
		// Assigning the name to itself runs the setter, which saves the new gold to the file and
		// the server and raises OnPlayerChanged.
		PlayerName = PlayerName;
		
		gui.RewardWindow.GainedGold = 50;
		gui.RewardWindow.gameObject.SetActive(true);
	}

	private Player _player;

	public Player Player
	{
		get
		{
			if (_player == null)
			{
				if (Preloader.PlayerData == null)
				{
					// A file that fails to deserialize is deleted, and the recursive read then
					// takes the no-file branch and builds a fresh profile with 50 gold.
					if (File.Exists(Application.persistentDataPath + "/player.player"))
					{
						var bf = new BinaryFormatter();
						try
						{
							using (var file = File.OpenRead(Application.persistentDataPath + "/player.player"))
							{
								_player = (Player)bf.Deserialize(file);
							}
						}
						catch
						{
							File.Delete(Application.persistentDataPath + "/player.player");
							var p =Player;
						}
						
					}
					else
					{
						_player = new Player {Experience = 0, name = string.Empty, Gold = 50};
					}
				}
				else
				{
					_player = new Player();
					_player.name = Preloader.PlayerData.name ?? string.Empty;
					_player.Experience = Preloader.PlayerData.exp;
					var boughtPacks = Preloader.PlayerData.promo.Split(',');
					// Each locally bought pack missing from the server's comma list adds 500
					// pending gold. With packs a and b bought and promo "a", 500 is added to the
					// server gold below.
					foreach (var pack in GoldPromoProduct.BoughtPacks)
					{
						if (!boughtPacks.Contains(pack))
						{
							GoldProduct.GoldToAdd += 500;
						}
					}
					_player.Gold = Preloader.PlayerData.gold + GoldProduct.GoldToAdd;
					for (var i = 0; i < CardSkins.Length; i++)
					{
						// The used skin must match the whole card_skin string, while unlock state
						// below treats that string as a comma list. A skin that is used but not
						// unlocked falls back to skin 0.
						CardSkins[i].IsUsed = CardSkins[i].name == Preloader.PlayerData.card_skin;
					}

					_player.ID = Preloader.PlayerData.playerId;
					var listSkin = Preloader.PlayerData.card_skin.Split(',');
					var listSound = Preloader.PlayerData.soundId.Split(',');
					for (var i = 0; i < CardSkins.Length; i++)
					{
						CardSkins[i].IsUnlocked = listSkin.Contains(CardSkins[i].name);
						if (CardSkins[i].IsUsed && !CardSkins[i].IsUnlocked)
						{
							CardSkins[i].IsUsed = false;
							CardSkins[0].IsUsed = true;
							_player.skin = CardSkins[0];
						}
					}

					for (var i = 0; i < Cheers.Length; i++)
					{
						Cheers[i].IsUnlocked = listSound.Contains(Cheers[i].name);
						if (Cheers[i].IsUsed && !Cheers[i].IsUnlocked)
						{
							Cheers[i].IsUsed = false;
						}
						_player.Cheer = null;
					}

					if (!_player.skin)
						_player.skin = CurrentCardSkin;
					
					var bf = new BinaryFormatter();
					using (var file = File.Create(Application.persistentDataPath + "/player.player"))
					{
						bf.Serialize(file, _player);
					}
				}
			}

			// Every read re-syncs skin and cheer from the IsUsed flags.
			_player.skin = CurrentCardSkin;
			_player.Cheer = CurrentCheer;
			// Pending gold is shown once in the reward window and cleared, so later reads don't
			// show it again. The profile is then saved to the file and to the server.
			if (GoldProduct.GoldToAdd != 0)
			{
				gui.RewardWindow.GainedGold = GoldProduct.GoldToAdd;
				gui.RewardWindow.gameObject.SetActive(true);
				GoldProduct.GoldToAdd = 0;
				var bf = new BinaryFormatter();
				using (var file = File.Create(Application.persistentDataPath + "/player.player"))
				{
					bf.Serialize(file, _player);
				}
				MultiplayerController.Instance.saveData();
			}
			return _player;
		}
	}

	public void ReloadPlayer()
	{
		// Clearing the cache makes the getter rebuild the profile from Preloader data or the file.
		_player = null;
		_player = Player;
	}

	public void ConsumeAll()
	{
		InAppPurchase.instance.ConsumeAll();
		// This reads _player directly, so Player must have been read before; the promo field is
		// sent empty.
		SocketController.instance.saveData(
			_player.name,
			_player.Experience,
			string.Join(",", instance.CardSkins.Where(e => e.IsUnlocked).Select(e => e.name).ToArray()),
			_player.Gold,
			string.Join(",", instance.Cheers.Where(e => e.IsUnlocked).Select(e => e.name).ToArray()),
			string.Empty
		);
		foreach (var pack in MultiplayerController.Instance.PromoGold.Variants)
		{
			if (PlayerPrefs.HasKey(string.Format("purchased_gold_{0}", pack.Name)))
			{
				PlayerPrefs.DeleteKey(string.Format("purchased_gold_{0}", pack.Name));
			}
		}
		Application.Quit();
	}


	public string PlayerName
	{
		get { return Player.name; }
		set
		{
			Player.name = value;
			var bf = new BinaryFormatter();
			using (var file = File.Create(Application.persistentDataPath + "/player.player"))
			{
				bf.Serialize(file, Player);
			}
			MultiplayerController.Instance.saveData();
			if(OnPlayerChanged != null) OnPlayerChanged();
		}
	}

	public Cheer PlayerCheer
	{
		get { return Player.Cheer; }
		set
		{
			Player.Cheer = value;
			var bf = new BinaryFormatter();
			using (var file = File.Create(Application.persistentDataPath + "/player.player"))
			{
				bf.Serialize(file, Player);
			}
			MultiplayerController.Instance.saveData();
			if(OnPlayerChanged != null) OnPlayerChanged();
		}
	}

	public int Gold
	{
		get { return Player.Gold; }
		// With value 100 and 500 pending, 600 is stored.
		set
		{
			// Summed before Player is read, since its getter shows pending GoldToAdd and clears it.
			var gold = value + GoldProduct.GoldToAdd;
			Player.Gold = gold;
			GoldProduct.GoldToAdd = 0;
			var bf = new BinaryFormatter();
			using (var file = File.Create(Application.persistentDataPath + "/player.player"))
			{
				bf.Serialize(file, Player);
			}
			MultiplayerController.Instance.saveData();
			if (OnPlayerChanged != null) OnPlayerChanged();
		}
	}

	public void PlayerNameFromText(Text text)
	{
		PlayerName = text.text;
	}

	public CardSkin CurrentCardSkin { get
	{
		// A used RandomSkin wins; otherwise the first used skin is returned. With none in use,
		// skin 0 is marked used and returned.
		if (RandomSkin.IsUsed)
			return RandomSkin;
		for (var i = 0; i < CardSkins.Length; i++)
		{
			if (CardSkins[i].IsUsed)
			{
				CardSkins[i].IsUsed = true;
				return CardSkins[i];
			}
		}
		CardSkins[0].IsUsed = true;
		return CardSkins[0];
	} }

	public Cheer CurrentCheer { get
	{
		if (RandomCheer.IsUsed)
			return RandomCheer;
		for (var i = 0; i < Cheers.Length; i++)
		{
			if (Cheers[i].IsUsed)
			{
				return Cheers[i];
			}
		}
		// Null when neither RandomCheer nor any cheer is in use.
		return null;
	} }

	public void rate()
	{
		// The flag keeps displayRateWindow from showing the prompt again.
		PlayerPrefs.SetInt("isRated", 1);
		Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
	}

	public void getFullGame()
	{
		Application.OpenURL("market://details?id=com.honetigames.molusgemsparty");
	}

	private void Start()
	{
		// Each launch turns premium on, which also raises onUnlockChanged.
		isPremium = true;
	}

	public void startGame()
	{
		for (int i = 0; i < gui.windows.Count; i++)
			gui.windows[i].SetActive(false);
		Board.instance.gameObject.SetActive(true);
		gui.hud.SetActive(true);
		SoundManager.PlayMusic(true);
		// isPlaying is set before StartMatch, so the nick field locks and the crowd loop starts
		// first.
		isPlaying = true;
		Board.instance.StartMatch();
		if (isObjective)
			gui.startTip.SetActive(true);
	}

	public void quit()
	{
		Application.Quit();
	}

	public delegate void UnlockChanged(bool val);
	public static event UnlockChanged onUnlockChanged;

	public bool isPremium
	{
		get { return PlayerPrefs.GetInt("isPremium", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("isPremium", value ? 1 : 0);
			if (onUnlockChanged != null) onUnlockChanged(value);
		}
	}

	public void resetRate()
	{
		PlayerPrefs.SetInt("isRated", 0); 
	}

	[Range(0f, 1f)] public float rateWindowFreq = 0.1f;

	public void displayRateWindow()
	{
		// Shown only at the end of a match to players who haven't rated, with chance
		// rateWindowFreq (0.1 gives about one time in ten); isPlaying is cleared either way.
		if (isPlaying && PlayerPrefs.GetInt("isRated", 0) != 1 && Random.Range(0f, 1f) < rateWindowFreq)
		{
			gui.goRateUs.SetActive(true);
		}
		isPlaying = false;
	}

	public bool isTipped
	{
		// Stored under the key "moves" and on by default.
		get { return PlayerPrefs.GetInt("moves", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("moves", value ? 1 : 0);
			if (Board.instance)
				Board.instance.setTipsActive(value);
		}
	}

	public bool useTimer
	{
		// Multiplayer forces the timer on, whatever the stored choice.
		get { return PlayerPrefs.GetInt("timer", 0) == 1 || IsMultiplayer; }
		set
		{
			PlayerPrefs.SetInt("timer", value ? 1 : 0);
			if (Board.instance)
			{
				Board.instance.setTipsActive(value);

				if (Board.instance.timeBar)
					Board.instance.timeBar.gameObject.SetActive(value);
			}
		}
	}

	private bool _isMultiplayer;
	public bool IsMultiplayer
	{
		get { return _isMultiplayer; }
		set
		{
			// Leaving multiplayer rerolls the random skin and cheer, and this happens on every
			// false assignment.
			if (!value)
			{
				RandomSkin.Randomize();
				RandomCheer.Randomize();
			}
			
			_isMultiplayer = value;
		}
	}

	public void revertScreen()
	{
		// Any orientation other than Portrait goes to Portrait.
		if (Screen.orientation == ScreenOrientation.Portrait)
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
		else
			Screen.orientation = ScreenOrientation.Portrait;
	}

	public bool isObjective
	{
		// On by default; startGame shows gui.startTip when it is set.
		get { return PlayerPrefs.GetInt("objective", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("objective", value ? 1 : 0);
			if (Board.instance)
				Board.instance.setTipsActive(value);
		}
	}
}
