public static class StringUtil
{
    /// <summary>
    /// The part after the last '_' ("Btn_Shop_Close" gives "Close"); null when there is none.
    /// </summary>
    public static string GetLastIndexString(string text)
    {
        int index = text.LastIndexOf('_');
        return index < 0 ? null : text.Substring(index + 1);
    }

    /// <summary>
    /// A real line feed, or the "\n" escape the game's texts use for one.
    /// </summary>
    public static bool IsIncludedLineFeed(string text)
    {
        return text.IndexOf('\n') >= 0 || text.IndexOf('\r') >= 0 || text.Contains("\\n");
    }

    /// <summary>
    /// Only letters and digits (any script): no spaces, no symbols.
    /// </summary>
    public static bool IsVaildStr(string text)
    {
        foreach (char c in text)
        {
            if (!char.IsLetterOrDigit(c))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Length in ANSI (DBCS) bytes: one per ASCII character, two for any other.
    /// </summary>
    public static bool IsOverSizeANSI(string text, int maxBytes)
    {
        int bytes = 0;
        foreach (char c in text)
        {
            bytes += c < 0x80 ? 1 : 2;
        }
        return bytes > maxBytes;
    }

    public static bool IsIncludedSpaceChar(string text)
    {
        foreach (char c in text)
        {
            if (char.IsWhiteSpace(c))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Breaks the line after lineLength visible characters (NGUI colour tags do not count), once.
    /// </summary>
    public static string GetAddedFirstNewLine(string text, int lineLength)
    {
        int visible = 0;
        for (int i = 0; i < text.Length; i++)
        {
            int close = text[i] == '[' ? text.IndexOf(']', i) : -1;
            if (close > 0)
            {
                i = close;
            }
            else if (visible++ == lineLength)
            {
                return text.Insert(i, "\n");
            }
        }
        return text;
    }
}
