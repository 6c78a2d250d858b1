/*
 * A character described only by its character class number.
 */
namespace BlackSurvival.Model
{
    public class Character
    {
        public int characterClass;
    }
}
