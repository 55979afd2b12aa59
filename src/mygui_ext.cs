/*
 * Extension helpers for Unity UI objects, exposed to Lua through the SLua attribute. They cover
 * switching objects on and off, setting text, sprites, alpha, colour and anchors, and finding
 * children by name or slash path. Child lookup goes through the private FindChild and
 * FindDescendant, which search breadth-first with one shared static queue. Text helpers resolve
 * their target through FindTextOwner. Most helpers log an error and do nothing when a target is
 * missing, rather than throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using resource;
using Spark;
using UnityEngine.UI;

using Object = UnityEngine.Object;
using U = UnityEngine;
using U2 = UnityEngine.UI;

[SLua.CustomLuaClass]
public static class mygui_ext
{
	/// <summary>
	/// raise_error false suppresses the log for a missing child. SetActiveIfNeed skips the call
	/// when the child is already in the requested state.
	/// </summary>
	public static void SetActive(this GameObject go, string id, bool active, bool raise_error = true)
	{
		GameObject child = go.FindChild(id, false, raise_error);
		if (child != null)
		{
			child.SetActiveIfNeed(active);
		}
	}

	public static void SetActive(this Component comp,bool active)
	{
		comp.gameObject.SetActive(active);
	}
	
	public static void SetChildsActive(this GameObject go, bool active)
	{
		SetChildsActive(go.transform, active);
	}
	
	/// <summary>
	/// Only direct children are changed; grandchildren keep their own activeSelf.
	/// </summary>
	public static void SetChildsActive(this Transform t, bool active)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			t.GetChild(i).gameObject.SetActive(active);
		}
	}
	
	public static void SetChildsActiveIfNeed(this GameObject go, bool active)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			t.GetChild(i).gameObject.SetActiveIfNeed(active);
		}
	}

	/// <summary>
	/// Compares activeSelf, the object's own flag, not activeInHierarchy. A child under an inactive
	/// parent still counts as set.
	/// </summary>
	public static void SetActiveIfNeed(this GameObject go, bool active)
	{
		if (go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}

	public static void SetInteractable(this GameObject go, string id, bool interactable)
	{
		// FindChild logs when the child is missing; then nothing is set.
		Selectable cmp = go.FindChild<Selectable>(id, false);
		if (cmp)
			cmp.interactable = interactable;
	}

	/// <summary>
	/// Nothing happens when the child has no Selectable, so such a child is neither shown nor
	/// hidden.
	/// </summary>
	public static void SetActiveAndInteractable(this GameObject go, string id, bool active, bool interactable)
	{
		Selectable cmp = go.FindChild<Selectable>(id, false);
		if (cmp) 
		{
			cmp.gameObject.SetActive(active);
			cmp.interactable = interactable;
		}
	}

	//递归设置 Image所有 Alpha
	public static void SetAlpha(this GameObject go,float alpha, bool include_children)
	{
		// A CanvasGroup's alpha multiplies into every descendant graphic, so one value fades the
		// whole subtree. The group is reused if it already exists.
		if (include_children)
		{
			go.GetOrCreateComponent<CanvasGroup>().alpha = alpha;
		}
		else
		{
			// Without children, only this object's CanvasRenderer is faded. If there is none, the
			// call does nothing.
			CanvasRenderer cr = go.GetComponent<CanvasRenderer>();
			if (cr) 
			{
				cr.SetAlpha(alpha);
			}
		}
	}

	/// <summary>
	/// Builds a new dictionary on every call, and it stays empty when str_data is null.
	/// </summary>
	public static Dictionary<string, string> GetStrDataDict(this DataBehaviour bhv)
	{
		Dictionary<string, string> dict = new Dictionary<string,string>();
		if (bhv.str_data != null)
		{
			TextParser.ParseIni (bhv.str_data, dict);
		}
		return dict;
	}

	public static void SetDynText(this Text text, mygui2.GetDynTextHandler handler, object data=null, float time_wait=0.5f)
	{
		// GetOrCreateComponent reuses an existing DynTextBehaviour, so a repeat call
		// re-initialises it instead of stacking another.
		text.gameObject.GetOrCreateComponent<mygui2.DynTextBehaviour>().Init (handler,data,time_wait);
	}

	//--------------------------------------

	public static string GetText(this GameObject go)
	{
		Text text = go.FindTextOwner ();
		return text == null ? null : text.text;
	}
		
	public static string GetText(this UIBehaviour bhv)
	{
		return GetText (bhv.gameObject);
	}

	public static void SetText(this GameObject go,string value)
	{
		if (go == null)
		{
			Log.LogError("SetText, go is null!");
			return;
		}
		Text text = go.FindTextOwner ();
		if (text != null) 
		{
			text.text = value;
		}
	}

	public static void SetText(this UIBehaviour bhv,string value)
	{
		if (bhv == null)
		{
			Log.LogError("SetText, bhv is null!");
			return;
		}
		bhv.gameObject.SetText (value);
	}

	/// <summary>
	/// FindChild may return null. The inner SetText then logs "go is null" rather than throwing.
	/// </summary>
	public static void SetText(this GameObject go,string id,string value)
	{
		if (go == null)
		{
			Log.LogError("SetText, go is null!");
			return;
		}
		SetText(go.FindChild (id), value);
	}

	public static void SetText(this UIBehaviour bhv,string id,string value)
	{
		if (bhv == null)
		{
			Log.LogError("SetText, bhv is null!");
			return;
		}
		// If the child is missing, SetText is invoked as an extension on a null GameObject and
		// logs instead of throwing.
		bhv.FindChild (id).SetText(value);
	}

	public static void SetTextByArgs(this GameObject go,params object[] args)
	{
		Text text = go.FindTextOwner ();
		if (text) 
		{
			text.SetTextByArgs(args);	
		}
	}

	public static void SetTextByArgs(this UIBehaviour bhv,params object[] args)
	{
		bhv.gameObject.SetTextByArgs (args);
	}

	public static void SetChildTextByArgs(this GameObject go,string id,params object[] args)
	{
		go.FindChild(id).SetTextByArgs (args);
	}

	/// <summary>
	/// Null or empty text hides the object. The text is still assigned first, so the Text ends up
	/// holding that empty value.
	/// </summary>
	public static void SetTextAndActive(this GameObject go,string value)
	{
		go.SetText(value);
		go.SetActive(!string.IsNullOrEmpty(value));
	}

	public static void SetTextAndActive(this GameObject go,string id,string value)
	{
		GameObject child = go.FindChild (id);
		if (child != null) 
		{
			child.SetTextAndActive (value);
		}
	}

	public static void SetTextAndActive(this UIBehaviour bhv,string value)
	{
		bhv.gameObject.SetTextAndActive (value);
	}

	/// <summary>
	/// Shows or hides the parent rather than the object itself. This assumes the object has a
	/// parent transform.
	/// </summary>
	public static void SetTextAndActiveParent(this GameObject go,string value)
	{
		go.SetText(value);
		go.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(value));
	}

	/// <summary>
	/// Nothing changes, not even activity, when no Text is found. Otherwise activity follows
	/// whether value is empty.
	/// </summary>
	public static void SetTextAndColor(this GameObject go,string value,Color color)
    {
		Text text = go.FindTextOwner ();
		if (text != null) 
		{
			text.text = value;
			go.SetActive(!string.IsNullOrEmpty(value));
			text.color = color;
		}
    }

	/// <summary>
	/// Checks the object's own Text first, then a direct child named "Text" (Transform.Find with no
	/// slash looks one level down). A null go falls through to the error log and returns null.
	/// </summary>
	public static Text FindTextOwner(this GameObject go)
	{
		if (go != null) 
		{
			//只有一个Text组件
			Text text = go.GetComponent<Text> ();		
			if (text != null) 
			{
				return text;
			}
			Transform child = go.transform.Find ("Text");
			if (child) 
			{
				text = child.GetComponent<Text> ();
				if (text != null) 
				{
					return text;
				}
			}
		}
		Log.LogError ("FindTextOwner, cant fint ITextOwner at go:{0}",go);
		return null;
	}

	public static string GetSpriteId(this Button btn)
	{
		// Reads the member named m_Sprite_id through GetFieldValue. Returns null when the button's
		// target graphic is not an Image.
		U2.Image img = btn.targetGraphic as U2.Image;
		if (img != null) 
		{
			return (string)img.GetFieldValue("m_Sprite_id");		
		}
		return null;
	}

	public static string GetSpriteId(this Image img)
	{
		return (string)img.GetFieldValue("m_Sprite_id");		
	}

	//删除，用ab-atlas替代
	public static void SwitchRawImage<T>(this RawImage img, string res_id) where T : UnityEngine.UI.RawImage
	{
	}

	public static void SetRawImage(this RawImage img,string res_id)
	{
		Spark.Assets.SetRawImage (img, res_id);
	}

	public static void SetRawImage(this GameObject go,string res_id)
	{
		Spark.Assets.SetRawImage (go, res_id);
	}

	public static void SetSprite(this Image img,string icon_id)
	{
		Spark.Assets.SetImage (img, icon_id);
	}

	public static void SetSprite(this GameObject go,string icon_id)
	{
		Spark.Assets.SetImage (go, icon_id);
	}

	public static void SetSprite(this GameObject go, string atlasName, string sprite_name)
	{
		Spark.Assets.SetSprite(go, atlasName, sprite_name);
	}
	public static void SetSprite(this Image img, string atlasName, string sprite_name)
	{
		Spark.Assets.SetSprite(img, atlasName, sprite_name);
	}

	/// <summary>
	/// The sprite is set only if an Image exists, but activity always follows whether sprite_id is
	/// empty.
	/// </summary>
	public static void SetSpriteAndActive(this GameObject go,string sprite_id)
	{
		Image img = go.GetComponent<Image> ();
		if (img) {
			img.SetSprite(sprite_id);
		}
		go.SetActive (!string.IsNullOrEmpty (sprite_id));
	}

	/// <summary>
	/// "." returns go itself. "a/b" resolves segment by segment. check_visible limits matches and
	/// traversal to active objects.
	/// </summary>
	public static GameObject FindChild(this GameObject go,string id,bool check_visible=false,bool raise_error=true)
	{
		if (go == null) 
		{
			if (raise_error) 
			{
				Log.LogError ("FindChild, go is null");
			}
			return null;
		}
		Transform child = FindChild (go.transform, id, check_visible, raise_error);
		return child == null ? null : child.gameObject;
	}

	public static GameObject FindChild(this UIBehaviour bhv,string id,bool check_visible=false,bool raise_error=true)
	{
		return bhv.gameObject.FindChild (id, check_visible, raise_error);
	}

	/// <summary>
	/// Returns null when the child is missing or has no component of type T.
	/// </summary>
	public static T FindChild<T>(this GameObject go,string id,bool check_visible=false,bool raise_error=true) where T : Component
	{
		Transform child = FindChild (go.transform, id, check_visible, raise_error);
		return child == null ? null : child.GetComponent<T>();
	}

	public static T FindChild<T>(this UIBehaviour bhv,string id,bool check_visible=false,bool raise_error=true) where T : Component
	{
		return bhv.gameObject.FindChild<T>(id, check_visible, raise_error);
	}

	/// <summary>
	/// Looks only at direct children, comparing names exactly.
	/// </summary>
	public static bool HaveChild(this GameObject go,string id)
	{
		for (int i = 0; i < go.transform.childCount; ++i) 
		{
			if(go.transform.GetChild(i).name == id)
			{		
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every direct child whose name matches is passed to GameObjectUtils.Destroy.
	/// </summary>
	public static void DelChild(this GameObject go,string id)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) 
		{
			Transform child = t.GetChild (i);
			if (child.name == id) 
			{
				GameObjectUtils.Destroy (child.gameObject);
			}
		}
	}

	private static Queue<Transform> s_findchild_queue = new Queue<Transform>();
    private static Transform FindChild(Transform t, string id, bool check_visible, bool raise_error)
    {
        // An empty id returns null without logging, whatever raise_error says.
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        if (check_visible && !t.IsActive())
        {
            return null;
        }
        if (id == ".")
        {
            return t;
        }
        // Each segment is searched breadth-first under the previous match, not just among its
        // direct children. So "a/b" finds the nearest "b" anywhere below the first "a" reached.
        if (id.IndexOf('/') >= 0)
        {
            var splits = id.Split('/');
            foreach (var sp in splits)
            {
                t = FindDescendant(t, sp, check_visible);
                if (t == null)
                {
                    if (raise_error)
                    {
                        Log.LogError("FindChild failed, id:{0}", id);
                    }
                    break;
                }
            }
            return t;
        }
        else
        {
            t = FindDescendant(t, id, check_visible);
            if (t == null)
            {
                if (raise_error)
                {
                    Log.LogError("FindChild failed, id:{0}", id);
                }
            }
        }
        return t;
    }

    /// <summary>
    /// Each dequeued node asks Transform.Find for a direct child with the id, then enqueues its
    /// children. Matches are therefore returned shallowest first. The queue is cleared on success
    /// and drained by the loop on failure, so it is empty between calls.
    /// </summary>
    private static Transform FindDescendant(Transform t, string id, bool check_visible)
    {
        var findchild_queue = s_findchild_queue;
        findchild_queue.Enqueue(t);
        while (findchild_queue.Count > 0)
        {
            t = findchild_queue.Dequeue();
            var child = t.Find(id);
            if (child != null)
            {
                // An inactive match is passed over under check_visible, and the search continues.
                // Inactive branches are never enqueued, so nothing under them is searched.
                if (!check_visible || child.IsActive())
                {
                    findchild_queue.Clear();
                    return child;
                }
            }
            int count = t.childCount;
            for (int i = 0; i < count; ++i)
            {
                child = t.GetChild(i);
                if (!check_visible || child.IsActive())
                {
                    findchild_queue.Enqueue(child);
                }
            }
        }
        return null;
    }

	public static void SelectAndMoveTo(this ToggleGroup obj,string child_id)
	{
	}

	/// <summary>
	/// Only direct children are recoloured, and only those with a Graphic component.
	/// </summary>
	public static void SetChildsColor(this GameObject g, Color color)
    {
		for (int i = 0; i < g.transform.childCount; ++i)
        {
			Transform tr = g.transform.GetChild(i);
			Graphic gr = tr.GetComponent<Graphic>();	
			if (gr != null)
            {
                gr.color = color;
            }
        }
    }

	public static void SetChildsTextColor(this GameObject g, Color color)
    {
		for (int i = 0; i < g.transform.childCount; ++i)
        {
			Transform tr = g.transform.GetChild(i);
			Text gr = tr.GetComponent<Text>();	
			if (gr != null)
            {
                gr.color = color;
            }
        }
    }

	/// <summary>
	/// With both anchors at (1,1), the offset is measured from the parent's top-right corner. For
	/// example, (-10,-10) places the pivot 10 units left of and below that corner.
	/// </summary>
	public static void AlignTopRight(this GameObject go,Vector2 offset)
	{
		RectTransform rt = go.transform as RectTransform;
		rt.anchorMin = rt.anchorMax = new Vector2(1f,1f);
		rt.anchoredPosition = offset;
	}

	public static void AlignCenter(this GameObject go)
	{
		RectTransform rt = go.transform as RectTransform;
		Vector2 v = new Vector2 (0.5f, 0.5f);
		rt.anchorMax = v;
		rt.anchorMin = v;
		rt.anchoredPosition = Vector2.zero;
	}

	public static void AlignFullSize(this GameObject go)
	{
		(go.transform as RectTransform).AlignFullSize();
	}

	/// <summary>
	/// Anchors span the whole parent, and zero offsets remove all margins, so the rect fills its
	/// parent exactly.
	/// </summary>
	public static void AlignFullSize(this RectTransform rt)
	{
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;
		rt.offsetMin = Vector2.zero;
		rt.offsetMax = Vector3.zero;
	}

	/// <summary>
	/// Maps screen point (0,0) into each rect's local space. The difference is the shift between
	/// the two local frames for that camera.
	/// </summary>
	static Vector2 CalculateOffset(RectTransform t1,RectTransform t2,Camera camera)
	{
		Vector2 v1,v2;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (t1, Vector2.zero, camera, out v1);
		RectTransformUtility.ScreenPointToLocalPointInRectangle (t2, Vector2.zero, camera, out v2);
		return v2-v1;
	}

	public static RectTransform[] GetChildArr(this Transform t)
	{
		int count = t.childCount;
		RectTransform[] arr = new RectTransform[count];
		for (int i = 0; i < arr.Length; ++i) 
		{
			// The cast throws InvalidCastException if any child has a plain Transform instead of a
			// RectTransform.
			arr [i] = (RectTransform)t.GetChild (i);
		}
		return arr;
	}

	/// <summary>
	/// Only x changes and y is kept. With rounding on, 12.4 becomes 12.
	/// </summary>
	public static void SetAnchoredX(this RectTransform rt, float x, bool round_to_int = false)
	{
		if (round_to_int)
		{
			x = Mathf.RoundToInt(x);
		}
		Vector2 pos = rt.anchoredPosition;
		pos.x = x;
		rt.anchoredPosition = pos;
   }

	/// <summary>
	/// Finds the static field "s_sel_map" on ToggleGroup by reflection and clears it as an
	/// IDictionary. If GetField finds no such field, this throws NullReferenceException.
	/// </summary>
	public static void ClearToggleGroupSelection()
    {
		(typeof(UnityEngine.UI.ToggleGroup)
            .GetField("s_sel_map", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .GetValue(null) as System.Collections.IDictionary).Clear();
    }

	public static void SetGray(this GameObject go, bool gray)
	{
		SparkHelper.SetGray(go, gray);
	}

	public static void SetGrayAddPureColor(this GameObject go, Color addColor)
	{
		SparkHelper.SetGrayAddPureColor(go, addColor);
	}

	/// <summary>
	/// Returns the active child of list whose bounds centre lies nearest root's pivot, or null when
	/// no child is active.
	/// </summary>
	public static Transform FindCenterItem(Transform root , Transform list)
	{
		float min_dist = 0.0f;
		Transform output = null;
		for (int i = 0; i < list.childCount; ++i)
		{
			Transform rt = list.GetChild(i);
			if (rt.gameObject.activeSelf == false)
				continue;
			Bounds rtBounds = UnityEngine.RectTransformUtility.CalculateRelativeRectTransformBounds(root, rt);
			Vector3 rtBoundCenter = rtBounds.center;
			// The first active child seeds min_dist. The strict less-than keeps the earlier child
			// on ties. For example, centres at distances 30 and 12 pick the second child.
			if (output == null || (rtBoundCenter.magnitude < min_dist))
			{
				output = rt;
				min_dist = rtBoundCenter.magnitude;
			}
		}
		return output;
	}

	/// <summary>
	/// The ScrollRect's own transform serves as the reference point, and the children of its
	/// content are the candidates.
	/// </summary>
	public static Transform FindCenterItem(this ScrollRect sr)
	{
		return FindCenterItem(sr.transform, sr.content);
	}
}
