using System;

/// <summary>
/// A player of a match and the saved profile. The skin, cheer and cards are engine objects and are
/// not saved.
/// </summary>
[Serializable]
public class Player
{
	public string name;
	public int Experience;
	public int Gold;
	public string ID;
	public bool isAI;
	public bool isRemote;

	[NonSerialized]
	public CardSkin skin;
	[NonSerialized]
	public Cheer Cheer;
	[NonSerialized]
	public Card[] cards;

	public int Level
	{
		get { return LevelFromExp(Experience); }
	}

	/// <summary>
	/// Total experience at which the level ends: 100 per level, so level 1 runs from 0 to 100 and
	/// level 2 from 100 to 200.
	/// </summary>
	public static int ExpToNextLevel(int level)
	{
		return 100 * level;
	}

	public static int LevelFromExp(int exp)
	{
		return exp / 100 + 1;
	}

	/// <summary>
	/// Gold given for leaving the level.
	/// </summary>
	public static int GoldForLevel(int level)
	{
		return 50 * level;
	}
}
