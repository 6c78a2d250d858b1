namespace BlackSurvival.Model
{
    /// <summary>
    /// Item codes by name; any other code is still a valid value.
    /// </summary>
    public enum Item
    {
        None = 0
    }
}
