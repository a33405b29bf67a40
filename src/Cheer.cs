/*
 * A buyable sound asset with a display name. Its unlock and selection state persist in PlayerPrefs
 * under keys built from the asset name, and Play hands its clip to SoundManager.
 */
using UnityEngine;

[CreateAssetMenu]
public class Cheer : ScriptableObject
{
    public Sprite QualityImage;
    public int Price;

    [SerializeField]
    bool _startUnlocked;

    [SerializeField]
    AudioClip _clip;

    [Multiline]
    public string DisplayName;


    public virtual AudioClip Clip {
        get {
            return _clip;
        }
    }

    public virtual string name
    {
        get
        {
            return base.name;
        }
        set
        {
            base.name = value;
        }
    }

    public virtual bool IsUnlocked
    {
        get
        {
            // The unlock is bit 0 of the Cheer_<name>_Flags integer; the setter changes only that
            // bit, and _startUnlocked overrides it.
            return _startUnlocked || ((PlayerPrefs.GetInt(string.Format("Cheer_{0}_Flags", this.name), 0) & 0x01) == 1);
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt(string.Format("Cheer_{0}_Flags", this.name), PlayerPrefs.GetInt(string.Format("Cheer_{0}_Flags", this.name), 0) | 1);
            else
                PlayerPrefs.SetInt(string.Format("Cheer_{0}_Flags", this.name), PlayerPrefs.GetInt(string.Format("Cheer_{0}_Flags", this.name), 0) & ~1);
        }
    }

    public virtual bool IsUsed
    {
        get
        {
            // When nothing is saved the selection is an empty string, so by default no cheer is in
            // use.
            return PlayerPrefs.GetString("Cheer_CurrentUsing", string.Empty) == this.name;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetString("Cheer_CurrentUsing", this.name);
            } else if(this.name == PlayerPrefs.GetString("Cheer_CurrentUsing", string.Empty))
            {
                PlayerPrefs.SetString("Cheer_CurrentUsing", string.Empty);
            }
        }
    }

    public virtual void Play()
    {
        SoundManager.Play(Clip);
    }
}
