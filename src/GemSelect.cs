/*
 * Handles one palette swatch: pressing arms a pick, dragging off makes the board hold this color,
 * and releasing either cancels the pick, forwards the click to board tiles under the pointer, or
 * reports the color through onClick. Input is ignored while a window is open, the game is paused,
 * an AI or remote player has the turn, or the board awaits a turn prompt.
 */
using UnityEngine;

public class GemSelect:MonoBehaviour
{

    public delegate void colorDelegate(GemColor color);
    public event colorDelegate onClick;

    bool _over = false;
    public GemColor color;
    public GameObject highlight;

    bool _isHighlighted = false;
    bool _isSelected;

    public bool isHighlighted
    {
        get
        {
            return _isHighlighted;
        }
        set
        {
            _isHighlighted = value;
        }
    }

    /// <summary>
    /// Shows or hides the highlight object; Awake sets it false so each swatch starts hidden.
    /// </summary>
    public bool isSelected
    {
        get
        {
            return _isSelected;
        }
        set
        {
            _isSelected = value;

            if (value == true)
                highlight.SetActive(true);
            else
                highlight.SetActive(false);
        }
    }


    void OnMouseUp()
    {
        if(GameController.instance.gui.anyWindowOpened || Board.instance.isPaused || Board.instance.currentPlayer.isAI || Board.instance.currentPlayer.isRemote || Board.instance.WaitingForAccept || Board.instance.goTurnWindow.activeSelf || Board.instance.ShowTurn)
            return;

        // Casts through all layers, triggers included, up to 1000 units, because the release may
        // land on a tile or on another swatch.
        RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 1000, -1, QueryTriggerInteraction.Collide);

        for(int i=0;i<hits.Length;++i)
        {
            // Releasing on any swatch while this one is selected cancels the pick and reports
            // None.
            if (hits[i].collider.GetComponent<GemSelect>()&& isSelected)
            {
                SoundManager.Play("markColor");
                Board.instance.holdedGem.setColor(GemColor.None);
                if (onClick != null)
                    onClick(GemColor.None);
                _over = false;
                return;
            }
        }

        Board.instance.holdedGem.setColor(GemColor.None);

        bool isBoardTile = false;

        for (int i = 0; i < hits.Length; ++i)
        {
            if (hits[i].collider.GetComponent<BaseTileView>() != null)
            {
                isBoardTile = true;
                hits[i].collider.GetComponent<BaseTileView>().click();
            }
        }

        // When no tile is hit, listeners get None first; a plain click on the swatch then follows
        // with its color below.
        if (!isBoardTile && onClick != null)
            onClick(GemColor.None);

        if (_over)
        {
            _over = false;

            SoundManager.Play("markColor");

            if (onClick != null)
                onClick(color);

            Board.instance.deselectTile();
        }
    }

    void OnMouseDown()
    {
        if (GameController.instance.gui.anyWindowOpened || Board.instance.gemPlaced || Board.instance.gemsSwapped || Board.instance.isPaused || Board.instance.currentPlayer.isAI || Board.instance.currentPlayer.isRemote || Board.instance.WaitingForAccept || Board.instance.goTurnWindow.activeSelf || Board.instance.ShowTurn)
            return;

        _over = true;
    }

    /// <summary>
    /// Leaving with the button down starts a drag: the board holds this color, and clearing _over
    /// keeps OnMouseUp from reporting it again.
    /// </summary>
    void OnMouseExit()
    {
        if (_over)
        {
            Board.instance.holdedGem.setColor(color);
            _over = false;
            Board.instance.deselectTile();
            SoundManager.Play("markColor");

            if (onClick != null)
                onClick(color);
        }
    }

    void Awake()
    {
        isSelected = false;
    }
}
