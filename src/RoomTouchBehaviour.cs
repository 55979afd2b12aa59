/*
 * Turns pointer drags on a UI rect into normalized movement callbacks, plus a pointer-down
 * callback, and is exposed to Lua through SLua. Begin, drag and end each report the frame's
 * pointer delta scaled to the rect's size. A drag that moves too far from its start stops the
 * press from counting as a click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[SLua.CustomLuaClass]
public class RoomTouchBehaviour : UIBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerDownHandler
{
    private const float cancel_click_dist = 10;

    public Action<Vector2> OnBeginDragEvent;
    public Action<Vector2> OnDragEvent;
    public Action<PointerEventData> OnDragEvent2;
    public Action<Vector2> OnEndDragEvent;
    public Action OnPointDownEvent;

    private bool _is_drag;
    private RectTransform _rt;
    private Vector2 _start_pos;

    private Vector2 getDeltaValue(PointerEventData eventData)
    {
        if (_rt == null) {
            _rt = transform as RectTransform;
        }

        // The delta is divided by the rect size and doubled, so a drag across the full width gives
        // 2. Example: a 400x300 rect with delta (100, -30) gives (0.5, -0.2).
        Vector2 size = _rt.rect.size;
        Vector2 cur = eventData.delta;

        float x = cur.x / size.x * 2;
        float z = cur.y / size.y * 2;

        return new Vector2(x, z);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _is_drag = true;
        _start_pos = eventData.position;

        if (OnBeginDragEvent != null) {
            OnBeginDragEvent(getDeltaValue(eventData));
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        var v = getDeltaValue(eventData);

        if (eventData.eligibleForClick) {
            // Comparing squared distance against 10 squared avoids a square root. Beyond 10 pixels
            // from the start, the press no longer counts as a click.
            if ((eventData.position - _start_pos).sqrMagnitude > cancel_click_dist * cancel_click_dist) {
                eventData.eligibleForClick = false;
            }
        }

        if (OnDragEvent != null) {
            OnDragEvent(v);
        }

        if (OnDragEvent2 != null) {
            OnDragEvent2(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only ends a drag that OnBeginDrag started.
        if (!_is_drag) {
            return;
        }
        _is_drag = false;

        if (OnEndDragEvent != null) {
            OnEndDragEvent(getDeltaValue(eventData));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnPointDownEvent != null) {
            OnPointDownEvent();
        }
    }
}
