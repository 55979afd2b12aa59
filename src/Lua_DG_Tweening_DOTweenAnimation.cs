/*
 * Exposes the `DG.Tweening.DOTweenAnimation` component to Lua through SLua. Each wrapper is a
 * static callback that reads its arguments from the Lua stack, calls the matching member on the
 * component, and pushes results back. On success a wrapper first pushes `true`, then any return
 * value, and returns how many values it pushed. Any exception is caught and passed to `error`.
 * `reg` puts every wrapper and property pair into one type table, then builds the metatable that
 * links this type to its parent component type, so it must run before Lua code uses the type.
 */
using System;
using System.Collections.Generic;
using SLua;
/// <summary>
/// Holds only static callbacks and the `reg` routine; it keeps no state of its own. Every call
/// works on the component instance found at Lua stack index 1, or, for the one static wrapper, only
/// on its arguments.
/// </summary>
public class Lua_DG_Tweening_DOTweenAnimation : LuaObject {
	/// <summary>
	/// The attribute marks each wrapper as a `LuaCSFunction` callback, so native Lua code can
	/// invoke it directly. Every wrapper below follows the same signature: it takes the Lua state
	/// pointer and returns the number of values it left on the stack.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int CreateTween(IntPtr l) {
		try {
			// `checkSelf` reads the receiver from stack index 1. This is the object before the
			// colon in a Lua call such as `anim:CreateTween()`. If index 1 holds something that is
			// not a `DOTweenAnimation`, the cast throws and control moves to the catch block.
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			self.CreateTween();
			// The leading `true` is the success flag that every success path in this file pushes
			// first. The method returns nothing, so the flag is the only value and the count is 1.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// Any exception from `checkSelf`, from the cast or from the component call ends up
			// here. Whatever `error` returns becomes the callback's result count, so the Lua side
			// gets that result instead of the success flag.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlay(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Only index 1 is read. Any extra arguments the Lua caller passes are left on the
			// stack and ignored, and the call still reports success.
			self.DOPlay();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayBackwards(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Same shape as the other argument-free wrappers: receiver from index 1, one call,
			// then the success flag.
			self.DOPlayBackwards();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayForward(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Nothing is read beyond the receiver, so `anim:DOPlayForward()` and
			// `anim:DOPlayForward(1, 2)` behave the same here.
			self.DOPlayForward();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPause(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// The wrapper only forwards the call. Whatever the component does when it has no tween
			// to pause is decided inside `DOPause`, not here.
			self.DOPause();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOTogglePause(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Forwards the call and reports success. It does not return the resulting paused state
			// to Lua.
			self.DOTogglePause();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DORewind(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// No argument or return value crosses the boundary; only the success flag is pushed.
			self.DORewind();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DORestart(IntPtr l) {
		try {
			// `lua_gettop` counts every value on the stack, including the receiver. So
			// `anim:DORestart()` gives 1 and `anim:DORestart(true)` gives 2, and this count alone
			// picks the overload.
			int count = LuaDLL.lua_gettop(l);
			// One value means only the receiver was passed, so the parameterless overload is
			// called.
			if(count==1){
				DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
				self.DORestart();
				pushValue(l,true);
				return 1;
			}
			else if(count==2){
				// Two values: the receiver plus one argument, which is sent to the overload taking
				// a `Boolean`.
				DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
				System.Boolean a1;
				// The argument at index 2 must convert to a `Boolean`. If it does not, the check
				// throws and the catch block reports the error instead of falling through to the
				// mismatch message.
				checkType(l,2,out a1);
				self.DORestart(a1);
				pushValue(l,true);
				return 1;
			}
			// Reached for any other count. For example, `anim:DORestart(true, 5)` gives a count of
			// 3, and a bare `DORestart()` call with no receiver gives 0. No exception is raised:
			// the callback pushes `false` plus a message and returns 2, so Lua receives a failure
			// flag and text instead of an error.
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOComplete(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Argument-free wrapper: the receiver is the only input and the success flag the only
			// output.
			self.DOComplete();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOKill(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Forwards the kill request and reports success. Nothing here clears or invalidates
			// the Lua-side reference to the component.
			self.DOKill();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			// The id string is read from index 2, the first argument after the receiver. For
			// example, `anim:DOPlayById("intro")` passes `"intro"` as `a1`. A value that cannot be
			// read as a string makes the check throw.
			checkType(l,2,out a1);
			self.DOPlayById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayAllById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Same shape as `DOPlayById`: one string read from index 2 and passed through
			// unchanged. Which tweens it affects is decided inside the component method.
			self.DOPlayAllById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPauseAllById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Reads the id the same way as the other by-id wrappers and forwards it. No result
			// other than the success flag goes back to Lua.
			self.DOPauseAllById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayBackwardsById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// The string at index 2 is forwarded to the backwards-by-id method. Missing or extra
			// arguments are not counted, only checked by reading index 2.
			self.DOPlayBackwardsById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayBackwardsAllById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Identical argument handling to the other by-id wrappers. Only the component method
			// called differs.
			self.DOPlayBackwardsAllById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayForwardById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Forwards the id from index 2 to the forward-by-id call, then pushes the success
			// flag.
			self.DOPlayForwardById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayForwardAllById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// One string argument, forwarded unchanged, with one return value (the flag).
			self.DOPlayForwardAllById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DOPlayNext(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Takes no argument beyond the receiver. What counts as "next" is decided by the
			// component.
			self.DOPlayNext();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DORewindAndPlayNext(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// Argument-free wrapper. Rewinding and advancing both happen inside the single
			// component call, so Lua cannot see a state between them.
			self.DORewindAndPlayNext();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DORewindAllById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Reads the id from index 2 and forwards it. Like the other by-id wrappers, it does
			// not report how many tweens matched.
			self.DORewindAllById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DORestartById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Forwards the id string to `DORestartById`. This is a separate Lua member from
			// `DORestart`, so it does not use the argument-count dispatch.
			self.DORestartById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int DORestartAllById(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Same by-id pattern: string from index 2, one call, then the success flag.
			self.DORestartAllById(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetTweens(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// `GetTweens` returns a `List<Tween>`. `pushValue` turns it into a single Lua value.
			System.Collections.Generic.List<DG.Tweening.Tween> ret=self.GetTweens();
			pushValue(l,true);
			// The list is pushed after the success flag, so the Lua caller receives two results
			// and the count is 2.
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int CreateEditorPreview(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			// The returned `Tween` is pushed as the second result after the success flag. Its
			// handling if it is null is left to `pushValue`.
			DG.Tweening.Tween ret=self.CreateEditorPreview();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int TypeToDOTargetType_s(IntPtr l) {
		try {
			System.Type a1;
			// With no receiver, the `Type` argument sits at index 1 rather than 2. A value that
			// cannot be read as a `System.Type` makes the check throw.
			checkType(l,1,out a1);
			DG.Tweening.DOTweenAnimation.TargetType ret=DG.Tweening.DOTweenAnimation.TypeToDOTargetType(a1);
			pushValue(l,true);
			// The enum result is cast to `int` and pushed with `pushEnum`, so Lua gets the numeric
			// value of the `TargetType` member rather than its name.
			pushEnum(l,(int)ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_targetIsSelf(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Getter pattern used by every property below: the success flag, then the field value,
			// for a count of 2.
			pushValue(l,self.targetIsSelf);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_targetIsSelf(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			// Setter pattern used by every property below: the new value is read from index 2,
			// after the receiver at index 1. For a property assignment from Lua, the assigned
			// value is expected to arrive at that index.
			checkType(l,2,out v);
			self.targetIsSelf=v;
			// Setters return only the success flag (count 1). The stored value is not echoed back.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_targetGO(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Pushes the `GameObject` reference held in the field. Conversion to a Lua value is
			// left to `pushValue`.
			pushValue(l,self.targetGO);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_targetGO(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.GameObject v;
			// Index 2 must hold something `checkType` can read as a `UnityEngine.GameObject`.
			// Otherwise the setter throws and the field is left unchanged, because the assignment
			// comes after the check.
			checkType(l,2,out v);
			self.targetGO=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_tweenTargetIsTargetGO(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Plain boolean getter following the shared two-value pattern.
			pushValue(l,self.tweenTargetIsTargetGO);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_tweenTargetIsTargetGO(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// The assignment only changes the stored flag. No tween is rebuilt here, so any effect
			// depends on what later reads the field.
			self.tweenTargetIsTargetGO=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_delay(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.delay);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_delay(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Single v;
			// Reads a `Single` from index 2. No range check is applied here, so a negative delay
			// is stored as given.
			checkType(l,2,out v);
			self.delay=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_duration(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.duration);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_duration(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			// Stores the duration as given: zero or negative values are not rejected by this
			// wrapper.
			self.duration=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_easeType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Enum fields cross the boundary as integers. The `Ease` value is cast to `int` and
			// pushed with `pushEnum`.
			pushEnum(l,(int)self.easeType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_easeType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			DG.Tweening.Ease v;
			// `checkEnum` reads index 2 as the `Ease` enum. This pairs with `pushEnum` in the
			// getter, so a number read from `easeType` can be written back unchanged.
			checkEnum(l,2,out v);
			self.easeType=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_easeCurve(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Returns the `AnimationCurve` reference that is stored in the field.
			pushValue(l,self.easeCurve);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_easeCurve(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.AnimationCurve v;
			// Stores whatever curve `checkType` produced from index 2 into the component field.
			checkType(l,2,out v);
			self.easeCurve=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_loopType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Same integer encoding as `easeType`, here for `LoopType`.
			pushEnum(l,(int)self.loopType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_loopType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			DG.Tweening.LoopType v;
			// Reads a `LoopType` through the enum path, matching the integer that `get_loopType`
			// pushes.
			checkEnum(l,2,out v);
			self.loopType=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_loops(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.loops);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_loops(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Int32 v;
			// The loop count is read as an `Int32` and stored without validation. Negative values
			// reach the component unchanged.
			checkType(l,2,out v);
			self.loops=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_id(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.id);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_id(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String v;
			// The id string set here is stored on the component. It is a separate string from the
			// ones passed to the by-id methods, which this wrapper does not compare against.
			checkType(l,2,out v);
			self.id=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isRelative(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isRelative);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isRelative(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Stores the relative flag only. Existing tweens are not recreated by this setter.
			self.isRelative=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isFrom(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isFrom);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isFrom(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Boolean setter following the shared pattern.
			self.isFrom=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isIndependentUpdate(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isIndependentUpdate);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isIndependentUpdate(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Boolean setter, same pattern: read index 2, assign, push the success flag.
			self.isIndependentUpdate=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_autoKill(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.autoKill);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_autoKill(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Stores the flag as given. Existing tweens are not touched by this wrapper.
			self.autoKill=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isActive(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isActive);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isActive(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Direct field write. Nothing else on the component is changed by this wrapper.
			self.isActive=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isValid(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isValid);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isValid(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Writes the flag directly. No check here ties it to the actual state of the target or
			// tweens.
			self.isValid=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_target(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Returns the `Component` stored as the target. Its concrete type is resolved by
			// `pushValue`.
			pushValue(l,self.target);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_target(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.Component v;
			// Index 2 must be readable as a `UnityEngine.Component`. Any subclass passes the
			// check, and no match against `targetType` is made here.
			checkType(l,2,out v);
			self.target=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_animationType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// The nested `AnimationType` enum is pushed as its integer value.
			pushEnum(l,(int)self.animationType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_animationType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			DG.Tweening.DOTweenAnimation.AnimationType v;
			// Reads the nested `DOTweenAnimation.AnimationType` enum from index 2 through the enum
			// path.
			checkEnum(l,2,out v);
			self.animationType=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_targetType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// `targetType` and `forcedTargetType` share the `TargetType` enum, and both are
			// exposed as integers.
			pushEnum(l,(int)self.targetType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_targetType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			DG.Tweening.DOTweenAnimation.TargetType v;
			// Writes `targetType` directly. It is not recomputed from `target` here, so the two
			// can be set independently from Lua.
			checkEnum(l,2,out v);
			self.targetType=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_forcedTargetType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushEnum(l,(int)self.forcedTargetType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_forcedTargetType(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			DG.Tweening.DOTweenAnimation.TargetType v;
			// Same enum type as `targetType`, but a separate field. Setting one leaves the other
			// unchanged.
			checkEnum(l,2,out v);
			self.forcedTargetType=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_autoPlay(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.autoPlay);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_autoPlay(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Stores the flag only. Nothing is played or stopped by this setter.
			self.autoPlay=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_useTargetAsV3(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.useTargetAsV3);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_useTargetAsV3(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Boolean setter following the shared pattern.
			self.useTargetAsV3=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_endValueFloat(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.endValueFloat);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_endValueFloat(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			// The float end value is stored as given, with no check against `animationType`.
			self.endValueFloat=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_endValueV3(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// Pushes the `Vector3` end value. `pushValue` handles the struct conversion.
			pushValue(l,self.endValueV3);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_endValueV3(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.Vector3 v;
			// Reads a `UnityEngine.Vector3` from index 2 via `checkType`.
			checkType(l,2,out v);
			self.endValueV3=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_endValueV2(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.endValueV2);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_endValueV2(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.Vector2 v;
			// Reads a `UnityEngine.Vector2` from index 2 via `checkType`.
			checkType(l,2,out v);
			self.endValueV2=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_endValueColor(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.endValueColor);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_endValueColor(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.Color v;
			// Reads a `UnityEngine.Color` from index 2 and assigns it to the end-value field.
			checkType(l,2,out v);
			self.endValueColor=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_endValueString(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.endValueString);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_endValueString(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			// String end value, stored as read from index 2.
			self.endValueString=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_endValueRect(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.endValueRect);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_endValueRect(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.Rect v;
			// Unlike the other struct setters, the `Rect` is read with `checkValueType` rather
			// than `checkType`. Keep that call if this setter is edited.
			checkValueType(l,2,out v);
			self.endValueRect=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_endValueTransform(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.endValueTransform);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_endValueTransform(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			UnityEngine.Transform v;
			// Stores a `Transform` reference as the end value, with the same reference-type
			// checking as the other component setters.
			checkType(l,2,out v);
			self.endValueTransform=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_optionalBool0(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.optionalBool0);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_optionalBool0(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// Generic option slot: stored as given, with no meaning assigned to it by this
			// wrapper.
			self.optionalBool0=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_optionalFloat0(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.optionalFloat0);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_optionalFloat0(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			// Float option slot, stored without range checks.
			self.optionalFloat0=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_optionalInt0(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.optionalInt0);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_optionalInt0(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			// Integer option slot, read as `Int32` from index 2.
			self.optionalInt0=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_optionalRotationMode(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// `RotateMode` option pushed as its integer value.
			pushEnum(l,(int)self.optionalRotationMode);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_optionalRotationMode(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			DG.Tweening.RotateMode v;
			// Reads `RotateMode` through the enum path, matching the getter's integer form.
			checkEnum(l,2,out v);
			self.optionalRotationMode=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_optionalScrambleMode(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			// `ScrambleMode` option pushed as its integer value.
			pushEnum(l,(int)self.optionalScrambleMode);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_optionalScrambleMode(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			DG.Tweening.ScrambleMode v;
			// Reads `ScrambleMode` through the enum path.
			checkEnum(l,2,out v);
			self.optionalScrambleMode=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_optionalString(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.optionalString);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_optionalString(IntPtr l) {
		try {
			DG.Tweening.DOTweenAnimation self=(DG.Tweening.DOTweenAnimation)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			// The optional string is stored as read.
			self.optionalString=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	/// <summary>
	/// Registers everything above with a Lua state. The order matters: the type table is opened
	/// first, then members and properties are added to it, and the metatable is created last.
	/// </summary>
	static public void reg(IntPtr l) {
		// Opens the table for the Lua name `DOTweenAnimation`. The `addMember` calls that follow
		// add to this table.
		getTypeTable(l,"DOTweenAnimation");
		// Method wrappers are registered by passing the callback alone, with no explicit Lua name.
		// Each one exposes the matching wrapper above.
		addMember(l,CreateTween);
		addMember(l,DOPlay);
		addMember(l,DOPlayBackwards);
		addMember(l,DOPlayForward);
		addMember(l,DOPause);
		addMember(l,DOTogglePause);
		addMember(l,DORewind);
		// Only one `DORestart` entry exists. Both overloads are reached through it, by the
		// argument-count dispatch inside the wrapper.
		addMember(l,DORestart);
		addMember(l,DOComplete);
		addMember(l,DOKill);
		addMember(l,DOPlayById);
		addMember(l,DOPlayAllById);
		addMember(l,DOPauseAllById);
		addMember(l,DOPlayBackwardsById);
		addMember(l,DOPlayBackwardsAllById);
		addMember(l,DOPlayForwardById);
		addMember(l,DOPlayForwardAllById);
		addMember(l,DOPlayNext);
		addMember(l,DORewindAndPlayNext);
		addMember(l,DORewindAllById);
		addMember(l,DORestartById);
		addMember(l,DORestartAllById);
		addMember(l,GetTweens);
		addMember(l,CreateEditorPreview);
		// The static wrapper is added the same way as the instance methods. It differs from them
		// only in reading its argument from index 1.
		addMember(l,TypeToDOTargetType_s);
		// Properties are registered by an explicit Lua name with a getter and setter pair, so Lua
		// field reads and writes go through the wrappers above.
		addMember(l,"targetIsSelf",get_targetIsSelf,set_targetIsSelf,true);
		addMember(l,"targetGO",get_targetGO,set_targetGO,true);
		addMember(l,"tweenTargetIsTargetGO",get_tweenTargetIsTargetGO,set_tweenTargetIsTargetGO,true);
		addMember(l,"delay",get_delay,set_delay,true);
		addMember(l,"duration",get_duration,set_duration,true);
		addMember(l,"easeType",get_easeType,set_easeType,true);
		addMember(l,"easeCurve",get_easeCurve,set_easeCurve,true);
		addMember(l,"loopType",get_loopType,set_loopType,true);
		addMember(l,"loops",get_loops,set_loops,true);
		addMember(l,"id",get_id,set_id,true);
		addMember(l,"isRelative",get_isRelative,set_isRelative,true);
		addMember(l,"isFrom",get_isFrom,set_isFrom,true);
		addMember(l,"isIndependentUpdate",get_isIndependentUpdate,set_isIndependentUpdate,true);
		addMember(l,"autoKill",get_autoKill,set_autoKill,true);
		addMember(l,"isActive",get_isActive,set_isActive,true);
		addMember(l,"isValid",get_isValid,set_isValid,true);
		addMember(l,"target",get_target,set_target,true);
		addMember(l,"animationType",get_animationType,set_animationType,true);
		addMember(l,"targetType",get_targetType,set_targetType,true);
		addMember(l,"forcedTargetType",get_forcedTargetType,set_forcedTargetType,true);
		addMember(l,"autoPlay",get_autoPlay,set_autoPlay,true);
		addMember(l,"useTargetAsV3",get_useTargetAsV3,set_useTargetAsV3,true);
		addMember(l,"endValueFloat",get_endValueFloat,set_endValueFloat,true);
		addMember(l,"endValueV3",get_endValueV3,set_endValueV3,true);
		addMember(l,"endValueV2",get_endValueV2,set_endValueV2,true);
		addMember(l,"endValueColor",get_endValueColor,set_endValueColor,true);
		addMember(l,"endValueString",get_endValueString,set_endValueString,true);
		addMember(l,"endValueRect",get_endValueRect,set_endValueRect,true);
		addMember(l,"endValueTransform",get_endValueTransform,set_endValueTransform,true);
		addMember(l,"optionalBool0",get_optionalBool0,set_optionalBool0,true);
		addMember(l,"optionalFloat0",get_optionalFloat0,set_optionalFloat0,true);
		addMember(l,"optionalInt0",get_optionalInt0,set_optionalInt0,true);
		addMember(l,"optionalRotationMode",get_optionalRotationMode,set_optionalRotationMode,true);
		addMember(l,"optionalScrambleMode",get_optionalScrambleMode,set_optionalScrambleMode,true);
		addMember(l,"optionalString",get_optionalString,set_optionalString,true);
		// Builds the metatable with `DOTweenAnimation` as the type and `ABSAnimationComponent` as
		// the parent, passing `null` where a constructor callback would go. This runs last so that
		// it sees every member already added to the type table.
		createTypeMetatable(l,null,typeof(DG.Tweening.DOTweenAnimation),typeof(DG.Tweening.Core.ABSAnimationComponent));
	}
}
