/*
 * Downloads a list of asset bundles over HTTP into their local paths with a bounded number of
 * concurrent requests, and reports progress to the title scene. Download fills a queue and starts
 * the DownloadAssetBundles coroutine by name. Each frame, that coroutine collects finished
 * requests through OnDownload, refreshes progress and opens new requests from the queue. State
 * moves from Downloading to Complete, to Error on the first recorded exception, or to Aborted via
 * Abort, which OnDestroy also calls.
 */
using UnityEngine;
using Valvador.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;

namespace Valvador.Resource {

public class AssetBundleDownloader : SingletonMonoBehaviour<AssetBundleDownloader>
{
    #region enum

    /// <summary>
    /// IsEnd compares with &gt;=, so Complete, Error and Aborted must stay declared after
    /// Downloading.
    /// </summary>
    public enum States
    {
        Initialized,
        Downloading,
        Complete,
        Error,
        Aborted,
    }

    #endregion

    #region field

    private States state;
    private Queue<BlackSurvival.Model.AssetBundle> queue = new Queue<BlackSurvival.Model.AssetBundle>();
    private List<HttpRequest> requests = new List<HttpRequest>();
    /// <summary>
    /// Bundles with a request in flight; each entry is removed by name when its request finishes.
    /// </summary>
    private List<BlackSurvival.Model.AssetBundle> downloading = new List<BlackSurvival.Model.AssetBundle>();
    private List<Exception> exceptions = new List<Exception>();
    /// <summary>
    /// Upper bound on simultaneous requests, used by the coroutine's fill loop.
    /// </summary>
    public int MaxConcurrentDownload = 1;
    private long totalSize;

    #endregion

    #region properties

    public States State {
        get { return state; }
        private set { state = value; }
    }

    public bool IsDownloading {
        get { return State == States.Downloading; }
    }

    public bool IsEnd {
        get { return State >= States.Complete; }
    }

    public int TotalDownload { get; private set; }
    public int Downloaded { get; private set; }

    public List<BlackSurvival.Model.AssetBundle> Downloading {
        get { return downloading; }
    }

    public List<Exception> Exceptions {
        get { return exceptions; }
    }

    #endregion

    #region method

    void OnDestroy()
    {
        Abort();
    }

    /**
        @param[in]  assetDownloadUrlBase 에셋을 다운로드 할 URL
        @param[in]  latestAssetBundles 설치할 AssetBundle들
        @param[in]  totalSize 다운로드 할 전체 크기
    */
    public bool Download(string assetDownloadUrlBase,List<BlackSurvival.Model.AssetBundle> latestAssetBundles, long totalSize, int concurrentDownload = 0)
    {
        ArchLogger.Log("[AssetBundleDownloader] totalSize: {0}, concurrent: {1}", totalSize, concurrentDownload);
        // A count of 0 or less keeps the current limit.
        if(concurrentDownload>0) MaxConcurrentDownload = concurrentDownload;

        if (IsDownloading)
            throw new Exception("Already downloading");

        // Any bundle already on disk is deleted before queuing, so every listed bundle is
        // downloaded again.
        foreach(var asset in latestAssetBundles) {
            var existsFile = asset.IsFileExists;
            if(existsFile == true) {
                System.IO.File.Delete(asset.FullPath);
                queue.Enqueue(asset);
            } else {
                queue.Enqueue(asset);
            }
        }
        State = States.Downloading;
        this.totalSize = totalSize;
        TotalDownload = queue.Count;
        Downloaded = 0;
        downloading.Clear();
        exceptions.Clear();

        // An empty list ends immediately as Complete and returns false without starting the
        // coroutine.
        if(TotalDownload > 0) {
            // Started by method name so Abort can stop it with StopCoroutine using the same name.
            StartCoroutine("DownloadAssetBundles", assetDownloadUrlBase);
            return true;
        } else {
            State = States.Complete;
            return false;
        }
    }

    public void Abort() {
        // Does nothing unless downloading, and leaves the downloading list and counters as they
        // were.
        if(IsDownloading) {
            StopCoroutine("DownloadAssetBundles");
            requests.ForEach((req) => { req.Dispose(); });
            requests.Clear();
            queue.Clear();
            State = States.Aborted;
        }
    }

