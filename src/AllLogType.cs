/// <summary>
/// Kinds of action-log entry; LOG is the only one defined.
/// </summary>
public enum AllLogType
{
    LOG,
}
