/*
 * Plays named sound effects and crossfades music tracks through a scene SoundManager that is
 * reached by static methods. The first static call, or Start, runs _init. _init finds the
 * instance, gathers named clips and packs from every SoundManager into one dictionary, adds
 * SfxLimit AudioSources for effects and restores the sound and music choices from PlayerPrefs. On
 * each music switch, the outgoing source goes to _lastSource and the incoming one to
 * _currentSource, and Update fades between them over lerpLength seconds. Game music also picks a
 * new track before each clip ends and keeps the crowd loop running.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public interface INamedClip
{
    string name { get; set; }

    AudioClip clip{ get; }
    
    float volume { set; get; }
}

[System.Serializable]
public struct NamedClip : INamedClip
{
    [SerializeField] private string _name;
    [SerializeField] private AudioClip _clip;
    [SerializeField] private float _volume;

    public string name
    {
        get { return _name; }
        set { _name = value; }
    }

    public AudioClip clip
    {
        get { return _clip; }
        set { _clip = value; }
    }

    public float volume
    {
        get { return _volume; }
        set { _volume = value; }
    }
}

[System.Serializable]
public struct NamedClipPack : INamedClip
{
    [SerializeField] private string _name;
    public AudioClip[] clips;
    [SerializeField] private float _volume;

    public string name
    {
        get { return _name; }
        set { _name = value; }
    }

    public AudioClip clip
    {
        // Picks a random clip on every read; the pack needs at least one clip.
        get { return clips[Random.Range(0, clips.Length)]; }
    }

    public float volume
    {
        get { return _volume; }
        set { _volume = value; }
    }
}

public class SoundManager : MonoBehaviour
{
    public int SfxLimit = 3;
    public AudioSource sfxSource;
    public AudioSource menuSource;
    public AudioSource croudSource;
    public AudioSource nullSource;
    public AudioSource[] gameSources;
    public NamedClip[] clips;
    public NamedClipPack[] clipPacks;

    private static SoundManager _instance;

    /// <summary>
    /// Shared by all instances and null until _init runs, which is how the static calls detect
    /// first use.
    /// </summary>
    private static Dictionary<string, INamedClip> _sounds;
    private List<AudioSource> _sfxSources = new List<AudioSource>();

    private static bool _MusicOn = true;
    public static bool IsMusicEnabled {
        get
        {
            // False while no instance exists, even though the static flag defaults to true.
            return _instance && _instance.MusicOn;
        }
    }

    private static bool _SoundsOn = true;
    public static bool IsSoundsEnabled {
        get
        {
            return _instance && _instance.SoundsOn;
        }
    }

    public bool MusicOn
    {
        get
        {
            return _MusicOn;
        }
        set
        {
            _MusicOn = value;
            PlayerPrefs.SetInt("gameMusic", value ? 1 : 0);
            
            if (value)
            {
                PlayMusic();
            }
            else
            {
                StopMusic();
            }
        }
    }

    public bool SoundsOn
    {
        get { return _SoundsOn; }
        set
        {
            // The crowd loop plays only when sounds are turned on while game music is active.
            if (_instance.croudSource)
            {
                if (value && _autoChange)
                {
                    _instance.croudSource.Play();
                }
                else
                {
                    _instance.croudSource.Stop();
                }
            }
            _SoundsOn = value;
            PlayerPrefs.SetInt("gameSounds", value ? 1 : 0);
        }
    }


    public void play(string s)
    {
        Play(s);
    }

    public void playMusic(bool b)
    {
        PlayMusic(b);
    }

    public void playMusic()
    {
        PlayMusic();
    }

    public void stopMusic()
    {
        StopMusic();
    }

    private void Start()
    {
        _init();
    }

    public static void UpdateCroud()
    {
        var instance = _instance;
        if (instance && instance.croudSource)
        {
            // The crowd loop runs only when game music is selected and a match is in progress.
            if (instance._autoChange && GameController.instance.isPlaying)
            {
                instance.croudSource.Play();
            }
            else
            {
                instance.croudSource.Stop();
            }
        }
    }

    public static void PlayMusic(bool game)
    {
        if(_sounds == null)
            _init();
        if (!_MusicOn)
            return;
        // Asking for menu music while it is already current changes nothing, so the fade isn't
        // restarted.
        if (!game && _instance.menuSource == _instance._currentSource)
            return;
        // A source still fading out from an earlier switch is cut off here, so only two sources
        // take part in the fade.
        if(_instance._lastSource)
            _instance._lastSource.enabled = false;
        _instance._lastSource = _instance._currentSource;
        _instance._autoChange = game;
        if (game) {
			if (_SoundsOn)
            	_instance.croudSource.Play ();
            AudioSource newSource;
            // Redraws until a different game source comes up, so when a game source is current the
            // array needs a second entry.
            do
            {
                newSource = _instance.gameSources[Random.Range(0, _instance.gameSources.Length)];
            } while (_instance._currentSource == newSource);
            _instance._currentSource = newSource;
        }
        else
            _instance._currentSource = _instance.menuSource;
        if (_instance._currentSource)
            _instance._currentSource.enabled = true;
            
        // Resetting the clock starts the crossfade in Update.
        _instance._time = 0;
           
    }

    public static void PlayNullMusic()
    {
        if(_sounds == null)
            _init();
        if (!_MusicOn)
            return;
        // Switches to nullSource with the usual fade, but without track rotation or the crowd
        // loop.
        _instance._autoChange = false;
        if (_instance._lastSource)
            _instance._lastSource.enabled = false;
        _instance._lastSource = _instance._currentSource;
        _instance._currentSource = _instance.nullSource;
        if (_instance._currentSource)
            _instance._currentSource.enabled = true;
        _instance._time = 0;
    }

    public static void PlayMusic()
    {
        if(_sounds == null)
            _init();
        if (!_MusicOn)
            return;
        if (_instance._currentSource)
        {
            // Resumes the current source without a fade, and also the crowd loop when game music
            // is selected.
            _instance._currentSource.Play();
        }
        if (_instance.croudSource && _instance._autoChange)
        {
           _instance.croudSource.Play();
        }
    }

    private AudioSource _lastSource;
    private AudioSource _currentSource;
    public float lerpLength;
    public float musicVol;
    private float _time;
    private bool _autoChange;

    public void Update()
    {
        // _time counts from the last switch, not from the clip position.
        _time += Time.deltaTime;
        if (_lastSource)
        {
            if (_time < lerpLength)
            {
                // The fade is linear: with lerpLength 2, musicVol 0.8 and _time 0.5, the old
                // source is at 0.6 and the new one at 0.2.
                _lastSource.volume = (1-_time/lerpLength) * musicVol;
            }
            else
            {
                _lastSource.enabled = false;
            }
        }
        if (_currentSource)
        {
            if (_autoChange)
            {
                if (_time < lerpLength)
                {
                    _currentSource.volume = _time/lerpLength * musicVol;
                }
                else if(_time + lerpLength > _currentSource.clip.length)
                {
                    // Starts the next track lerpLength seconds before the clip ends, for example
                    // at 58 s of a 60 s clip with lerpLength 2, so the fade finishes with the
                    // clip.
                    playMusic(true);
                }
                else
                {
                    _currentSource.volume = musicVol;
                }
            }
            else
            {
                if (_time < lerpLength)
                {
                    _currentSource.volume = _time/lerpLength * musicVol;
                }
                else
                {
                    _currentSource.volume = musicVol;
                }
            }
        }
    }

    public static void StopMusic()
    {
        if(_sounds == null)
            _init();
        if (_instance._currentSource)
        {
            // Both music sources stop; the crowd loop is left alone.
            _instance._currentSource.Stop();
        }
        if (_instance._lastSource)
        {
            _instance._lastSource.Stop();
        }
    }


    public static void Play(string s)
    {
        if(_sounds == null)
            _init();
        if (!_SoundsOn)
            return;
        if (_sounds.ContainsKey(s))
        {
            var clip = _sounds[s];
            // Sources are reused round robin: with SfxLimit 3, a fourth sound restarts the first
            // source and cuts off its clip.
            _instance._sfxSources[_instance._nextSfx].clip = clip.clip;
            _instance._sfxSources[_instance._nextSfx].volume = clip.volume;
            _instance._sfxSources[_instance._nextSfx].Stop();
            _instance._sfxSources[_instance._nextSfx].Play();
            if (++_instance._nextSfx == _instance._sfxSources.Count)
                _instance._nextSfx = 0;
        }
        else
        {
            Debug.LogWarning("Clip " + s + " not found");
        }
    }

    public static void Play(AudioClip s)
    {
        if(_sounds == null)
            _init();
        if (!_SoundsOn)
            return;
        
        _instance._sfxSources[_instance._nextSfx].clip = s;
        // Raw clips play at full volume, unlike named clips, which carry their own volume.
        _instance._sfxSources[_instance._nextSfx].volume = 1;
        _instance._sfxSources[_instance._nextSfx].Stop();
        _instance._sfxSources[_instance._nextSfx].Play();
            if (++_instance._nextSfx == _instance._sfxSources.Count)
                _instance._nextSfx = 0;
    }

    private int _nextSfx = 0;

    private static void _init()
    {
        // The first SoundManager found becomes the instance, but clips are gathered from all of
        // them. On a duplicate name, the first entry kept wins and the rest are logged.
        _instance = FindObjectOfType<SoundManager>();
        _sounds = new Dictionary<string, INamedClip>();
        var managers = FindObjectsOfType<SoundManager>();
        for (int i = 0; i < managers.Length; i++)
        {   var clips = managers[i].clips;
            var clipPacks = managers[i].clipPacks;
            for (var j = 0; j < clips.Length; j++)
            {
                if (!_sounds.ContainsKey(clips[j].name))
                {
                    _sounds.Add(clips[j].name, clips[j]);
                }
                else
                {
                    Debug.LogWarning("Clip name \"" + clips[j].name + "\" is used");
                }
            }
            for (var j = 0; j < clipPacks.Length; j++)
            {
                if (!_sounds.ContainsKey(clipPacks[j].name))
                {
                    _sounds.Add(clipPacks[j].name, clipPacks[j]);
                }
                else
                {
                    Debug.LogWarning("Clip name \"" + clipPacks[j].name + "\" is used");
                }
            }
        }
        // _sounds is already set, so this call doesn't re-enter _init; it selects menu music
        // before the preferences below are applied.
        PlayMusic(false);
        for (int i = 0; i < _instance.SfxLimit; i++)
        {
            _instance._sfxSources.Add( _instance.gameObject.AddComponent<AudioSource>());
        }
        // Defaults to on; the setters write the choice back and start or stop the music and the
        // crowd loop.
        _instance.SoundsOn = (PlayerPrefs.GetInt("gameSounds", 1) == 0) ? false : true;
        _instance.MusicOn = (PlayerPrefs.GetInt("gameMusic", 1) == 0) ? false : true;
    }
}
