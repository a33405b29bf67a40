using UnityEngine;

/// <summary>
/// Packs of gold. GoldToAdd gathers bought gold until GameController adds it to the player.
/// </summary>
[CreateAssetMenu]
public class GoldProduct : Product
{
	public static int GoldToAdd;
}
