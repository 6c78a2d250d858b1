using System.Collections.Generic;
using System.Text;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// Text shown to players: keys are the Korean source strings or path keys; the merged L10n table
/// (a CSV: key, then one column per language named as SupportLanguage) gives the current
/// language's text (the English text for a language the table has no column for), else the key itself.
/// </summary>
public static class LocalizationDB
{
    public static SupportLanguage language = LoadLanguage();
    public static bool isMerging = false;

    private static readonly Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();

    private static SupportLanguage LoadLanguage()
    {
        SupportLanguage saved;
        if (System.Enum.TryParse(PlayerPrefs.GetString("Language"), out saved))
        {
            return saved;
        }
        return SupportLanguageExtension.FromSystemLanguage();
    }

    public static void SetLanguage(SupportLanguage language)
    {
        LocalizationDB.language = language;
        PlayerPrefs.SetString("Language", language.ToString());
        PlayerPrefs.Save();
    }

    public static string Dynamic(string key)
    {
        string text = Find(key);
        return text != null ? text : key;
    }

    /// <summary>
    /// Like Dynamic, but a key without text gives "" instead of the key.
    /// </summary>
    public static string IgnoreDynamic(string key)
    {
        string text = Find(key);
        return text != null ? text : string.Empty;
    }

    public static string StringFormat(string key, params object[] args)
    {
        return string.Format(Dynamic(key), args);
    }

    public static string StatusEffectName(int type)
    {
        return Dynamic("StatusEffect/" + type + "/Name");
    }

    public static string StatusEffectDesc(int type)
    {
        return Dynamic("StatusEffect/" + type + "/Desc");
    }

    public static string StatusEffectDescAdd(int type)
    {
        return IgnoreDynamic("StatusEffect/" + type + "/DescAdd");
    }

    private static string Find(string key)
    {
        Dictionary<string, string> column;
        string text;
        if (key != null && (texts.TryGetValue(language.ToString(), out column) || texts.TryGetValue(SupportLanguage.English.ToString(), out column)) && column.TryGetValue(key, out text))
        {
            return text;
        }
        return null;
    }

    /// <summary>
    /// Adds the rows of a CSV table; a row's non-empty cells replace the texts of its key.
    /// </summary>
    public static void Merge(string csv)
    {
        isMerging = true;
        var rows = ParseCsv(csv);
        for (int r = 1; r < rows.Count; r++)
        {
            for (int c = 1; c < rows[r].Count && c < rows[0].Count; c++)
            {
                if (rows[r][c].Length == 0)
                {
                    continue;
                }

                Dictionary<string, string> column;
                if (!texts.TryGetValue(rows[0][c], out column))
                {
                    texts[rows[0][c]] = column = new Dictionary<string, string>();
                }
                column[rows[r][0]] = rows[r][c];
            }
        }
        isMerging = false;
    }

    private static List<List<string>> ParseCsv(string csv)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;

        for (int i = 0; i < csv.Length; i++)
        {
            char c = csv[i];
            if (quoted)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < csv.Length && csv[i + 1] == '"')
                {
                    cell.Append(c);
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',' || c == '\n')
            {
                row.Add(cell.ToString());
                cell.Clear();
                if (c == '\n')
                {
                    rows.Add(row);
                    row = new List<string>();
                }
            }
            else if (c != '\r')
            {
                cell.Append(c);
            }
        }

        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
