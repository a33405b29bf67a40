using UnityEngine;
using System.Linq;

[CreateAssetMenu]
public class RandomCheer : Cheer
{
	private Cheer _cheer;

	/// <summary>
	/// Reports the picked cheer's name, or empty before Randomize and after Reset.
	/// </summary>
	public override string name
	{
		get
		{
			if (_cheer != null)
				return _cheer.name;
			return string.Empty;
		}
	}

	public override AudioClip Clip
	{
		get
		{
			if (_cheer != null)
				return _cheer.Clip;
			return base.Clip;
		}
	}

	public void Reset()
	{
		_cheer = null;
	}

	public void Randomize()
	{
		// Only unlocked cheers can be picked; with none unlocked there is no pick.
		var cheers = GameController.instance.Cheers.Where(e => e.IsUnlocked).ToArray();
		_cheer = cheers.Length > 0 ? cheers[Random.Range(0, cheers.Length)] : null;
	}

	public override bool IsUnlocked
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public override bool IsUsed
	{
		get
		{
			// Stored as the literal "Random" because name changes with each pick.
			return PlayerPrefs.GetString("Cheer_CurrentUsing", string.Empty) == "Random";
		}
		set
		{
			if (value)
				PlayerPrefs.SetString("Cheer_CurrentUsing", "Random");
			else if (IsUsed)
				PlayerPrefs.SetString("Cheer_CurrentUsing", string.Empty);
		}
	}
}
