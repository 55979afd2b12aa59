/*
 * Exposes UnityAdManager to Lua through SLua. Each static function reads its receiver and
 * arguments from the Lua stack, calls the matching manager member, pushes a leading true and then
 * any result, and returns how many values it pushed. Any exception is caught and passed to error
 * instead of crossing into Lua. reg must run to build the "UnityAdManager" type table that maps
 * Lua names to these functions, including the write-only callback fields and the read-only static
 * Instance.
 */
using System;
using SLua;

public class Lua_UnityAdManager : LuaObject
{
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int InitAd(IntPtr l)
	{
		try
		{
			// checkSelf takes the manager from stack slot 1, so Lua calls this as a method and the
			// game ID comes from slot 2.
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			string gameID;
			checkType(l, 2, out gameID);
			self.InitAd(gameID);
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int IsReady(IntPtr l)
	{
		try
		{
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			string zoneID;
			checkType(l, 2, out zoneID);
			bool ready = self.IsReady(zoneID);
			pushValue(l, true);
			pushValue(l, ready);
			// Two values are returned: the true status flag, then the readiness boolean.
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int Show(IntPtr l)
	{
		try
		{
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			string zoneID;
			checkType(l, 2, out zoneID);
			Action onFail;
			// Lua passes the failure callback third, the success callback fourth and the skip
			// callback fifth; Show receives them in success, failure, skip order.
			LuaDelegation.checkDelegate(l, 3, out onFail);
			Action onSuc;
			LuaDelegation.checkDelegate(l, 4, out onSuc);
			Action onSkip;
			LuaDelegation.checkDelegate(l, 5, out onSkip);
			self.Show(zoneID, onSuc, onFail, onSkip);
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int ShowBannerWhenReady(IntPtr l)
	{
		try
		{
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			string zoneID;
			checkType(l, 2, out zoneID);
			int bannerPosition;
			// The banner position arrives as a plain integer and is passed on unchanged.
			checkType(l, 3, out bannerPosition);
			self.ShowBannerWhenReady(zoneID, bannerPosition);
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int HideBanner(IntPtr l)
	{
		try
		{
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			self.HideBanner();
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int set_onFail(IntPtr l)
	{
		try
		{
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			Action value;
			// The returned op chooses replace (0), add (1) or remove (2); any other value leaves
			// the field as it was but still pushes true.
			int op = LuaDelegation.checkDelegate(l, 2, out value);
			if (op == 0)
				self.onFail = value;
			else if (op == 1)
				self.onFail += value;
			else if (op == 2)
				self.onFail -= value;
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int set_onSuc(IntPtr l)
	{
		try
		{
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			Action value;
			int op = LuaDelegation.checkDelegate(l, 2, out value);
			if (op == 0)
				self.onSuc = value;
			else if (op == 1)
				self.onSuc += value;
			else if (op == 2)
				self.onSuc -= value;
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int set_onSkiped(IntPtr l)
	{
		try
		{
			UnityAdManager self = (UnityAdManager)checkSelf(l);
			Action value;
			int op = LuaDelegation.checkDelegate(l, 2, out value);
			if (op == 0)
				self.onSkiped = value;
			else if (op == 1)
				self.onSkiped += value;
			else if (op == 2)
				self.onSkiped -= value;
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	public static int get_Instance(IntPtr l)
	{
		try
		{
			pushValue(l, true);
			// Instance is static, so no self is read from the stack before pushing it.
			pushValue(l, UnityAdManager.Instance);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	public static void reg(IntPtr l)
	{
		getTypeTable(l, "UnityAdManager");
		addMember(l, InitAd);
		addMember(l, IsReady);
		addMember(l, Show);
		addMember(l, ShowBannerWhenReady);
		addMember(l, HideBanner);
		// Each callback field gets a setter and a null getter, so Lua can assign these fields but
		// has no bound reader; true marks it as an instance member.
		addMember(l, "onFail", null, set_onFail, true);
		addMember(l, "onSuc", null, set_onSuc, true);
		addMember(l, "onSkiped", null, set_onSkiped, true);
		// Instance is registered with a getter only and false, so it is a static, read-only
		// property.
		addMember(l, "Instance", get_Instance, null, false);
		// The null argument supplies no constructor function for the type.
		createTypeMetatable(l, null, typeof(UnityAdManager));
	}
}
