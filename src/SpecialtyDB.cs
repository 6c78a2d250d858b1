using System.Collections.Generic;
using BlackSurvival.Model;

/// <summary>
/// The skills, each built from one row as its SpecialtyData with its CharacterSpecialtyData.
/// </summary>
public class SpecialtyDB
{
    public class Row
    {
        public int id;
        public string name;
        public Specialty specialty;
        public SkillActivateType activateType;
        public SkillEffectType skillEffectType;
        public float castingTime;
        public bool isForceCancel;
    }

    private readonly List<SpecialtyData> specialties = new List<SpecialtyData>();

    public SpecialtyDB(List<Row> rows)
    {
        foreach (var row in rows)
        {
            var data = new SpecialtyData(row.id, row.name, row.specialty, row.activateType, row.skillEffectType, null, null);
            data.SetCharacterSpecialtyData(new CharacterSpecialtyData(data, row.castingTime, row.isForceCancel));
            specialties.Add(data);
        }
    }

    /// <summary>
    /// Logs and gives null for an unknown specialty.
    /// </summary>
    public SpecialtyData Find(Specialty specialty)
    {
        var data = specialties.Find(x => x.specialty == specialty);
        if (data == null)
        {
            ArchLogger.Error("[SpecialtyDB.Find] Failed to find specialty: {0}", specialty);
        }
        return data;
    }

    /// <summary>
    /// The skill's name, or "" for an unknown specialty.
    /// </summary>
    public string GetName(Specialty specialty)
    {
        var data = Find(specialty);
        return data != null ? data.GetName() : string.Empty;
    }
}
