// Replacement for SLua over KeraLua: LuaObject, what the generated Lua_* bindings call, and LuaDLL.
using System;
using System.Collections.Generic;
using System.Reflection;
using KeraLua;
using UnityEngine;

namespace SLua
{
    /// <summary>
    /// Only two calls exist here, each run on the KeraLua state found for the handle; SLua's LuaDLL
    /// imports the whole Lua C API.
    /// </summary>
    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr l)
        {
            return LuaSvr.Get(l).GetTop();
        }

        public static void lua_pushstring(IntPtr l, string s)
        {
            LuaSvr.PushStr(LuaSvr.Get(l), s);
        }
    }

    // Values: nil/bool/number/string as themselves, enums and char as integers, structs (Vector3, Color, ...)
    // as tables of their public fields (or read-write properties when they have no public fields),
    // LuaTable as its table, any other object as userdata whose metatable comes from its nearest bound type.
    public class LuaObject
    {
        class Bound
        {
            public Type type, parent;
            public int meta, cls, table;
        }

        static readonly List<Bound> _bound = new List<Bound>();
        static readonly Dictionary<Type, int> _meta_cache = new Dictionary<Type, int>();
        static readonly Dictionary<Type, MemberInfo[]> _members = new Dictionary<Type, MemberInfo[]>();

        internal static void Reset()
        {
            _bound.Clear();
            _meta_cache.Clear();
        }

        internal static int MetaRef(Type t)
        {
            int r;
            if (_meta_cache.TryGetValue(t, out r)) { return r; }
            Bound b = null;
            for (Type x = t; x != null && b == null; x = x.BaseType) { b = _bound.Find(e => e.type == x); }
            if (b != null) { r = b.meta; }
            else
            {
                LuaSvr.PushHelper(LuaSvr.State, "default");
                r = LuaSvr.State.Ref(LuaRegistry.Index);
            }
            _meta_cache[t] = r;
            return r;
        }

        // Pushes the type table for a dotted name (nested global tables) and its member lists.
        public static void getTypeTable(IntPtr l, string t)
        {
            Lua s = LuaSvr.Get(l);
            s.PushGlobalTable();
            foreach (string part in t.Split('.'))
            {
                s.PushString(part);
                s.RawGet(-2);
                if (s.Type(-1) != LuaType.Table)
                {
                    s.Pop(1);
                    s.NewTable();
                    s.PushString(part);
                    s.PushCopy(-2);
                    s.RawSet(-4);
                }
                s.Remove(-2);
            }
            LuaSvr.PushHelper(s, "newcls");
            s.PushCopy(-2);
            LuaSvr.Call(s, 1, 1);
        }

        static void setMember(Lua s, string kind, string name, LuaCSFunction f)
        {
            s.PushString(kind);
            s.RawGet(-2);
            LuaSvr.PushStr(s, name);
            LuaSvr.PushWrapped(s, f);
            s.RawSet(-3);
            s.Pop(1);
        }

        // The name is the method's; a trailing _s makes it a function on the type table.
        public static void addMember(IntPtr l, LuaCSFunction f)
        {
            Lua s = LuaSvr.Get(l);
            string name = f.Method.Name;
            if (name.EndsWith("_s"))
            {
                LuaSvr.PushStr(s, name.Substring(0, name.Length - 2));
                LuaSvr.PushWrapped(s, f);
                s.RawSet(-4);
            }
            else
            {
                setMember(s, "m", name, f);
            }
        }

        public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
        {
            Lua s = LuaSvr.Get(l);
            if (get != null) { setMember(s, instance ? "g" : "sg", name, get); }
            if (set != null) { setMember(s, instance ? "s" : "ss", name, set); }
        }

        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self)
        {
            createTypeMetatable(l, con, self, null);
        }

        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent)
        {
            Lua s = LuaSvr.Get(l);
            int top = s.GetTop();
            LuaSvr.PushHelper(s, "finish");
            s.PushCopy(top - 1);
            s.PushCopy(top);
            if (con != null) { LuaSvr.PushWrapped(s, con); }
            else { s.PushNil(); }
            s.PushString(self.Name);
            LuaSvr.PushHelper(s, "gc");
            LuaSvr.PushHelper(s, "tostr");
            LuaSvr.Call(s, 6, 1);
            Bound b = new Bound { type = self, parent = parent, meta = s.Ref(LuaRegistry.Index) };
            s.PushCopy(top);
            b.cls = s.Ref(LuaRegistry.Index);
            s.PushCopy(top - 1);
            b.table = s.Ref(LuaRegistry.Index);
            s.SetTop(top - 2);
            _bound.RemoveAll(e => e.type == self);
            _bound.Add(b);
            _meta_cache.Clear();
            // Each bound type inherits from its nearest bound ancestor; unbound ones in between are passed over.
            foreach (Bound e in _bound)
            {
                Bound p = null;
                for (Type x = e.parent ?? e.type.BaseType; x != null && p == null; x = x.BaseType) { p = _bound.Find(c => c.type == x); }
                s.RawGetInteger(LuaRegistry.Index, e.cls);
                s.PushString("parent");
                if (p != null) { s.RawGetInteger(LuaRegistry.Index, p.cls); }
                else { s.PushNil(); }
                s.RawSet(-3);
                s.Pop(1);
            }
        }

        public static void pushValue(IntPtr l, bool v) { LuaSvr.Get(l).PushBoolean(v); }
        public static void pushValue(IntPtr l, int v) { LuaSvr.Get(l).PushInteger(v); }
        public static void pushValue(IntPtr l, float v) { LuaSvr.Get(l).PushNumber(v); }
        public static void pushValue(IntPtr l, char v) { LuaSvr.Get(l).PushInteger(v); }
        public static void pushValue(IntPtr l, string v) { LuaSvr.PushStr(LuaSvr.Get(l), v); }
        public static void pushValue(IntPtr l, object v) { pushObject(LuaSvr.Get(l), v); }
        // Without it a Unity object would take the bool overload through its implicit bool conversion.
        public static void pushValue(IntPtr l, UnityEngine.Object v) { pushObject(LuaSvr.Get(l), v); }
        public static void pushEnum(IntPtr l, int v) { LuaSvr.Get(l).PushInteger(v); }

        internal static void pushObject(Lua s, object o)
        {
            switch (o)
            {
                case null: s.PushNil(); return;
                case bool b: s.PushBoolean(b); return;
                case string str: LuaSvr.PushStr(s, str); return;
                case LuaTable t: t.Push(s); return;
                case LuaCSFunction f: LuaSvr.PushWrapped(s, f); return;
                case Enum e: s.PushInteger(Convert.ToInt64(e)); return;
                case char c: s.PushInteger(c); return;
                case float _:
                case double _:
                case decimal _: s.PushNumber(Convert.ToDouble(o)); return;
            }
            UnityEngine.Object uo = o as UnityEngine.Object;
            if (uo != null && uo == null) { s.PushNil(); return; }
            Type type = o.GetType();
            if (type.IsPrimitive) { s.PushInteger(Convert.ToInt64(o)); }
            else if (type.IsValueType) { pushStruct(s, o); }
            else { LuaSvr.PushObj(s, o); }
        }

        static MemberInfo[] members(Type t)
        {
            MemberInfo[] ms;
            if (!_members.TryGetValue(t, out ms))
            {
                ms = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
                if (ms.Length == 0)
                {
                    // Properties only (Rect): those a constructor takes, so x/y/width/height and not the derived ones.
                    PropertyInfo[] rw = Array.FindAll(t.GetProperties(BindingFlags.Public | BindingFlags.Instance),
                        p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);
                    foreach (ConstructorInfo c in t.GetConstructors())
                    {
                        PropertyInfo[] sel = Array.ConvertAll(c.GetParameters(), a => Array.Find(rw, p => p.Name == a.Name));
                        if (sel.Length > ms.Length && Array.IndexOf(sel, null) < 0) { ms = sel; }
                    }
                    if (ms.Length == 0) { ms = rw; }
                }
                _members[t] = ms;
            }
            return ms;
        }

        static void pushStruct(Lua s, object o)
        {
            MemberInfo[] ms = members(o.GetType());
            s.CreateTable(0, ms.Length);
            foreach (MemberInfo m in ms)
            {
                LuaSvr.PushStr(s, m.Name);
                FieldInfo f = m as FieldInfo;
                pushObject(s, f != null ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o));
                s.RawSet(-3);
            }
        }

        static object checkStruct(Lua s, int p, Type t)
        {
            object o = Activator.CreateInstance(t);
            foreach (MemberInfo m in members(t))
            {
                LuaSvr.PushStr(s, m.Name);
                s.RawGet(p);
                if (s.Type(-1) != LuaType.Nil)
                {
                    FieldInfo f = m as FieldInfo;
                    if (f != null) { f.SetValue(o, checkVar(s, s.GetTop(), f.FieldType)); }
                    else { ((PropertyInfo)m).SetValue(o, checkVar(s, s.GetTop(), ((PropertyInfo)m).PropertyType)); }
                }
                s.Pop(1);
            }
            return o;
        }

        internal static object toObject(Lua s, int p)
        {
            switch (s.Type(p))
            {
                case LuaType.Boolean: return s.ToBoolean(p);
                case LuaType.Number: return s.IsInteger(p) ? (object)s.ToInteger(p) : s.ToNumber(p);
                case LuaType.String: return LuaSvr.Str(s, p);
                case LuaType.Table: return new LuaTable(s.Handle, p);
                case LuaType.UserData: return LuaSvr.ToObj(s, p);
                default: return null;
            }
        }

        static string typeName(Lua s, int p)
        {
            object o = LuaSvr.ToObj(s, p);
            return o != null ? o.GetType().Name : s.TypeName(s.Type(p));
        }

        static Type toType(Lua s, int p)
        {
            switch (s.Type(p))
            {
                case LuaType.String:
                    string name = LuaSvr.Str(s, p);
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type t = a.GetType(name);
                        if (t != null) { return t; }
                    }
                    return null;
                case LuaType.Table:
                    foreach (Bound b in _bound)
                    {
                        s.RawGetInteger(LuaRegistry.Index, b.table);
                        bool same = s.RawEqual(p, -1);
                        s.Pop(1);
                        if (same) { return b.type; }
                    }
                    return null;
                default:
                    return LuaSvr.ToObj(s, p) as Type;
            }
        }

        // The value at p as t, or an ArgumentException naming what was expected.
        internal static object checkVar(Lua s, int p, Type t)
        {
            p = s.AbsIndex(p);
            if (t == typeof(object)) { return toObject(s, p); }
            LuaType lt = s.Type(p);
            Type u = Nullable.GetUnderlyingType(t);
            if (lt == LuaType.Nil || lt == LuaType.None)
            {
                if (!t.IsValueType || u != null) { return null; }
            }
            else
            {
                t = u ?? t;
                if (t == typeof(bool))
                {
                    if (lt == LuaType.Boolean) { return s.ToBoolean(p); }
                }
                else if (t == typeof(string))
                {
                    if (lt == LuaType.String || lt == LuaType.Number)
                    {
                        s.PushCopy(p);
                        string v = LuaSvr.Str(s, -1);
                        s.Pop(1);
                        return v;
                    }
                }
                else if (t.IsEnum)
                {
                    if (lt == LuaType.Number) { return Enum.ToObject(t, (long)s.ToNumber(p)); }
                }
                else if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (lt == LuaType.Number)
                    {
                        double d = s.ToNumber(p);
                        if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) { return Convert.ChangeType(d, t); }
                        if (s.IsInteger(p)) { return Convert.ChangeType(s.ToInteger(p), t); }
                        if (d == Math.Floor(d)) { return Convert.ChangeType(d, t); }
                        throw new ArgumentException(string.Format("arg {0} expects {1}, got {2} (no integer representation)", p, t.Name, d));
                    }
                }
                else if (t == typeof(LuaTable))
                {
                    if (lt == LuaType.Table) { return new LuaTable(s.Handle, p); }
                }
                else if (typeof(Delegate).IsAssignableFrom(t) && lt == LuaType.Function)
                {
                    return LuaDelegation.Make(s, p, t);
                }
                else if (t == typeof(Type))
                {
                    Type r = toType(s, p);
                    if (r != null) { return r; }
                }
                else if (t.IsValueType && lt == LuaType.Table)
                {
                    return checkStruct(s, p, t);
                }
                if (lt == LuaType.UserData)
                {
                    object o = LuaSvr.ToObj(s, p);
                    if (t.IsInstanceOfType(o)) { return o; }
                }
            }
            throw new ArgumentException(string.Format("arg {0} expects {1}, got {2}", p, t.Name, typeName(s, p)));
        }

        static bool match(Lua s, int p, Type t)
        {
            LuaType lt = s.Type(p);
            Type u = Nullable.GetUnderlyingType(t);
            if (lt == LuaType.Nil || lt == LuaType.None) { return !t.IsValueType || u != null; }
            t = u ?? t;
            if (t == typeof(object)) { return true; }
            if (t == typeof(bool)) { return lt == LuaType.Boolean; }
            if (t == typeof(string)) { return lt == LuaType.String; }
            if (t.IsEnum || t.IsPrimitive) { return lt == LuaType.Number; }
            if (t == typeof(LuaTable)) { return lt == LuaType.Table; }
            if (typeof(Delegate).IsAssignableFrom(t)) { return lt == LuaType.Function; }
            if (t == typeof(Type)) { return toType(s, p) != null; }
            if (t.IsValueType && lt == LuaType.Table) { return true; }
            return t.IsInstanceOfType(LuaSvr.ToObj(s, p));
        }

        // The arguments from `from` to `total` fit t; missing trailing ones must be nullable.
        public static bool matchType(IntPtr l, int total, int from, params Type[] t)
        {
            Lua s = LuaSvr.Get(l);
            if (total - from + 1 > t.Length) { return false; }
            for (int i = 0; i < t.Length; i++)
            {
                int p = from + i;
                if (p > total)
                {
                    if (t[i].IsValueType && Nullable.GetUnderlyingType(t[i]) == null) { return false; }
                }
                else if (!match(s, p, t[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public static object checkSelf(IntPtr l)
        {
            Lua s = LuaSvr.Get(l);
            object o = LuaSvr.ToObj(s, 1);
            if (o == null) { throw new ArgumentException("arg 1 expects self, got " + typeName(s, 1)); }
            return o;
        }

        public static void checkType<T>(IntPtr l, int p, out T v)
        {
            v = (T)checkVar(LuaSvr.Get(l), p, typeof(T));
        }

        public static void checkType(IntPtr l, int p, ref Vector3 v)
        {
            v = (Vector3)checkVar(LuaSvr.Get(l), p, typeof(Vector3));
        }

        public static void checkEnum<T>(IntPtr l, int p, out T v) where T : struct
        {
            v = (T)checkVar(LuaSvr.Get(l), p, typeof(T));
        }

        public static void checkValueType<T>(IntPtr l, int p, out T v) where T : struct
        {
            v = (T)checkVar(LuaSvr.Get(l), p, typeof(T));
        }

        public static void checkNullable<T>(IntPtr l, int p, out T? v) where T : struct
        {
            v = (T?)checkVar(LuaSvr.Get(l), p, typeof(T?));
        }

        public static void checkParams<T>(IntPtr l, int p, out T[] pars)
        {
            Lua s = LuaSvr.Get(l);
            int n = Math.Max(0, s.GetTop() - p + 1);
            pars = new T[n];
            for (int i = 0; i < n; i++) { pars[i] = (T)checkVar(s, p + i, typeof(T)); }
        }

        // What a binding returns on an exception: false and the message, raised as a Lua error by the wrapper.
        public static int error(IntPtr l, Exception e)
        {
            Lua s = LuaSvr.Get(l);
            s.PushBoolean(false);
            LuaSvr.PushStr(s, e.Message);
            return 2;
        }
    }
}
