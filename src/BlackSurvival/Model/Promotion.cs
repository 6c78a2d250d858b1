/*
 * Promotion identified only by its id string.
 */
namespace BlackSurvival.Model
{
    public class Promotion
    {
        public string promotionId;
    }
}
