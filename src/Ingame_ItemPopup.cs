/*
 * A Closable popup. SetItemBasic fills the icon, name, quantity and attack labels and hides the
 * action button. SetItemBtnStatus, called after it, shows that button for an inventory item. The
 * button sends a use request for the stored item through the socket, when a socket exists, and
 * then closes the popup through the main collider.
 */
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// Popup of one item: icon, name, quantity and attack, with the use / equip button for an inventory item.
/// </summary>
public class Ingame_ItemPopup : Ingame_Panel<Ingame_ItemPopup>
{
    public enum PopupType
    {
        Inventory
    }

    private UITexture icon;
    private UILabel nameLabel;
    private UILabel quantityLabel;
    private UILabel offenceLabel;
    private GameObject useButton;
    private UILabel useLabel;
    private FieldItem fieldItem;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        icon = GameUtil.Bind<UITexture>(transform, "Texture_Icon");
        nameLabel = GameUtil.Bind<UILabel>(transform, "Label_Name");
        quantityLabel = GameUtil.Bind<UILabel>(transform, "Label_Quantity");
        offenceLabel = GameUtil.Bind<UILabel>(transform, "Label_Atk");
        useButton = transform.FindChild("Btn_Use").gameObject;
        useLabel = GameUtil.Bind<UILabel>(useButton.transform, "Label");
    }

    public void SetItemBasic(FieldItem item, bool showQuantity)
    {
        fieldItem = item;
        ItemData data = item.ItemData;
        icon.mainTexture = data.GetIconTexture();
        nameLabel.text = data.GetItemName();
        // The quantity shows only when it is asked for and the item stacks: 5 of a stackable item
        // gives x5, and any other case gives an empty label.
        quantityLabel.text = showQuantity && data.IsStackableItem() ? "x" + item.quantity : string.Empty;
        // An item whose base offence is not positive gets an empty attack label.
        offenceLabel.text = data.baseOffence > 0 ? string.Format(LocalizationDB.Dynamic("공격력 {0}"), data.baseOffence) : string.Empty;
        useButton.SetActive(false);
    }

    public void SetItemBtnStatus(PopupType type, FieldItem item)
    {
        if (type == PopupType.Inventory)
        {
            // The label key depends on whether the item can be equipped.
            useLabel.text = LocalizationDB.Dynamic(item.ItemData.IsEquipable() ? "장착" : "사용");
            useButton.SetActive(true);
        }
    }

    public void OnClickUse()
    {
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        if (Ingame_Socket.Instance != null)
        {
            // Uses the item that SetItemBasic stored; without that call, fieldItem is null here.
            Ingame_Socket.Instance.UseItem(fieldItem.fieldItemCode);
        }
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
    }
}
