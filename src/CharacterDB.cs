using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character skins: their pictures and portrait placement, by skin type.
/// </summary>
public class CharacterDB
{
    private readonly List<CharacterPivotData> pivots;

    public CharacterDB(List<CharacterPivotData> pivots)
    {
        this.pivots = pivots;
    }

    public Texture2D GetSkinTexture(int characterSkinType)
    {
        return Resources.Load<Texture2D>(string.Format("Textures/Character/Skin_{0}", characterSkinType));
    }

    /// <summary>
    /// Logs and gives null for an unknown skin.
    /// </summary>
    public CharacterPivotData FindPivotData(int characterSkinType)
    {
        var data = pivots.Find(x => x.characterSkinType == characterSkinType);
        if (data == null)
        {
            ArchLogger.Error("[CharacterDB.FindPivotData] Failed to find skin: {0}", characterSkinType);
        }
        return data;
    }
}
