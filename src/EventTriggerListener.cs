/*
 * Forwards pointer and drag events from the UI event system to delegates that other code assigns,
 * and the class is exposed to Lua. Get returns the one listener on a GameObject, adding it when
 * absent. Each override calls its delegate with the GameObject that received the event, and an
 * event is silently ignored when its delegate is null.
 */
using System;
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;

[CustomLuaClass]
public class EventTriggerListener : EventTrigger
{
      public Action<GameObject> onPointUp;
      public Action<GameObject> onPointDown;
      public Action<GameObject> onDragStart;
      public Action<GameObject> onDragEnd;
      public Action<GameObject, Vector2> onDrag;
        
      /// <summary>
      /// Repeated calls return the same component, so assigning a delegate again replaces the
      /// earlier handler instead of adding a second one.
      /// </summary>
      public static EventTriggerListener Get(GameObject go)
      {
            var listener = go.GetComponent<EventTriggerListener>();
            if(null == listener)
                  listener = go.AddComponent<EventTriggerListener>();
            return listener;
      }
 
      /// <summary>
      /// eventData.delta is the pointer's screen-space movement since the previous drag event, not
      /// the total movement since the drag began.
      /// </summary>
      public override void OnDrag(PointerEventData eventData)
      {
            if(null != onDrag)
            {
                  onDrag(gameObject, eventData.delta);
            }
      }
 
      public override void OnBeginDrag(PointerEventData eventData)
      {
            if(null != onDragStart)
            {
                  onDragStart(gameObject);
            }
      }
 
      public override void OnEndDrag(PointerEventData eventData)
      {
            if(null != onDragEnd)
            {
                  onDragEnd(gameObject);
            }
      }
 
      public override void OnPointerDown(PointerEventData data)
      {
            if(null != onPointDown)
            {
                  onPointDown(gameObject);
            }
      }
 
      public override void OnPointerUp(PointerEventData data)
      {
            if(null != onPointUp)
            {
                  onPointUp(gameObject);
            }
      }       
}
