using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads UI art from the downloaded bundles: atlas textures from "Atlas" (the localized Text atlas
/// from "TextAtlas"), atlas objects from "<name>Atlas", particle materials from "Particle".
/// </summary>
public static class ModelEncoder
{
    public static Texture2D LoadAssetBundleAtlasTexture(string name)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>(name == "Text" ? "TextAtlas" : "Atlas", name);
    }

    public static UIAtlas LoadAssetBundleAtlasObject(string name)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<GameObject>(name + "Atlas", name).GetComponent<UIAtlas>();
    }

    public static List<Material> LoadAllAssetBundleParticleMaterial()
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAllFrom<Material>("Particle");
    }
}
