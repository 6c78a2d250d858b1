/*
 * Shows one icon per status effect type in a grid, each cloned from a hidden template. The
 * activated event reuses or creates the type's icon and sets its sprite, the deactivated event
 * destroys it, and each change repositions the grid. It subscribes to the in-game event manager in
 * _Awake, so Ingame.inst must already exist at that point.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// The player's status effect icons: one per active effect, added and removed with the status events.
/// </summary>
public class PanelStatusIcon : MonoBehaviourInstance<PanelStatusIcon>
{
    private UIGrid grid;
    private GameObject template;
    private readonly Dictionary<StatusEffectType, GameObject> icons = new Dictionary<StatusEffectType, GameObject>();

    protected override void _Awake()
    {
        grid = GameUtil.Bind<UIGrid>(transform, "Grid");
        template = transform.FindChild("IconTemplate").gameObject;
        // The template stays hidden so it never shows as an icon itself; its clones are switched
        // on in AddIcon.
        template.SetActive(false);
        Ingame.inst.eventManager.OnStatusEffectActivated += AddIcon;
        Ingame.inst.eventManager.OnStatusEffectDeactivated += RemoveIcon;
    }

    public void Reposition()
    {
        grid.Reposition();
    }

    private void AddIcon(StatusEffect statusEffect)
    {
        GameObject icon;
        // An effect type already shown keeps its icon and only gets the new sprite, so a repeated
        // activation adds no second icon.
        if (!icons.TryGetValue(statusEffect.statusEffectType, out icon))
        {
            icon = NGUITools.AddChild(grid.gameObject, template);
            icons.Add(statusEffect.statusEffectType, icon);
        }
        icon.SetActive(true);
        icon.GetComponent<UISprite>().spriteName = statusEffect.GetIconSprite();
        Reposition();
    }

    private void RemoveIcon(StatusEffectType statusEffectType)
    {
        GameObject icon;
        if (icons.TryGetValue(statusEffectType, out icon))
        {
            icons.Remove(statusEffectType);
            icon.SetActive(false);
            Destroy(icon);
            Reposition();
        }
    }
}
