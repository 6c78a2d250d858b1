/*
 * A field character status type that declares no fields or methods.
 */
namespace BlackSurvival.Model
{
    public class FieldCharacterStatus
    {
    }
}
