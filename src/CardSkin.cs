/*
 * A buyable card look whose unlock and selection state persist in PlayerPrefs under keys built
 * from the asset name, so renaming an asset loses its saved state.
 */
using UnityEngine;

[CreateAssetMenu]
public class CardSkin : ScriptableObject {

    public Sprite PriceImage;
    public int Price;

    [SerializeField]
    bool _startUnlocked;

    [SerializeField]
    GameObject _look;

    public virtual string name {
        get {
            return base.name;
        }
        set {
            base.name = value;
        }
    }

    public virtual GameObject Look {
        get {
            return _look;
        }
    }

    public virtual bool IsUnlocked
    {
        get
        {
            // The unlock is bit 0 of the per-name flags integer; the setter changes only that bit
            // and keeps the other bits.
            return _startUnlocked || ((PlayerPrefs.GetInt(string.Format("CardSet_{0}_Flags", this.name), 0) & 0x01) == 1);
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt(string.Format("CardSet_{0}_Flags", this.name), PlayerPrefs.GetInt(string.Format("CardSet_{0}_Flags", this.name), 0) | 1);
            else
                PlayerPrefs.SetInt(string.Format("CardSet_{0}_Flags", this.name), PlayerPrefs.GetInt(string.Format("CardSet_{0}_Flags", this.name), 0) & ~1);
        }
    }

    public virtual bool IsUsed
    {
        get
        {
            // Only one skin is in use at a time; when nothing is saved, the skin named Default
            // counts as used.
            return PlayerPrefs.GetString("CardSet_CurrentUsing", "Default") == this.name;
        }
        set
        {
            // Setting false does nothing; the selection changes only when another skin is set to
            // true.
            if (value)
                PlayerPrefs.SetString("CardSet_CurrentUsing", this.name);
        }
    }
}
