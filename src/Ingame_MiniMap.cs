/*
 * Subscribes Refresh to the match's field-update event on awake, so Ingame.inst has to exist
 * before this panel wakes. It unsubscribes on destroy if a match is still set. Refresh walks the
 * children of Map and reads each area's counts from the stored field result.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The field map: each area button "Area_&lt;fieldType&gt;" under "Map" shows its area's name and the characters and
/// monsters the last field reply located there; a click moves there.
/// </summary>
public class Ingame_MiniMap : Ingame_Panel<Ingame_MiniMap>
{
    private Transform map;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        map = transform.FindChild("Map");
        Ingame.inst.eventManager.OnUpdateField += Refresh;
    }

    protected override void _OnDestroy()
    {
        if (Ingame.inst != null)
        {
            Ingame.inst.eventManager.OnUpdateField -= Refresh;
        }
    }

    public void OnClickArea(GameObject area)
    {
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.Move(GetFieldType(area.transform));
        }
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
    }

    private void Refresh()
    {
        var fieldResult = Ingame.inst.game.fieldResult;
        foreach (Transform area in map)
        {
            int fieldType = GetFieldType(area);
            GameUtil.Bind<UILabel>(area, "Label").text = GameDB.fieldType.Find(fieldType).Name;
            int characters = GetCount(fieldResult.charLocation, fieldType);
            int monsters = GetCount(fieldResult.monsterLocation, fieldType);
            // Example: two characters and no monsters give 2 / 0. With none of either, the label
            // is empty.
            GameUtil.Bind<UILabel>(area, "Label_Count").text = characters + monsters > 0 ? string.Format("{0} / {1}", characters, monsters) : string.Empty;
        }
    }

    private static int GetCount(Dictionary<int, int> location, int fieldType)
    {
        int count;
        // A null dictionary, or an area missing from it, counts as zero.
        return location != null && location.TryGetValue(fieldType, out count) ? count : 0;
    }

    private static int GetFieldType(Transform area)
    {
        // Takes the text after the first underscore, so Area_7 gives 7; a name without a number in
        // that place throws.
        return int.Parse(area.name.Split('_')[1]);
    }
}
