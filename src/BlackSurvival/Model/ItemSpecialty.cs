namespace BlackSurvival.Model
{
    public enum ItemSpecialty
    {
        NONE
    }
}
