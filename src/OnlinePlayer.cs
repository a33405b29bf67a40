/*
 * Holds one player's data as public fields for serialization, and toDictionary flattens seven of
 * those fields into string key and value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents an online player for serialization/deserialization
/// </summary>
public class OnlinePlayer
{
    public string playerId;
    public string name;
    public string cardId;
    public string points;
    public bool isActive;
    public string newHostId;
    public bool isBot;
    public int exp;
    public string card_skin;
    public string soundId;
    public string promo;
    public int gold;

    public OnlinePlayer()
    {
    }

    /// <summary>
    /// Each key is the field's own name; exp, gold, isBot, newHostId and promo are left out, and
    /// any null field is stored as a null value.
    /// </summary>
    public Dictionary<string, string> toDictionary()
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj["playerId"] = playerId;
        obj["name"] = name;
        obj["points"] = points;
        obj["cardId"] = cardId;
        // The bool is stored as "True" or "False".
        obj["isActive"] = isActive.ToString();
        obj["card_skin"] = card_skin;
        obj["soundId"] = soundId;
        return obj;
    }
}
