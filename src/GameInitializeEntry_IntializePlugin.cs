/*
 * Runs once per process, guarded by the static IsInitialized, and a later Start calls Done
 * immediately. It finds or spawns the plugin host objects and then initializes the SDKs. Done
 * comes at once if Facebook is already initialized, otherwise from InitCallBack.
 */
using UnityEngine;

public class GameInitializeEntry_IntializePlugin : GameInitializeEntryBase
{
    public static bool IsInitialized = false;

    public GameInitializeEntry_IntializePlugin() : base()
    {
        this.title = LocalizationDB.Dynamic("게임을 초기화하고 있습니다.");
    }

    /// <summary>
    /// Looks the object up by name. If it is absent, the step instantiates Resources
    /// "PoolPrefab/&lt;name&gt;", renames it to the plain name so later lookups find it, and
    /// reports found as false.
    /// </summary>
    private void Bind(string objectName, System.Action<bool, GameObject> callback = null)
    {
        var go = GameObject.Find(objectName);

        bool found = true;
        if (go == null)
        {
            go = Object.Instantiate(Resources.Load("PoolPrefab/" + objectName)) as GameObject;
            go.name = objectName;
            found = false;
        }

        if (callback != null)
        {
            callback(found, go);
        }
    }

    public override void Start()
    {
        if (IsInitialized)
        {
            Done();
            return;
        }

        // Set before any binding, so a repeated Start skips all of this work.
        IsInitialized = true;

        // FMOD's low-level binary is force-loaded only when SoundLoader had to be newly
        // instantiated.
        Bind("SoundLoader", (bool found, GameObject gameObject) => { if (found == false) FMOD.Studio.UnityUtil.ForceLoadLowLevelBinary(); });
        Bind("BadWordController");
        Bind("IRV_Object");
        Bind("CrashlyticsInit");
        Bind("FabricInit");

        Singleton<ArchFabric>.inst.init();
        Singleton<HelpShiftObject>.inst.Init();

        if (AdManager.inst.Init())
        {
            AdManager.inst.Fetch();
        }

        // When the SDK is not initialized, Start returns without Done, and completion depends on
        // InitCallBack.
        if (!Facebook.Unity.FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(
                InitCallBack,
                OnHideUnity);
            return;
        }

        // Already initialized, signal an app activation App Event
        Facebook.Unity.FB.ActivateApp();
        Done();
    }

    /// <summary>
    /// Sets time scale to 0 while Unity is hidden and back to 1 when it is shown.
    /// </summary>
    private void OnHideUnity(bool isUnityShown)
    {
        // FREEZE
        Time.timeScale = isUnityShown ? 1 : 0;
    }

    private void InitCallBack()
    {
        // Done is called only if the SDK reports initialized after Init.
        if (Facebook.Unity.FB.IsInitialized)
        {
            // Signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
            Done();
        }
    }
}
