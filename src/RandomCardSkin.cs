/*
 * A card skin option that stands for a random pick among unlocked skins. Randomize makes the pick,
 * Reset clears it, and name and Look forward to the pick while one is set.
 */
using UnityEngine;
using System.Linq;

[CreateAssetMenu]
public class RandomCardSkin : CardSkin
{

    private CardSkin _skin;

    public override string name {
        get {
            if (_skin != null)
                return _skin.name;
            // With no pick, name is empty and Look falls back to this asset's own look.
            return string.Empty;
        }
    }

    public override GameObject Look {
        get {
            if(_skin != null)
            {
                return _skin.Look;
            }
            return base.Look;
        }
    }

    public void Reset()
    {
        _skin = null;
    }

    public void Randomize()
    {
        var sets = GameController.instance.CardSkins.Where(e => e.IsUnlocked).ToArray();
        // Random.Range with int bounds excludes the upper bound, so every array index can be
        // drawn.
        _skin = sets[Random.Range(0, sets.Length)];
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
            // Selected when the saved card set is the literal Random, which is separate from any
            // real skin name.
            return PlayerPrefs.GetString("CardSet_CurrentUsing", "Default") == "Random";
        }
        set
        {
            if (value)
                PlayerPrefs.SetString("CardSet_CurrentUsing", "Random");
        }
    }

}
