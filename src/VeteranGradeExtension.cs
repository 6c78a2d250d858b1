public static class VeteranGradeExtension
{
    /// <summary>
    /// Lower bounds of the familiarity of each grade above the first.
    /// </summary>
    private static readonly float[] Thresholds = { 90f, 109f, 139f, 179f };

    public static VeteranGrade FromFamiliarity(float familiarity)
    {
        int grade = 0;
        while (grade < Thresholds.Length && familiarity >= Thresholds[grade])
        {
            grade++;
        }
        return (VeteranGrade)grade;
    }

    public static string GetIcon(this VeteranGrade grade)
    {
        return string.Format("Ingame_Status_Mastery_{0:00}", (int)grade);
    }
}
