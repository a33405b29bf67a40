/*
 * Displays one board tile: its state picks the tile mesh, and it creates, recolors, removes or
 * receives the gem shown on it.
 */
using UnityEngine;

public class TileView : BaseTileView
{

    public GameObject gemPrefab;

    public Mesh meshUnactive;
    public Mesh meshActive;
    public Mesh meshSelected;
    public Mesh meshSwapped;
    public Mesh meshHighlight;

    TileState _state;

    public override TileState state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;

            // Highlighting outranks every state but Selected; Active and Inactive show the swapped
            // mesh when lastSwapped is set, and unlisted states always show it.
            if (isHighlighted && state != TileState.Selected)
                GetComponentInChildren<MeshFilter>().sharedMesh = meshHighlight;

            else switch (value)
            {
                case TileState.Active:
                    {
                        if (!lastSwapped)
                            GetComponentInChildren<MeshFilter>().sharedMesh = meshActive;
                        else
                            GetComponentInChildren<MeshFilter>().sharedMesh = meshSwapped;
                    }
                    break;
                case TileState.Inactive:
                    {
                        if (!lastSwapped)
                            GetComponentInChildren<MeshFilter>().sharedMesh = meshUnactive;
                        else
                            GetComponentInChildren<MeshFilter>().sharedMesh = meshSwapped;
                    }
                    break;
                case TileState.Selected:
                    GetComponentInChildren<MeshFilter>().sharedMesh = meshSelected;
                    break;
                default:
                    GetComponentInChildren<MeshFilter>().sharedMesh = meshSwapped;
                    break;
            }
        }
    }


    public override void placeGem(GemColor color, bool instant)
    {
        // None removes the gem and clears the reference, so a gem placed in the same frame is a new one.
        if (color == GemColor.None)
        {
            if (gem)
                Destroy(gem.gameObject);
            gem = null;

            return;
        }

        // An instant placement replaces the gem with a fresh one instead of recoloring the current
        // one.
        if (instant)
        {
            if (gem)
            {
                Destroy(gem.gameObject);
                gem = null;
            }
        }

        if (!gem)
        {
            GameObject instance = Instantiate(gemPrefab, Vector3.back * 0.002f, gemPrefab.transform.rotation) as GameObject;
            // With worldPositionStays false, the small backward offset passed to Instantiate
            // becomes the local position under the tile.
            instance.transform.SetParent(transform, false);
            gem = instance.GetComponentInChildren<Gem>();
        }

        gem.changeColor(color, instant);
    }

    /// <summary>
    /// Adopts a gem from another tile without destroying it; null just clears the reference.
    /// </summary>
    public override void takeGem(Gem gem, bool instant)
    {
        this.gem = gem;

        if(gem!=null)
        {
            // Reparenting keeps the world position, so the swap animation starts where the gem was
            // and ends 0.1 above this tile.
            gem.transform.SetParent(transform);
            gem.swap(transform, Vector3.up * 0.1f, instant);
        }
    }
}
