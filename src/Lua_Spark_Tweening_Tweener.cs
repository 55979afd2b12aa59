/*
 * Exposes Spark.Tweening.Tweener to Lua through SLua, adding a constructor and From with the same
 * protocol used for Tween: push true plus the result, or false plus a message when the argument
 * count fits no overload. reg passes Tween as the parent type, so the Tween members registered by
 * the other binding serve Tweener objects too.
 */
using System;
using SLua;
using Spark.Tweening;

public class Lua_Spark_Tweening_Tweener : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int constructor(IntPtr l)
    {
        try
        {
            Tweener tweener = new Tweener();
            pushValue(l, true);
            pushValue(l, tweener);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int From(IntPtr l)
    {
        try
        {
            int argc = LuaDLL.lua_gettop(l);
            // A count of 1 calls From() and a count of 2 passes the isAnimationStart flag from
            // slot 2.
            if (argc == 1)
            {
                Tweener result = ((Tweener)checkSelf(l)).From();
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 2)
            {
                Tweener self = (Tweener)checkSelf(l);
                bool isAnimationStart;
                checkType(l, 2, out isAnimationStart);
                Tweener result = self.From(isAnimationStart);
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function to call");
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    public static void reg(IntPtr l)
    {
        getTypeTable(l, "Spark.Tweening.Tweener");
        addMember(l, From);
        createTypeMetatable(l, constructor, typeof(Tweener), typeof(Tween));
    }
}
