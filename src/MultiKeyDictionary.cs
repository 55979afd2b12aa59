/*
 * Two-level dictionary whose new indexer creates an empty inner dictionary on the first read of an
 * outer key; ContainsKey(key1, key2) checks both levels without creating anything.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Hides rather than overrides the base indexer, so access through a Dictionary-typed reference
    /// gets the base behaviour and throws on missing keys.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!base.ContainsKey(key))
            {
                base.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> dict = null;
            base.TryGetValue(key, out dict);
            return dict;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dict;
        base.TryGetValue(key1, out dict);
        if (dict == null)
            return false;
        return dict.ContainsKey(key2);
    }
}
