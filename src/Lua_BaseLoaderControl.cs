/*
 * Lets Lua create BaseLoaderControl objects and call StartBase and StartPrivate on them through
 * SLua, each wrapper pushing true plus any result or handing exceptions to error.
 */
using System;
using UnityEngine;
using SLua;


public class Lua_BaseLoaderControl : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            BaseLoaderControl o;
            o = new BaseLoaderControl();
            pushValue(l, true);
            pushValue(l, o);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int StartBase(IntPtr l)
    {
        try
        {
            // checkSelf takes the target instance from slot 1, so real arguments start at slot 2.
            BaseLoaderControl self = (BaseLoaderControl)checkSelf(l);
            self.StartBase();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int StartPrivate(IntPtr l)
    {
        try
        {
            BaseLoaderControl self = (BaseLoaderControl)checkSelf(l);
            string a1;
            checkType(l, 2, out a1);
            string a2;
            checkType(l, 3, out a2);
            Action a3;
            // Slot 4 is converted into an Action so the C# code can later invoke the Lua function.
            LuaDelegation.checkDelegate(l, 4, out a3);
            self.StartPrivate(a1, a2, a3);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    static public void reg(IntPtr l)
    {
        getTypeTable(l, "BaseLoaderControl");
        addMember(l, StartBase);
        addMember(l, StartPrivate);
        // Passing constructor here lets Lua build new instances.
        createTypeMetatable(l, constructor, typeof(BaseLoaderControl));
    }
}
