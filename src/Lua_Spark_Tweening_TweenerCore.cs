/*
 * Exposes a tweener type to Lua through SLua: a constructor and a three-way SetLookAt overload
 * picked from the Lua argument types. Each callback returns two values to Lua, a success flag and
 * then either the result or an error message. reg must run for the type table, member and
 * metatable to exist.
 */
using System;
using SLua;
using UnityEngine;

public class Lua_Spark_Tweening_TweenerCore : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int constructor(IntPtr l)
    {
        try
        {
            Spark.Tweening.TweenerCore o = new Spark.Tweening.TweenerCore();
            // The true flag goes first so the Lua side receives two values, the flag and the new
            // object.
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
    public static int SetLookAt(IntPtr l)
    {
        int argc;
        Vector3 lookAt = default(Vector3);
        try
        {
            argc = LuaDLL.lua_gettop(l);
            // Index 1 on the stack is self, so type matching starts at index 2. The three
            // overloads are tried in order Vector3, Transform, then float, and the first match
            // wins.
            if (matchType(l, argc, 2, typeof(Vector3), typeof(Vector3?), typeof(Vector3?)))
            {
                Spark.Tweening.TweenerCore self = (Spark.Tweening.TweenerCore)checkSelf(l);
                checkType(l, 2, ref lookAt);
                Vector3? forwardDirection;
                // forwardDirection and up are read as nullable Vector3 values from indices 3 and
                // 4.
                checkNullable<Vector3>(l, 3, out forwardDirection);
                Vector3? up;
                checkNullable<Vector3>(l, 4, out up);
                Spark.Tweening.TweenerCore ret = self.SetLookAt(lookAt, forwardDirection, up);
                pushValue(l, true);
                pushValue(l, ret);
                return 2;
            }
            if (matchType(l, argc, 2, typeof(Transform), typeof(Vector3?), typeof(Vector3?)))
            {
                Spark.Tweening.TweenerCore self = (Spark.Tweening.TweenerCore)checkSelf(l);
                Transform target;
                checkType<Transform>(l, 2, out target);
                Vector3? forwardDirection;
                checkNullable<Vector3>(l, 3, out forwardDirection);
                Vector3? up;
                checkNullable<Vector3>(l, 4, out up);
                Spark.Tweening.TweenerCore ret = self.SetLookAt(target, forwardDirection, up);
                pushValue(l, true);
                pushValue(l, ret);
                return 2;
            }
            if (matchType(l, argc, 2, typeof(float), typeof(Vector3?), typeof(Vector3?)))
            {
                Spark.Tweening.TweenerCore self = (Spark.Tweening.TweenerCore)checkSelf(l);
                float amount;
                checkType(l, 2, out amount);
                Vector3? forwardDirection;
                checkNullable<Vector3>(l, 3, out forwardDirection);
                Vector3? up;
                checkNullable<Vector3>(l, 4, out up);
                Spark.Tweening.TweenerCore ret = self.SetLookAt(amount, forwardDirection, up);
                pushValue(l, true);
                pushValue(l, ret);
                return 2;
            }
            // When no branch matches, the call returns false plus a message rather than throwing.
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function to call");
            return 2;
        }
        catch (Exception e)
        {
            // Any exception from argument checks or SetLookAt is turned into the error return
            // instead of escaping into Lua.
            return error(l, e);
        }
    }

    public static void reg(IntPtr l)
    {
        getTypeTable(l, "Spark.Tweening.TweenerCore");
        addMember(l, new LuaCSFunction(SetLookAt));
        // Tweener is passed as the base type alongside the constructor.
        createTypeMetatable(l, new LuaCSFunction(constructor), typeof(Spark.Tweening.TweenerCore), typeof(Spark.Tweening.Tweener));
    }
}
