using UnityEngine;

/// <summary>
/// One tile of the board: its place on the grid, its look's state and the gem on it. A click on the
/// tile hands it to the board.
/// </summary>
public abstract class BaseTileView : MonoBehaviour
{
	public int x, y;
	public Gem gem;

	private bool _isHighlighted;
	private bool _lastSwapped;

	public abstract TileState state { get; set; }

	public bool isHighlighted
	{
		get { return _isHighlighted; }
		set
		{
			_isHighlighted = value;
			state = state;
		}
	}

	public bool lastSwapped
	{
		get { return _lastSwapped; }
		set
		{
			_lastSwapped = value;
			state = state;
		}
	}

	public abstract void placeGem(GemColor color, bool instant);

	public abstract void takeGem(Gem gem, bool instant);

	public void click()
	{
		Board.instance.tileClicked(this);
	}

	void OnMouseUpAsButton()
	{
		click();
	}
}
