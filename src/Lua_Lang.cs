/*
 * Publishes the static Lang API to Lua, which is why each wrapper ends in _s and reads its
 * arguments starting at stack index 1 instead of taking a receiver. Each call checks argument
 * types, forwards to the matching Lang method, and pushes a true success flag followed by the
 * result when there is one. The return value is the count of pushed values. Exceptions go to
 * SLua's error reporting. GetString is the only overloaded entry and picks its C# overload from
 * the argument count, and reg creates the metatable with no base type.
 */
using System;
using UnityEngine;

public class Lua_Lang : SLua.LuaObject
{
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int LoadString_s(IntPtr l)
    {
        try
        {
            System.String a1;
            // Static members have no receiver, so there is no checkSelf step and the string comes
            // straight from index 1.
            SLua.LuaObject.checkType(l, 1, out a1);
            Lang.LoadString(a1);
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int Contains_s(IntPtr l)
    {
        try
        {
            System.String a1;
            SLua.LuaObject.checkType(l, 1, out a1);
            System.Boolean ret = Lang.Contains(a1);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int GetString_s(IntPtr l)
    {
        try
        {
            // lua_gettop returns the number of arguments on the stack, which selects the overload.
            // Exactly one argument means a plain key lookup, and any other count goes to the
            // overload taking extra arguments.
            int argc = SLua.LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                System.String a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                System.String ret = Lang.GetString(a1);
                SLua.LuaObject.pushValue(l, true);
                SLua.LuaObject.pushValue(l, ret);
                return 2;
            }
            else
            {
                System.String a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                System.Object[] a2;
                // checkParams gathers the arguments from index 2 onward into a2. For example, a
                // call with ('k', 'a', 'b') gives argc 3, a1 = 'k' and a2 = {'a', 'b'}.
                SLua.LuaObject.checkParams(l, 2, out a2);
                System.String ret = Lang.GetString(a1, a2);
                SLua.LuaObject.pushValue(l, true);
                SLua.LuaObject.pushValue(l, ret);
                return 2;
            }
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int FilterId_s(IntPtr l)
    {
        try
        {
            System.String a1;
            SLua.LuaObject.checkType(l, 1, out a1);
            // The returned List<string> is pushed as a single value, so Lua receives it as one
            // object after the flag rather than as separate return values.
            System.Collections.Generic.List<System.String> ret = Lang.FilterId(a1);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int FirstChar_s(IntPtr l)
    {
        try
        {
            System.String a1;
            SLua.LuaObject.checkType(l, 1, out a1);
            System.Char ret = Lang.FirstChar(a1);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int ChineseNum_s(IntPtr l)
    {
        try
        {
            System.Int32 a1;
            // The argument must convert to a 32-bit integer before ChineseNum is called, otherwise
            // checkType rejects it.
            SLua.LuaObject.checkType(l, 1, out a1);
            System.String ret = Lang.ChineseNum(a1);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    public static void reg(IntPtr l)
    {
        SLua.LuaObject.getTypeTable(l, "Lang");
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(LoadString_s));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(Contains_s));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(GetString_s));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(FilterId_s));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(FirstChar_s));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(ChineseNum_s));
        // Only the type is given, with no base type, so Lang's table stands on its own, unlike the
        // two component bindings.
        SLua.LuaObject.createTypeMetatable(l, null, typeof(Lang));
    }
}
