using UnityEngine;

public static class LocalConfig
{
    /// <summary>
    /// 资源服务器地址
    /// </summary>
    public static string res_url;
    public static bool use_local_res_url => res_url != null && res_url.StartsWith("file:///");
    public static void Load()
    {
    }
}
