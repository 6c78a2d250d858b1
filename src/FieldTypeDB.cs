using System.Collections.Generic;

public class FieldTypeDB
{
    private readonly List<FieldTypeData> fields;

    public FieldTypeDB(List<FieldTypeData> fields)
    {
        this.fields = fields;
    }

    /// <summary>
    /// Logs and gives null for an unknown place.
    /// </summary>
    public FieldTypeData Find(int fieldType)
    {
        var data = fields.Find(x => x.fieldType == fieldType);
        if (data == null)
        {
            ArchLogger.Error("[FieldTypeDB.Find] Failed to find field: {0}", fieldType);
        }
        return data;
    }

    /// <summary>
    /// The place's name, or "" for an unknown place.
    /// </summary>
    public string GetFieldName(int fieldType)
    {
        var data = Find(fieldType);
        return data != null ? data.Name : string.Empty;
    }
}
