/*
 * Grays a sprite by setting its RGB to 0.5 and keeping alpha, or sets it back to white.
 * IsGrayScale checks for exactly 0.5, so any other tint reads as not gray.
 */
using UnityEngine;

public static class UISpriteExtension
{
    const float grayLevel = 0.5f;

    public static void GrayScale(this UISprite sprite, bool isGray)
    {
        float level = isGray ? grayLevel : 1f;
        sprite.color = new Color(level, level, level, sprite.color.a);
    }

    public static bool IsGrayScale(this UISprite sprite)
    {
        return sprite.color.r == grayLevel && sprite.color.g == grayLevel && sprite.color.b == grayLevel;
    }
}
