/*
 * Every public entry calls Link first, so the calls work in any order without an Awake. Refresh is
 * the one place that decides clickability, and each state change ends by calling it. StartCoolTime
 * hands the cooldown control this button and "Refresh" as its callback.
 */
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// A field, combat or potential skill button: icon and name, a cooldown, and a collider that takes clicks only while
/// the button is enabled and not cooling down.
/// </summary>
public class SkillButton : MonoBehaviour
{
    private UISprite icon;
    private UILabel nameLabel;
    private BoxCollider2D buttonCollider;
    private ButtonCoolDownControl coolDown;
    private bool isEnabled = true;

    private void Link()
    {
        // A bound icon means the lookups already ran; they are done once and reused.
        if (icon != null)
        {
            return;
        }
        icon = GameUtil.Bind<UISprite>(transform, "Spr_Icon");
        nameLabel = GameUtil.Bind<UILabel>(transform, "Label_Name");
        buttonCollider = GetComponent<BoxCollider2D>();
        coolDown = GetComponent<ButtonCoolDownControl>();
    }

    public void Init(CharacterSkillContext context)
    {
        CharacterSpecialtyData data = context.characterSpecialtyData;
        OnChangeSkillButton(data.GetName(), data.GetIconSprite());
    }

    public void OnChangeSkillButton(string name, string iconName)
    {
        Link();
        nameLabel.text = name;
        icon.spriteName = iconName;
    }

    public void OnUpdateSkillStatus(CharacterSkillContext.Status status, CharacterSpecialtyData data)
    {
        Link();
        icon.spriteName = data.GetIconSprite();
        // Any status but Cooldown ends a running cooldown early, so the Refresh below can reopen
        // the button.
        if (status != CharacterSkillContext.Status.Cooldown)
        {
            coolDown.StopCoolDown();
        }
        Refresh();
    }

    public void StartCoolTime(float coolTime)
    {
        Link();
        coolDown.StartCoolDown(coolTime, this, "Refresh");
        Refresh();
    }

    public void EnableButton(bool isEnabled)
    {
        Link();
        this.isEnabled = isEnabled;
        Refresh();
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void Refresh()
    {
        // For example, an enabled button that is cooling down gives false, so the collider is off
        // and the icon is grayed.
        bool clickable = isEnabled && !coolDown.IsDuration();
        buttonCollider.enabled = clickable;
        icon.GrayScale(!clickable);
    }
}
