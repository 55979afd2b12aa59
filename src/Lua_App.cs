/*
 * Exposes static members of App to Lua through SLua: thirteen methods and ten read/write
 * properties. Each wrapper reads its arguments from the Lua stack with checkType, calls the
 * matching App member, then pushes true followed by any result and returns how many values it
 * pushed. An exception thrown while reading arguments or running the call is passed to error
 * instead, so it never unwinds into the native Lua caller. reg builds the App type table from
 * these wrappers, and scripts see App only after reg has run on that Lua state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SLua;

public class Lua_App : LuaObject
{
    /// <summary>
    /// The MonoPInvokeCallback attribute marks the method as a callback from native Lua code, which
    /// ahead-of-time compiled platforms need for static callbacks. This wrapper takes one string
    /// from stack slot 1 and gives the Lua caller two results: the success flag and the string
    /// App.LoadAreaConfig returns.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int LoadAreaConfig_s(IntPtr l)
    {
        try
        {
            string a1;
            checkType(l, 1, out a1);
            string ret = App.LoadAreaConfig(a1);
            // The leading true is the success flag, and the count returned below must equal the
            // number of values pushed, or Lua would pick up the wrong stack entries as results.
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            // error turns the exception into the failure result for Lua, and its return value
            // becomes this function's result count.
            return error(l, e);
        }
    }

    /// <summary>
    /// SaveAreaConfig returns nothing, so only the success flag is pushed and the count is 1.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SaveAreaConfig_s(IntPtr l)
    {
        try
        {
            string a1;
            checkType(l, 1, out a1);
            App.SaveAreaConfig(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Same shape as LoadAreaConfig_s: one string read from slot 1, two values pushed back.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int LoadLangConfig_s(IntPtr l)
    {
        try
        {
            string a1;
            checkType(l, 1, out a1);
            string ret = App.LoadLangConfig(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads one string from slot 1 for App.SaveLangCofnig and, since that call returns nothing,
    /// pushes only the success flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SaveLangCofnig_s(IntPtr l)
    {
        try
        {
            string a1;
            checkType(l, 1, out a1);
            App.SaveLangCofnig(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Takes no arguments, so the stack is not read before the call; the string from
    /// App.GetDeviceLocationId follows the success flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetDeviceLocationId_s(IntPtr l)
    {
        try
        {
            string ret = App.GetDeviceLocationId();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Argument-free like GetDeviceLocationId_s, returning the flag and App.GetDeviceLangId's
    /// string.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetDeviceLangId_s(IntPtr l)
    {
        try
        {
            string ret = App.GetDeviceLangId();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Passes the string in slot 1 to App.SetSdkLocation; the single pushed value is just the
    /// success flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetSdkLocation_s(IntPtr l)
    {
        try
        {
            string a1;
            checkType(l, 1, out a1);
            App.SetSdkLocation(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Same pattern as SetSdkLocation_s, forwarding slot 1 to App.SetSdkLangId.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetSdkLangId_s(IntPtr l)
    {
        try
        {
            string a1;
            checkType(l, 1, out a1);
            App.SetSdkLangId(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// No arguments; Lua receives the flag and App.GetPersistentPath's string.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetPersistentPath_s(IntPtr l)
    {
        try
        {
            string ret = App.GetPersistentPath();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Unlike the other path getters this one needs a string argument from slot 1, which
    /// App.GetLocalSavePath turns into the returned string.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetLocalSavePath_s(IntPtr l)
    {
        try
        {
            string a1;
            checkType(l, 1, out a1);
            string ret = App.GetLocalSavePath(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// No arguments; Lua receives the flag and App.GetAssetPath's string.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetAssetPath_s(IntPtr l)
    {
        try
        {
            string ret = App.GetAssetPath();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads three numbers as floats from slots 1, 2 and 3, in the order App.ChangeBigLoadingAlpha
    /// takes them, and pushes the IEnumerator it returns as an object; stepping that enumerator is
    /// left to whoever receives it.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ChangeBigLoadingAlpha_s(IntPtr l)
    {
        try
        {
            float a1;
            checkType(l, 1, out a1);
            float a2;
            checkType(l, 2, out a2);
            float a3;
            checkType(l, 3, out a3);
            IEnumerator ret = App.ChangeBigLoadingAlpha(a1, a2, a3);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// No arguments; returns the flag and App.GetHealthGameTip's string.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetHealthGameTip_s(IntPtr l)
    {
        try
        {
            string ret = App.GetHealthGameTip();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Property getters push the success flag and the current value of the App member, so a read
    /// from Lua yields two results.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_main(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.main);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Property setters take the new value from slot 2, not slot 1 as the static methods do,
    /// because slot 1 holds the table the assignment targets; after assigning, only the success
    /// flag is pushed.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_main(IntPtr l)
    {
        try
        {
            MonoBehaviour v;
            checkType(l, 2, out v);
            App.main = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Hands Lua the Config object currently stored in App.config.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_config(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.config);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Replaces App.config with the Config read from slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_config(IntPtr l)
    {
        try
        {
            Config v;
            checkType(l, 2, out v);
            App.config = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads App.UpdateCount as an integer for Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_UpdateCount(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.UpdateCount);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Lua numbers in slot 2 are read as int before being stored in App.UpdateCount.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_UpdateCount(IntPtr l)
    {
        try
        {
            int v;
            checkType(l, 2, out v);
            App.UpdateCount = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Same as get_UpdateCount, for App.FixedUpdateCount.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_FixedUpdateCount(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.FixedUpdateCount);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Stores the int read from slot 2 in App.FixedUpdateCount.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_FixedUpdateCount(IntPtr l)
    {
        try
        {
            int v;
            checkType(l, 2, out v);
            App.FixedUpdateCount = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Pushes the GUISkin held in App.skin.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_skin(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.skin);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// The value in slot 2 is read as a GUISkin before being assigned to App.skin.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_skin(IntPtr l)
    {
        try
        {
            GUISkin v;
            checkType(l, 2, out v);
            App.skin = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Pushes the bool App.DrawBigLoadingEnabled.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_DrawBigLoadingEnabled(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.DrawBigLoadingEnabled);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Slot 2 is read as a bool and stored in App.DrawBigLoadingEnabled.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_DrawBigLoadingEnabled(IntPtr l)
    {
        try
        {
            bool v;
            checkType(l, 2, out v);
            App.DrawBigLoadingEnabled = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Pushes the float App.DrawBigLoadingAlpha.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_DrawBigLoadingAlpha(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.DrawBigLoadingAlpha);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Slot 2 is read as a float and stored in App.DrawBigLoadingAlpha.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_DrawBigLoadingAlpha(IntPtr l)
    {
        try
        {
            float v;
            checkType(l, 2, out v);
            App.DrawBigLoadingAlpha = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Pushes the bool App.DrawVersionEnabled.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_DrawVersionEnabled(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.DrawVersionEnabled);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Slot 2 is read as a bool for App.DrawVersionEnabled.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_DrawVersionEnabled(IntPtr l)
    {
        try
        {
            bool v;
            checkType(l, 2, out v);
            App.DrawVersionEnabled = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Pushes the bool App.DrawHealthTipsEnabled.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_DrawHealthTipsEnabled(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.DrawHealthTipsEnabled);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Slot 2 is read as a bool for App.DrawHealthTipsEnabled.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_DrawHealthTipsEnabled(IntPtr l)
    {
        try
        {
            bool v;
            checkType(l, 2, out v);
            App.DrawHealthTipsEnabled = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Pushes the string App.BigLoadingMessage.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_BigLoadingMessage(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, App.BigLoadingMessage);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Slot 2 is read as a string and stored in App.BigLoadingMessage.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_BigLoadingMessage(IntPtr l)
    {
        try
        {
            string v;
            checkType(l, 2, out v);
            App.BigLoadingMessage = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// The order matters: getTypeTable opens the App table, each addMember adds to it, and
    /// createTypeMetatable finishes it. Passing null as the constructor means Lua cannot create App
    /// instances and reaches these members only through the type table.
    /// </summary>
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "App");
        addMember(l, LoadAreaConfig_s);
        addMember(l, SaveAreaConfig_s);
        addMember(l, LoadLangConfig_s);
        addMember(l, SaveLangCofnig_s);
        addMember(l, GetDeviceLocationId_s);
        addMember(l, GetDeviceLangId_s);
        addMember(l, SetSdkLocation_s);
        addMember(l, SetSdkLangId_s);
        addMember(l, GetPersistentPath_s);
        addMember(l, GetLocalSavePath_s);
        addMember(l, GetAssetPath_s);
        addMember(l, ChangeBigLoadingAlpha_s);
        addMember(l, GetHealthGameTip_s);
        // Properties are registered by explicit name with a getter and setter pair, and the final
        // false marks each of the ten as static.
        addMember(l, "main", get_main, set_main, false);
        addMember(l, "config", get_config, set_config, false);
        addMember(l, "UpdateCount", get_UpdateCount, set_UpdateCount, false);
        addMember(l, "FixedUpdateCount", get_FixedUpdateCount, set_FixedUpdateCount, false);
        addMember(l, "skin", get_skin, set_skin, false);
        addMember(l, "DrawBigLoadingEnabled", get_DrawBigLoadingEnabled, set_DrawBigLoadingEnabled, false);
        addMember(l, "DrawBigLoadingAlpha", get_DrawBigLoadingAlpha, set_DrawBigLoadingAlpha, false);
        addMember(l, "DrawVersionEnabled", get_DrawVersionEnabled, set_DrawVersionEnabled, false);
        addMember(l, "DrawHealthTipsEnabled", get_DrawHealthTipsEnabled, set_DrawHealthTipsEnabled, false);
        addMember(l, "BigLoadingMessage", get_BigLoadingMessage, set_BigLoadingMessage, false);
       createTypeMetatable(l, null, typeof(App));
    }
}
