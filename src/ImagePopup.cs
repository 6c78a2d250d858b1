/// <summary>
/// A SimplePopup that also carries a description text and the name of an image, alongside its
/// title, message and button texts.
/// </summary>
public class ImagePopup : SimplePopup
{
    public string desc;
    public string imageName;

    public ImagePopup(ButtonCountType buttonCountType, string title, string message, string desc, PopupImageFormat imageFormat, string imageName, string okText, string cancelText)
        : base(buttonCountType, title, message, okText, cancelText)
    {
        this.desc = desc;
        this.imageName = imageName;
    }
}
