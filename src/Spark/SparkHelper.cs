using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Spark
{
    public static class SparkHelper
    {
        // Runs the coroutine on the client's main behaviour (App.main).
        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return App.main.StartCoroutine(routine);
        }

        // Each graphic keeps its own colour until SetGray(false) puts it back.
        static readonly ConditionalWeakTable<Graphic, StrongBox<Color>> _origin = new ConditionalWeakTable<Graphic, StrongBox<Color>>();

        // Gray: every graphic of the tree shows the luminance of its own colour (alpha kept).
        public static void SetGray(GameObject go, bool gray)
        {
            if (gray)
                Apply(go, Color.black);
            else
                Restore(go);
        }

        // Gray plus a pure colour added on top (clamped to 1).
        public static void SetGrayAddPureColor(GameObject go, Color addColor)
        {
            Apply(go, addColor);
        }

        static void Apply(GameObject go, Color add)
        {
            foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
            {
                StrongBox<Color> box;
                if (!_origin.TryGetValue(g, out box))
                {
                    box = new StrongBox<Color>(g.color);
                    _origin.Add(g, box);
                }
                Color c = box.Value;
                float l = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
                g.color = new Color(Mathf.Clamp01(l + add.r), Mathf.Clamp01(l + add.g), Mathf.Clamp01(l + add.b), c.a);
            }
        }

        static void Restore(GameObject go)
        {
            foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
            {
                StrongBox<Color> box;
                if (_origin.TryGetValue(g, out box))
                {
                    g.color = box.Value;
                    _origin.Remove(g);
                }
            }
        }
    }
}
