/// <summary>
/// The contents of a basic popup: its button count, title and message, and the texts of its confirm
/// and cancel buttons.
/// </summary>
public class SimplePopup
{
    public ButtonCountType buttonCountType;
    public string title;
    public string message;
    public string okText;
    public string cancelText;

    public SimplePopup(ButtonCountType buttonCountType, string title, string message, string okText, string cancelText)
    {
        this.buttonCountType = buttonCountType;
        this.title = title;
        this.message = message;
        this.okText = okText;
        this.cancelText = cancelText;
    }
}
