/*
 * Keeps one table of text ids and texts: LoadString fills it from id=text content, and GetString,
 * Contains and FilterId read it, each under a lock on the dictionary. Both GetString overloads
 * look ids up through TryGet and send a missing id to Lost. ChineseNum writes an int in Chinese
 * numerals by cutting it into four-digit sections, and AppendSection writes each section.
 */
using System.Collections.Generic;
using System.Text;

// 游戏文字表: id=text 行, 多个文件合并到同一张表 (后读入的同名 id 覆盖前面的)
[SLua.CustomLuaClass]
public static class Lang
{
    /// <summary>
    /// Keyed by the trimmed id with ordinal equality; the dictionary itself is the lock object for
    /// every access.
    /// </summary>
    static readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

    // Called from the parse thread as well as the main thread, so every access takes the lock.
    // In a text, "\n" stands for a line break.
    public static void LoadString(string content)
    {
        if (string.IsNullOrEmpty(content))
            return;
        int count = 0;
        lock (_strings)
        {
            foreach (string raw in content.Split('\n'))
            {
                // A trailing carriage return is cut so CRLF content parses, and a byte-order mark
                // is dropped from the start of any line.
                string line = raw.TrimEnd('\r').TrimStart('\uFEFF');
                int pos = line.IndexOf('=');
                // pos <= 0 skips lines with no '=' or with nothing before it; a comment line is
                // skipped only when '#' or '//' is its very first character.
                if (pos <= 0 || line.StartsWith("#") || line.StartsWith("//"))
                    continue;
                string id = line.Substring(0, pos).Trim();
                if (id.Length == 0)
                    continue;
                // The value keeps any spaces after '='; a repeated id replaces the earlier text
                // and still adds to count.
                _strings[id] = line.Substring(pos + 1).Replace("\\n", "\n");
                ++count;
            }
        }
        Log.LogInfo("Lang.LoadString, count:{0}", count);
    }

    public static bool Contains(string id)
    {
        if (id == null)
            return false;
        lock (_strings)
        {
            return _strings.ContainsKey(id);
        }
    }

    // A missing id is logged and shown as "{id}".
    public static string GetString(string id)
    {
        string txt;
        return TryGet(id, out txt) ? txt : Lost(id);
    }

    // The text is a string.Format pattern (a literal brace written doubled).
    public static string GetString(string id, params object[] args)
    {
        string txt;
        if (!TryGet(id, out txt))
            return Lost(id);
        // With no args the stored text comes back unformatted, so doubled braces stay doubled;
        // with args, string.Format throws FormatException on a malformed pattern or an index past
        // args.
        return args == null || args.Length == 0 ? txt : string.Format(txt, args);
    }

    static bool TryGet(string id, out string txt)
    {
        txt = null;
        if (id == null)
            return false;
        lock (_strings)
        {
            return _strings.TryGetValue(id, out txt);
        }
    }

    static string Lost(string id)
    {
        Log.LogError("Lang.GetString, lost id:{0}", id);
        // Every lookup of a missing id logs again, e.g. id ok shows as {ok}.
        return "{" + id + "}";
    }

    // Every id starting with the prefix, sorted.
    public static List<string> FilterId(string prefix)
    {
        List<string> ids = new List<string>();
        lock (_strings)
        {
            foreach (string id in _strings.Keys)
            {
                // A null or empty prefix matches every id.
                if (string.IsNullOrEmpty(prefix) || id.StartsWith(prefix, System.StringComparison.Ordinal))
                    ids.Add(id);
            }
        }
        ids.Sort(System.StringComparer.Ordinal);
        return ids;
    }

    // First character of the text, '\0' for an empty one.
    public static char FirstChar(string text)
    {
        return string.IsNullOrEmpty(text) ? '\0' : text[0];
    }

    static readonly string[] _digits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
    static readonly string[] _units = { "", "十", "百", "千" };
    static readonly string[] _sections = { "", "万", "亿" };

    // 中文数字: 10 => 十, 15 => 十五, 105 => 一百零五, 10010 => 一万零一十, -3 => 负三
    public static string ChineseNum(int num)
    {
        if (num == 0)
            return _digits[0];
        // Widened to long so negating int.MinValue cannot overflow; its 2147483648 splits into
        // three sections, as many as _sections holds.
        long n = num;
        StringBuilder sb = new StringBuilder();
        if (n < 0)
        {
            sb.Append("负");
            n = -n;
        }
        List<int> groups = new List<int>();
        // Lowest section first: 123456789 gives groups 6789, 2345, 1.
        for (; n > 0; n /= 10000)
            groups.Add((int)(n % 10000));

        // 0 between sections: 10010 => 一万零一十, 100010000 => 一亿零一万
        bool written = false, gap = false;
        for (int g = groups.Count - 1; g >= 0; --g)
        {
            int part = groups[g];
            if (part == 0)
            {
                // A zero section only marks a gap; zero sections at the end write nothing, so
                // 100000000 is 一亿.
                gap = written;
                continue;
            }
            // 零 goes before a section after a skipped zero section or when the section has under
            // four digits: 10500 gives 一万零五百, while 15000 gives 一万五千.
            if (written && (gap || part < 1000))
                sb.Append(_digits[0]);
            gap = false;
            written = true;
            AppendSection(sb, part);
            sb.Append(_sections[g]);
        }
        string s = sb.ToString();
        // 一十 开头读作 十
        if (s.StartsWith("一十"))
            s = s.Substring(1);
        else if (s.StartsWith("负一十"))
            s = "负" + s.Substring(2);
        return s;
    }

    static void AppendSection(StringBuilder sb, int part)
    {
        // Digits go from thousands to ones; a zero turns into 零 only when a later nonzero digit
        // follows a written one, so 1001 is 一千零一 and 1100 is 一千一百.
        bool started = false, zero = false;
        for (int u = 3, p = 1000; u >= 0; --u, p /= 10)
        {
            int d = part / p % 10;
            if (d == 0)
            {
                zero = started;
                continue;
            }
            if (zero)
                sb.Append(_digits[0]);
            started = true;
            zero = false;
            sb.Append(_digits[d]).Append(_units[u]);
        }
    }
}
