namespace BlackSurvival.Model
{
    public static class ItemGradeExtension
    {
        private static readonly string[] Colors = { "FFFFFF", "5AC85A", "4A90E2", "A05AE6", "F0A030" };

        /// <summary>
        /// Hit-effect scale: grows with the grade; ranged weapons show a smaller hit.
        /// </summary>
        public static float GetScale(this ItemGrade grade, WeaponType weaponType)
        {
            float scale = 0.7f + 0.1f * (int)grade;
            return (weaponType == WeaponType.GUN || weaponType == WeaponType.BOW || weaponType == WeaponType.THROW) ? scale * 0.8f : scale;
        }

        /// <summary>
        /// NGUI colour code of the grade, e.g. "FFFFFF".
        /// </summary>
        public static string GetColorCode(this ItemGrade grade)
        {
            return Colors[(int)grade];
        }
    }
}
