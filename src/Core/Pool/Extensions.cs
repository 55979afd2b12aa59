/*
 * Adds a GameObject.Return extension that sends the object back to its pool, and does nothing
 * without an Element.
 */
using UnityEngine;
using SLua;

namespace Core.Pool {
    [CustomLuaClass]
    public static class Extensions {
        public static void Return (this GameObject go) {
            var element = go.GetComponent<Element> ();

            if (element == null) {
                return;
            }

            element.Return ();

        }
    }
}
