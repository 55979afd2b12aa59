// Stand-in for Unity (UnityEngine.SceneManagement): not the engine; enough for the client's scripts to run.
// A scene here is only a name: loading one in Single mode destroys the root objects not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public partial struct Scene
    {
        string m_Name; int m_Index;
        internal Scene(string name, int index) { m_Name = name; m_Index = index; }
        public string name { get { return m_Name; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name && a.m_Index == b.m_Index; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
        public override int GetHashCode() { return m_Index; }
    }

    public static partial class SceneManager
    {
        static Scene s_Active = new Scene("Main", 0);
        static List<string> s_Names = new List<string> { "Main" };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Reset() { s_Active = new Scene("Main", 0); s_Names = new List<string> { "Main" }; sceneLoaded = null; }
        public static Scene GetActiveScene() { return s_Active; }
        static Scene Named(string n) { int i = s_Names.IndexOf(n); if (i < 0) { s_Names.Add(n); i = s_Names.Count - 1; } return new Scene(n, i); }
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { Activate(Named(name), mode); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { return Async(Named(name), mode); }
        static AsyncOperation Async(Scene s, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.s_Tickers.Add(() =>
            {
                if (op.m_Progress < 0.9f) { op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f); return true; }
                if (!op.allowSceneActivation) return true;
                Activate(s, mode); op.Finish(); return false;
            });
            return op;
        }
        static void Activate(Scene s, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Transform t in Engine.s_Roots.ToArray()) if (!t.gameObject.m_DontDestroy) Engine.DestroyNow(t.gameObject);
                s_Active = s;
            }
            if (sceneLoaded != null) sceneLoaded(s, mode);
        }
    }
}
