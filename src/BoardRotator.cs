/*
 * Turns pointer drags into a Y-axis rotation of Target that snaps to 90-degree steps.
 * OnPointerDown fixes the start angles, OnDrag follows the pointer and picks a snap target, and
 * after OnEndDrag or RotateLeft/RotateRight, Update eases _angle to that target along
 * RotationCurve over RotationTime seconds. Each frame Update also plays a clink and turns every
 * RotatingGear found at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BoardRotator : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public Transform Target;
	public float RotationTime;
	public AnimationCurve RotationCurve;
	public float SwitchAngle = 5f;

	private bool _isDragging = false;
	private bool _isCCW = false;
	private float _angle = 0f;
	private float _targetAngle = 0f;
	private float _startAngle = 0f;
	private float _startDragAngle = 0f;
	private float _clinkAngle = 0f;

	private RotatingGear[] _gears = new RotatingGear[0];

	/// <summary>
	/// 1 means no easing is running; setting it to 0 starts one.
	/// </summary>
	private float _rotationProgress = 1f;

	private void Start()
	{
		_gears = FindObjectsOfType<RotatingGear>();
	}

	private void Update()
	{
		if(!_isDragging && _rotationProgress < 1f)
		{
			_rotationProgress += Time.deltaTime / RotationTime;
			if (_rotationProgress >= 1f)
			{
				_angle = _targetAngle;
			}
			else
			{
				_angle = _startAngle + (_targetAngle - _startAngle) * RotationCurve.Evaluate(_rotationProgress);
			}
		}

		Target.localRotation = Quaternion.Euler(0, _angle, 0);

		// _clinkAngle trails _angle, so a clink sounds after each turn of more than 30 degrees in
		// either direction.
		if(Mathf.Abs(Mathf.DeltaAngle(_angle, _clinkAngle)) > 30)
		{
			_clinkAngle = _angle;
			if(!GameController.instance.gui.anyWindowOpened)
				SoundManager.Play("gearClink");
		}

		foreach (RotatingGear g in _gears)
			g.rotate(_angle);
	}

	public void OnDrag(PointerEventData eventData)
	{
		float prevAngle = _angle;
		// The board follows the pointer's angle around Target relative to where the drag began,
		// with the sign reversed: the pointer moving +10 degrees turns the board -10.
		_angle = _startAngle - _getAngle(eventData.pointerCurrentRaycast.worldPosition) + _startDragAngle;

		if(Mathf.Abs(_angle - prevAngle) < 90f)
		{
			if(prevAngle > _angle)
				_isCCW = true;
			else if(prevAngle < _angle)
				_isCCW = false;
		}

		// The cast truncates toward zero, e.g. 130 gives 90 and -130 gives -90, and % keeps the
		// sign of _angle. With SwitchAngle 5 and _isCCW false, 130 leaves remainder 40 > 5, so the
		// target becomes 180.
		_targetAngle = (int)(_angle / 90) * 90;
		if(_isCCW)
		{
			if (_angle % 90f < -SwitchAngle)
				_targetAngle -= 90f;
			else if (_angle % 90f > 90 - SwitchAngle)
				_targetAngle += 90f;
		}
		else
		{
			if (_angle % 90f > SwitchAngle)
				_targetAngle += 90f;
			else if (_angle % 90f < -90 + SwitchAngle)
				_targetAngle -= 90f;
		}

		if (Board.instance)
		{
			Board.instance.Angle = _targetAngle;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_isDragging = false;
		_startAngle = _angle;
		_rotationProgress = 0f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		_isDragging = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_isDragging = true;
		_angle = _targetAngle;
		_startAngle = _targetAngle;
		_startDragAngle = _getAngle(eventData.pointerCurrentRaycast.worldPosition);
		_clinkAngle = _startAngle;
	}

	private float _getAngle(Vector3 pos)
	{
		Vector3 d = Target.position - pos;
		return Mathf.Atan2(d.z, d.x) * 180 / Mathf.PI;
	}

	public void Reset()
	{
		_isDragging = false;
		_angle = 0;
		_startAngle = 0;
		_targetAngle = 0;
		_startDragAngle = 0;
		_rotationProgress = 0;
		if (Board.instance)
		{
			Board.instance.Angle = _targetAngle;
		}
		foreach (RotatingGear g in _gears)
			g.rotate(_angle);
	}

	public void RotateLeft()
	{
		_isDragging = false;
		// A non-positive target is lifted by 360 first, e.g. 0 becomes 360 and then eases to 270.
		if (_targetAngle <= 0)
			_targetAngle += 360;
		_angle = _targetAngle;
		_startAngle = _angle;
		_targetAngle -= 90;
		_rotationProgress = 0;
		if (Board.instance)
		{
			Board.instance.Angle = _targetAngle;
		}
	}

	public void RotateRight()
	{
		_isDragging = false;
		if (_targetAngle >= 360)
			_targetAngle -= 360;
		_angle = _targetAngle;
		_startAngle = _angle;
		_targetAngle += 90;
		_rotationProgress = 0;
		if (Board.instance)
		{
			Board.instance.Angle = _targetAngle;
		}
	}
}
