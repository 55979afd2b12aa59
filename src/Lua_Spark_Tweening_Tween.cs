/*
 * Exposes Spark.Tweening.Tween to Lua through SLua. Each static wrapper reads the Tween from stack
 * slot 1 with checkSelf, converts the remaining Lua arguments, calls the matching Tween method and
 * pushes the outcome back onto the stack. On success a wrapper pushes true, then the result where
 * there is one, and returns the number of values pushed. When no overload fits the argument count
 * it pushes false and a message, and any exception is passed to error. reg has to run against a
 * Lua state to build the type table, add the wrappers and attach the metatable with the
 * constructor.
 */
using System;
using SLua;
using Spark.Tweening;

/// <summary>
/// Derives from LuaObject to use its stack helpers and registration calls; it has no fields, so all
/// state lives on the Lua stack and in the Tween objects themselves.
/// </summary>
public class Lua_Spark_Tweening_Tween : LuaObject
{
    /// <summary>
    /// MonoPInvokeCallback lets this static method be handed to native Lua as a C function under
    /// ahead-of-time compilation; every wrapper below carries it for the same reason.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int constructor(IntPtr l)
    {
        try
        {
            // No stack slot is read, so any arguments given to the constructor from Lua are
            // ignored and a default Tween is built.
            Tween tween = new Tween();
            pushValue(l, true);
            pushValue(l, tween);
            // The returned int is the count of pushed values: the success flag and the new Tween.
            return 2;
        }
        catch (Exception e)
        {
            // error reports the exception to Lua, and its return value becomes this function's
            // result count.
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnComplete(IntPtr l)
    {
        try
        {
            // Slot 1 is the receiver; if it holds something other than a Tween the cast throws,
            // and the catch turns that into a Lua error.
            Tween self = (Tween)checkSelf(l);
            Action callback;
            // checkDelegate wraps the Lua function in slot 2 as a parameterless Action that the
            // Tween can invoke later.
            LuaDelegation.checkDelegate(l, 2, out callback);
            // The tween returned by the hook method is pushed back so Lua code can chain further
            // calls on it.
            Tween result = self.OnComplete(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnKill(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            Action callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            // Same pattern as OnComplete; only the Tween hook that receives the callback differs.
            Tween result = self.OnKill(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnPause(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            Action callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            Tween result = self.OnPause(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnPlay(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            Action callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            // Like the other hooks, a non-function in slot 2 makes checkDelegate fail and the call
            // ends in the catch.
            Tween result = self.OnPlay(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnRewind(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            Action callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            Tween result = self.OnRewind(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnStart(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            Action callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            Tween result = self.OnStart(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnStepComplete(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            Action callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            // The returned tween is pushed after the flag, as in the other hooks.
            Tween result = self.OnStepComplete(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnUpdate(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            Action callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            Tween result = self.OnUpdate(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int OnWaypointChange(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            // Unlike the other hooks this callback is an Action<int>, so the Lua function is
            // called with one integer argument.
            Action<int> callback;
            LuaDelegation.checkDelegate(l, 2, out callback);
            Tween result = self.OnWaypointChange(callback);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetAutoKill(IntPtr l)
    {
        try
        {
            // The count includes self: 1 means tween:SetAutoKill() and 2 means
            // tween:SetAutoKill(flag).
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                // The parameterless overload is used, leaving the value to the Tween method's own
                // default.
                Tween result = ((Tween)checkSelf(l)).SetAutoKill();
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                bool value;
                // checkType reads slot 2 as a bool before it is forwarded.
                checkType(l, 2, out value);
                Tween result = self.SetAutoKill(value);
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            // Any other count, such as a stray third argument, yields false and a message rather
            // than an exception.
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function to call");
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetDelay(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            float delay;
            // There is no count check here: slot 2 must hold the delay, and extra arguments are
            // never read.
            checkType(l, 2, out delay);
            Tween result = self.SetDelay(delay);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetEase(IntPtr l)
    {
        try
        {
            // Example: tween:SetEase(ease, 1.5) gives a count of 3, so the two-parameter overload
            // gets the enum and 1.5 as overshootOrAmplitude.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                Ease ease;
                // checkEnum converts the Lua value in slot 2 into the Ease enum.
                checkEnum(l, 2, out ease);
                Tween result = self.SetEase(ease);
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 3)
            {
                Tween self = (Tween)checkSelf(l);
                Ease ease;
                checkEnum(l, 2, out ease);
                float overshootOrAmplitude;
                checkType(l, 3, out overshootOrAmplitude);
                Tween result = self.SetEase(ease, overshootOrAmplitude);
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 4)
            {
                Tween self = (Tween)checkSelf(l);
                Ease ease;
                checkEnum(l, 2, out ease);
                float overshootOrAmplitude;
                checkType(l, 3, out overshootOrAmplitude);
                float period;
                checkType(l, 4, out period);
                // With a count of 4, slots 3 and 4 supply overshootOrAmplitude and period in that
                // order.
                Tween result = self.SetEase(ease, overshootOrAmplitude, period);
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

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetId(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            object id;
            // checkType<object> takes the slot-2 value as a plain object, so the id is not
            // restricted to one type.
            checkType<object>(l, 2, out id);
            Tween result = self.SetId(id);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetLoops(IntPtr l)
    {
        try
        {
            // Example: tween:SetLoops(3) has a count of 2 and passes only 3; tween:SetLoops(3,
            // loopType) has a count of 3 and also passes the LoopType read from slot 3.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                int loops;
                checkType(l, 2, out loops);
                Tween result = self.SetLoops(loops);
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 3)
            {
                Tween self = (Tween)checkSelf(l);
                int loops;
                checkType(l, 2, out loops);
                LoopType loopType;
                checkEnum(l, 3, out loopType);
                Tween result = self.SetLoops(loops, loopType);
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

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetRecyclable(IntPtr l)
    {
        try
        {
            // Same count-based choice as SetAutoKill: 1 uses the parameterless overload, 2
            // forwards the boolean in slot 2.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                Tween result = ((Tween)checkSelf(l)).SetRecyclable();
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                bool value;
                checkType(l, 2, out value);
                Tween result = self.SetRecyclable(value);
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

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetRelative(IntPtr l)
    {
        try
        {
            // A count of 1 calls SetRelative() and a count of 2 forwards the boolean from slot 2;
            // anything else returns false and a message.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                Tween result = ((Tween)checkSelf(l)).SetRelative();
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                bool value;
                checkType(l, 2, out value);
                Tween result = self.SetRelative(value);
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

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetSpeedBased(IntPtr l)
    {
        try
        {
            // Dispatch matches SetRelative: self alone or self plus one boolean.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                Tween result = ((Tween)checkSelf(l)).SetSpeedBased();
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                bool value;
                checkType(l, 2, out value);
                Tween result = self.SetSpeedBased(value);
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

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetTarget(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            object target;
            // The target is read as an untyped object, the same way SetId reads its id.
            checkType<object>(l, 2, out target);
            Tween result = self.SetTarget(target);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetUpdate(IntPtr l)
    {
        try
        {
            // Overloads here are told apart by the type in slot 2 and not only by the count,
            // because two overloads both take a single argument.
            int argc = LuaDLL.lua_gettop(l);
            // The bool test runs first, so a Lua boolean in slot 2 goes to SetUpdate(bool) and is
            // never read as an UpdateType.
            if (matchType(l, argc, 2, typeof(bool)))
            {
                Tween self = (Tween)checkSelf(l);
                bool value;
                checkType(l, 2, out value);
                Tween result = self.SetUpdate(value);
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            // Reached only when slot 2 did not match bool; a value matching UpdateType selects the
            // enum overload.
            if (matchType(l, argc, 2, typeof(UpdateType)))
            {
                Tween self = (Tween)checkSelf(l);
                UpdateType updateType;
                checkEnum(l, 2, out updateType);
                Tween result = self.SetUpdate(updateType);
                pushValue(l, true);
                pushValue(l, result);
                return 2;
            }
            // Reached when neither single-argument test matched; slot 2 is read as UpdateType and
            // slot 3 as the bool.
            if (argc == 3)
            {
                Tween self = (Tween)checkSelf(l);
                UpdateType updateType;
                checkEnum(l, 2, out updateType);
                bool value;
                checkType(l, 3, out value);
                Tween result = self.SetUpdate(updateType, value);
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

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetTimeScale(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            float timeScale;
            checkType(l, 2, out timeScale);
            // Slot 2 must hold the time scale as a number; it is forwarded unchanged.
            Tween result = self.SetTimeScale(timeScale);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Pause(IntPtr l)
    {
        try
        {
            // Pause takes nothing beyond self and returns the tween, which is pushed for chaining.
            Tween result = ((Tween)checkSelf(l)).Pause();
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Complete(IntPtr l)
    {
        try
        {
            ((Tween)checkSelf(l)).Complete();
            // Complete returns nothing, so only the success flag is pushed and the count is 1.
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Kill(IntPtr l)
    {
        try
        {
            Tween self = (Tween)checkSelf(l);
            bool willComeCallBack;
            // Kill has no overload check, so the boolean in slot 2 is required rather than
            // optional.
            checkType(l, 2, out willComeCallBack);
            self.Kill(willComeCallBack);
            pushValue(l, true);
            // Like Complete, nothing but the flag goes back to Lua.
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Loops(IntPtr l)
    {
        try
        {
            // The int loop count is pushed after the flag as a Lua number.
            int loops = ((Tween)checkSelf(l)).Loops();
            pushValue(l, true);
            pushValue(l, loops);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Elapsed(IntPtr l)
    {
        try
        {
            int argc = LuaDLL.lua_gettop(l);
            // A count of 1 calls Elapsed() and a count of 2 passes the includeLoop flag from slot
            // 2; the float result is pushed after the flag.
            if (argc == 1)
            {
                float elapsed = ((Tween)checkSelf(l)).Elapsed();
                pushValue(l, true);
                pushValue(l, elapsed);
                return 2;
            }
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                bool includeLoop;
                checkType(l, 2, out includeLoop);
                float elapsed = self.Elapsed(includeLoop);
                pushValue(l, true);
                pushValue(l, elapsed);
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

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Duration(IntPtr l)
    {
        try
        {
            int argc = LuaDLL.lua_gettop(l);
            // Same dispatch as Elapsed: a count of 1 or 2 selects the overload, and any other
            // count returns false and a message.
            if (argc == 1)
            {
                float duration = ((Tween)checkSelf(l)).Duration();
                pushValue(l, true);
                pushValue(l, duration);
                return 2;
            }
            if (argc == 2)
            {
                Tween self = (Tween)checkSelf(l);
                bool includeLoop;
                checkType(l, 2, out includeLoop);
                float duration = self.Duration(includeLoop);
                pushValue(l, true);
                pushValue(l, duration);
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
        // getTypeTable opens the table for this Lua-visible name, each addMember adds one wrapper
        // to it, and createTypeMetatable finishes it, so these calls must keep this order.
        getTypeTable(l, "Spark.Tweening.Tween");
        addMember(l, OnComplete);
        addMember(l, OnKill);
        addMember(l, OnPause);
        addMember(l, OnPlay);
        addMember(l, OnRewind);
        addMember(l, OnStart);
        addMember(l, OnStepComplete);
        addMember(l, OnUpdate);
        addMember(l, OnWaypointChange);
        addMember(l, SetAutoKill);
        addMember(l, SetDelay);
        addMember(l, SetEase);
        addMember(l, SetId);
        addMember(l, SetLoops);
        addMember(l, SetRecyclable);
        addMember(l, SetRelative);
        addMember(l, SetSpeedBased);
        addMember(l, SetTarget);
        addMember(l, SetUpdate);
        addMember(l, SetTimeScale);
        addMember(l, Pause);
        addMember(l, Complete);
        addMember(l, Kill);
        addMember(l, Loops);
        addMember(l, Elapsed);
        addMember(l, Duration);
        // The constructor wrapper becomes the Lua-side constructor; unlike the Tweener
        // registration, no parent type is given.
        createTypeMetatable(l, constructor, typeof(Tween));
    }
}
