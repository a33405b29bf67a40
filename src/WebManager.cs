/*
 * Shared game enums plus WebEvent, a set of string constants whose values equal their names, so
 * each event name is written once and a misspelled use fails to compile.
 */
using UnityEngine;

/// <summary>
/// Each enum's first member has value 0 and is the default of an unset field: EN here, and None,
/// Inactive and None in the enums below.
/// </summary>
public enum LanguageCode{
	EN,
	PL,
	DE,
	FR,
	ES,
	JP,
	KO
}

/// <summary>
/// Members are numbered by position, so inserting or reordering one changes the stored integer of
/// every later member in serialized data.
/// </summary>
public enum GemColor{
	None,
	Red,
	Green,
	Blue,
	Yellow,
	White
}

public enum TileState{
	Inactive,
	Active,
	Selected
}

public enum DragDirection{
	None,
	Left,
	Right,
	Up,
	Down
}

/// <summary>
/// The constants are grouped by purpose: match flow, pause and host changes, saved data, user
/// presence and chat, then rooms and lobby.
/// </summary>
public static class WebEvent {

	public const string CONNECTION_SUCCESS = 	"CONNECTION_SUCCESS";
	public const string CREATE_GAME = 			"CREATE_GAME";
	public const string DISCONNECTED_FROM_GAME ="DISCONNECTED_FROM_GAME";
	public const string END_GAME = 				"END_GAME";
	public const string END_TURN = 				"END_TURN";
	public const string FIND_GAME = 			"FIND_GAME";
	public const string GAME_CREATED = 			"GAME_CREATED";
	public const string GAME_ENDED = 			"GAME_ENDED";
	public const string GAME_FOUND = 			"GAME_FOUND";
	public const string GAME_NOT_FOUND = 		"GAME_NOT_FOUND";
	public const string GAME_STARTED = 			"GAME_STARTED";
	public const string GAME_STATE = 			"GAME_STATE";
	public const string GEM_PLACED = 			"GEM_PLACED";
	public const string GEMS_SWAPPED = 			"GEMS_SWAPPED";
	public const string NEXT_TURN = 			"NEXT_TURN";
	public const string PLACE_GEM = 			"PLACE_GEM";
	public const string PLAYER_DISCONNECTED = 	"PLAYER_DISCONNECTED";
	public const string SEARCH_STARTED = 		"SEARCH_STARTED";
	public const string START_GAME = 			"START_GAME";
	public const string START_TURN = 			"START_TURN";
	public const string STOP_SEARCHING = 		"STOP_SEARCHING";
	public const string SWAP_GEMS = 			"SWAP_GEMS";
	public const string TURN_STARTED = 			"TURN_STARTED";

	public const string PLAYER_PAUSE = 			"PLAYER_PAUSE"; 
	public const string PLAYER_UNPAUSE = 		"PLAYER_UNPAUSE";
	public const string HOST_CHANGED = 			"HOST_CHANGED";

	public const string GET_SAVED_DATA = 		"GET_SAVED_DATA";
	public const string SAVE_DATA = 			"SAVE_DATA";

	public const string USER_CONNECT = 			"USER_CONNECT";
	public const string USER_CONNECTED = 		"USER_CONNECTED";
	public const string USER_DISCONNECTED = 	"USER_DISCONNECTED";
	public const string CHAT_MSG = 				"CHAT_MSG";

	public const string JOIN_ROOM = 			"JOIN_ROOM";
	public const string JOIN_LOBBY = 			"JOIN_LOBBY";
	public const string LEAVE_ROOM = 			"LEAVE_ROOM";

}
