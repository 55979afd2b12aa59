/*
 * Declares a callback type that receives a resource.DownloadItem to parse.
 */
using UnityEngine;
using SLua;
using ICSharpCode.SharpZipLib.Zip;

public delegate void ParseAssetHandler(resource.DownloadItem item);
