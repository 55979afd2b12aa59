/*
 * Holds version and ini-style config helpers. VersionNum parses dotted four-part versions and
 * compares them by major/minor or by revision alone. LocalIniFile keeps an on-disk key/value map
 * and rewrites the whole file on every set. RemoteIniFile reads one entry from a config
 * dictionary, keyed by path and OS, as URL-style pairs. ConfigFileUtils picks a path and version
 * per id from range keys, accepting either comma or key=value entries.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

using UnityEngine;
using mygui2;

public class VersionNum
{
	public int major = 0;
	public int minor = 0;
	public int revision = 0;
	public int build = 0;

	public VersionNum(){}
	public VersionNum(string str)
	{
		Parse(str);
	}

	public override string ToString ()
	{
		return string.Format(
			"{0}.{1}.{2}.{3}", 
			major,
			minor,
			revision,
			build);
	}

	/// <summary>
	/// Missing tokens leave fields untouched, while a token that fails TryParse sets its field to
	/// 0. "1.x.3" gives 1.0.3, "1.2" keeps the old revision and build, and null changes nothing.
	/// </summary>
	public void Parse (string str)
	{
		if(str!=null)
		{
			string[] toks = str.Split('.');
			if(toks.Length>0)
			{
				int.TryParse(toks[0],out major);
				if(toks.Length>1)
				{
					int.TryParse(toks[1],out minor);
					if(toks.Length>2)
					{
						int.TryParse(toks[2],out revision);
						if(toks.Length>3)
						{
							int.TryParse(toks[3],out build);
						}
					}
				}
			}
		}
	}

	public bool IsMajorMinorEqual(VersionNum other)
	{
		return this.major==other.major && this.minor==other.minor;
	}
	/// <summary>
	/// Lexicographic on major then minor: 1.9 is less than 2.0, and 2.1 is less than 2.3. Revision
	/// and build are ignored.
	/// </summary>
	public bool IsMajorMinorLess(VersionNum other)
	{
		return this.major<other.major || (this.major==other.major && this.minor<other.minor);
	}
	/// <summary>
	/// Ignores major and minor entirely: 1.0.5 against 2.0.3 gives false.
	/// </summary>
	public bool IsRevisionLess(VersionNum other)
	{
		return this.revision<other.revision;
	}
}

public class LocalIniFile
{
	string _pathname;
	public string Pathname {get { return _pathname; }}
	System.Collections.Generic.Dictionary<string, string> _dict;

	/// <summary>
	/// A missing file yields an empty map but still records the path, so the first set creates the
	/// file. Load must run before any getter or setter, since _dict is otherwise null.
	/// </summary>
	public void Load(string pathname)
	{
		_pathname = pathname;
		if(System.IO.File.Exists(pathname))
		{
			string data = System.IO.File.ReadAllText(pathname);
			_dict = TextParser.ParseIni(data);
		}
		else
		{
			_dict = new System.Collections.Generic.Dictionary<string, string>();
		}
	}

	public string GetDllVer()
	{
		return _dict.GetString("dll");
	}
	public void SetDllVer(string value)
	{
		SetValue("dll", value, true);
	}

	public string GetFlistVer(string name)
	{
		return _dict.GetString(name);
	}
	public void SetFlistVer(string name, string value)
	{
		SetValue(name, value, true);
	}
    
    /// <summary>
    /// With bSave the whole map is serialised and overwrites the file. Both setters pass true, so
    /// each set is one full write.
    /// </summary>
    void SetValue(string key, string value, bool bSave)
	{
		_dict[key] = value;
		if(bSave)
		{
			string data = TextParser.SaveIni(_dict);
			System.IO.File.WriteAllText(_pathname, data);
		}
	}
	
}

public class RemoteIniFile
{
	public System.Collections.Generic.Dictionary<string, string> _dict = new System.Collections.Generic.Dictionary<string, string>();
    /// <summary>
    /// The key is built as "[version]&lt;path&gt;/&lt;os_name&gt;": path "res" on os "android"
    /// looks up "[version]res/android". Pairs are parsed into the existing _dict. On a miss it only
    /// logs, and _dict keeps its contents.
    /// </summary>
    public void Load(string path,System.Collections.Generic.Dictionary<string, string> config) 
    {
        string key = string.Format("[version]{0}/{1}", path, BuilderConfig.os_name);
        string text = config.GetString(key);
        if(text != null)
            TextParser.ParseUrl(text, _dict);
        else
            Log.LogError("RemoteIniFile.Load failed! path:{0}, key:{1}", path, key);
    }

    /// <summary>
    /// Returns null when the key is absent.
    /// </summary>
    public string GetValue(string key)
    {
        string value;
        _dict.TryGetValue(key, out value);
        return value;
    }

    public string GetDllVer()
    {
        return _dict.GetString("dll");
    }
    public string GetFlistVer()
    {
        return _dict.GetString("flist");
    }
}

public static class ConfigFileUtils
{
    /// <summary>
    /// The value under key is itself URL-style pairs, and the entry for the current os_name is
    /// returned. It returns null when the key or that entry is missing.
    /// </summary>
    public static string GetOldestVersion(System.Collections.Generic.Dictionary<string, string> dict, string key)
    {
        string text = dict.GetString(key);
        if(text != null)
        {
            dict = TextParser.ParseUrl(text);
            if(dict != null)
            {
                return dict.GetString(BuilderConfig.os_name);
            }
        }
        return null;
    }

    /// <summary>
    /// An '=' after the first character selects key=value form. path comes from "path", and version
    /// from "&lt;ly_name&gt;-&lt;os_name&gt;", falling back to "&lt;os_name&gt;" (ly "abc" on "ios"
    /// tries "abc-ios" then "ios"). A failed lookup writes null into the ref. The comma form
    /// "path,version" with under two tokens logs and leaves both refs unchanged.
    /// </summary>
    static void ParsePathAndVersion(string text, ref string path, ref string version)
    {
        if(text.IndexOf('=') > 0)
        {
            var up_dict = TextParser.ParseUrl(text);
            up_dict.TryGetValue("path", out path);
            var key = BuilderConfig.ly_name + "-" + BuilderConfig.os_name;
            if(!up_dict.TryGetValue(key, out version))
            {
                key = BuilderConfig.os_name;
                up_dict.TryGetValue(key, out version);
            }
        }
        else
        {
            string[] toks = text.Split(',');
            if(toks.Length < 2)
            {
                Log.LogError("val error:" + text);
                return;
            }
            path = toks[0];
            version = toks[1];
        }
    }


    /// <summary>
    /// The loop keeps going after a match so that a "default" key seen later is still read. matched
    /// keeps the first covering range. Path and version fall back to default independently, so a
    /// range entry without a version takes default's version. The result is true only when both are
    /// found. For example, aid 7 with "1-5", "6-9" and "default" uses "6-9".
    /// </summary>
    public static bool ParseConfig(int aid, System.Collections.Generic.Dictionary<string, string> dict, out string out_ver, out string out_path)
    {
        string default_path = null;
        string default_ver = null;
        string tgt_path = null;
        string tgt_ver = null;
        bool matched = false;
        foreach(var pair in dict) 
        {
            string key = pair.Key;
            string val = pair.Value;
            if(key == "default") {
                ParsePathAndVersion(val, ref default_path, ref default_ver);
                continue;
            }
            else
            {
                String beg_id, end_id;
                int index = key.IndexOf('-');
                if(index >= 0) 
                {
                    beg_id = key.Substring(0, index);
                    end_id = key.Substring(index + 1);
                }
                else 
                {
                    beg_id = end_id = key;
                }
                int beg, end;
                if(!matched && int.TryParse(beg_id, out beg) && int.TryParse(end_id, out end)
                    && beg <= aid && aid <= end)
                {
                    ParsePathAndVersion(val, ref tgt_path, ref tgt_ver);
                    matched = true;
                }
            }
        }
        out_path = tgt_path != null ? tgt_path : default_path;
        out_ver = tgt_ver != null ? tgt_ver : default_ver;
        return out_path != null && out_ver != null;
    }
}
