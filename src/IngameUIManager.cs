/*
 * Binds the tooltip and the character info card from its children on awake and hides both, then
 * exposes show and hide calls; the casting calls go to the CastingUI instance. OpenCharInfo works
 * as a toggle. If the card is showing, the call hides it. Otherwise it fills the labels from the
 * current match's player and then shows the card.
 */
using System;
using UnityEngine;

/// <summary>
/// Front for the HUD's shared overlays: the tooltip, the casting bar and the character info card.
/// </summary>
public class IngameUIManager : MonoBehaviourInstance<IngameUIManager>
{
    private PanelTooltip tooltip;
    private GameObject charInfo;

    protected override void _Awake()
    {
        tooltip = GameUtil.Bind<PanelTooltip>(transform, "Tooltip");
        tooltip.gameObject.SetActive(false);
        charInfo = transform.FindChild("CharInfo").gameObject;
        charInfo.SetActive(false);
    }

    public void ShowTooltip(string text, Vector2 position, float duration, PanelTooltip.ArrowDirection direction)
    {
        tooltip.Show(text, position, duration);
    }

    public void HideTooltip()
    {
        tooltip.Hide();
    }

    public void ShowCastingUI(float time, string icon, string text, Action callback, bool isForceCancel)
    {
        MonoBehaviourInstance<CastingUI>.inst.Show(time, icon, text, callback, CastingType.SKILL);
    }

    public void HideCastingUI()
    {
        MonoBehaviourInstance<CastingUI>.inst.Hide();
    }

    /// <summary>
    /// Toggles the card with the player's nickname, level, attack, defence, health and stamina.
    /// </summary>
    public void OpenCharInfo()
    {
        if (charInfo.activeSelf)
        {
            charInfo.SetActive(false);
            return;
        }

        // A running match is needed here, because Ingame.inst and its player's field character are
        // read directly.
        var player = Ingame.inst.player;
        Transform card = charInfo.transform;
        GameUtil.Bind<UILabel>(card, "Label_Name").text = player.fieldCharacter.userNickname;
        GameUtil.Bind<UILabel>(card, "Label_Level").text = "Lv." + player.fieldCharacter.characterAbility.level;
        // Offence and defence are cast to int, which drops any fraction, so 12.7 shows as 12.
        GameUtil.Bind<UILabel>(card, "Label_Atk").text = ((int)player.fieldCharacter.CharacterOffence).ToString();
        GameUtil.Bind<UILabel>(card, "Label_Dfn").text = ((int)player.fieldCharacter.CharacterDefence).ToString();
        // Example: health 45.9 of 100 shows as 45 / 100.
        GameUtil.Bind<UILabel>(card, "Label_Health").text = string.Format("{0} / {1}", (int)player.GetHealth(), (int)player.GetMaxHealth());
        GameUtil.Bind<UILabel>(card, "Label_Stamina").text = string.Format("{0} / {1}", (int)player.GetStamina(), (int)player.GetMaxStamina());
        // The card is shown only after every label is filled.
        charInfo.SetActive(true);
    }
}
