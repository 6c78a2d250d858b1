/*
 * Runs a queue of popups through one shared window. Each request becomes an entry holding the
 * popup, its OK and Cancel actions and an optional price or input field; the first entry is drawn
 * at once and later ones wait. A click on either button removes the front entry, draws the next
 * one if any, and only then runs the clicked button's action, so a popup opened from that action
 * goes behind any still waiting. InitConnectObject binds the window parts and routes both buttons
 * to OnClickPopUp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

/// <summary>
/// One popup window under "Obj_PopUp"; popups asked for while one is open wait in order. The OK and
/// Cancel buttons send OnClickPopUp through their UIButtonMessage.
/// </summary>
public class PopUpControl : MonoBehaviour
{
    public static PopUpControl inst;

    /// <summary>
    /// The last code made by InputPopup; each random-code request replaces it, even while an
    /// earlier input popup is still queued.
    /// </summary>
    public string randomCode;

    private class Entry
    {
        public SimplePopup popup;
        public Action ok;
        public Action cancel;
        public bool isInput;
        public string price;
        public PurchaseMethod purchaseMethod;
    }

    private readonly List<Entry> queue = new List<Entry>();
    private GameObject objWindow;
    private UILabel lbTitle;
    private UILabel lbMessage;
    private UILabel lbDesc;
    private UISprite sprImage;
    private GameObject objPrice;
    private UILabel lbPrice;
    private UISprite sprCurrency;
    private UIInput input;
    private UILabel lbOk;
    private GameObject btnCancel;
    private UILabel lbCancel;

    void Awake()
    {
        inst = this;
        InitConnectObject();
    }

    public void InitConnectObject()
    {
        Transform window = transform.FindChild("Obj_PopUp");
        objWindow = window.gameObject;
        lbTitle = window.FindChild("Label_Title").GetComponent<UILabel>();
        lbMessage = window.FindChild("Label_Message").GetComponent<UILabel>();
        lbDesc = window.FindChild("Label_Desc").GetComponent<UILabel>();
        sprImage = window.FindChild("Sprite_Image").GetComponent<UISprite>();
        objPrice = window.FindChild("Obj_Price").gameObject;
        lbPrice = objPrice.transform.FindChild("Label_Price").GetComponent<UILabel>();
        sprCurrency = objPrice.transform.FindChild("Sprite_Currency").GetComponent<UISprite>();
        input = window.FindChild("Input").GetComponent<UIInput>();
        GameObject btnOk = window.FindChild("Btn_PopUp_OK").gameObject;
        btnCancel = window.FindChild("Btn_PopUp_Cancel").gameObject;
        lbOk = btnOk.transform.FindChild("Label").GetComponent<UILabel>();
        lbCancel = btnCancel.transform.FindChild("Label").GetComponent<UILabel>();
        ConnectButton(btnOk);
        ConnectButton(btnCancel);
        // A repeat call keeps the queued entries: the front one is redrawn, otherwise the window
        // is hidden.
        if (queue.Count > 0)
            Show(queue[0]);
        else
            objWindow.SetActive(false);
    }

    private void ConnectButton(GameObject button)
    {
        UIButtonMessage message = button.GetComponent<UIButtonMessage>();
        message.target = gameObject;
        message.functionName = "OnClickPopUp";
    }

    public void Alert(string title, string message, Action callback = null)
    {
        // The OK text is a localisation key translated when drawn; the empty cancel text is never
        // shown, since a one-button popup hides Cancel.
        Push(new Entry { popup = new SimplePopup(ButtonCountType.ONE, title, message, "확인", string.Empty), ok = callback });
    }

    public void AlertNoCallback(string message)
    {
        Alert(LocalizationDB.Dynamic("알림"), message, null);
    }

    public void Error(string title, string message, Action callback)
    {
        // Error shows the same one-button popup as Alert.
        Alert(title, message, callback);
    }

    public void TwoButtonAlert(string title, string message, Action ok, Action cancel)
    {
        Open(new SimplePopup(ButtonCountType.TWO, title, message, "확인", "취소"), ok, cancel);
    }

    public void CustomSimplePopup(ButtonCountType buttonCountType, string title, string message, string okText, string cancelText, Action ok, Action cancel = null)
    {
        Open(new SimplePopup(buttonCountType, title, message, okText, cancelText), ok, cancel);
    }

    public void Open(SimplePopup popup, Action ok, Action cancel)
    {
        Push(new Entry { popup = popup, ok = ok, cancel = cancel });
    }

    public void PurcharseSpritePopup(string title, string name, string desc, string price, PurchaseMethod purchaseMethod, string imageName, Action ok)
    {
        Push(new Entry
        {
            popup = new ImagePopup(ButtonCountType.TWO, title, name, desc, PopupImageFormat.SPRITE, imageName, "구매", "취소"),
            ok = ok,
            price = price,
            purchaseMethod = purchaseMethod
        });
    }

    /// <summary>
    /// With isRandomCode a new code is made and shown; the player must type it back
    /// (Lobby_Setting_Main.ValidationInitRandomCode checks it).
    /// </summary>
    public void InputPopup(string title, string buttonText, bool isRandomCode, Action ok, Action cancel)
    {
        string message = string.Empty;
        if (isRandomCode)
        {
            // Range with int bounds leaves out the upper one, so the code is a four-digit number
            // from 1000 to 9999.
            randomCode = UnityEngine.Random.Range(1000, 10000).ToString();
            // The field is cleared now, even when this popup has to wait behind others in the
            // queue.
            ClearInput();
            message = LocalizationDB.StringFormat("초기화 코드 {0}을(를) 입력해주세요.", randomCode);
        }
        Push(new Entry { popup = new SimplePopup(ButtonCountType.TWO, title, message, buttonText, "취소"), ok = ok, cancel = cancel, isInput = true });
    }

    public string GetInputValue()
    {
        return input.value;
    }

    public void ClearInput()
    {
        input.value = string.Empty;
    }

    private void Push(Entry entry)
    {
        queue.Add(entry);
        // Only a first entry is drawn at once; a later one is drawn when clicks have removed those
        // before it.
        if (queue.Count == 1)
            Show(entry);
    }

    private void Show(Entry entry)
    {
        SimplePopup popup = entry.popup;
        ImagePopup image = popup as ImagePopup;
        bool twoButtons = popup.buttonCountType == ButtonCountType.TWO;
        objWindow.SetActive(true);
        lbTitle.text = popup.title;
        lbMessage.text = popup.message;
        lbDesc.text = image != null ? image.desc : string.Empty;
        sprImage.gameObject.SetActive(image != null);
        if (image != null)
            sprImage.spriteName = image.imageName;
        // The price box shows only when the entry has a price, which only PurcharseSpritePopup
        // sets.
        objPrice.SetActive(entry.price != null);
        lbPrice.text = entry.price;
        sprCurrency.spriteName = "Icon_" + entry.purchaseMethod;
        input.gameObject.SetActive(entry.isInput);
        lbOk.text = LocalizationDB.Dynamic(popup.okText);
        // With one button the cancel label is emptied and the button hidden, so only OK can be
        // clicked.
        lbCancel.text = twoButtons ? LocalizationDB.Dynamic(popup.cancelText) : string.Empty;
        btnCancel.SetActive(twoButtons);
        ArchLogger.Log("[PopUp] {0} : {1} {2} [{3}{4}]", popup.title, popup.message, entry.price, lbOk.text, twoButtons ? " / " + lbCancel.text : string.Empty);
    }

    private void OnClickPopUp(GameObject button)
    {
        // A click with nothing queued is ignored.
        if (queue.Count == 0)
            return;

        Entry entry = queue[0];
        queue.RemoveAt(0);
        // The window is hidden first and Show switches it back on when another entry is waiting.
        objWindow.SetActive(false);
        if (queue.Count > 0)
            Show(queue[0]);

        // The sender picks the action: the cancel button runs cancel and any other sender runs ok;
        // an entry without that action just closes.
        Action callback = button == btnCancel ? entry.cancel : entry.ok;
        if (callback != null)
            callback();
    }
}
