using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlackSurvival.Model
{
    /// <summary>
    /// The bundles installed on this device, by save name; the installed version of each is kept in
    /// PlayerPrefs under that name.
    /// </summary>
    public class AssetBundles
    {
        public static readonly AssetBundles Instance = new AssetBundles();

        private readonly Dictionary<string, AssetBundle> installed = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// The bundles whose file is missing or whose kept version differs; null when the check fails.
        /// </summary>
        public List<AssetBundle> IsUpdateRequired(List<AssetBundle> latestAssetBundles)
        {
            try
            {
                var required = new List<AssetBundle>();
                foreach (var bundle in latestAssetBundles)
                {
                    if (PlayerPrefs.GetInt(bundle.GetSaveName(), -1) == bundle.version && bundle.IsFileExists)
                    {
                        installed[bundle.GetSaveName()] = bundle;
                    }
                    else
                    {
                        required.Add(bundle);
                    }
                }
                return required;
            }
            catch (Exception e)
            {
                ArchLogger.Exception(e);
                return null;
            }
        }

        public void Add(AssetBundle bundle)
        {
            installed[bundle.GetSaveName()] = bundle;
            PlayerPrefs.SetInt(bundle.GetSaveName(), bundle.version);
            PlayerPrefs.Save();
        }

        public List<AssetBundle> GetLocalizedAssets()
        {
            return new List<AssetBundle>(installed.Values).FindAll(x => x.isLocalizedResource);
        }

        /// <summary>
        /// Deletes the localized bundles (file and kept version), so the next start downloads them
        /// in the language chosen then.
        /// </summary>
        public void RemoveLocalizedAssets()
        {
            foreach (var bundle in GetLocalizedAssets())
            {
                bundle.Delete();
                installed.Remove(bundle.GetSaveName());
            }
        }
    }
}
