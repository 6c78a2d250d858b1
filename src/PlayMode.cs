public enum PlayMode
{
    /// <summary>
    /// NONE is the default value of an unset field.
    /// </summary>
    NONE,
    SCENARIO,
}
