/*
 * A Closable popup that its setup calls fill before it opens: the name and owner labels, a
 * portrait from the monster or character table, and up to six item slots. The given items are kept
 * until the panel closes. On close, a non-empty list goes to the remember box under the corpse
 * label, and an empty list replaces it.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// The corpse of a defeated enemy: its name, picture and dropped items, which go to the remember box when the panel
/// closes.
/// </summary>
public class Ingame_Corpse : Ingame_Panel<Ingame_Corpse>
{
    private const int SLOT_COUNT = 6;

    private UILabel nameLabel;
    private UILabel ownerLabel;
    private UITexture portrait;
    private readonly GameObject[] slots = new GameObject[SLOT_COUNT];
    private List<FieldItem> items = new List<FieldItem>();

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        nameLabel = GameUtil.Bind<UILabel>(transform, "Label_Name");
        ownerLabel = GameUtil.Bind<UILabel>(transform, "Label_Owner");
        portrait = GameUtil.Bind<UITexture>(transform, "Texture_Corpse");
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            // The slots are found as Items/Item_0 to Items/Item_5; a missing child throws at this
            // line.
            slots[i] = transform.FindChild(string.Format("Items/Item_{0}", i)).gameObject;
        }
    }

    public void SetupCorpseName(int monsterClass, string ownerNickname)
    {
        SetupCorpseName(GameDB.monster.GetName(monsterClass), ownerNickname);
    }

    public void SetupCorpseName(string name, string ownerNickname)
    {
        nameLabel.text = string.Format(LocalizationDB.Dynamic("{0}의 시체"), name);
        ownerLabel.text = ownerNickname;
    }

    public void SetupCorpseMonster(int monsterClass)
    {
        portrait.mainTexture = GameDB.monster.GetFullTexture(monsterClass);
    }

    public void SetupCorpsePlayer(int skinType)
    {
        portrait.mainTexture = GameDB.character.GetSkinTexture(skinType);
    }

    public void SetupCorpseItems(List<FieldItem> items)
    {
        // Null is stored as an empty list, so RefreshItems and OnClosed can always read Count.
        this.items = items != null ? items : new List<FieldItem>();
        RefreshItems();
    }

    protected override void OnClosed()
    {
        if (items.Count > 0)
        {
            Ingame_Panel<Ingame_RememberBox>.inst.Remember(nameLabel.text, items);
            // Replacing the list means that closing again does not remember the same items twice.
            items = new List<FieldItem>();
        }
    }

    private void RefreshItems()
    {
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            // Example: three items show slots 0 to 2 and hide slots 3 to 5. Items after the sixth
            // are not shown.
            bool hasItem = i < items.Count;
            slots[i].SetActive(hasItem);
            if (hasItem)
            {
                GameUtil.Bind<UITexture>(slots[i].transform, "Icon").mainTexture = items[i].ItemData.GetIconTexture();
                GameUtil.Bind<UILabel>(slots[i].transform, "Label").text = items[i].GetFieldCompleteName();
            }
        }
    }
}
