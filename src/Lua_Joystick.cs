/*
 * Binds a Joystick component to Lua via SLua as properties rather than methods. Radius can be read
 * and written, Angle and Value are read-only, and the three callbacks OnStart, OnDrag and OnEnd
 * are write-only delegate slots. Each getter pushes a true success flag followed by the value and
 * returns 2. Each setter reads the new value from stack index 2, applies it, and returns 1 for the
 * flag alone. Exceptions are caught and passed to SLua's error reporting, and reg installs
 * everything on the Joystick type table with MonoBehaviour as the base.
 */
using System;
using UnityEngine;

public class Lua_Joystick : SLua.LuaObject
{
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int get_Radius(IntPtr l)
    {
        try
        {
            Joystick self = (Joystick)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, self.Radius);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int set_Radius(IntPtr l)
    {
        try
        {
            Joystick self = (Joystick)SLua.LuaObject.checkSelf(l);
            System.Single v;
            // Index 2 holds the assigned value because index 1 is the Joystick, and the value must
            // convert to a float.
            SLua.LuaObject.checkType(l, 2, out v);
            self.Radius = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int set_OnStart(IntPtr l)
    {
        try
        {
            Joystick self = (Joystick)SLua.LuaObject.checkSelf(l);
            System.Action v;
            // checkDelegate wraps the Lua function at index 2 as an Action and reports the kind of
            // assignment in op. A value of 0 replaces the whole delegate, 1 adds v and 2 removes
            // v. Any other op leaves OnStart untouched but still reports success.
            int op = SLua.LuaDelegation.checkDelegate(l, 2, out v);
            if (op == 0) self.OnStart = v;
            else if (op == 1) self.OnStart += v;
            else if (op == 2) self.OnStart -= v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int set_OnDrag(IntPtr l)
    {
        try
        {
            Joystick self = (Joystick)SLua.LuaObject.checkSelf(l);
            // OnDrag takes a float argument, so the Lua function is wrapped as Action<float> and
            // receives that single number each time the delegate is invoked.
            System.Action<System.Single> v;
            int op = SLua.LuaDelegation.checkDelegate(l, 2, out v);
            if (op == 0) self.OnDrag = v;
            else if (op == 1) self.OnDrag += v;
            else if (op == 2) self.OnDrag -= v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int set_OnEnd(IntPtr l)
    {
        try
        {
            Joystick self = (Joystick)SLua.LuaObject.checkSelf(l);
            System.Action v;
            int op = SLua.LuaDelegation.checkDelegate(l, 2, out v);
            // This uses the same three-way dispatch as OnStart. Replacing with op 0 drops every
            // handler attached earlier, including handlers attached from C#.
            if (op == 0) self.OnEnd = v;
            else if (op == 1) self.OnEnd += v;
            else if (op == 2) self.OnEnd -= v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int get_Angle(IntPtr l)
    {
        try
        {
            Joystick self = (Joystick)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, self.Angle);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    public static int get_Value(IntPtr l)
    {
        try
        {
            Joystick self = (Joystick)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, self.Value);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    public static void reg(IntPtr l)
    {
        SLua.LuaObject.getTypeTable(l, "Joystick");
        SLua.LuaObject.addMember(l, "Radius", get_Radius, set_Radius, true);
        // A null getter makes the callback slots write-only from Lua, so scripts cannot read back
        // the handlers already attached.
        SLua.LuaObject.addMember(l, "OnStart", null, set_OnStart, true);
        SLua.LuaObject.addMember(l, "OnDrag", null, set_OnDrag, true);
        SLua.LuaObject.addMember(l, "OnEnd", null, set_OnEnd, true);
        SLua.LuaObject.addMember(l, "Angle", get_Angle, null, true);
        SLua.LuaObject.addMember(l, "Value", get_Value, null, true);
        // Using MonoBehaviour as the base type keeps the component's inherited members tied to
        // this registration.
        SLua.LuaObject.createTypeMetatable(l, null, typeof(Joystick), typeof(UnityEngine.MonoBehaviour));
    }
}
