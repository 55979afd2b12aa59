/*
 * On-screen touch joystick exposed to Lua. Each frame it scans every touch; the first touch that
 * begins within the horizontal bounds of the parent rectangle claims the stick. That touch then
 * drags the knob, limited to Radius from its resting position, and the stick reports its
 * direction. When the touch ends or is cancelled, the knob returns and everything resets. OnStart,
 * OnDrag (given the angle) and OnEnd report these stages.
 */
using System;
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;

[CustomLuaClass]
public class Joystick : MonoBehaviour
{
    public float Radius = 0;
    public float Angle
    {
        // Atan2 returns radians, measured from +x toward +y; when Value is zero the result is 0.
        get { return Mathf.Atan2(Value.y, Value.x); }
    }

    public Vector2 Value { get { return value; } }

    public Action OnStart;
    public Action<float> OnDrag;
    public Action OnEnd;

    /// <summary>
    /// A value of -1 means no touch holds the stick.
    /// </summary>
    private int fingerId;
    private int touchCount;
    /// <summary>
    /// origin is the knob's resting localPosition inside its parent, and every offset is measured
    /// from it.
    /// </summary>
    private Vector2 origin;
    private RectTransform rectTransform;
    private Vector2 value;
    private Camera camera;
    private Vector2 delta;
    private Vector2 touchPosInRect;
    private bool canMoving;
    private float halfWidth;
    private RectTransform parentRect;

    void Start()
    {
        rectTransform = transform as RectTransform;
        origin = rectTransform.localPosition;
        // This requires a Canvas above the object; its worldCamera is used to convert screen
        // points into the parent's local space.
        this.camera = this.gameObject.GetComponentInParent<Canvas>().worldCamera;
        fingerId = -1;
        parentRect = rectTransform.parent as RectTransform;
        var size = parentRect.sizeDelta;
        // The claim test compares x against plus and minus this value, so it covers the parent's
        // full width when the pivot is centred.
        halfWidth = size.x* 0.5f;
    }
    void Update()
    {
        touchCount = Input.touchCount;
        for (int i = 0; i < touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform.parent as RectTransform, touch.position, camera, out touchPosInRect);
            delta = touchPosInRect - origin;
            // A touch claims the stick only on its Began phase and only while no other finger
            // holds it, so later touches cannot take it over.
            if (touch.phase == TouchPhase.Began && fingerId == -1 && -halfWidth< touchPosInRect.x && touchPosInRect.x < halfWidth)
            {
                fingerId = touch.fingerId;
                DispatchStart();
            }
            // On the frame the touch claims the stick, OnStart is called and this block also runs,
            // so OnDrag fires on that same frame.
            if (touch.fingerId == fingerId)
            {
                
                value = delta.normalized;
                // For example, with Radius 100 and delta (300,400), the magnitude 500 is over the
                // limit, so value is (0.6,0.8) and the knob sits at origin+(60,80). Rounding lets
                // a magnitude of 100.4 still follow the finger exactly.
                if (Mathf.Round(delta.magnitude) <= Radius)
                {
                    rectTransform.localPosition = touchPosInRect;
                }
                else
                {
                    rectTransform.localPosition = new Vector3(origin.x + value.x * Radius, origin.y + value.y * Radius, 0);
                }
                DispatchDrag();

                // OnDrag has already fired for this final position before the stick resets and
                // OnEnd is called.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    rectTransform.localPosition = origin;
                    fingerId = -1;
                    value = Vector2.zero;
                    DispatchEnd();
                }
            }
        }
    }
    private void DispatchDrag()
    {
        if (OnDrag != null) OnDrag(Angle);
    }
    private void DispatchStart()
    {
        if (OnStart != null) OnStart();
    }
    private void DispatchEnd()
    {
        if (OnEnd != null) OnEnd();
    }
}
