/// <summary>
/// The two kinds of notice: promotion and normal.
/// </summary>
public enum NoticeType
{
    PROMOTION,
    NORMAL,
}
