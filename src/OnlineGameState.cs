using UnityEngine;

/// <summary>
/// Represents state of board, current player and other common details
/// </summary>
public class OnlineGameState
{
    /// <summary>
    /// Board state travels as one opaque string, both here and in OnlineMoveData.
    /// </summary>
    public string boardState;
    public string currentPlayerId;
    public string nextId;
    /// <summary>
    /// Turn length is in milliseconds, so 30000 means a 30-second turn.
    /// </summary>
    public int turnTimeMs;

    public OnlineGameState()
    {
    }
}

/// <summary>
/// Represents move of a player
/// </summary>
public class OnlineMoveData
{
    public string playerId;
    public string nextId;
    public string name;
    public string color;
    public string tile0;
    public string tile1;
    public string boardState;
    /// <summary>
    /// Players knocked out by this move, by id; may be empty or null when no one is eliminated.
    /// </summary>
    public string[] eliminated;

    public OnlineMoveData()
    {
    }
}

/// <summary>
/// Information about whose turn this is now
/// </summary>
public class OnlineTurnData
{
    public string currentId;
    public string currentName;
    public string nextId;
    public string nextName;

    public OnlineTurnData()
    {
    }
}
