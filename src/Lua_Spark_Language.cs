/*
 * Exposes the members of Spark.Language to Lua scripts through SLua as read-only static fields.
 * Each get_ method is a native-callable function that pushes a success flag and then one Language
 * member onto the Lua stack. reg builds the Lua type table named "Spark.Language", binds each
 * member name to its getter, and closes the table with a metatable. reg must run on a Lua state
 * before scripts read these fields. The getters keep no state and read no arguments, so they can
 * be called any number of times and in any order.
 */
using System;
using SLua;
using Spark;
/// <summary>
/// Inherits pushValue, error, getTypeTable, addMember and createTypeMetatable from LuaObject. All
/// 91 getters share one shape, so adding a member takes a new getter of that shape plus one
/// matching addMember line in reg.
/// </summary>
public class Lua_Spark_Language : LuaObject {
	/// <summary>
	/// MonoPInvokeCallback marks the static method so that ahead-of-time compiled runtimes can hand
	/// it to native Lua code as a LuaCSFunction pointer. Without it, marshalling the callback can
	/// fail on those platforms.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Afrikaans(IntPtr l) {
		try {
			// The leading true is the success flag, and the wanted value follows it. Keep the two
			// pushes in this order, because the error path returns through a different route and
			// callers tell the two apart by what comes first.
			pushValue(l,true);
			// This is the payload. Language.Afrikaans is read directly each call, with no lookup
			// or cache in between.
			pushValue(l,Language.Afrikaans);
			// The return value is the number of values this call pushed, here the flag plus the
			// member. If a push is added or removed without changing this count, Lua reads the
			// wrong number of results off the stack.
			return 2;
		}
		catch(Exception e) {
			// The exception goes to the inherited error helper, and whatever count it returns
			// becomes this function's result count, just as 2 does on the success path.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Albanian(IntPtr l) {
		try {
			// Same two-step push as get_Afrikaans: the flag first, then Language.Albanian, for a
			// count of 2.
			pushValue(l,true);
			pushValue(l,Language.Albanian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Arabic(IntPtr l) {
		try {
			pushValue(l,true);
			// Worked case: when a script reads the Arabic key, SLua calls this function, which
			// pushes true and then Language.Arabic and returns 2. The script ends up with the
			// Arabic member.
			pushValue(l,Language.Arabic);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Armenian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Armenian);
			return 2;
		}
		catch(Exception e) {
			// On failure this getter does not push the member; the error helper's return value
			// decides what Lua sees instead.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Azerbaijani(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Azerbaijani);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Basque(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Basque);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Belarusian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Belarusian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Bengali(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Bengali);
			// Like every getter here, this one pushes a value it computes from nothing on the
			// stack, so the Lua stack depth on entry does not affect the result.
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Bosnian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Bosnian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Bulgarian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Bulgarian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Catalan(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Catalan);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Cebuano(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Cebuano);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Chichewa(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Chichewa);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_ChineseSimplified(IntPtr l) {
		try {
			pushValue(l,true);
			// The C# member name ChineseSimplified is used unchanged as the Lua key in reg.
			// Scripts must spell it the same way, with no space or separator.
			pushValue(l,Language.ChineseSimplified);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_ChineseTraditional(IntPtr l) {
		try {
			pushValue(l,true);
			// Pairs with get_ChineseSimplified. Each variant has its own getter and its own key,
			// so both stay reachable from Lua.
			pushValue(l,Language.ChineseTraditional);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Croatian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Croatian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Czech(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Czech);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Danish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Danish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Dutch(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Dutch);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_English(IntPtr l) {
		try {
			pushValue(l,true);
			// Nothing here differs from the other getters. If one getter's pattern changes, such
			// as what is pushed or the count, the other 90 need the same change to behave alike.
			pushValue(l,Language.English);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Esperanto(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Esperanto);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Estonian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Estonian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Filipino(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Filipino);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Finnish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Finnish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_French(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.French);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Galician(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Galician);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Georgian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Georgian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_German(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.German);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Greek(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Greek);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Gujarati(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Gujarati);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_HaitianCreole(IntPtr l) {
		try {
			pushValue(l,true);
			// HaitianCreole, like ChineseSimplified, keeps its joined two-word spelling as its Lua
			// key.
			pushValue(l,Language.HaitianCreole);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Hausa(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Hausa);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Hebrew(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Hebrew);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Hindi(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Hindi);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Hmong(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Hmong);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Hungarian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Hungarian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Icelandic(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Icelandic);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Igbo(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Igbo);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Indonesian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Indonesian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Irish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Irish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Italian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Italian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Japanese(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Japanese);
			// The flag is pushed before the member, so if pushing Language.Japanese threw, the
			// stack would already hold the true flag when the catch runs. What the error helper
			// does with that leftover value is up to it.
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Javanese(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Javanese);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Kannada(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Kannada);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Kazakh(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Kazakh);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Khmer(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Khmer);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Korean(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Korean);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Lao(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Lao);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Latin(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Latin);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Latvian(IntPtr l) {
		try {
			pushValue(l,true);
			// Each getter is one of 91 and is referenced only from its addMember line in reg.
			// Removing the getter without removing that line, or the reverse, breaks the build or
			// leaves a key with no value.
			pushValue(l,Language.Latvian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Lithuanian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Lithuanian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Macedonian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Macedonian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Malagasy(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Malagasy);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Malay(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Malay);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Malayalam(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Malayalam);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Maltese(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Maltese);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Maori(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Maori);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Marathi(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Marathi);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Mongolian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Mongolian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Myanmar(IntPtr l) {
		try {
			pushValue(l,true);
			// The key for this getter in reg is "Myanmar", the same as the member name, so the Lua
			// spelling follows the C# spelling exactly.
			pushValue(l,Language.Myanmar);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Nepali(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Nepali);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Norwegian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Norwegian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Persian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Persian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Polish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Polish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Portuguese(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Portuguese);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Punjabi(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Punjabi);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Romanian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Romanian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Russian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Russian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Serbian(IntPtr l) {
		try {
			pushValue(l,true);
			// Same pattern: true, then Language.Serbian, then a return of 2. The catch below
			// routes any failure through error.
			pushValue(l,Language.Serbian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Sesotho(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Sesotho);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Sinhala(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Sinhala);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Slovak(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Slovak);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Slovenian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Slovenian);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Somali(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Somali);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Spanish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Spanish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Sudanese(IntPtr l) {
		try {
			pushValue(l,true);
			// The Lua key registered for this getter in reg is the string "Sudanese", matching the
			// member name used here.
			pushValue(l,Language.Sudanese);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Swahili(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Swahili);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Swedish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Swedish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Tajik(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Tajik);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Tamil(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Tamil);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Telugu(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Telugu);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Thai(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Thai);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Turkish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Turkish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Ukrainian(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Ukrainian);
			// The returned 2 counts exactly the two pushValue calls above it; nothing else is left
			// on the stack by this getter.
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Urdu(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Urdu);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Uzbek(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Uzbek);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Vietnamese(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Vietnamese);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Welsh(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Welsh);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Yiddish(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Yiddish);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Yoruba(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,Language.Yoruba);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Zulu(IntPtr l) {
		try {
			pushValue(l,true);
			// Last getter in the class. Its addMember line sits just before createTypeMetatable in
			// reg.
			pushValue(l,Language.Zulu);
			return 2;
		}
		catch(Exception e) {
			// The same catch pattern holds for the final getter too: no exception escapes to
			// native code.
			return error(l,e);
		}
	}
	/// <summary>
	/// Builds the Lua-side table in three steps that must stay in order: open the type table, add
	/// every member, then create the metatable. Each addMember call between the first and last step
	/// writes into the table opened at the start.
	/// </summary>
	static public void reg(IntPtr l) {
		// Opens or creates the table for the dotted name "Spark.Language" on state l. It has to
		// come before any addMember, because those calls write into the table it leaves for them.
		getTypeTable(l,"Spark.Language");
		// Each addMember pairs a Lua key with the getter that produces its value. The null setter
		// leaves no assignment handler for the key, and false registers it as a static member, not
		// an instance one. Key and getter are paired by hand, so a mistyped string exposes the
		// value under a different name.
		addMember(l,"Afrikaans",get_Afrikaans,null,false);
		addMember(l,"Albanian",get_Albanian,null,false);
		addMember(l,"Arabic",get_Arabic,null,false);
		addMember(l,"Armenian",get_Armenian,null,false);
		addMember(l,"Azerbaijani",get_Azerbaijani,null,false);
		addMember(l,"Basque",get_Basque,null,false);
		addMember(l,"Belarusian",get_Belarusian,null,false);
		addMember(l,"Bengali",get_Bengali,null,false);
		addMember(l,"Bosnian",get_Bosnian,null,false);
		addMember(l,"Bulgarian",get_Bulgarian,null,false);
		addMember(l,"Catalan",get_Catalan,null,false);
		addMember(l,"Cebuano",get_Cebuano,null,false);
		addMember(l,"Chichewa",get_Chichewa,null,false);
		// Multi-word keys such as this one are the C# member names written as one word, so scripts
		// use Spark.Language.ChineseSimplified and not a spaced form.
		addMember(l,"ChineseSimplified",get_ChineseSimplified,null,false);
		addMember(l,"ChineseTraditional",get_ChineseTraditional,null,false);
		addMember(l,"Croatian",get_Croatian,null,false);
		addMember(l,"Czech",get_Czech,null,false);
		addMember(l,"Danish",get_Danish,null,false);
		addMember(l,"Dutch",get_Dutch,null,false);
		// Worked case: after reg, reading English runs get_English, which returns true plus
		// Language.English. A key that was never added here has no getter, and nothing in this
		// class supplies a value for it.
		addMember(l,"English",get_English,null,false);
		addMember(l,"Esperanto",get_Esperanto,null,false);
		addMember(l,"Estonian",get_Estonian,null,false);
		addMember(l,"Filipino",get_Filipino,null,false);
		addMember(l,"Finnish",get_Finnish,null,false);
		addMember(l,"French",get_French,null,false);
		addMember(l,"Galician",get_Galician,null,false);
		addMember(l,"Georgian",get_Georgian,null,false);
		addMember(l,"German",get_German,null,false);
		addMember(l,"Greek",get_Greek,null,false);
		addMember(l,"Gujarati",get_Gujarati,null,false);
		// Keeps the joined spelling HaitianCreole, matching the getter and the C# member.
		addMember(l,"HaitianCreole",get_HaitianCreole,null,false);
		addMember(l,"Hausa",get_Hausa,null,false);
		addMember(l,"Hebrew",get_Hebrew,null,false);
		addMember(l,"Hindi",get_Hindi,null,false);
		addMember(l,"Hmong",get_Hmong,null,false);
		addMember(l,"Hungarian",get_Hungarian,null,false);
		addMember(l,"Icelandic",get_Icelandic,null,false);
		addMember(l,"Igbo",get_Igbo,null,false);
		addMember(l,"Indonesian",get_Indonesian,null,false);
		addMember(l,"Irish",get_Irish,null,false);
		addMember(l,"Italian",get_Italian,null,false);
		addMember(l,"Japanese",get_Japanese,null,false);
		addMember(l,"Javanese",get_Javanese,null,false);
		addMember(l,"Kannada",get_Kannada,null,false);
		addMember(l,"Kazakh",get_Kazakh,null,false);
		addMember(l,"Khmer",get_Khmer,null,false);
		addMember(l,"Korean",get_Korean,null,false);
		addMember(l,"Lao",get_Lao,null,false);
		addMember(l,"Latin",get_Latin,null,false);
		addMember(l,"Latvian",get_Latvian,null,false);
		addMember(l,"Lithuanian",get_Lithuanian,null,false);
		addMember(l,"Macedonian",get_Macedonian,null,false);
		addMember(l,"Malagasy",get_Malagasy,null,false);
		addMember(l,"Malay",get_Malay,null,false);
		addMember(l,"Malayalam",get_Malayalam,null,false);
		addMember(l,"Maltese",get_Maltese,null,false);
		addMember(l,"Maori",get_Maori,null,false);
		addMember(l,"Marathi",get_Marathi,null,false);
		addMember(l,"Mongolian",get_Mongolian,null,false);
		// Key and getter share the name Myanmar. As with every line here, the string decides what
		// scripts type, and the delegate decides what they get.
		addMember(l,"Myanmar",get_Myanmar,null,false);
		addMember(l,"Nepali",get_Nepali,null,false);
		addMember(l,"Norwegian",get_Norwegian,null,false);
		addMember(l,"Persian",get_Persian,null,false);
		addMember(l,"Polish",get_Polish,null,false);
		addMember(l,"Portuguese",get_Portuguese,null,false);
		addMember(l,"Punjabi",get_Punjabi,null,false);
		addMember(l,"Romanian",get_Romanian,null,false);
		addMember(l,"Russian",get_Russian,null,false);
		addMember(l,"Serbian",get_Serbian,null,false);
		addMember(l,"Sesotho",get_Sesotho,null,false);
		addMember(l,"Sinhala",get_Sinhala,null,false);
		addMember(l,"Slovak",get_Slovak,null,false);
		addMember(l,"Slovenian",get_Slovenian,null,false);
		addMember(l,"Somali",get_Somali,null,false);
		addMember(l,"Spanish",get_Spanish,null,false);
		// The string "Sudanese" is paired with get_Sudanese, which pushes Language.Sudanese.
		// Changing either side without the other breaks that pairing.
		addMember(l,"Sudanese",get_Sudanese,null,false);
		addMember(l,"Swahili",get_Swahili,null,false);
		addMember(l,"Swedish",get_Swedish,null,false);
		addMember(l,"Tajik",get_Tajik,null,false);
		addMember(l,"Tamil",get_Tamil,null,false);
		addMember(l,"Telugu",get_Telugu,null,false);
		addMember(l,"Thai",get_Thai,null,false);
		addMember(l,"Turkish",get_Turkish,null,false);
		addMember(l,"Ukrainian",get_Ukrainian,null,false);
		addMember(l,"Urdu",get_Urdu,null,false);
		addMember(l,"Uzbek",get_Uzbek,null,false);
		addMember(l,"Vietnamese",get_Vietnamese,null,false);
		addMember(l,"Welsh",get_Welsh,null,false);
		addMember(l,"Yiddish",get_Yiddish,null,false);
		addMember(l,"Yoruba",get_Yoruba,null,false);
		// Last member added, making 91 addMember calls, one for each getter above. All of them
		// must run before the metatable is created on the next line.
		addMember(l,"Zulu",get_Zulu,null,false);
		// Closes the registration opened by getTypeTable. The null argument supplies no
		// constructor function, so scripts cannot construct Language values through this table.
		// typeof(Language) ties the finished table to the managed Language type. This call must
		// come after all addMember calls, so that the members are already in the table when it is
		// finalised.
		createTypeMetatable(l,null, typeof(Language));
	}
}
