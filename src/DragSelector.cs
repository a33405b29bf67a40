/*
 * Routes one pointer drag to one of two ScrollRects, passing the begin, drag and end events on by
 * hand. OnInitializePotentialDrag picks HTarget from what lies under the pointer and resets the
 * gesture state. The first OnDrag chooses VTarget or HTarget from the dominant axis, and later
 * calls may switch until the pointer has moved SwitchTreshold pixels. OnEndDrag hands a snap
 * target to Magnet, which stays disabled for the whole gesture.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class DragSelector : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IInitializePotentialDragHandler
{
    public float SwitchTreshold;
    public ScrollRect VTarget;
    public ScrollRect HTarget;
    public ScrollMagnet Magnet;

    private Vector2 _startPos;
    private Vector2 _currentPos;
    private bool _isVScroll = false;
    private bool _isDragging = false;
    private bool _switchLocked = false;
    private ScrollRect _currentScroll;

    public void OnBeginDrag(PointerEventData eventData) {}

    public void OnEndDrag(PointerEventData eventData)
    {
        Magnet.enabled = true;
        // _currentPos holds where the scroll stood when its drag began. Begun at x 1.0 and now at
        // 0.8, the first clause holds and Magnet snaps to 0. A move of under 0.05 away from either
        // end leaves Magnet.Target unchanged.
        if (_currentScroll != null && ((_currentPos.x > 0.5f && _currentScroll.normalizedPosition.x < 0.95f) ||
            (_currentPos.x < 0.5f && _currentScroll.normalizedPosition.x > 0.05f)))
            Magnet.Target = _currentPos.x > 0.5f ? 0 : 1;

        if (_currentScroll != null)
        {
            _currentScroll.OnEndDrag(eventData);
            _currentScroll = null;
        }

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_isDragging)
        {
            _isDragging = true;
            // True when horizontal travel beats vertical travel, and that case sends the drag to
            // VTarget.
            _isVScroll = Mathf.Abs(_startPos.x - eventData.position.x) > Mathf.Abs(_startPos.y - eventData.position.y);
            _switchTarget(_isVScroll ? VTarget : HTarget, eventData);
        }
        else
        {
            if (!_switchLocked)
            {
                // The lock takes effect from the next call; the axis test below still runs this
                // time, so one last switch can happen here.
                if ((_startPos - eventData.position).magnitude >= SwitchTreshold)
                {
                    _switchLocked = true;
                }

                var current = Mathf.Abs(_startPos.x - eventData.position.x) > Mathf.Abs(_startPos.y - eventData.position.y);
                if (current != _isVScroll)
                {
                    _isVScroll = current;
                    _switchTarget(current ? VTarget : HTarget, eventData);
                }
            }
        }
        
        if (_currentScroll != null)
            _currentScroll.OnDrag(eventData);
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        Magnet.enabled = false;
        var list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        ScrollRect target = null;
        for (int i = 0; i < list.Count; i++)
        {
            var result = list[i];
            var handler_GO = ExecuteEvents.GetEventHandler<IDragHandler>(result.gameObject);
            target = handler_GO == null ? null : handler_GO.GetComponent<ScrollRect>();
            if (target != null)
            {
                // VTarget is skipped so that HTarget becomes the first other ScrollRect hit; if
                // none is found, HTarget keeps its old value.
                if (target == VTarget)
                {
                    continue;
                }
                HTarget = target;
                break;
            }
        }
        _switchLocked = false;
        _isDragging = false;
        _startPos = eventData.position;
    }

    private void _switchTarget(ScrollRect target, PointerEventData data)
    {


        if ( _currentScroll != null)
        {
        // The abandoned scroll is stopped and put back where its drag started, so the motion it
        // was given is undone.
        _currentScroll.OnEndDrag(data);
        _currentScroll.velocity = Vector2.zero;
        _currentScroll.normalizedPosition = _currentPos;
        }

            _currentScroll = target;

        if (_currentScroll != null)
        {
            _currentPos = _currentScroll.normalizedPosition;
            _currentScroll.OnBeginDrag(data);
        }
    }
}
