/*
 * Animates one gem: changeColor, swap, Win and endWin each first snap any running animation to its
 * end, store a target mesh or position, and set the animation kind, which Update advances from
 * progress 0 to 1 each frame until _endAnimation places the final pose and returns to idle.
 * Passing instant runs _endAnimation at once, so the gem jumps straight to the end. The anim
 * property ties this to the Rigidbody, which stays kinematic while any animation runs.
 */
using UnityEngine;

public class Gem:MonoBehaviour
{
    private enum AnimType { NONE, ColorChange, Swap, Win, EndWin };

    public Mesh meshWhite;
    public Mesh meshRed;
    public Mesh meshGreen;
    public Mesh meshBlue;
    public Mesh meshYellow;

    /// <summary>
    /// Seconds for the color change, swap and end-of-win animations.
    /// </summary>
    public float animTime;
    public float maxDistance;

    Mesh _color;
    Vector3 _scale;
    Transform _swapField;
    Vector3 _pos;
    Vector3 _oldPos;
    MeshFilter _mesh;

    AnimType _anim;

    /// <summary>
    /// Leaving a color change or swap for NONE makes a kinematic body dynamic again and calls
    /// shake; any other value, including NONE after Win or EndWin, keeps it kinematic, so the gem
    /// holds the height those animations set.
    /// </summary>
    AnimType anim
    {

        get
        {
            return _anim;
        }
        set
        {
            Rigidbody mRigi = GetComponent<Rigidbody>();

            if (value == AnimType.NONE && _anim != AnimType.EndWin && _anim != AnimType.Win)
            {
                if (mRigi.isKinematic == true)
                {
                    mRigi.isKinematic = false;
                    shake();
                }
            }
            else
            {
                mRigi.isKinematic = true;
            }

            _anim = value;
        }
    }

    float _animProgress=0;
    float _hitStrength = 1;

    void Awake()
    {
        _mesh = GetComponent<MeshFilter>();
        _scale = transform.localScale;
    }

    public void changeColor(GemColor color, bool instant)
    {
        // A running color change reads _color when it ends, so it must finish before _color is
        // overwritten.
        _endAnimation();

        // A color with no case here keeps the previous mesh.
        switch(color)
        {
            case GemColor.Blue:
                _color = meshBlue;
                break;

            case GemColor.Red:
                _color = meshRed;
                break;

            case GemColor.Green:
                _color = meshGreen;
                break;

            case GemColor.White:
                _color = meshWhite;
                break;
                
            case GemColor.Yellow:
                _color = meshYellow;
                break;
        }

        anim = AnimType.ColorChange;

        if (instant)
            _endAnimation();
    }

    public void swap(Transform other, Vector3 pos, bool instant)
    {
        _endAnimation();
        _swapField = other;
        _oldPos = transform.position;
        _pos = pos;

        anim = AnimType.Swap;

        if (instant)
            _endAnimation();
    }

    public void Win(bool instant)
    {
        _endAnimation();
        _pos = transform.position;
        anim = AnimType.Win;

        if (instant)
            _endAnimation();
    }

    public void endWin(bool instant)
    {
        _endAnimation();
        _pos = transform.position;
        anim = AnimType.EndWin;

        if (instant)
            _endAnimation();
    }

    public void flash()
    {
        disableFlash();
        ParticleSystem mPart = GetComponentInChildren<ParticleSystem>();
        mPart.Play();
    }

    public void disableFlash()
    {
        ParticleSystem mPart = GetComponentInChildren<ParticleSystem>();
        mPart.Clear();
        mPart.Stop();
    }

    /// <summary>
    /// Tilts up by up to 120 degrees around x and z, so the impulse can point sideways or downward.
    /// </summary>
    public void shake()
    {
        Rigidbody mRigi = GetComponent<Rigidbody>();
        mRigi.AddForce(Quaternion.Euler(Random.Range(-120f, 120f), 0, Random.Range(-120f, 120f))*Vector3.up * _hitStrength, ForceMode.Impulse);
    }
    // Update is called once per frame
    void Update()
    {
        switch(anim)
        {
            case AnimType.ColorChange:
                {
                    _animProgress += Time.deltaTime / animTime;
                    if (_animProgress >= 1)
                    {
                        _endAnimation();
                    }
                    else
                    {
                        _mesh.mesh = _color;
                        transform.rotation = Quaternion.Euler(Random.Range(-10f, 10f), Random.Range(-10f, 10f), Random.Range(-10f, 10f));
                        // Cubic easing: at progress 0.5, t is 0.125 and the gem sits 0.875 along
                        // local forward, so it starts slowly and speeds up as it lands.
                        transform.localPosition = Vector3.Lerp(Vector3.forward * 1, Vector3.zero,Mathf.Pow(_animProgress,3));
                    }
                }
                break;

            case AnimType.Swap:
                {
                    _animProgress += Time.deltaTime / animTime;
                    if (_animProgress >= 1)
                    {
                        _endAnimation();
                    }
                    else
                    {
                        // Start-to-target offset, recomputed each frame from _swapField, so the
                        // swap follows the destination if it moves.
                        Vector3 direction = _pos + _swapField.position - _oldPos;
                        // Both terms are scaled by progress below, so the height is zero at both
                        // ends and peaks between, e.g. about 0.35 times maxDistance at progress
                        // 0.5.
                        Vector3 p = Vector3.right * direction.magnitude + Vector3.up * (Mathf.Cos(_animProgress / 2 * Mathf.PI)) * maxDistance;

                        // The yaw atan2(-z, x) in degrees turns local x onto the horizontal
                        // heading of direction.
                        transform.position = _oldPos + Quaternion.Euler(0, Mathf.Atan2(-direction.z, direction.x) * 180 / Mathf.PI, 0)*p*_animProgress;
                    }
                }
                break;

            case AnimType.Win:
                {
                    // Uses the board's animTime rather than this gem's.
                    _animProgress += Time.deltaTime / Board.instance.animTime;
                    if (_animProgress >= 1)
                    {
                        _endAnimation();
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.parent.position.y, Board.instance.winGemHeight, _animProgress), transform.position.z); 
                    }
                }
                break;

            case AnimType.EndWin:
                {
                    _animProgress += Time.deltaTime / animTime;
                    if (_animProgress >= 1)
                    {
                        _endAnimation();
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x, Mathf.Lerp(Board.instance.winGemHeight, transform.parent.position.y, _animProgress), transform.position.z);
                    }
                }
                break;
        }

    }

    void _endAnimation()
    {
        // Progress restarts from 0 for the next animation; when anim is already NONE only the
        // final assignment runs.
        _animProgress = 0;

        switch(anim)
        {
            case AnimType.ColorChange:
                transform.localScale = _scale;
                _mesh.mesh = _color;
                // Leaves the gem just behind the tile face rather than at the lerp's end point of
                // zero.
                transform.localPosition = Vector3.back * 0.001f;
                break;

            case AnimType.Swap:
                transform.position = _pos + _swapField.position;
                break;

            case AnimType.Win:
                transform.position = new Vector3(transform.position.x, Board.instance.winGemHeight, transform.position.z);
                break;

            case AnimType.EndWin:
                transform.position = new Vector3(transform.position.x, transform.parent.position.y, transform.position.z);
                // Set while _anim still reads EndWin, so physics stays off; the general reset below is skipped.
                anim = AnimType.NONE;
                return;
        }

        anim = AnimType.NONE;


    }

}
