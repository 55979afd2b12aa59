/*
 * Exposes a GuiSceneBaseRoom instance to Lua scripts through SLua. Each static wrapper reads the
 * receiver with checkSelf, forwards to the matching instance member, and reports back on the Lua
 * stack. Every wrapper first pushes true as a success flag, then the result if there is one, and
 * returns the number of values pushed, so Lua sees either (true) or (true, value). Exceptions from
 * the argument checks or from the wrapped call are caught and handed to SLua's error path rather
 * than escaping the callback. reg must run against a Lua state to install these wrappers before
 * Lua can call them.
 */
using System;
using UnityEngine;

public class Lua_GuiSceneBaseRoom : SLua.LuaObject
{
    /// <summary>
    /// Returns 1 because only the success flag is pushed, since Destroy has no result to hand back.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int Destroy(IntPtr l)
    {
        try
        {
            GuiSceneBaseRoom self = (GuiSceneBaseRoom)SLua.LuaObject.checkSelf(l);
            self.Destroy();
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int GetSceneRoot(IntPtr l)
    {
        try
        {
            GuiSceneBaseRoom self = (GuiSceneBaseRoom)SLua.LuaObject.checkSelf(l);
            // The flag and the root object are both pushed, which is why this wrapper and the
            // other value-returning ones return 2.
            UnityEngine.GameObject ret = self.GetSceneRoot();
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
    public static int GetSceneCamera(IntPtr l)
    {
        try
        {
            GuiSceneBaseRoom self = (GuiSceneBaseRoom)SLua.LuaObject.checkSelf(l);
            UnityEngine.Camera ret = self.GetSceneCamera();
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
    public static int FindObject(IntPtr l)
    {
        try
        {
            GuiSceneBaseRoom self = (GuiSceneBaseRoom)SLua.LuaObject.checkSelf(l);
            System.String a1;
            // The name is read from index 2 because index 1 holds the receiver read by checkSelf,
            // and checkType rejects a non-string there.
            SLua.LuaObject.checkType(l, 2, out a1);
            UnityEngine.GameObject ret = self.FindObject(a1);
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
    public static int InitScene(IntPtr l)
    {
        try
        {
            GuiSceneBaseRoom self = (GuiSceneBaseRoom)SLua.LuaObject.checkSelf(l);
            UnityEngine.GameObject a1;
            // The generic checkType overload requires argument 2 to resolve to a GameObject before
            // InitScene runs.
            SLua.LuaObject.checkType<UnityEngine.GameObject>(l, 2, out a1);
            self.InitScene(a1);
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int get_IsLoading(IntPtr l)
    {
        try
        {
            GuiSceneBaseRoom self = (GuiSceneBaseRoom)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, self.IsLoading);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    public static void reg(IntPtr l)
    {
        SLua.LuaObject.getTypeTable(l, "GuiSceneBaseRoom");
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(Destroy));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(GetSceneRoot));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(GetSceneCamera));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(FindObject));
        SLua.LuaObject.addMember(l, new SLua.LuaCSFunction(InitScene));
        // IsLoading is registered with a getter and a null setter, so Lua can read it but has no
        // wrapper through which to assign it.
        SLua.LuaObject.addMember(l, "IsLoading", get_IsLoading, null, true);
        // Passing GuiBaseRoom as the base type builds this metatable on that class's registration
        // rather than leaving it standalone.
        SLua.LuaObject.createTypeMetatable(l, null, typeof(GuiSceneBaseRoom), typeof(GuiBaseRoom));
    }
}
