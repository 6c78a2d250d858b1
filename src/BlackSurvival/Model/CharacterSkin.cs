/*
 * A character skin type that declares no fields or methods.
 */
namespace BlackSurvival.Model
{
    public class CharacterSkin
    {
    }
}
