using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the gold just gained and, after a level-up, the level-up line.
/// </summary>
public class RewardWindow : MonoBehaviour
{
	public Text GoldText;
	public GameObject LevelUpLine;

	private int _gainedGold;
	private bool _isLeveledUp;

	public int GainedGold
	{
		get { return _gainedGold; }
		set
		{
			_gainedGold = value;
			GoldText.text = string.Format(I18N.instance.getValue("^text_goldprice"), value);
		}
	}

	public bool isLeveledUp
	{
		get { return _isLeveledUp; }
		set
		{
			_isLeveledUp = value;
			LevelUpLine.SetActive(value);
		}
	}

	void OnEnable()
	{
		GainedGold = _gainedGold;
		LevelUpLine.SetActive(_isLeveledUp);
	}

	void OnDisable()
	{
		isLeveledUp = false;
	}
}
