using System;
using System.Collections;
using System.Collections.Generic;
using Valvador.Http;
using AssetBundle = BlackSurvival.Model.AssetBundle;

/// <summary>
/// Asks the download server for the total size of the bundle files to download; the callback gets
/// the size in bytes, or -1 when it is unknown.
/// </summary>
public class AssetBundleSizeChecker
{
    public void RequestTotalSize(string assetDownloadUrlBase, List<AssetBundle> assetBundles, Action<long> callback)
    {
        SingletonMonoBehaviour<AssetBundleManager>.Instance.StartCoroutine(Request(assetDownloadUrlBase, assetBundles, callback));
    }

    private IEnumerator Request(string assetDownloadUrlBase, List<AssetBundle> assetBundles, Action<long> callback)
    {
        var files = assetBundles.ConvertAll(x => x.FileName + ".gz");
        var req = HttpRequestFactory.Get(assetDownloadUrlBase + "/size?files=" + Uri.EscapeDataString(string.Join(",", files)));
        yield return req;

        long totalSize;
        if (!req.ResultState.IsOK() || !long.TryParse(req.ResponseText, out totalSize))
        {
            totalSize = -1;
        }
        req.Dispose();
        callback(totalSize);
    }
}
