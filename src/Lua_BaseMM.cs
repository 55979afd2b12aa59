/*
 * Gives Lua read and write access to three static members of BaseMM holding the shared
 * BaseLoaderControl, BigLoadingControl and QualityControl objects. Each getter pushes the success
 * flag true and the member's value and returns 2; each setter reads the new value from slot 2,
 * assigns it and pushes only the flag. An exception in either direction is passed to error rather
 * than thrown back into Lua.
 */
using System;
using UnityEngine;
using SLua;


public class Lua_BaseMM : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_base_loader(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, BaseMM.base_loader);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Whatever object Lua assigns becomes the one every later get_base_loader call returns.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_base_loader(IntPtr l)
    {
        try
        {
            BaseLoaderControl v;
            checkType(l, 2, out v);
            BaseMM.base_loader = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_big_loading(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, BaseMM.big_loading);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_big_loading(IntPtr l)
    {
        try
        {
            BigLoadingControl v;
            checkType(l, 2, out v);
            BaseMM.big_loading = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_quality(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, BaseMM.quality);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_quality(IntPtr l)
    {
        try
        {
            QualityControl v;
            checkType(l, 2, out v);
            BaseMM.quality = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// createTypeMetatable receives null for the constructor, so Lua can reach these members only
    /// through the type table and cannot construct BaseMM.
    /// </summary>
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "BaseMM");
        // The false flag registers each accessor pair as static.
        addMember(l, "base_loader", get_base_loader, set_base_loader, false);
        addMember(l, "big_loading", get_big_loading, set_big_loading, false);
        addMember(l, "quality", get_quality, set_quality, false);
       createTypeMetatable(l, null, typeof(BaseMM));
    }
}
