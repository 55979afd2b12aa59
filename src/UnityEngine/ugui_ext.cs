/*
 * Extension helpers for GameObjects, RectTransforms and pointer events, exposed to Lua. They cover
 * hierarchy queries such as paths, component lookup with optional creation, and parent and
 * first-level child search. They also do rect arithmetic in parent and inset space, and compute
 * the bounds of one RectTransform in another's local space. CreateCopy chains CopyFrom,
 * GetOrCreateComponent and IExtraResourceOwner to make a non-interactive visual copy, and Contains
 * builds on CalculateRelativeRectTransformBounds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SLua;

namespace UnityEngine
{
	[CustomLuaClassAttribute]
	public	static class	ugui_ext
	{
		/// <summary>
		/// Collects names from the object up to the root and then reverses them, giving root-first
		/// paths such as "Canvas/Panel/Button".
		/// </summary>
		public static	string		GetPath(this GameObject go)
		{
			var list = new List<string>();
			var t	= go.transform;
			while(t != null)
			{
				list.Add(t.name);
				t	=	t.parent;
			}
			list.Reverse();
			return string.Join("/", list.ToArray());
		}

		/// <summary>
		/// Returns the existing component of that type if there is one, so repeated calls never add
		/// a duplicate.
		/// </summary>
		public static	Component	GetOrCreateComponent(this GameObject go, Type type)
		{
			var cp	=	go.GetComponent(type);
			if(cp == null)
				cp	=	go.AddComponent(type);
			return	cp;
		}

		public static	T			GetOrCreateComponent<T>(this GameObject go)		where T : Component
		{
			return	GetOrCreateComponent(go, typeof(T)) as T;
		}

		/// <summary>
		/// Find takes child_name as a path relative to this transform. A missing child is created
		/// with a RectTransform and parented with worldPositionStays false, so it keeps default
		/// local values under the parent.
		/// </summary>
		public static	Component	GetOrCreateComponentInChild(this GameObject go, string child_name, Type type)
		{
			var t1	=	go.transform;
			var t2	=	t1.Find(child_name);
			if(t2 == null)
			{
				t2			=	new GameObject(child_name, typeof(RectTransform)).transform;
				t2.SetParent(t1, false);
			}
			var cp	=	t2.GetComponent(type);
			if(cp == null)
				cp	=	t2.gameObject.AddComponent(type);
			return	cp;
		}

		public static	T			GetOrCreateComponentInChild<T>(this GameObject go, string child_name)		where T : Component
		{
			return	GetOrCreateComponentInChild(go, child_name, typeof(T)) as T;
		}

		/// <summary>
		/// Checks the object itself first, then each ancestor, returning the nearest match or null
		/// after the root.
		/// </summary>
		public static	Component	GetComponentInParentEx(this GameObject go, Type type)
		{
			var t	=	go.transform;
			while(t != null)
			{
				var c	=	t.GetComponent(type);
				if(c != null)
					return	c;
				t	=	t.parent;
			}
			return	null;
		}

		public static	T			GetComponentInParentEx<T>(this GameObject go)		where T : Component
		{
			return	GetComponentInParentEx(go, typeof(T)) as T;
		}

		/// <summary>
		/// Checks the object first, then falls back to GetComponentInChildren, which by default
		/// skips inactive descendants.
		/// </summary>
		public static	Component	GetComponentInChildrenEx(this GameObject go, Type type)
		{
			var c	=	go.GetComponent(type);
			if(c == null)	c	=	go.GetComponentInChildren(type);
			return	c;
		}

		public static	T			GetComponentInChildrenEx<T>(this GameObject go)		where T : Component
		{
			return	GetComponentInChildrenEx(go, typeof(T)) as T;
		}

		/// <summary>
		/// Searches only direct children in sibling order, not the object itself or deeper levels.
		/// </summary>
		public static	Component	GetComponentInFirstChild(this GameObject go, Type type)
		{
			var t1	=	go.transform;
			for(int i = 0; i < t1.childCount; i++)
			{
				var t2	=	t1.GetChild(i);
				var c	=	t2.GetComponent(type);
				if(c != null)
					return	c;
			}
			return	null;
		}

		public static	T			GetComponentInFirstChild<T>(this GameObject go)		where T : Component
		{
			return	GetComponentInFirstChild(go, typeof(T)) as T;
		}

		public static	bool		IsActive(this Transform t)		{ return	t.gameObject.activeInHierarchy; }
		public static	bool		IsActive(this GameObject go)	{ return	go.activeInHierarchy; }

		public static	Vector2		GetLocalPosPress(this PointerEventData data, Transform t)
		{
			// When no camera is recorded for the press, the result is zero.
			var cam	=	data.pressEventCamera;
			if(cam == null)
				return	Vector3.zero;
			var v	=	cam.ScreenToWorldPoint(data.position);
			return	t.worldToLocalMatrix.MultiplyPoint3x4(v);
		}

		public static	Vector2		GetPositionYDown(this PointerEventData eventData)
		{
			var v	=	eventData.position;
			// Flips y so that 0 is the top of the screen: on a 1080-high screen, pointer y 1000
			// becomes 80.
			v.y	=	Screen.height - v.y;
			return	v;
		}

		public static	bool		IsInRect(this PointerEventData data, RectTransform rt)
		{
			var v2	=	new Vector2();
			// Converts the pointer into the rect's local space before the test, so rotation and
			// scale of the rect are taken into account.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, data.position,data.pressEventCamera, out v2);
			return	rt.rect.Contains(v2);
		}

		/// <summary>
		/// Returns the top-left corner relative to the anchor reference with y pointing down:
		/// anchoredPosition (10, -20) with rect xMin -50 and yMax 25 gives (-40, -5).
		/// </summary>
		public static	Vector2		GetInset(this RectTransform rt)
		{
	        var pos	=	rt.anchoredPosition;
	        var rc	=	rt.rect;
	        var x	=	pos.x + rc.xMin;
	        var y	=	pos.y + rc.yMax;
	        return	new Vector2(x, -y);
		}

		/// <summary>
		/// Inverse of GetInset: returns the anchoredPosition that puts the top-left corner at
		/// inset, so (-40, -5) with the same rect gives back (10, -20).
		/// </summary>
		public static	Vector2		GetPosByInset(this RectTransform rt, Vector2 inset)
		{
			var rc  = rt.rect;
			var x	=	inset.x - rc.xMin;
			var y	=	-inset.y - rc.yMax;
			return	new Vector2(x, y);
		}

		public static	Vector2		GetSize(this RectTransform rt)
		{
			return	rt.rect.size;
		}

		/// <summary>
		/// Sizes both axes relative to the current anchors.
		/// </summary>
		public static	void		SetSize(this RectTransform rt, Vector2 value)
		{
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value.x);
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value.y);
		}

		public static	void		SetSiblingIndexIfNeed(this RectTransform rt, int index)
		{
			// Skips the call when the index already matches, avoiding a needless hierarchy change.
			if(rt.GetSiblingIndex() != index)
				rt.SetSiblingIndex(index);
		}

		/// <summary>
		/// Shifts the local rect by anchoredPosition, giving the rect relative to the anchor
		/// reference point.
		/// </summary>
		public static	Rect		GetRectInParent(this RectTransform rt)
		{
			var rc	=	rt.rect;
			var pos	=	rt.anchoredPosition;
			rc.x	+=	pos.x;
			rc.y	+=	pos.y;
			return	rc;
		}

		public static	void		AlignFullSize(this UIBehaviour bhv)
		{
			// Stretches the object to fill its parent with zero margins; the transform must be a
			// RectTransform.
			var rt	=	bhv.transform as RectTransform;
			rt.anchorMin	=	Vector2.zero;
			rt.anchorMax	=	Vector2.one;
			rt.offsetMin	=	Vector2.zero;
			rt.offsetMax	=	Vector2.zero;
		}

		/// <summary>
		/// Pivot is set before anchoredPosition and sizeDelta, so those last two are applied with
		/// the copied pivot and rt1 ends with rt2's position and size.
		/// </summary>
		public static	void		CopyFrom(this RectTransform rt1, RectTransform rt2)
		{
			rt1.anchorMin			=	rt2.anchorMin;
			rt1.anchorMax			=	rt2.anchorMax;
			rt1.offsetMin			=	rt2.offsetMin;
			rt1.offsetMax			=	rt2.offsetMax;
			rt1.pivot				=	rt2.pivot;
			rt1.anchoredPosition	=	rt2.anchoredPosition;
			rt1.sizeDelta			=	rt2.sizeDelta;
		}

		/// <summary>
		/// Unlike GetPath, this runs from leaf to root and ends every name with a slash: Button
		/// under Panel under Canvas gives "Button/Panel/Canvas/".
		/// </summary>
		public static string GetUniKeyByPath(this GameObject go)
		{
			var builder	=	new StringBuilder();
			var t	=	go.transform;
			while(t != null)
			{
				builder.Append(t.name);
				builder.Append("/");
				t	=	t.parent;
			}
			return	builder.ToString();
		}

		public static RectOffset	Clone(this RectOffset rc)
		{
			return	new RectOffset(rc.left, rc.right, rc.top, rc.bottom);
		}

		/// <summary>
		/// Grows the two sides of one axis: left and right when is_horz is true, top and bottom
		/// otherwise. Negative values shrink.
		/// </summary>
		public static void			Extend(this RectOffset rc, int prev, int next, bool is_horz)
		{
			if(is_horz)
			{
				rc.left		+=	prev;
				rc.right	+=	next;
				return;
			}
			else
			{
				rc.top		+=	prev;
				rc.bottom	+=	next;
				return;
			}
		}

		public static string		ToStringMinMax(this Bounds b)
		{
			return	string.Format("(min:{0}, max:{1})", b.min, b.max);
		}

		public static string		ToStringMinMax(this Bounds b, int axis)
		{
			// axis indexes the Vector3 components: 0 is x, 1 is y, 2 is z.
			var min	=	b.min[axis];
			var max	=	b.max[axis];
			return	string.Format("(min:{0}, max:{1}, size:{2})", min, max, max - min);
		}

		public static GameObject	CreateCopy(this GameObject go1)
		{
			// The copy goes under the same parent at the original's sibling index, which moves the
			// original one step later, so the original draws above the copy. A CanvasGroup then
			// makes the copy non-interactive.
			var go2	=	UnityEngine.Object.Instantiate(go1);
			var rt1	=	go1.transform as RectTransform;
			var rt2	=	go2.transform as RectTransform;
			rt2.SetParent(rt1.parent, false);
			rt2.SetSiblingIndex(rt1.GetSiblingIndex());
			rt2.CopyFrom(rt1);
			(go2.GetOrCreateComponent(typeof(CanvasGroup)) as CanvasGroup).interactable		=	false;
			var list = new List<object>();
			// Inactive children are included. The objects they report are handed to an
			// ObjRefBehaviour on the copy.
			var cps	=	go1.GetComponentsInChildren(typeof(IExtraResourceOwner), true);
			foreach(IExtraResourceOwner cp in cps)
				cp.CollectExtraResources(list);
			if(list.Count > 0)
				go2.AddComponent<ObjRefBehaviour>().AddRefList(list);
			return	go2;
		}

		public static string		DumpGo(GameObject go)
		{
			var sb	=	new StringBuilder();
			sb.AppendFormat("DumpGo, go:{0}\n", go);
			if(go != null)
			{
				DumpGo(go.transform, sb, "");
			}
			return	sb.ToString();
		}

		/// <summary>
		/// Writes one line per transform with its component type names, indenting two more spaces
		/// per level; missing scripts show as null.
		/// </summary>
		private static void			DumpGo(Transform t, StringBuilder sb, string prefix)
		{
			sb.AppendFormat("{0}name:{1}, comps:", prefix, t.name);
			var cp	=	t.GetComponents<Component>();
			foreach(var c in cp)
				sb.AppendFormat("{0} ", c != null ? c.GetType().Name : "null");
			sb.AppendFormat("\n");
			prefix	+=	"  ";
			for(int i = 0; i < t.childCount; i++)
			{
				DumpGo(t.GetChild(i), sb, prefix);
			}
		}

		/// <summary>
		/// Shared corner buffer that every CalculateRelativeRectTransformBounds call overwrites.
		/// </summary>
		static Vector3[] m_Corners = new Vector3[4];

		// ref:https://forum.unity3d.com/threads/how-to-calculate-a-recttransforms-bounds-in-another-recttransforms-local-space.326060/
		public static	Bounds		CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			// Starts inverted so that the first corner sets both min and max.
			var min	=	new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			var max	=	new Vector3(float.MinValue, float.MinValue, float.MinValue);
			Matrix4x4 matrix = root.worldToLocalMatrix;
			var rt	=	child as RectTransform;
			rt.GetWorldCorners(m_Corners);
			for (int i = 0; i < 4; i++)
			{
				Vector3 v = matrix.MultiplyPoint3x4(m_Corners[i]);
				min	=	Vector3.Min(v, min);
				max	=	Vector3.Max(v, max);
			}
			// A zero-size bounds at min, grown to include max, spans exactly the transformed
			// corners.
			var bounds = new Bounds(min, Vector3.zero);
			bounds.Encapsulate(max);
			return	bounds;
		}

		public static	bool		Contains(RectTransform my_rt, RectTransform other_rt, float error_rate)
		{
			var rc		=	my_rt.rect;
			var bounds	=	CalculateRelativeRectTransformBounds(my_rt, other_rt);
			// The tolerance scales with the child's size: error_rate 0.1 on a child 100 wide lets
			// it overhang by 10 units on each horizontal side.
			var error	=	bounds.size * error_rate;
			if(bounds.min.x < rc.xMin - error.x)		return	false;
			if(bounds.max.x > rc.xMax + error.x)		return	false;
			if(bounds.min.y < rc.yMin - error.y)		return	false;
			if(bounds.max.y > rc.yMax + error.y)		return	false;
			return	true;
		}

		public static	uint GetColorKey(this Color32 color)
		{
			// Packs r into the low byte, then g, then b, and ignores alpha: (1, 2, 3, any) gives
			// 0x030201.
			return	color.r | ((uint)color.g << 8) | ((uint)color.b << 16);
		}
	}
}
