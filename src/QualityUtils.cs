/*
 * Picks device quality defaults from SystemInfo. The low-memory and fog checks are worked out on
 * first read and cached in nullable fields. Low memory means system memory below 4000 on Android
 * or below 1200 elsewhere. In the editor, the "_is_low_mem" config field can also force low memory
 * on.
 */
using System;
using UnityEngine;
using U = UnityEngine;

public static class QualityUtils
{
	private static bool? _is_low_mem = null;
	public static bool IsLowMem 
	{
		get
		{
			if(_is_low_mem==null)
			{
				int min_sys_mem, min_gra_mem;
				if(BuilderConfig.is_android)
				{
					min_sys_mem = 4000;
					min_gra_mem = 100;
				}
				else
				{
					min_sys_mem = 1200;
					min_gra_mem = 100;
				}
				_is_low_mem = !IsHighMem(min_sys_mem,min_gra_mem );
				
				if(U.Application.isEditor )
				{
					if(App.config.GetFieldValue<bool>("_is_low_mem",false))
					{
						_is_low_mem = true;
					}
				}
			}
			return _is_low_mem.Value;
		}
	}

	private static bool IsHighMem(int hi_sys_mem, int hi_gra_mem)
	{
		int sys_mem = U.SystemInfo.systemMemorySize;
		int gra_mem = U.SystemInfo.graphicsMemorySize;
		Log.LogInfo (string.Format("systemMemorySize: {0}, graphicsMemorySize: {1} ", sys_mem, gra_mem));
		return sys_mem >= hi_sys_mem;
	}

	private static bool? _support_fog = null;
	public static bool SupportFog
	{
		get
		{
			if(_support_fog == null)
			{
				_support_fog = true;
				// Fog is turned off only for device models whose name starts with "iPad2".
				if(StringUtils.StartsWith(U.SystemInfo.deviceModel, new string[]{"iPad2"}))
				{
					_support_fog = false;
				}
			}
			return _support_fog.Value;
		}
	}

	/// <summary>
	/// For example, a device that is not low-memory and has 2 or 3 processors gets 2. A low-memory
	/// device gets 1 regardless of processor count.
	/// </summary>
	public static int GetDefaultQualityLevel()
	{
		if (IsLowMem)
			return 1;
		if(U.SystemInfo.processorCount >= 4)
		{
			return 3;
		}
		else if(U.SystemInfo.processorCount >= 2)
		{
			return 2;
		}
		else
		{
			return 1;
		}
	}

	public static int GetDefaultTextureQuality()
	{
		// The editor always gets 1. Players get 2 on low memory and 1 otherwise.
		if(U.Application.isEditor)
		{
			return 1;
		}
		else
		{
			return IsLowMem ? 2 : 1;
		}
	}
}
