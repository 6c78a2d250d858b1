public static class PlayModeExtension
{
    /// <summary>
    /// Multiplier of the battle animation times: scenario fights play slower so a new player can follow them.
    /// </summary>
    public static float GetAttackTimeScale(this PlayMode playMode)
    {
        return playMode == PlayMode.SCENARIO ? 1.5f : 1f;
    }
}
