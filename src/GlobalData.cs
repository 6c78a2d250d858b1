/*
 * Holds game-wide state in static fields and manages UI atlas textures and scene changes. Atlas
 * materials are loaded from Resources the first time the class is used. Their textures are
 * attached from asset bundles by the Load methods and released by the Unload methods. The Lobby
 * and Ingame sets share some materials that neither Unload call releases. The scene-change methods
 * bind the atlases a scene needs before asking SceneManager to load it, and do little or nothing
 * when that scene is already active. Small user settings are kept in PlayerPrefs under fixed keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Calronia;

public static class GlobalData
{
    public static bool IsNewUser = false;
    public static int AndroidSDKVer = -1;

    public static GameMode ModeStatus;
    public static bool IsSDMode = false;
    public static PlayMode playMode = PlayMode.NONE;
    public static LobbyStatusAtStartScene LobbyStartStatus;
    public static bool IsScenarioMode = false;

    public static bool IsBackKey = false;
    public static BackKeyStatus BackKeyStatusInScence;
    public static bool IsSearchEffectOn;

    public static bool ThisGameEnd = false;

    public static bool initShader = false;

    public static string secretRoomKey = string.Empty;

    #region Atlas 
    /// <summary>
    /// Null until LoadAtlasLobby or LoadAtlasIngame assigns it; each of those calls fetches a fresh
    /// atlas object from the asset bundle and points it at the Text material.
    /// </summary>
    public static UIAtlas TextAtlas = null;
    /// <summary>
    /// These initializers run once, on first use of the class, and load only the materials from
    /// Resources; each material's texture is attached later by BindAtlasTexture under a name equal
    /// to its field name, e.g. LobbyUI_1st gets the asset bundle texture named LobbyUI_1st.
    /// </summary>
    public static Material LobbyUI_1st = Resources.Load("Atlas/LobbyUI_1st", typeof(Material)) as Material;
    public static Material LobbyUI_2nd = Resources.Load("Atlas/LobbyUI_2nd", typeof(Material)) as Material;
    public static Material LobbyUI_3rd = Resources.Load("Atlas/LobbyUI_3rd", typeof(Material)) as Material;
    public static Material LobbyUI_4th = Resources.Load("Atlas/LobbyUI_4th", typeof(Material)) as Material;
    public static Material LobbyUI_5th = Resources.Load("Atlas/LobbyUI_5th", typeof(Material)) as Material;
    public static Material Character_Profile_Atlas = Resources.Load("Atlas/Character_Profile_Atlas", typeof(Material)) as Material;

    public static Material AttackEffect = Resources.Load("Atlas/AttackEffect", typeof(Material)) as Material;
    public static Material Text = Resources.Load("Atlas/Text", typeof(Material)) as Material;
    public static Material Common = Resources.Load("Atlas/Common", typeof(Material)) as Material;
    public static Material StatusIcons = Resources.Load("Atlas/StatusIcons", typeof(Material)) as Material;
    public static Material EffectTotal = Resources.Load("Atlas/EffectTotal", typeof(Material)) as Material;
    public static Material EventEffect = Resources.Load("Atlas/EventEffect", typeof(Material)) as Material;
    public static Material IngameUI_1st = Resources.Load("Atlas/IngameUI_1st", typeof(Material)) as Material;
    public static Material IngameUI_2nd = Resources.Load("Atlas/IngameUI_2nd", typeof(Material)) as Material;
    #endregion

    // Sign In 세션이 활성화 되어 있는지에 대한 flag
    public static bool isSigninSession = false;

    // Real-time Notification Interface (Event from server)
    public static List<WebSocketMessage> NotiMessage = new List<WebSocketMessage>();

    static GlobalData()
    {
        ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Init");
        // Field initializers have run by now, so Text is already loaded; clearing its texture
        // makes the first BindAtlasTexture on Text fetch it from the asset bundle instead of
        // returning early.
        if (Text.mainTexture != null) {
            Text.mainTexture = null;
        }
    }

    /// <summary>
    /// Appends to the end of NotiMessage; together with DelNotiMessage, which drops index 0, the
    /// list behaves as a first-in, first-out queue of server events.
    /// </summary>
    public static void AddNotiMessage(WebSocketMessage _SocketMessage)
    {
        NotiMessage.Add(_SocketMessage);
    }

    public static void DelNotiMessage()
    {
        // An empty list is left as it is, so extra calls do nothing instead of throwing.
        if(NotiMessage.Count > 0)
        {
            NotiMessage.RemoveAt(0);
        }
    }

    /// <summary>
    /// 앱을 종료한다(Android Lifecycle 추적용으로서 재정의 편의를 위하여 callback 함수로 만들어 두었다.)
    /// </summary>
    public static void QuitApplication()
    {
        // Logs a trace entry before quitting; Quit further down quits without logging.
        ArchLogger.LogTrace("SceneTitle", "Quit", "application exit");
        Application.Quit();
    }

    public static void GoToCafe()
    {
        // Korean, English and Japanese each open their own community page; any other language
        // falls back to the same page as English.
        switch (LocalizationDB.language)
        {
            case SupportLanguage.Korean:
                UnityEngine.Application.OpenURL("http://cafe.example/community");
                break;
            case SupportLanguage.English:
                UnityEngine.Application.OpenURL("http://community.example");
                break;
            case SupportLanguage.Japanese:
                UnityEngine.Application.OpenURL("https://social.example/community_jp");
                break;
            default:
                UnityEngine.Application.OpenURL("http://community.example");
                break;
        }
    }

    public static void GoToWebHelpShift()
    {
        UnityEngine.Application.OpenURL("https://support.example");
    }

    public static void NoAction()
    {
    }
    /// <summary>
    /// Lobby Atlas Unload 로직, 불필요한 Atlas Texture 를 Resources 로 부터 Unbind 시키며 UnloadUnusedAssets 까지 수행
    /// </summary>
    public static void UnloadAtlasLobby()
    {
        // Only the five LobbyUI materials are unbound; Character_Profile_Atlas, Text, Common and
        // StatusIcons stay bound because the ingame set uses them too.
        ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Lobby");
        UnbindAtlasTexture(LobbyUI_1st);
        UnbindAtlasTexture(LobbyUI_2nd);
        UnbindAtlasTexture(LobbyUI_3rd);
        UnbindAtlasTexture(LobbyUI_4th);
        UnbindAtlasTexture(LobbyUI_5th);

        // Runs after all five unbinds, so one pass frees the textures they released.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Material 을 전달받아 이름에 따른 Atlas Texture 를 AssetBundle 로 부터 Bind 시킨다.
    /// </summary>
    public static void BindAtlasTexture(Material targetMaterial, string textureName)
    {
        // mainTexture 가 null 이 아니라면(이미 로드가 되어 있다면) 별도 동작을 취하지 않고 리턴
        if (targetMaterial.mainTexture != null)
        {
            return;
        }

        // Only a material with no texture reaches this line, so calling a Load method twice
        // attaches each texture once; e.g. moving from Lobby to Ingame skips Common and
        // StatusIcons, which are still bound.
        targetMaterial.mainTexture = ModelEncoder.LoadAssetBundleAtlasTexture(textureName);
    }

    /// <summary>
    /// Material 을 전달받아 미리 정한 Path 에 따른 Atlas Texture 를 Resources 로 부터 Unbind 시킨다.
    /// </summary>
    public static void UnbindAtlasTexture(Material targetMaterial)
    {
        // Returning on null lets the Unload methods be called whether or not the textures are
        // currently bound.
        if (targetMaterial.mainTexture == null)
        {
            return;
        }
        // Unload.
        Resources.UnloadAsset(targetMaterial.mainTexture);
        // Clearing the reference after the unload is what makes BindAtlasTexture fetch the texture
        // again next time, since it skips any material that still has one.
        targetMaterial.mainTexture = null;
    }

    /// <summary>
    /// Ingame 에서 Particle 사용시에 Shader 를 Assetbundle 로 부터 가져와서 Bind
    /// </summary>
    public static void BindParticleShader()
    {
        // initShader makes this a one-time step for the process; later calls only log a warning.
        if(initShader == true)
        {
            ArchLogger.Warning("[GlobalData.BindParticleShader] Already Bind Particle Shaders");
            return;
        }

        initShader = true;

        List<Material> materials = ModelEncoder.LoadAllAssetBundleParticleMaterial();
        for (int i = 0; i < materials.Count; i++)
        {
            // Replaces each asset-bundle material's shader with the one Shader.Find returns for
            // the same name.
            materials[i].shader = Shader.Find(materials[i].shader.name);
        }
    }

    /// <summary>
    /// Lobby Atlas 를 로드함
    /// </summary>
    public static void LoadAtlasLobby()
    {
        ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Lobby");
        // The Text atlas object is fetched anew on every call, unlike the textures below, and is
        // pointed at the shared Text material whose texture is bound further down.
        GlobalData.TextAtlas = ModelEncoder.LoadAssetBundleAtlasObject("Text");
        GlobalData.TextAtlas.spriteMaterial = GlobalData.Text;

        BindAtlasTexture(LobbyUI_1st, "LobbyUI_1st");
        BindAtlasTexture(LobbyUI_2nd, "LobbyUI_2nd");
        BindAtlasTexture(LobbyUI_3rd, "LobbyUI_3rd");
        BindAtlasTexture(LobbyUI_4th, "LobbyUI_4th");
        BindAtlasTexture(LobbyUI_5th, "LobbyUI_5th");
        BindAtlasTexture(Character_Profile_Atlas, "Character_Profile_Atlas");

        BindAtlasTexture(Text, "Text");
        BindAtlasTexture(Common, "Common");
        BindAtlasTexture(StatusIcons, "StatusIcons");
    }

    /// <summary>
    /// Ingame Atlas 를 Unload 함
    /// </summary>
    public static void UnloadAtlasIngame()
    {
        ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Ingame");
        UnbindAtlasTexture(AttackEffect);
        UnbindAtlasTexture(EffectTotal);
        UnbindAtlasTexture(EventEffect);
        UnbindAtlasTexture(IngameUI_1st);
        UnbindAtlasTexture(IngameUI_2nd);

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Ingame Atlas 를 로드함
    /// </summary>
    public static void LoadAtlasIngame()
    {
        ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Ingame");
        GlobalData.TextAtlas = ModelEncoder.LoadAssetBundleAtlasObject("Text");
        GlobalData.TextAtlas.spriteMaterial = GlobalData.Text;

        BindAtlasTexture(AttackEffect, "AttackEffect");
        BindAtlasTexture(Character_Profile_Atlas, "Character_Profile_Atlas");
        BindAtlasTexture(EffectTotal, "EffectTotal");
        BindAtlasTexture(EventEffect, "EventEffect");
        BindAtlasTexture(IngameUI_1st, "IngameUI_1st");
        BindAtlasTexture(IngameUI_2nd, "IngameUI_2nd");

        BindAtlasTexture(Common, "Common");
        BindAtlasTexture(StatusIcons, "StatusIcons");

        BindAtlasTexture(Text, "Text");

        // Runs after the atlas binds; only the first ingame load rebinds shaders, since
        // BindParticleShader checks initShader.
        BindParticleShader();
    }

    public static void SetTexture(UITexture _Obj, Texture2D _Texture)
    {
        // A texture already on the UITexture is released through Resources.UnloadAsset before the
        // new one is assigned, so the old texture must not be in use elsewhere.
        if(_Obj.mainTexture != null)
        {
            Resources.UnloadAsset(_Obj.mainTexture);
            _Obj.mainTexture = null;
        }
            
        _Obj.mainTexture = _Texture;
    }

    /* 아래는 별도로 추가되어지는 Scene 변경 로직이다. */ 
    public static void LoadLobbyScene()
    {
        // The same swap runs again inside LoadScene when Lobby is not active; on that second pass
        // each texture is already unbound or bound and returns early, though the Text atlas object
        // is fetched again.
        GlobalData.UnloadAtlasIngame();
        GlobalData.LoadAtlasLobby();
        GlobalData.LoadScene(SceneName.Lobby);
    }

    public static void LoadTitleScene()
    {
        // When Title is already active the scene is not reloaded; the running SceneTitle instance
        // re-initialises the app instead, and atlas textures are left as they are.
        if (IsLoadedScene(SceneName.Title))
        {
            MonoBehaviourInstance<SceneTitle>.Instance.InitApp();
        }
        else
        {
            // Both sets are unbound and neither is loaded, since LoadScene has no atlas case for
            // Title.
            GlobalData.UnloadAtlasIngame();
            GlobalData.UnloadAtlasLobby();
            GlobalData.LoadScene(SceneName.Title);
        }
    }

    public static void LoadScene(SceneName _sceneName)
    {
        // Textures are swapped before the synchronous load, so the new scene starts with its
        // atlases bound; e.g. going to Story unbinds the LobbyUI materials and binds the ingame
        // set.
        if (!IsLoadedScene(_sceneName))
        {
            switch (_sceneName)
            {
                case SceneName.Lobby:
                    GlobalData.UnloadAtlasIngame();
                    GlobalData.LoadAtlasLobby();
                    if (Ingame_Socket.Instance != null)
                    {
                        // Leaving for Lobby also tears down the ingame socket when one exists,
                        // passing 0.1f to DestroySocket.
                        Ingame_Socket.Instance.DestroySocket(0.1f);
                    }
                    break;
                case SceneName.Ingame:
                case SceneName.Observer:
                case SceneName.Story:
                    GlobalData.UnloadAtlasLobby();
                    GlobalData.LoadAtlasIngame();
                    break;
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(_sceneName.ToString());
        }
        else
        {
            // When the scene is already active only Title reacts, by re-initialising the app;
            // other scenes are left untouched.
            switch (_sceneName)
            {
                case SceneName.Title:
                    MonoBehaviourInstance<SceneTitle>.Instance.InitApp();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the SceneManager operation, or null when the scene is already active, so callers
    /// must check for null before waiting on it.
    /// </summary>
    public static AsyncOperation LoadSceneAsync(SceneName _sceneName)
    {
        if (!IsLoadedScene(_sceneName))
        {
            switch (_sceneName)
            {
                case SceneName.Lobby:
                    GlobalData.UnloadAtlasIngame();
                    GlobalData.LoadAtlasLobby();
                    if (Ingame_Socket.Instance != null)
                    {
                        Ingame_Socket.Instance.DestroySocket(0.1f);
                    }
                    break;
                case SceneName.Ingame:
                case SceneName.Observer:
                case SceneName.Story:
                    GlobalData.UnloadAtlasLobby();
                    GlobalData.LoadAtlasIngame();
                    break;
            }
            return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_sceneName.ToString());
        }

        return null;
    }

    // 메소드 overloading
    public static void LoadSceneAsync(string _sceneName)
    {
        // Unlike the SceneName overloads, only "Lobby" and "Ingame" touch atlases here, and only
        // by binding, without unbinding the other set; other names load with no atlas change, and
        // the AsyncOperation is not returned.
        if (!IsLoadedScene(_sceneName))
        {
            switch (_sceneName)
            {
                case "Lobby":
                    GlobalData.LoadAtlasLobby();
                    if (Ingame_Socket.Instance != null)
                    {
                        Ingame_Socket.Instance.DestroySocket(0.1f);
                    }
                    break;
                case "Ingame":
                    GlobalData.LoadAtlasIngame();
                    break;
            }
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_sceneName.ToString());
        }

    }

    public static void LoadScene(string _sceneName)
    {
        // Follows the same atlas rules as the string LoadSceneAsync, but loads synchronously.
        if (!IsLoadedScene(_sceneName))
        {
            switch (_sceneName)
            {
                case "Lobby":
                    GlobalData.LoadAtlasLobby();
                    if (Ingame_Socket.Instance != null)
                    {
                        Ingame_Socket.Instance.DestroySocket(0.1f);
                    }
                    break;
                case "Ingame":
                    GlobalData.LoadAtlasIngame();
                    break;
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(_sceneName.ToString());
        }
    }


    public static void Quit()
    {
        Application.Quit();
    }    

    public static bool IsLoadedScene(SceneName _sceneName)
    {
       // Compares against the active scene only, using the enum member's name, so each SceneName
       // member must match its scene's name exactly.
       return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == _sceneName.ToString();
    }

    public static bool IsLoadedScene(string _sceneName)
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == _sceneName;
    }

    public static void OnVibrate()
    {

    }

    #region Search Effect Option Enable, Disable
    public static bool GetSearchOption()
    {
        // A missing key reads as 1, so the search effect is on until the user turns it off; the
        // result is also cached in IsSearchEffectOn.
        if (UnityEngine.PlayerPrefs.GetInt("Search", 1) == 1)
        {
            IsSearchEffectOn = true;
        }
        else
        {
            IsSearchEffectOn = false;
        }

        return IsSearchEffectOn;
    }

    public static void SaveSearchOption(bool flag)
    {
        // Updates the cached flag and stores it as 1 or 0, the values GetSearchOption reads.
        IsSearchEffectOn = flag;
        
        if (IsSearchEffectOn)
        {
            UnityEngine.PlayerPrefs.SetInt("Search", 1);
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt("Search", 0);
        }
    }
    #endregion

    public static void RemoveUserNum()
    {
        // Writes 0 instead of deleting the key; GetUserNum also returns 0 for a missing key, so
        // both states read the same.
        UnityEngine.PlayerPrefs.SetInt("UserNum", 0);

    }

    public static int GetUserNum()
    {
        return UnityEngine.PlayerPrefs.GetInt("UserNum");
    }

    public static void SaveEncryptedUserNum(string userNum)
    {
        UnityEngine.PlayerPrefs.SetString("EncryptedUserNum", userNum);
    }

    public static string GetEncryptedUserNum()
    {
        return UnityEngine.PlayerPrefs.GetString("EncryptedUserNum");
    }

    public static void RemoveEncryptedUserNum()
    {
        UnityEngine.PlayerPrefs.SetString("EncryptedUserNum", string.Empty);
    }

    /// <summary>
    /// 새 샵을 읽었는가?
    /// </summary>
    /// <returns>true if read, false if not</returns>
    public static bool IsReadNewShop()
    {
        // Any stored value other than 1, including a missing key read as 0, counts as not read.
        if (UnityEngine.PlayerPrefs.GetInt("ReadNewShop") == 1)
        {
            return true;
        }

        return false;
    }

    public static void SaveNewShop(bool isRead)
    {
        if (isRead)
        {
            UnityEngine.PlayerPrefs.SetInt("ReadNewShop", 1);
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt("ReadNewShop", 0);
        }
    }
}
