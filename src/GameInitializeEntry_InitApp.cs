/*
 * Requests /init and fills progress text during the wait. The server may redirect to fallbackUri
 * once per process, and failed requests retry up to maxReTryCount times. The three localized
 * bundles are checked in the response. The step then either offers a store update or measures
 * round-trip time to both CDNs, picks one, works out which bundles need downloading and downloads
 * them after the user confirms. After that it registers the bundles, loads sound banks, merges the
 * L10n CSV and waits for GameDBLoader before calling Done. initResult, reTryInitCount and
 * isChangedCDN carry state across retries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;
using Valvador.Resource;
using AssetBundle = BlackSurvival.Model.AssetBundle;

public class GameInitializeEntry_InitApp : GameInitializeEntryBase
{
    /// <summary>
    /// Response of /init. GetAssetDownloadUrlBase returns assetDownloadUrlAws when the AWS flag is
    /// set, otherwise assetDownloadUrlBase, so every download URL follows the CDN choice.
    /// </summary>
    class InitResult
    {
        public string assetDownloadUrlBase;
        public string assetDownloadUrlAws;
        public List<AssetBundle> latestAssetBundles;
        public bool updateRecommended;
        public bool serverCheck;
        public string serverCheckMessage;
        public string fallbackUri;
        private bool isSelectedAWS;

        public bool IsSelectedAWS() { return isSelectedAWS; }
        public void SetSelectedAWS(bool isSelectedAWS) { this.isSelectedAWS = isSelectedAWS; }
        public string GetAssetDownloadUrlBase()
        {
            if (isSelectedAWS)
            {
                return assetDownloadUrlAws;
            }
            else
            {
                return assetDownloadUrlBase;
            }
        }
    }

    /// <summary>
    /// Becomes true the first time a download fails while AWS is selected and the step falls back
    /// to the base CDN. From then on failures only increase reTryDownloadCount.
    /// </summary>
    private bool isChangedCDN = false;
    private int reTryDownloadCount = 0;
    /// <summary>
    /// Shared by failed /init requests and by a null update list in BeginDownload. It resets to 0
    /// when the retry popup appears, so choosing retry gets a fresh budget of 5.
    /// </summary>
    private int reTryInitCount = 0;
    private int maxReTryCount = 5;
    private InitResult initResult = null;
    /// <summary>
    /// Static, so the switch to fallbackUri happens at most once per process, even across Reset or
    /// new instances.
    /// </summary>
    private static bool isUnderFallback = false;
    /// <summary>
    /// 1 on single-core devices, otherwise 2. Static and lowered to 1 after any failed download, so
    /// later attempts stay at 1.
    /// </summary>
    private static int concurrentDownload = (SystemInfo.processorCount < 2) ? 1 : 2;

    public GameInitializeEntry_InitApp() : base()
    {
        this.title = LocalizationDB.Dynamic("업데이트 정보를 확인 중입니다.");
        _Reset();
    }

    public override void _Reset()
    {
        initResult = null;
    }

    public override void Start()
    {
        ArchLogger.Log("[GameInitializeEntry_InitApp] Init");

        InitApi();
    }

    /// <summary>
    /// Only in debug builds, forwards a log message to NGUIDebug, adding the stack trace for
    /// exceptions.
    /// </summary>
    private void logCallback(string condition, string stackTrace, LogType logType)
    {
        if (Debug.isDebugBuild == false)
            return;

        if (logType == LogType.Exception)
        {
            NGUIDebug.LogString(condition);
            NGUIDebug.LogString(stackTrace);
        }
        else
        {
            NGUIDebug.LogString(condition);
        }
    }

    public HttpRequest InitApiRequest()
    {
        return HttpRequestFactory.Get (ApiConstants.Url("/init"));
    }

    public void InitApi()
    {
        ArchLogger.DebugHighlight("[GameInitializeEntry_InitApp.InitApp] deviceModel = {0}", SystemInfo.deviceModel);

        //다운로드 되는 AssetBundle들이 이미 메모리 내에 로드되면 다운로드가 완료되지 않는다. 
        //기존 AssetBundle을 삭제한 후 다운로드를 실시한다.
        SingletonMonoBehaviour<AssetBundleManager>.Instance.Clear();

        var req = InitApiRequest ();
        RequestDelegate.request<InitResult>(req, (RequestDelegateError err, InitResult res) => {
            // Checked before err, so a response carrying fallbackUri moves the server URL and
            // re-requests /init even if an error was also reported. The static flag stops a second
            // redirect.
            if (res != null && !isUnderFallback && !string.IsNullOrEmpty(res.fallbackUri))
            {
                ApiConstants.SetServerUrl(res.fallbackUri);
                isUnderFallback = true;
                InitApi();
                return;
            }

            if (err != null)
            {
                progress.SetSubTitle(LocalizationDB.Dynamic("업데이트 정보 요청 실패, 재시도중"));

                Singleton<EventLogger>.inst.LogInitFailed((err == null) ? "AssetBundleInfo Invalid" : err.message,
                    SystemInfo.deviceModel, Application.systemLanguage.ToString());

                // Up to 5 retries, each one second apart. After the sixth failure the popup either
                // restarts InitApi with the counter at 0 or quits.
                if (reTryInitCount < maxReTryCount)
                {
                    reTryInitCount++;
                    DelayCall(InitApi);
                }
                else
                {
                    reTryInitCount = 0;
                    PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("업데이트 정보 요청에 실패했습니다.\\n다시 시도하시겠습니까?"), () =>
                    {
                        InitApi();
                    }, () => {
                        Application.Quit();
                    });
                }
            }
            else
            {
                // SoundVoice and TextAtlas are required. If either is missing, an error popup
                // appears and the app quits.
                var voicePackPack = res.latestAssetBundles.Find(x => x.name.Equals("SoundVoice"));
                if (null == voicePackPack)
                {
                    PopUpControl.inst.Error(
                        LocalizationDB.Dynamic("알림"),
                        LocalizationDB.Dynamic("다운로드 가능한 음성팩 정보 요청 실패"),
                        () => GameUtil.QuitApplication()
                    );
                    return;
                }

                ArchLogger.DebugHighlight("[GameInitializeEntry_InitApp] LocalizationDB.language = " + LocalizationDB.language);
                voicePackPack.isLocalizedResource = true;
                // Localized bundles use GetSupportedException() for their language, unlike
                // ScenarioText below, which uses the raw language.
                voicePackPack.language = LocalizationDB.language.GetSupportedException().ToString();

                var localizedL10N = res.latestAssetBundles.Find(x => x.name.Equals("TextAtlas"));
                if (null == localizedL10N)
                {
                    PopUpControl.inst.Error(
                        LocalizationDB.Dynamic("알림"),
                        LocalizationDB.Dynamic("다운로드 가능한 텍스트이미지팩 정보 요청 실패"),
                        () => GameUtil.QuitApplication()
                    );
                    return;
                }

                localizedL10N.isLocalizedResource = true;
                localizedL10N.language = LocalizationDB.language.GetSupportedException().ToString();

                var scenarioText = res.latestAssetBundles.Find(x => x.name.Equals("ScenarioText"));
                // A missing ScenarioText also quits, but it is shown as an Alert rather than an
                // Error.
                if (null == scenarioText)
                {
                    PopUpControl.inst.Alert(
                        LocalizationDB.Dynamic("알림"),
                        LocalizationDB.Dynamic("다운로드 가능한 시나리오팩 정보 요청 실패"),
                        () => GameUtil.QuitApplication()
                    );
                    return;
                }
                scenarioText.isLocalizedResource = true;
                scenarioText.language = LocalizationDB.language.ToString ();

                progress.SetSubTitle(string.Empty);
                Singleton<EventLogger>.inst.LogInitSucceed();
                ArchLogger.Log("[GameInitializeEntry_InitApp] InitApi: Success");

                // Stored before the update check so that DownloadFailed can retry BeginDownload
                // without calling /init again.
                initResult = res;

                // When an update is recommended, no download starts. Confirm opens the store and
                // quits, and cancel quits.
                if (res.updateRecommended)
                {
                    PopUpControl.inst.Open(new SimplePopup(ButtonCountType.TWO,
                        LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("새로운 버전이 있습니다.\\n업데이트 하시겠습니까?"), "확인","취소"),
                        () => { GameUtil.OpenStore(); GameUtil.QuitApplication(); },
                        GameUtil.QuitApplication);
                }
                else
                {
                    // The base URL is measured as primary and the AWS URL as secondary.
                    helper._Coroutine(SelectFasterCDN(initResult, initResult.assetDownloadUrlBase, initResult.assetDownloadUrlAws));
				}
            }
        });
    }

    private IEnumerator SelectFasterCDN(InitResult initRes, string primaryURL, string secondaryURL)
    {
        float timeOut = 5.0f;

        System.TimeSpan primaryRTT = System.TimeSpan.Zero;
        System.TimeSpan secondaryRTT = System.TimeSpan.Zero;
        bool isDoneTimer1 = false;
        bool isDoneTimer2 = false;

        // Each callback sets its own done flag, and the loop below waits for both.
        GetRountTripTime(initRes, primaryURL, (rtt) => { primaryRTT = rtt; isDoneTimer1 = true; });
        GetRountTripTime(initRes, secondaryURL, (rtt) => { secondaryRTT = rtt; isDoneTimer2 = true; });

        // Counts down 5 seconds of frame time. If either measurement has not reported by then, the
        // download starts with the current selection, which is still the base URL unless the flag
        // was set earlier.
        while (!isDoneTimer1 || !isDoneTimer2)
        {
            timeOut -= Time.deltaTime;

            if (0 > timeOut)
            {
                ArchLogger.Error("[CDN - RTT] timeOut");
                BeginDownload(initRes);

                yield break;
            }

            yield return null;
        }

        // AWS must be more than 20% faster. Example: primary 200 ms gives 160 ms, so AWS at 150 ms
        // is chosen and AWS at 170 ms is not. If both report zero, 0 < 0 fails and the base CDN
        // stays.
        var correctedTime = primaryRTT.TotalMilliseconds * 0.8f;

        ArchLogger.DebugHighlight(string.Format("[CDN - RTT] VALVADOR : {0} ms / correctedTime : {1} ms", primaryRTT.TotalMilliseconds, correctedTime));
        ArchLogger.DebugHighlight(string.Format("[CDN - RTT] AWS : {0} ms", secondaryRTT.TotalMilliseconds));

        if (secondaryRTT.TotalMilliseconds < correctedTime)
        {
            ArchLogger.DebugHighlight("[CDN - RTT] select : AWS");
            initRes.SetSelectedAWS(true);
            Singleton<EventLogger>.inst.LogSelectCDN("AWS", Application.systemLanguage.ToString());
        }
        else
        {
            ArchLogger.DebugHighlight("[CDN - RTT] select : VALVADOR ");
            Singleton<EventLogger>.inst.LogSelectCDN("VALVADOR", Application.systemLanguage.ToString());
        }

        BeginDownload(initRes);
    }

    /// <summary>
    /// Times how long a size request for only the first bundle takes at the given URL. With an
    /// empty bundle list the index throws, and zero is reported at once so the caller's wait still
    /// ends.
    /// </summary>
    private void GetRountTripTime(InitResult initRes, string url,  System.Action<System.TimeSpan> callback)
    {
        var timer = new System.Diagnostics.Stopwatch();
        timer.Start();

        AssetBundle firstAssetBundle = null;
        try
        {
            firstAssetBundle = initRes.latestAssetBundles[0];
        }
        catch (System.Exception e)
        {
            ArchLogger.Error("[GameInitializeEntry_InitApp.GetRountTripTime] error = {0}", e.Message);
            callback(System.TimeSpan.Zero);
            return;
        }
            
        var sizeChecker = new AssetBundleSizeChecker();
        sizeChecker.RequestTotalSize(url, new List<AssetBundle>() {firstAssetBundle},
            totalSize =>
            {
                timer.Stop();
                callback(timer.Elapsed);
            });
    }

    private void BeginDownload(InitResult initRes)
    {
        // Null means the update list could not be built, so /init is requested again immediately,
        // with no delay, under the shared retry counter. An empty list means nothing needs
        // downloading.
        List<AssetBundle> downloadAssets = AssetBundles.Instance.IsUpdateRequired(initRes.latestAssetBundles);
        if (downloadAssets == null)
        {
            ArchLogger.Log("[GameInitializeEntry_InitApp] Create Donwloader");
            progress.SetSubTitle(LocalizationDB.Dynamic("업데이트 정보 요청 실패, 재시도중"));

            if (reTryInitCount < maxReTryCount)
            {
                reTryInitCount++;
                InitApi();
            }
            else
            {
                reTryInitCount = 0;
                PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("추가 리소스 정보 요청에 실패했습니다.\\n다시 시도하시겠습니까?"), () =>
                {
                    InitApi();
                }, () => { Application.Quit(); });
            }
            return;
        }

        ArchLogger.Log("[GameInitializeEntry_InitApp] downloadAssetsCount: {0}", downloadAssets.Count);
        if (downloadAssets.Count == 0)
        {
            OnFinishDownload(initRes);
            return;
        }

        var sizeChecker = new AssetBundleSizeChecker();
        sizeChecker.RequestTotalSize(initRes.GetAssetDownloadUrlBase(), downloadAssets,
            totalSize => {
                // A total of 0 skips the download. A positive size is shown in megabytes of
                // 1048576 bytes, so 5242880 shows 5.00MB. A negative size leaves the size out of
                // the message but still downloads.
                if (totalSize == 0)
                {
                    OnFinishDownload(initRes);
                    return;
                }

                string message = LocalizationDB.Dynamic("추가 리소스 다운로드를 시작합니다.");
                if (totalSize > 0)
                {
                    message += string.Format("\\n\\n{1}: [E82C0C]{0:0.00}MB[-]", totalSize / 1048576f, LocalizationDB.Dynamic("전체크기"));
                }

                // The confirm callback starts the Download coroutine with the size computed here.
                PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE,
                    LocalizationDB.Dynamic("알림"), message, "확인","취소",
                    () => helper._Coroutine(Download(initRes, downloadAssets, totalSize)),
                    GameUtil.QuitApplication);
            });
    }

    /// <summary>
    /// Reuses an AssetBundleDownloader already in the scene, otherwise creates one on a new
    /// GameObject. DownloadFailed destroys that object, so a retry gets a new one.
    /// </summary>
    private AssetBundleDownloader CreateDownloader()
    {
        var obj = UnityEngine.Object.FindObjectOfType(typeof(AssetBundleDownloader));
        if (obj != null)
        {
            return obj as AssetBundleDownloader;
        }

        var go = new GameObject("AssetBundleDownloader");
        go.name = "AssetBundleDownloader";
        return go.AddComponent<AssetBundleDownloader>();
    }

    private IEnumerator Download(InitResult result, List<AssetBundle> downloadAssets, long totalSize)
    {
        var downloader = CreateDownloader();
        progress.SetProgressValue(0);
        downloader.Download(result.GetAssetDownloadUrlBase(), downloadAssets, totalSize, concurrentDownload);
        float beginTime = Time.time;

        // Initialized and Downloading both mean the download is still in progress. Any other final
        // state except Complete counts as a failure.
        while (downloader.State == AssetBundleDownloader.States.Downloading ||
               downloader.State == AssetBundleDownloader.States.Initialized)
        {
            yield return null;
        }

        if (downloader.State != AssetBundleDownloader.States.Complete)
        {
            concurrentDownload = 1;
            DownloadFailed(downloader, downloadAssets.Count);
            yield break;
        }

        Singleton<EventLogger>.inst.LogAssetBundleDownload(true, downloadAssets.Count, string.Empty);
        // After a CDN switch, a success also logs how many failed attempts were made on the base
        // CDN.
        if (isChangedCDN)
            Singleton<EventLogger>.inst.LogChangedResultCDN(true, reTryDownloadCount, string.Empty, string.Empty);

        ArchLogger.DebugHighlight("Time: {0}", Time.time - beginTime);
        OnFinishDownload(result);

    }

    /// <summary>
    /// Reached both after a download and when nothing needed downloading, so bundle registration
    /// always happens here.
    /// </summary>
    private void OnFinishDownload(InitResult result)
    {
        // 여기서만 한번 주입해주면 그 이후 로드되는 에셋들은 SingltonMonoBehaviour.LoadFrom를 통하여 로드되는 것들만 관리한다.
        SingletonMonoBehaviour<AssetBundleManager>.Instance.InputLatestAssetBundles(result.latestAssetBundles);

        // for lazy loading
        MonoBehaviourInstance<SoundLoader>.inst.LoadBanks ();

        helper._Coroutine (MergeL10n (result));
    }

    IEnumerator MergeL10n(InitResult result)
    {
        // An empty path or a read error leaves csvData empty. The merge and its pause are then
        // skipped, but the chain continues.
        string csvPath = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetAssetFullPath("L10n");
        string csvData = string.Empty;

        if (csvPath.Length > 0)
        {
            try
            {
                csvData = ArchFileHandler.ReadFile(csvPath);
            }
            catch (System.Exception e)
            {
                ArchLogger.Error(e.Message);
            }
        }

        if (csvData.Length > 0)
        {
            progress.SetSubTitle(LocalizationDB.Dynamic("텍스트 정보를 업데이트하고 있습니다."));
            yield return new WaitForSeconds(0.3f);

            LocalizationDB.Merge(csvData);

        }

        // Polled even when no merge was started, and the loop ends at once if isMerging is already
        // false.
        while (LocalizationDB.isMerging)
        {
            yield return null;
        }

        helper._Coroutine(LoadGameDB());
    }

    IEnumerator LoadGameDB()
    {
        SingletonMonoBehaviour<GameDBLoader>.Instance.Load();

        while (!SingletonMonoBehaviour<GameDBLoader>.Instance.isInitialized)
        {
            yield return null;
        }

        // Waits one more frame end after the DB reports initialized before the step completes.
        yield return new WaitForEndOfFrame();

        Done();
    }

    /// <summary>
    /// The reported result is the first exception's text when there is one, otherwise the
    /// downloader's state name.
    /// </summary>
    private void DownloadFailed(AssetBundleDownloader downloader, int assetCount)
    {
        ArchLogger.Log("[GameInitializeEntry_InitApp.DownloadFailed] Fail: " + downloader.State.ToString());

        string result = downloader.State.ToString();
        if(downloader.Exceptions != null && downloader.Exceptions.Count > 0)
        {
            result = downloader.Exceptions[0].ToString();

            //. For Debug
            ArchLogger.Log("[init] failed to download assetBundle");
            foreach (var exception in downloader.Exceptions)
            {
                if(exception != null)
                {
                    ArchLogger.Log("Causes: " + exception.ToString());    
                }
            }
        }

        // Only a failure while AWS is selected switches to the base CDN, and only once. A failure
        // on the base CDN retries the same URL.
        if (isChangedCDN == true)
        {
            reTryDownloadCount++;
            Singleton<EventLogger>.inst.LogChangedResultCDN(false, 0, result, Application.systemLanguage.ToString());
        }
        else
        {
            // With no stored response, /init is restarted at once, without the popup or the
            // failure log.
            if (initResult == null)
            {
                ArchLogger.Error("[GameInitializeEntry_InitApp.DownloadFailed] initResult is null");
                InitApi();
                return;
            }
            if (initResult.IsSelectedAWS())
            {
                isChangedCDN = true;
                initResult.SetSelectedAWS(false);
                Singleton<EventLogger>.inst.LogChangeCDN(Application.systemLanguage.ToString(), result);
            }
        }

        //. 실패했을 때, 서버에 다운로드 상태 업데이트
        Singleton<EventLogger>.inst.LogAssetBundleDownload(false, assetCount, result);

        // Closing the popup destroys the downloader and retries BeginDownload, which rebuilds the
        // update list. These retries are limited only by the user.
        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("리소스 다운로드에 실패했습니다.\\n네트워크 연결을 확인해주세요."),() => 
        {
            UnityEngine.Object.Destroy(downloader.gameObject);
            progress.SetProgressValue(1);

            if (initResult != null)
            {
                BeginDownload(initResult);
            }
            else
            {
                InitApi();
            }
        });
    }
}
