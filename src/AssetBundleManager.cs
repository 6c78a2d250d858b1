/*
 * Tracks the newest descriptor for each bundle name and caches each opened engine AssetBundle by
 * name, so later loads reuse one open bundle. Registering a new descriptor closes any cached
 * bundle of that name first, so the next load opens the new file. The manager survives scene loads
 * and, when destroyed, unloads every cached bundle and forgets all descriptors.
 */
using System.Collections.Generic;
using UnityEngine;
using Bundle = BlackSurvival.Model.AssetBundle;

/// <summary>
/// Knows the latest bundle of each name (as downloaded) and opens each bundle file once, on the
/// first load from it.
/// </summary>
public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
{
    /// <summary>
    /// Descriptors by bundle name; a later input with the same name replaces the earlier one.
    /// </summary>
    private readonly Dictionary<string, Bundle> latest = new Dictionary<string, Bundle>();
    /// <summary>
    /// Open engine bundles by name, filled lazily by Open on the first load.
    /// </summary>
    private readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

    protected override void OnAwakeSingleton()
    {
        DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroySingleton()
    {
        Clear();
    }

    public void Clear()
    {
        foreach (var bundle in loaded.Values)
        {
            // Unload(false) keeps objects already loaded from the bundle alive while closing the
            // bundle itself.
            bundle.Unload(false);
        }
        loaded.Clear();
        latest.Clear();
    }

    public void InputLatestAssetBundles(List<Bundle> bundles)
    {
        foreach (var bundle in bundles)
        {
            InputLatestAssetBundle(bundle);
        }
    }

    public void InputLatestAssetBundle(Bundle bundle)
    {
        // Closes the old cached bundle before replacing the descriptor, so the next Open reads the
        // new file instead of the stale handle.
        Unload(bundle.name, false);
        latest[bundle.name] = bundle;
    }

    /// <summary>
    /// The file of the named bundle, or "" when it is unknown or not on disk.
    /// </summary>
    public string GetAssetFullPath(string name)
    {
        Bundle bundle;
        if (latest.TryGetValue(name, out bundle) && bundle.IsFileExists)
        {
            return bundle.FullPath;
        }
        return string.Empty;
    }

    public T LoadFrom<T>(string bundleName, string assetName) where T : Object
    {
        var bundle = Open(bundleName);
        return bundle != null ? bundle.LoadAsset<T>(assetName) : null;
    }

    public List<T> LoadAllFrom<T>(string bundleName) where T : Object
    {
        var bundle = Open(bundleName);
        return bundle != null ? new List<T>(bundle.LoadAllAssets<T>()) : new List<T>();
    }

    public void UnLoadLocalizedAssets(List<Bundle> bundles)
    {
        foreach (var bundle in bundles)
        {
            // Unloads with true, destroying assets already loaded from these bundles too; their
            // descriptors stay registered, so a later load reopens the files.
            Unload(bundle.name, true);
        }
    }

    private AssetBundle Open(string name)
    {
        AssetBundle bundle;
        if (loaded.TryGetValue(name, out bundle))
        {
            return bundle;
        }

        Bundle info;
        // An unknown name or a missing file logs an error and yields null, which LoadFrom passes
        // on as null and LoadAllFrom turns into an empty list.
        if (!latest.TryGetValue(name, out info) || !info.IsFileExists)
        {
            ArchLogger.Error("[AssetBundleManager] bundle not available: {0}", name);
            return null;
        }

        bundle = AssetBundle.LoadFromFile(info.FullPath);
        loaded[name] = bundle;
        return bundle;
    }

    private void Unload(string name, bool unloadAllLoadedObjects)
    {
        AssetBundle bundle;
        if (loaded.TryGetValue(name, out bundle))
        {
            bundle.Unload(unloadAllLoadedObjects);
            loaded.Remove(name);
        }
    }
}