    void OnDownload(HttpRequest req)
    {
        Exception oerr = null;
        var info = (BlackSurvival.Model.AssetBundle)req.Tag;

        // Done before checking the result, so failed bundles also leave the in-flight list.
        downloading.RemoveAll((d) => d.name == info.name);

        // On success Downloaded grows and the bundle is registered with AssetBundleManager and the
        // AssetBundles model. Otherwise the request's own exception is recorded, or a new one
        // naming its final state.
        if( req.ResultState.IsOK() == true ) { // 성공
            Downloaded++;
            SingletonMonoBehaviour<AssetBundleManager>.Instance.InputLatestAssetBundle(info);

            BlackSurvival.Model.AssetBundles.Instance.Add(info);
        }
        else if( req.Exception != null ) { // 예외 발생
            oerr = req.Exception;
        }
        else { // 실패
            oerr = new Exception("HTTP client error : " + req.State.ToString());
        }
        req.Dispose();
        if(oerr!=null) exceptions.Add(oerr);
    }

    IEnumerator DownloadAssetBundles(string assetDownloadUrlBase)
    {
        var findFinishedReq = new Predicate<HttpRequest>( (req) => req.State.IsFinal() );

        if (!System.IO.Directory.Exists(BlackSurvival.Model.AssetBundle.AssetBundlePath))
        {
            System.IO.Directory.CreateDirectory(BlackSurvival.Model.AssetBundle.AssetBundlePath);
        }

        Dictionary<int, long> downloadingProgress = new Dictionary<int, long>();

        while(IsDownloading && (queue.Count>0 || requests.Count>0))
        {
            //완료 처리.
            if(requests.FindIndex(findFinishedReq) >= 0) {
                
                // An exception thrown while handling one request disposes that request and is
                // recorded like a failed download, and the remaining finished requests are still
                // handled.
                foreach(var req in requests.FindAll(findFinishedReq)) {
                    try {
                        OnDownload(req);
                    } catch(Exception err) {
                        req.Dispose();
                        exceptions.Add(err);
                    }
                }
                requests.RemoveAll(findFinishedReq);

                // Any failure in this batch stops the whole download in Error; the code after the
                // loop disposes the other open requests.
                if(exceptions.Count > 0) {
                    State = States.Error;
                    break;
                }
            }

            foreach(var req in requests)
            {
                // Keyed by the bundle's hash, and finished bundles keep their last byte count, so
                // the sum is cumulative across the whole download.
                downloadingProgress[req.Tag.GetHashCode()] = req.TotalRead;
            }

            int totalSize = 0;
            foreach(int v in downloadingProgress.Values)
            {
                totalSize += v;
            }
            // Example: 3 MiB read of a 12 MiB total shows "3.00/12.00MB (25%)" and sets the bar to
            // 0.25.
            var fsize = (float)totalSize / (1024.0f * 1024.0f);
            var msize = (float)this.totalSize / (1024.0f * 1024.0f);

            if( MonoBehaviourInstance<SceneTitle>.Instance != null) {
                MonoBehaviourInstance<SceneTitle>.Instance.SetSubText(string.Format("{0:0.00}/{1:0.00}MB ({2}%)", fsize, msize, Mathf.FloorToInt(fsize/msize*100.0f)) );
                MonoBehaviourInstance<SceneTitle>.Instance.SetProgressBar(fsize/msize);
            }

            while(requests.Count < MaxConcurrentDownload && queue.Count > 0)
            {
                var assetBundle = queue.Dequeue();
                downloading.Add(assetBundle);
                var url = getAssetBundleUrlPath(assetDownloadUrlBase, assetBundle.FileName);
                Debug.Log("[AssetBundleDownloader] " + url);

                var req = HttpRequestFactory.Open("GET", url, null);
                req.Timeout = 20000;
                req.Tag = assetBundle;
                req.DecompressGZip = true;
                req.DownloadTo(assetBundle.FullPath);
                requests.Add(req);
            }

            if(requests.Count>0) {
                yield return null;
            }
        }

        queue.Clear();

        requests.ForEach((req) => { req.Dispose(); });
        requests.Clear();

        // Only a run still in Downloading becomes Complete; Error or Aborted is kept.
        if(IsDownloading) {
            State = States.Complete;
        }
    }

    //
    // util
    //

    //에셋번들 R/L path 얻어옴.
    public static string getAssetBundleUrlPath(string urlRoot, string filename)
    {
        // Example: base "cdn/ab" and filename "ui" give "cdn/ab/ui.gz".
        return urlRoot + "/" +filename+".gz";
    }
    #endregion
}

}
