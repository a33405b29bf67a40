using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents the room, its host and its players
/// </summary>
public class OnlineGameData
{
    public string roomId;
    public string hostId;
    public List<OnlinePlayer> players;
    /// <summary>
    /// Stored apart from players, so nothing here keeps it equal to the count of entries with isBot
    /// set.
    /// </summary>
    public int botNum;

    public OnlineGameData()
    {
    }
}
