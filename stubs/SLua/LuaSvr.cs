// Replacement for SLua over KeraLua: the Lua state, the C# object table, Lua functions as delegates, LuaTable.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;

namespace SLua
{
    public delegate int LuaCSFunction(IntPtr luaState);

    [AttributeUsage(AttributeTargets.All)]
    public class CustomLuaClassAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class DoNotToLuaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t) { }
    }

    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg) { }
    }

    // The one Lua state. C# objects live in an id table; Lua sees them as 4-byte userdata holding the id,
    // kept in a weak-valued cache so one object is one Lua value while Lua holds it.
    public static class LuaSvr
    {
        // Helpers run inside Lua, so Lua errors are raised by Lua itself, never long-jumped across C# frames.
        const string Boot = @"
local H = {}
local error, rawget, rawset, setmetatable, tostring = error, rawget, rawset, setmetatable, tostring
local function ret(ok, ...)
    if ok then return ... end
    error((...), 2)
end
function H.wrap(f) return function(...) return ret(f(...)) end end
function H.newcls(T) return { m = {}, g = {}, s = {}, sg = {}, ss = {}, T = T } end
local function find(c, kind, k)
    while c do
        local v = c[kind][k]
        if v ~= nil then return v end
        c = c.parent
    end
end
function H.finish(T, cls, con, name, gc, tostr)
    local mt = { __cs = true, __name = name, __gc = gc, __tostring = tostr }
    mt.__index = function(o, k)
        local c = cls
        while c do
            local v = c.m[k]
            if v ~= nil then return v end
            v = c.g[k]
            if v then return v(o) end
            c = c.parent
        end
    end
    mt.__newindex = function(o, k, v)
        local s = find(cls, 's', k)
        if not s then error(name .. '.' .. tostring(k) .. ' can not be set', 2) end
        return s(o, v)
    end
    setmetatable(T, {
        __index = function(t, k)
            local g = find(cls, 'sg', k)
            if g then return g(t) end
            local c = cls.parent
            while c do
                local v = rawget(c.T, k)
                if v ~= nil then return v end
                c = c.parent
            end
        end,
        __newindex = function(t, k, v)
            local s = find(cls, 'ss', k)
            if s then return s(t, v) end
            if find(cls, 'sg', k) then error(name .. '.' .. tostring(k) .. ' is read-only', 2) end
            rawset(t, k, v)
        end,
        __call = con,
    })
    return mt
end
H.gc, H.tostr = ...
H.default = H.finish({}, H.newcls({}), nil, 'object', H.gc, H.tostr)
H.traceback = debug.traceback
return H";

        public static Lua State { get; private set; }
        public static IntPtr L { get { return State == null ? IntPtr.Zero : State.Handle; } }
        internal static int Gen;
        internal static int HRef, CacheRef, FnRef;

        internal static readonly List<Delegate> Keep = new List<Delegate>();
        static readonly Dictionary<int, object> _objs = new Dictionary<int, object>();
        static readonly Dictionary<object, int> _ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        static int _next_id;

        static readonly LuaFunction _gc = Gc, _tostring = ToStr;

        public static void Open()
        {
            Close();
            State = new Lua(true);
            State.Encoding = Encoding.UTF8;
            ++Gen;
            Lua s = State;
            s.NewTable();
            s.NewTable();
            s.PushString("__mode");
            s.PushString("v");
            s.RawSet(-3);
            s.SetMetaTable(-2);
            CacheRef = s.Ref(LuaRegistry.Index);
            s.NewTable();
            FnRef = s.Ref(LuaRegistry.Index);
            if (s.LoadString(Boot, "=slua") != LuaStatus.OK) { throw new LuaException(Str(s, -1)); }
            s.PushCFunction(_gc);
            s.PushCFunction(_tostring);
            Call(s, 2, 1);
            HRef = s.Ref(LuaRegistry.Index);
        }

        public static void Close()
        {
            if (State != null)
            {
                Lua s = State;
                State = null;
                s.Close();
            }
            _objs.Clear();
            _ids.Clear();
            Keep.Clear();
            LuaObject.Reset();
            LuaDelegation.Reset();
        }

        public static Lua Get(IntPtr l)
        {
            if (State != null && l == State.Handle) { return State; }
            return Lua.FromIntPtr(l);
        }

        // Runs code with args as `...`; returns the error message with its traceback, or null.
        public static string DoString(string code, string chunkname, params object[] args)
        {
            Lua s = State;
            int top = s.GetTop();
            PushHelper(s, "traceback");
            if (s.LoadString(code, chunkname) != LuaStatus.OK)
            {
                string e = Str(s, -1);
                s.SetTop(top);
                return e;
            }
            foreach (object a in args) { LuaObject.pushObject(s, a); }
            string err = s.PCall(args.Length, 0, top + 1) == LuaStatus.OK ? null : Str(s, -1);
            s.SetTop(top);
            return err;
        }

        // The value of a Lua expression (a table comes back as LuaTable); a Lua error throws LuaException.
        public static object Eval(string expr)
        {
            Lua s = State;
            int top = s.GetTop();
            PushHelper(s, "traceback");
            if (s.LoadString("return " + expr, "=eval") != LuaStatus.OK || s.PCall(0, 1, top + 1) != LuaStatus.OK)
            {
                string e = Str(s, -1);
                s.SetTop(top);
                throw new LuaException(e);
            }
            object v = LuaObject.toObject(s, -1);
            s.SetTop(top);
            return v;
        }

        internal static void Call(Lua s, int nargs, int nres)
        {
            if (s.PCall(nargs, nres, 0) != LuaStatus.OK)
            {
                string e = Str(s, -1);
                s.Pop(1);
                throw new LuaException(e);
            }
        }

        internal static void PushHelper(Lua s, string name)
        {
            s.RawGetInteger(LuaRegistry.Index, HRef);
            s.PushString(name);
            s.RawGet(-2);
            s.Remove(-2);
        }

        internal static void PushRaw(Lua s, LuaCSFunction f)
        {
            LuaFunction lf = new LuaFunction(f);
            Keep.Add(lf);
            s.PushCFunction(lf);
        }

        internal static void PushWrapped(Lua s, LuaCSFunction f)
        {
            PushHelper(s, "wrap");
            PushRaw(s, f);
            Call(s, 1, 1);
        }

        public static string Str(Lua s, int p)
        {
            byte[] b = s.ToBuffer(p, false);
            return b == null ? null : Encoding.UTF8.GetString(b);
        }

        internal static void PushStr(Lua s, string v)
        {
            if (v == null) { s.PushNil(); }
            else { s.PushBuffer(Encoding.UTF8.GetBytes(v)); }
        }

        internal static void PushObj(Lua s, object o)
        {
            int id;
            if (_ids.TryGetValue(o, out id))
            {
                s.RawGetInteger(LuaRegistry.Index, CacheRef);
                s.RawGetInteger(-1, id);
                s.Remove(-2);
                if (s.Type(-1) == LuaType.UserData) { return; }
                s.Pop(1);
            }
            id = ++_next_id;
            _objs[id] = o;
            _ids[o] = id;
            Marshal.WriteInt32(s.NewUserData(4), id);
            s.RawGetInteger(LuaRegistry.Index, LuaObject.MetaRef(o.GetType()));
            s.SetMetaTable(-2);
            s.RawGetInteger(LuaRegistry.Index, CacheRef);
            s.PushCopy(-2);
            s.RawSetInteger(-2, id);
            s.Pop(1);
        }

        // The C# object behind the userdata at p, or null when p holds none of ours.
        internal static object ToObj(Lua s, int p)
        {
            if (s.Type(p) != LuaType.UserData || !s.GetMetaTable(p)) { return null; }
            s.PushString("__cs");
            s.RawGet(-2);
            bool ours = s.ToBoolean(-1);
            s.Pop(2);
            object o;
            return ours && _objs.TryGetValue(Marshal.ReadInt32(s.ToUserData(p)), out o) ? o : null;
        }

        static int Gc(IntPtr l)
        {
            try
            {
                if (State == null) { return 0; }
                Lua s = Get(l);
                int id = Marshal.ReadInt32(s.ToUserData(1));
                object o;
                if (_objs.TryGetValue(id, out o))
                {
                    _objs.Remove(id);
                    int cur;
                    if (_ids.TryGetValue(o, out cur) && cur == id) { _ids.Remove(o); }
                }
            }
            catch (Exception) { }
            return 0;
        }

        static int ToStr(IntPtr l)
        {
            try
            {
                Lua s = Get(l);
                object o = ToObj(s, 1);
                PushStr(s, o == null ? "null" : o.ToString());
            }
            catch (Exception e)
            {
                Get(l).PushString(e.Message);
            }
            return 1;
        }
    }

    public class LuaTable
    {
        readonly int _gen, _ref;

        public LuaTable(IntPtr l, int p)
        {
            Lua s = LuaSvr.Get(l);
            LuaDelegation.Drain();
            _gen = LuaSvr.Gen;
            s.PushCopy(p);
            _ref = s.Ref(LuaRegistry.Index);
        }

        ~LuaTable()
        {
            LuaDelegation.Dead.Enqueue(new KeyValuePair<int, int>(_gen, -_ref));
        }

        internal void Push(Lua s)
        {
            if (_gen != LuaSvr.Gen) { throw new LuaException("LuaTable of a closed state"); }
            s.RawGetInteger(LuaRegistry.Index, _ref);
        }

        public int length()
        {
            Lua s = LuaSvr.State;
            Push(s);
            int n = (int)s.RawLen(-1);
            s.Pop(1);
            return n;
        }

        object Get(Action<Lua> key)
        {
            Lua s = LuaSvr.State;
            Push(s);
            key(s);
            s.RawGet(-2);
            object v = LuaObject.toObject(s, -1);
            s.Pop(2);
            return v;
        }

        void Set(Action<Lua> key, object v)
        {
            Lua s = LuaSvr.State;
            Push(s);
            key(s);
            LuaObject.pushObject(s, v);
            s.RawSet(-3);
            s.Pop(1);
        }

        public object this[int i]
        {
            get { return Get(s => s.PushInteger(i)); }
            set { Set(s => s.PushInteger(i), value); }
        }

        public object this[string k]
        {
            get { return Get(s => LuaSvr.PushStr(s, k)); }
            set { Set(s => LuaSvr.PushStr(s, k), value); }
        }
    }

    public static class LuaDelegation
    {
        // A Lua function handed to C# gets an id (FN[f] = id, FN[id] = f); delegates over it are shared per
        // (id, delegate type) so `-=` finds the one `+=` added. Collected holders free the id on the Lua thread.
        internal static readonly ConcurrentQueue<KeyValuePair<int, int>> Dead = new ConcurrentQueue<KeyValuePair<int, int>>();
        static readonly Dictionary<KeyValuePair<int, Type>, WeakReference<Delegate>> _cache = new Dictionary<KeyValuePair<int, Type>, WeakReference<Delegate>>();
        static readonly Dictionary<int, int> _holders = new Dictionary<int, int>();
        static int _next_fn;

        internal static void Reset()
        {
            _cache.Clear();
            _holders.Clear();
        }

        // 0 sets the delegate (a function or nil), 1 adds and 2 removes ({"+=", f} / {"-=", f}).
        public static int checkDelegate<T>(IntPtr l, int p, out T ua) where T : class
        {
            Lua s = LuaSvr.Get(l);
            p = s.AbsIndex(p);
            int op = 0;
            int fp = p;
            if (s.Type(p) == LuaType.Table)
            {
                s.RawGetInteger(p, 1);
                string o = LuaSvr.Str(s, -1);
                op = o == "+=" ? 1 : o == "-=" ? 2 : -1;
                s.RawGetInteger(p, 2);
                fp = s.GetTop();
                if (op < 0 || s.Type(fp) != LuaType.Function)
                {
                    throw new ArgumentException("arg " + p + " expects {\"+=\"|\"-=\", function}");
                }
            }
            ua = (T)LuaObject.checkVar(s, fp, typeof(T));
            if (fp != p) { s.Pop(2); }
            return op;
        }

        internal static Delegate Make(Lua s, int p, Type dt)
        {
            Drain();
            s.RawGetInteger(LuaRegistry.Index, LuaSvr.FnRef);
            s.PushCopy(p);
            s.RawGet(-2);
            int id = s.Type(-1) == LuaType.Number ? (int)s.ToInteger(-1) : 0;
            s.Pop(1);
            if (id == 0)
            {
                id = ++_next_fn;
                s.PushCopy(p);
                s.PushInteger(id);
                s.RawSet(-3);
                s.PushCopy(p);
                s.RawSetInteger(-2, id);
            }
            s.Pop(1);
            var key = new KeyValuePair<int, Type>(id, dt);
            WeakReference<Delegate> w;
            Delegate d;
            if (_cache.TryGetValue(key, out w) && w.TryGetTarget(out d)) { return d; }
            MethodInfo invoke = dt.GetMethod("Invoke");
            ParameterInfo[] ps = invoke.GetParameters();
            if (invoke.ReturnType != typeof(void) || ps.Length > 2) { throw new NotSupportedException("delegate " + dt.Name); }
            MethodInfo m = typeof(LuaFn).GetMethod("Invoke" + ps.Length);
            if (ps.Length > 0) { m = m.MakeGenericMethod(Array.ConvertAll(ps, x => x.ParameterType)); }
            d = Delegate.CreateDelegate(dt, new LuaFn(id), m);
            _cache[key] = new WeakReference<Delegate>(d);
            int n;
            _holders.TryGetValue(id, out n);
            _holders[id] = n + 1;
            return d;
        }

        // Frees what collected holders and tables left: a negative value is a LuaTable's registry ref.
        internal static void Drain()
        {
            KeyValuePair<int, int> e;
            Lua s = LuaSvr.State;
            while (Dead.TryDequeue(out e))
            {
                if (e.Key != LuaSvr.Gen || s == null) { continue; }
                if (e.Value < 0)
                {
                    s.Unref(LuaRegistry.Index, -e.Value);
                    continue;
                }
                int id = e.Value, n;
                if (!_holders.TryGetValue(id, out n)) { continue; }
                if (n > 1) { _holders[id] = n - 1; continue; }
                _holders.Remove(id);
                s.RawGetInteger(LuaRegistry.Index, LuaSvr.FnRef);
                s.RawGetInteger(-1, id);
                s.PushNil();
                s.RawSet(-3);
                s.PushNil();
                s.RawSetInteger(-2, id);
                s.Pop(1);
                var gone = new List<KeyValuePair<int, Type>>();
                foreach (var kv in _cache) { if (kv.Key.Key == id) { gone.Add(kv.Key); } }
                foreach (var k in gone) { _cache.Remove(k); }
            }
        }

        class LuaFn
        {
            readonly int _id, _gen;

            public LuaFn(int id)
            {
                _id = id;
                _gen = LuaSvr.Gen;
            }

            ~LuaFn()
            {
                Dead.Enqueue(new KeyValuePair<int, int>(_gen, _id));
            }

            void Call(params object[] args)
            {
                Lua s = LuaSvr.State;
                if (s == null || _gen != LuaSvr.Gen) { return; }
                int top = s.GetTop();
                LuaSvr.PushHelper(s, "traceback");
                s.RawGetInteger(LuaRegistry.Index, LuaSvr.FnRef);
                s.RawGetInteger(-1, _id);
                s.Remove(-2);
                foreach (object a in args) { LuaObject.pushObject(s, a); }
                if (s.PCall(args.Length, 0, top + 1) != LuaStatus.OK)
                {
                    UnityEngine.Debug.LogError("Lua callback error: " + LuaSvr.Str(s, -1));
                }
                s.SetTop(top);
            }

            public void Invoke0() { Call(); }
            public void Invoke1<A>(A a) { Call(a); }
            public void Invoke2<A, B>(A a, B b) { Call(a, b); }
        }
    }
}
