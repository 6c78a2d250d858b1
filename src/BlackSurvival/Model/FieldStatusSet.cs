/*
 * One field status, given by its status type.
 */
namespace BlackSurvival.Model
{
    public class FieldStatusSet
    {
        public FieldStatusType statusType;
    }
}
