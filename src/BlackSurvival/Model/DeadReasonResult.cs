/*
 * Why a character died; GiveUp is the only reason defined.
 */
namespace BlackSurvival.Model
{
    public class DeadReasonResult
    {
        public enum Type
        {
            GiveUp
        }

        public Type type;

        public DeadReasonResult(Type type)
        {
            this.type = type;
        }
    }
}
