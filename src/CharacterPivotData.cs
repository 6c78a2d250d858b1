/// <summary>
/// Where a character skin's picture sits in the in-game portrait.
/// </summary>
public class CharacterPivotData
{
    public int characterSkinType;
    public float ingamePivotX;
    public float ingamePivotY;
    public float ingameScaleX = 1f;
}
