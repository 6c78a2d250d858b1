/// <summary>
/// Button count choice: one or two.
/// </summary>
public enum ButtonCountType
{
    ONE,
    TWO,
}
