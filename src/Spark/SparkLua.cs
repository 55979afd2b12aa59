using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SLua;

namespace Spark
{
    /// <summary>
    /// Starts the client's Lua: keeps the script chunks the shared data brings, binds the C# API
    /// (every Lua_* class) into a fresh state and requires the main module.
    /// </summary>
    public static class SparkLua
    {
        // print goes to the log; require looks through the chunks added by AddLua.
        const string Boot = @"
local log, find = ...
print = function(...)
    local t = {}
    for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end
    log(table.concat(t, '\t'))
end
table.insert(package.searchers, 2, function(name)
    local src, path = find(name)
    if not src then return path end
    local f, err = load(src, '@' .. path)
    if not f then error(err, 0) end
    return f, path
end)";

        static readonly Action<IntPtr>[] Binds =
        {
            Lua_App.reg, Lua_BaseLoaderControl.reg, Lua_BaseMM.reg, Lua_DG_Tweening_DOTweenAnimation.reg,
            Lua_GuiSceneBaseRoom.reg, Lua_Joystick.reg, Lua_Lang.reg, Lua_Spark_Language.reg,
            Lua_Spark_Tweening_Tween.reg, Lua_Spark_Tweening_Tweener.reg, Lua_Spark_Tweening_TweenerCore.reg,
            Lua_UnityAdManager.reg,
        };

        static readonly Dictionary<string, byte[]> _chunks = new Dictionary<string, byte[]>();
        static readonly List<string> _paths = new List<string> { "data/lua/" };

        /// name is the chunk's relative path, e.g. "data/lua/Game/Main.lua.gz"; bytes are the Lua source.
        public static void AddLua(string name, byte[] bytes)
        {
            lock (_chunks)
            {
                _chunks[name.Replace('\\', '/')] = bytes;
            }
        }

        /// Modules are looked up in data/lua/<pkg>/ before data/lua/.
        public static void AddPackagePath(string pkg)
        {
            string path = "data/lua/" + pkg.Trim('/') + "/";
            lock (_chunks)
            {
                if (!_paths.Contains(path))
                {
                    _paths.Insert(_paths.Count - 1, path);
                }
            }
        }

        /// Waits for the shared data, binds the API (on_progress in percent), then on_bound, requires
        /// module and on_done. A failure is logged and on_done is not called.
        public static void Run(string module, Action<int> on_progress, Action on_bound, Action on_done)
        {
            Task.Run(_Run(module, on_progress, on_bound, on_done));
        }

        /// Closes the state and forgets the chunks and package paths.
        public static void Close()
        {
            LuaSvr.Close();
            lock (_chunks)
            {
                _chunks.Clear();
                _paths.RemoveAll(p => p != "data/lua/");
            }
        }

        static IEnumerator _Run(string module, Action<int> on_progress, Action on_bound, Action on_done)
        {
            yield return Task.Call(LoadDataState.WaitData(LoadDataState.ShareAssets));

            string err = Bind(on_progress);
            if (err == null)
            {
                if (on_bound != null) { on_bound(); }
                err = LuaSvr.DoString("require(...)", "=SparkLua.Run", module);
            }
            if (err != null)
            {
                Log.LogError("SparkLua.Run, {0} failed: {1}", module, err);
                yield break;
            }
            if (on_done != null) { on_done(); }
        }

        static string Bind(Action<int> on_progress)
        {
            try
            {
                LuaSvr.Open();
                string err = LuaSvr.DoString(Boot, "=SparkLua", (LuaCSFunction)Print, (LuaCSFunction)Find);
                if (err != null) { return err; }
                for (int i = 0; i < Binds.Length; i++)
                {
                    Binds[i](LuaSvr.L);
                    if (on_progress != null) { on_progress((i + 1) * 100 / Binds.Length); }
                }
                return null;
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int Print(IntPtr l)
        {
            try
            {
                string s;
                LuaObject.checkType(l, 1, out s);
                Log.LogInfo("{0}", s);
                LuaObject.pushValue(l, true);
                return 1;
            }
            catch (Exception e)
            {
                return LuaObject.error(l, e);
            }
        }

        // Returns the source and path of a module ("a.b" is a/b.lua.gz under a package path), or nil
        // and what was tried.
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int Find(IntPtr l)
        {
            try
            {
                string name;
                LuaObject.checkType(l, 1, out name);
                string rel = name.Replace('.', '/') + ".lua.gz";
                List<string> tried = new List<string>();
                lock (_chunks)
                {
                    foreach (string dir in _paths)
                    {
                        byte[] bytes;
                        if (_chunks.TryGetValue(dir + rel, out bytes))
                        {
                            LuaObject.pushValue(l, true);
                            LuaObject.pushValue(l, Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
                            LuaObject.pushValue(l, dir + rel);
                            return 3;
                        }
                        tried.Add("no chunk '" + dir + rel + "'");
                    }
                }
                LuaObject.pushValue(l, true);
                LuaObject.pushValue(l, (object)null);
                LuaObject.pushValue(l, string.Join("\n\t", tried));
                return 3;
            }
            catch (Exception e)
            {
                return LuaObject.error(l, e);
            }
        }
    }
}
