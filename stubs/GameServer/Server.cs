// Stand-in for the game's multiplayer server, not the server itself: one JSON message
// {event, data} a line over TCP on loopback. It keeps saved progress in a file, matches searching
// players into rooms (filled with bots after a wait), relays moves and keeps the turns.
// Settings (environment): GAME_SERVER_PORT, ROOM_SIZE, BOT_WAIT_MS, TURN_TIME_MS, DECK_SIZE, SAVE_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Server
{
	class Client
	{
		public TcpClient Tcp;
		public StreamWriter Writer;
		public string Id, Name, Skin;
		public DateTime SearchSince;
		public Room Room;
	}

	class Seat
	{
		public string Id, Name, Skin, CardId;
		public bool IsBot, Left;
		public Client Client;
	}

	class Room
	{
		public string Id, HostId;
		public List<Seat> Seats = new List<Seat>();
		public int Current;
	}

	public int RoomSize = 2, BotWaitMs = 5000, TurnTimeMs = 30000, DeckSize = 12;
	public string SaveFile = "saved.json";
	readonly object _lock = new object();
	readonly List<Client> _searching = new List<Client>();
	readonly Random _random = new Random();
	TcpListener _listener;
	JObject _saved;
	int _rooms, _bots;

	public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

	public static void Main()
	{
		string Setting(string name, string def) { return Environment.GetEnvironmentVariable(name) ?? def; }
		var server = new Server
		{
			RoomSize = int.Parse(Setting("ROOM_SIZE", "2")),
			BotWaitMs = int.Parse(Setting("BOT_WAIT_MS", "5000")),
			TurnTimeMs = int.Parse(Setting("TURN_TIME_MS", "30000")),
			DeckSize = int.Parse(Setting("DECK_SIZE", "12")),
			SaveFile = Setting("SAVE_FILE", "saved.json")
		};
		server.Start(int.Parse(Setting("GAME_SERVER_PORT", "7777")));
		Console.WriteLine("game server on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(int port)
	{
		_saved = File.Exists(SaveFile) ? JObject.Parse(File.ReadAllText(SaveFile)) : new JObject();
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(SaveFile)));
		_listener = new TcpListener(IPAddress.Loopback, port);
		_listener.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					var client = new Client { Tcp = _listener.AcceptTcpClient() };
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { }
		}) { IsBackground = true }.Start();
		new Thread(() => { while (true) { Thread.Sleep(100); lock (_lock) FillWithBots(); } }) { IsBackground = true }.Start();
	}

	public void Stop() { _listener.Stop(); }

	void Serve(Client client)
	{
		var stream = client.Tcp.GetStream();
		client.Writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
		try
		{
			var reader = new StreamReader(stream, Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				var message = JObject.Parse(line);
				lock (_lock)
					Handle(client, (string)message["event"], message["data"] as JObject ?? new JObject());
			}
		}
		catch (IOException) { }
		lock (_lock)
			Leave(client);
	}

	static void Send(Client client, string eventName, object data)
	{
		try { client.Writer.WriteLine(JsonConvert.SerializeObject(new JObject { ["event"] = eventName, ["data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data) })); }
		catch (Exception) { }
	}

	static void SendRoom(Room room, string eventName, object data, Client except = null)
	{
		foreach (var seat in room.Seats.Where(s => s.Client != null && !s.Left && s.Client != except))
			Send(seat.Client, eventName, data);
	}

	void Handle(Client client, string eventName, JObject data)
	{
		switch (eventName)
		{
			case "USER_CONNECT":
				client.Id = (string)data["playerId"] ?? Guid.NewGuid().ToString("N").Substring(0, 12);
				Send(client, "CONNECTION_SUCCESS", new { playerId = client.Id });
				break;
			case "GET_SAVED_DATA":
				Send(client, "GET_SAVED_DATA", _saved[client.Id]);
				break;
			case "SAVE_DATA":
				data["playerId"] = client.Id;
				_saved[client.Id] = data;
				File.WriteAllText(SaveFile, _saved.ToString());
				break;
			case "FIND_GAME":
				client.Name = (string)data["name"];
				client.Skin = (string)data["card_skin"];
				client.SearchSince = DateTime.UtcNow;
				if (!_searching.Contains(client))
					_searching.Add(client);
				Send(client, "SEARCH_STARTED", null);
				if (_searching.Count >= RoomSize)
					StartRoom(_searching.Take(RoomSize).ToList(), 0);
				break;
			case "STOP_SEARCHING":
				_searching.Remove(client);
				break;
			case "PLACE_GEM":
			case "SWAP_GEMS":
				if (Plays(client, (string)data["playerId"]))
					SendRoom(client.Room, eventName == "PLACE_GEM" ? "GEM_PLACED" : "GEMS_SWAPPED", data, client);
				break;
			case "END_TURN":
				if (Plays(client, (string)data["playerId"]))
					NextTurn(client.Room);
				break;
			case "END_GAME":
				LeaveRoom(client);
				Send(client, "GAME_ENDED", null);
				break;
		}
	}

	/// <summary>True when the move is the current player's: their own, or a bot's sent by the room's host.</summary>
	static bool Plays(Client client, string playerId)
	{
		var room = client.Room;
		if (room == null)
			return false;
		var seat = room.Seats[room.Current];
		return seat.Id == playerId && (seat.Client == client || seat.IsBot && room.HostId == client.Id);
	}

	void FillWithBots()
	{
		if (_searching.Count > 0 && (DateTime.UtcNow - _searching[0].SearchSince).TotalMilliseconds >= BotWaitMs)
		{
			var humans = _searching.Take(RoomSize).ToList();
			StartRoom(humans, RoomSize - humans.Count);
		}
	}

	void StartRoom(List<Client> humans, int bots)
	{
		var room = new Room { Id = "room" + ++_rooms, HostId = humans[0].Id };
		foreach (var human in humans)
		{
			_searching.Remove(human);
			human.Room = room;
			room.Seats.Add(new Seat { Id = human.Id, Name = human.Name, Skin = human.Skin, Client = human });
		}
		for (int i = 0; i < bots; i++)
		{
			_bots++;
			room.Seats.Add(new Seat { Id = "bot" + _bots, Name = "Bot " + _bots, Skin = "Default", IsBot = true });
		}
		var cards = Enumerable.Range(0, DeckSize).OrderBy(_ => _random.Next()).ToList();
		for (int i = 0; i < room.Seats.Count; i++)
			room.Seats[i].CardId = cards[i % DeckSize].ToString();
		room.Current = _random.Next(room.Seats.Count);
		var game = new
		{
			roomId = room.Id,
			hostId = room.HostId,
			botNum = bots,
			players = room.Seats.Select(s => new { playerId = s.Id, name = s.Name, cardId = s.CardId, card_skin = s.Skin, isBot = s.IsBot, isActive = true })
		};
		SendRoom(room, "GAME_STARTED", new { game, state = new { currentPlayerId = room.Seats[room.Current].Id, nextId = Next(room).Id, turnTimeMs = TurnTimeMs } });
	}

	static Seat Next(Room room)
	{
		int i = room.Current;
		do
			i = (i + 1) % room.Seats.Count;
		while (room.Seats[i].Left && i != room.Current);
		return room.Seats[i];
	}

	static void NextTurn(Room room)
	{
		var next = Next(room);
		room.Current = room.Seats.IndexOf(next);
		var after = Next(room);
		SendRoom(room, "TURN_STARTED", new { currentId = next.Id, currentName = next.Name, nextId = after.Id, nextName = after.Name });
	}

	void LeaveRoom(Client client)
	{
		var room = client.Room;
		if (room == null)
			return;
		client.Room = null;
		var seat = room.Seats.First(s => s.Client == client);
		seat.Left = true;
		if (room.Seats.All(s => s.Left || s.IsBot))
			return;
		SendRoom(room, "PLAYER_DISCONNECTED", new { playerId = seat.Id });
		if (room.HostId == seat.Id)
		{
			room.HostId = room.Seats.First(s => !s.Left && !s.IsBot).Id;
			SendRoom(room, "HOST_CHANGED", new { newHostId = room.HostId });
		}
		if (room.Seats[room.Current] == seat)
			NextTurn(room);
	}

	void Leave(Client client)
	{
		_searching.Remove(client);
		LeaveRoom(client);
	}
}
