using System;
using System.Net;
using UnityEngine;

// A download over the engine's WWW.
public class WWWLoader
{
    // Logs each download's start and end.
    public static bool EnableInfo = false;

    protected string _url;
    protected WWW _www;
    bool _reported;
    string _disposed_error = "disposed";

    public WWWLoader(string url)
    {
        Begin(url);
    }

    protected void Begin(string url)
    {
        _url = url;
        _reported = false;
        _www = new WWW(url);
        if (EnableInfo)
        {
            Log.LogInfo("WWWLoader, start, url:{0}", url);
        }
    }

    public virtual bool IsDone
    {
        get
        {
            if (_www == null)
            {
                return true;
            }
            if (!_www.isDone)
            {
                return false;
            }
            if (EnableInfo && !_reported)
            {
                _reported = true;
                Log.LogInfo("WWWLoader, done, url:{0}, error:{1}", _url, _www.error);
            }
            return true;
        }
    }

    public virtual string Error
    {
        get { return _www == null ? _disposed_error : _www.error; }
    }

    public bool HasError
    {
        get { return !string.IsNullOrEmpty(Error); }
    }

    public string DetailError
    {
        get { return string.Format("{0}, url:{1}", Error, _url); }
    }

    public byte[] Bytes
    {
        get { return _www == null ? null : _www.bytes; }
    }

    public string Text
    {
        get { return _www == null ? null : _www.text; }
    }

    public void Dispose()
    {
        if (_www != null)
        {
            // A finished download's result (its error, or none) stays readable once its data is freed.
            if (_www.isDone)
            {
                _disposed_error = Error;
            }
            _www.Dispose();
            _www = null;
        }
    }

    static string AddVersion(string url, string version)
    {
        if (string.IsNullOrEmpty(version) || !url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
        {
            return url;
        }
        return url + (url.IndexOf('?') >= 0 ? "&v=" : "?v=") + Uri.EscapeDataString(version);
    }

    // An http url gets the current time as its version, so no cache answers for it; others stay as they are.
    public static string GetVersionedUrl(string url)
    {
        return AddVersion(url, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
    }

    public static string GetVersionedUrl(string base_url, string name, string version)
    {
        return AddVersion(base_url + name, version);
    }
}

// A download of a file of known size (0: unknown): a different size is an error. A failed http download
// is tried once more at the backup ip, when one is given.
public class WWWLoaderEx : WWWLoader
{
    readonly int _size;
    readonly string _backup_ip;
    bool _retried;

    public ThreadPriority Priority = ThreadPriority.Normal;

    public WWWLoaderEx(string url, int size, string backup_ip = null) : base(url)
    {
        _size = size;
        _backup_ip = backup_ip;
    }

    public override bool IsDone
    {
        get
        {
            if (!base.IsDone)
            {
                return false;
            }
            if (_www != null && !string.IsNullOrEmpty(_www.error) && !_retried && !string.IsNullOrEmpty(_backup_ip)
                && _url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                _retried = true;
                UriBuilder ub = new UriBuilder(_url);
                ub.Host = _backup_ip;
                Log.LogWarning("WWWLoaderEx, {0}, retry at backup ip:{1}", DetailError, _backup_ip);
                _www.Dispose();
                Begin(ub.Uri.ToString());
                return false;
            }
            return true;
        }
    }

    public override string Error
    {
        get
        {
            string err = base.Error;
            if (string.IsNullOrEmpty(err) && _size > 0 && _www != null && _www.isDone && _www.bytes.Length != _size)
            {
                err = string.Format("size mismatch, expected:{0}, loaded:{1}", _size, _www.bytes.Length);
            }
            return err;
        }
    }

    // Bytes loaded so far (0 for a failed download).
    public float GetLoaded()
    {
        if (_www == null)
        {
            return 0;
        }
        if (_www.isDone)
        {
            return string.IsNullOrEmpty(_www.error) ? _www.bytes.Length : 0;
        }
        return _www.bytesDownloaded;
    }
}

public static class DnsUtils
{
    // The addresses of an http url's host, comma separated; "" for other urls or when the name doesn't resolve.
    public static string GetIpsFromUrl(string url)
    {
        Uri uri;
        if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
        {
            return "";
        }
        try
        {
            return string.Join(",", Array.ConvertAll(Dns.GetHostAddresses(uri.Host), a => a.ToString()));
        }
        catch (System.Net.Sockets.SocketException)
        {
            return "";
        }
    }
}
