/*
 * Indexes item data by code for lookup and icon loading. An unknown code is logged and gives null,
 * and GetIconTexture then gives null as well.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class ItemDB
{
    private readonly Dictionary<int, ItemData> items = new Dictionary<int, ItemData>();

    public ItemDB(List<ItemData> items)
    {
        foreach (var item in items)
        {
            // If two entries share a code, the later one replaces the earlier.
            this.items[item.code] = item;
        }
    }

    /// <summary>
    /// Logs and gives null for an unknown code.
    /// </summary>
    public ItemData Find(int code)
    {
        ItemData item;
        if (!items.TryGetValue(code, out item))
        {
            ArchLogger.Error("[ItemDB.Find] Failed to find item: {0}", code);
        }
        return item;
    }

    public Texture2D GetIconTexture(int code)
    {
        ItemData item = Find(code);
        return item != null ? item.GetIconTexture() : null;
    }
}
