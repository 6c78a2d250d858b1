/// <summary>
/// One notice: its id, its notice type and its small image name.
/// </summary>
public class Notice
{
    public int id;
    public NoticeType type;
    public string smallSizeImage;
}
