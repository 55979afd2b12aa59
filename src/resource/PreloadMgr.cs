using System.Collections.Generic;
using UnityEngine;
using SLua;

namespace resource
{
    /// <summary>
    // 获取预加载资源信息的回调函数
    /// PreloadInfo: 组名；路径（包括场景）；资源类型（一般、场景）
    /// DownloadItem: 包名；下载地址；版本；类型；大小；可写路径；只读路径；保存路径；汇聚包中的加载信息
    /// </summary>
    /// <param name="item"></param>
    /// <param name="infos"></param>
    public delegate void GetPreloadInfos(DownloadItem item, List<PreloadInfo> infos);
}
