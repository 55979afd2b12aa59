/*
 * Declares ItemLoadedCallback, a delegate that takes one DownloadItem and returns nothing.
 */
using UnityEngine;

namespace resource
{
    public delegate void ItemLoadedCallback(DownloadItem item);
}
