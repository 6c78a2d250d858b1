/// <summary>
/// One place of the map; name is the localisation key (the Korean source text).
/// </summary>
public class FieldTypeData
{
    public int fieldType;
    public string name;

    public string Name
    {
        get { return LocalizationDB.Dynamic(name); }
    }
}
