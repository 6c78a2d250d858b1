/// <summary>
/// Ranks in rising order; FromFamiliarity and GetIcon depend on the values 0 to 4.
/// </summary>
public enum VeteranGrade
{
    BEGINNER,
    NORMAL,
    SKILLED,
    EXPERT,
    MASTER
}
