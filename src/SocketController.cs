/*
 * Keeps one TCP connection to the game server and exchanges JSON lines of the form {event, data}
 * over it. connectToServer starts a background thread that connects, sends USER_CONNECT with the
 * profile's ID, queues each line it reads, and queues a USER_DISCONNECTED of its own when the
 * stream ends or fails. Update drains the queue on the main thread: CONNECTION_SUCCESS takes the
 * playerId, GET_SAVED_DATA goes to OnGetSavedData, USER_DISCONNECTED clears the client and writer,
 * and every message is then passed to OnMessage. emit drops messages until the thread has created
 * the writer.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The connection to the game's server: one JSON message {event, data} a line over TCP. Messages
/// are read off the main thread and handled in Update.
/// </summary>
public class SocketController : MonoBehaviour
{
	public static SocketController instance;

	public delegate void GetSavedData(OnlinePlayer savedData);
	public static event GetSavedData OnGetSavedData;
	public static event Action OnConnectionSuccess;
	public static event Action<string, JToken> OnMessage;

	/// <summary>
	/// host:port of the server.
	/// </summary>
	public string ServerAddress = "127.0.0.1:7777";

	[NonSerialized]
	public string playerId;

	private TcpClient _client;
	private StreamWriter _writer;
	private bool _connected;
	/// <summary>
	/// Written by the reader thread and read by Update, hence a concurrent queue.
	/// </summary>
	private ConcurrentQueue<JObject> _inbox = new ConcurrentQueue<JObject>();

	public static bool IsConnected
	{
		get { return instance && instance._connected; }
	}

	void Awake()
	{
		instance = this;
	}

	public void connectToServer()
	{
		// A call while a connection is open or pending does nothing; only USER_DISCONNECTED or
		// OnDestroy clears _client.
		if (_client != null)
			return;
		// With no port after a colon, address[1] fails inside the thread's try and the attempt
		// ends as a disconnect.
		string[] address = ServerAddress.Split(':');
		_client = new TcpClient();
		TcpClient client = _client;
		string id = GameController.instance.Player.ID;
		new Thread(() =>
		{
			try
			{
				client.Connect(address[0], int.Parse(address[1]));
				// Set before emit, which returns at once while _writer is null.
				_writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
				emit(WebEvent.USER_CONNECT, new OnlinePlayer { playerId = id });
				StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
					_inbox.Enqueue(JObject.Parse(line));
			}
			catch (Exception e)
			{
				// After OnDestroy has cleared _client, the error from closing the socket is not
				// logged.
				if (_client == client)
					Debug.LogWarning("connection: " + e.Message);
			}
			_inbox.Enqueue(new JObject { ["event"] = WebEvent.USER_DISCONNECTED });
		}) { IsBackground = true }.Start();
	}

	void OnDestroy()
	{
		TcpClient client = _client;
		_client = null;
		if (client != null)
			client.Close();
	}

	public void emit(string eventName, object data)
	{
		if (_writer == null)
			return;
		string line = JsonConvert.SerializeObject(new { @event = eventName, data = data });
		// The reader thread and the main thread can both call emit.
		lock (_writer)
		{
			try
			{
				_writer.WriteLine(line);
			}
			catch (Exception e)
			{
				Debug.LogWarning("send: " + e.Message);
			}
		}
	}

	public void getSavedData()
	{
		emit(WebEvent.GET_SAVED_DATA, new OnlinePlayer { playerId = playerId });
	}

	public void saveData(string name, int exp, string skins, int gold, string sounds, string promo)
	{
		emit(WebEvent.SAVE_DATA, new OnlinePlayer { playerId = playerId, name = name, exp = exp, card_skin = skins, gold = gold, soundId = sounds, promo = promo });
	}

	void Update()
	{
		JObject message;
		while (_inbox.TryDequeue(out message))
		{
			string eventName = (string)message["event"];
			JToken data = message["data"];
			switch (eventName)
			{
				case WebEvent.CONNECTION_SUCCESS:
					playerId = (string)data["playerId"];
					_connected = true;
					// The id is kept with the profile so that saved progress is found again.
					if (GameController.instance.Player.ID != playerId)
					{
						GameController.instance.Player.ID = playerId;
						GameController.instance.PlayerName = GameController.instance.PlayerName;
					}
					if (OnConnectionSuccess != null)
						OnConnectionSuccess();
					break;
				case WebEvent.GET_SAVED_DATA:
					if (OnGetSavedData != null)
						OnGetSavedData(data == null || data.Type == JTokenType.Null ? null : data.ToObject<OnlinePlayer>());
					break;
				case WebEvent.USER_DISCONNECTED:
					_connected = false;
					// With _client null, connectToServer can start a new connection.
					_client = null;
					_writer = null;
					break;
			}
			if (OnMessage != null)
				OnMessage(eventName, data);
		}
	}
}
