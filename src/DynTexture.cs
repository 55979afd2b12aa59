/*
 * Loads a texture by resource id through a SingleBundle, stores it when the download finishes, and
 * fires the listeners. Calling Load again with the same id only re-fires completion if the bundle
 * is done. OnLoadComplete drops callbacks from a bundle that is no longer current. On error the
 * stored texture is left unchanged, but listeners still fire.
 */
using UnityEngine;
using System;
using resource;


public class DynTexture : IDynTexture
{
	string _res_id;
	SingleBundle _bundle;
	Texture _tex;

	public override string ToString ()
	{
		return string.Format ("DynTexture, res_id:{0}, tex:{1}", _res_id, _tex);
	}

	public DynTexture()
	{
	}

	public DynTexture(string res_id)
	{
		Load (res_id, false);
	}

	public void Load(string res_id,bool is_fastest)
	{
		if (_res_id == res_id)
		{
			if(_bundle!=null && _bundle.IsDone)
			{
				OnLoadComplete(_bundle.item);
			}
			return;
		}
		_res_id = res_id;
		_bundle = BundleManager.GetBundle<SingleBundle> (res_id, is_fastest);
		if (_bundle.IsDone) 
		{
			OnLoadComplete(_bundle.item);
		}
		else
		{
            // The texture is cleared only on this pending path, so Texture reads null until
            // OnLoadComplete runs.
            _bundle.item.SetCallback(OnLoadComplete);
			_tex = null;
		}
	}
	
	void OnLoadComplete(DownloadItem item)
	{
		if (_bundle != null && _bundle.item != item)
		{
			return;
		}
        if (!item.HasError)
        {
            // Dynamically added items supply DynamicTexture. Other items supply MainObj cast to
            // Texture, which is null if MainObj is not one.
            if (item.IsDynamicAdded)
            {
                _tex = item.DynamicTexture;
            }
            else
            {
                _tex = item.MainObj as Texture;
            }
        }
		if(_event!=null)
		{
			_event();
		}
	}

	#region interface

	public string res_id
	{
		get { return _res_id; }
	}
	
	public Texture Texture
	{
		get{ return _tex;}
	}
	
	event Action _event;
	public void AddListener(Action callback)
	{
		_event += callback;
	}
	
	public void RemoveListener(Action callback)
	{
		_event -= callback;
	}
	
	public bool IsDone
	{
		get
		{
			return (_bundle!=null && _bundle.IsDone);
		}
	}
	#endregion
}
