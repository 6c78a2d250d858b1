using System.Text.RegularExpressions;

/// <summary>
/// Korean particles written as "(은)는", "(이)가", "(을)를", "(과)와", "(아)야" or "(으)로", "(이)라"...
/// chosen by whether the word before them ends in a final consonant.
/// </summary>
public static class Korean
{
    private const string WithFinal = "은이을과아";
    private const string WithoutFinal = "는가를와야";
    private static readonly Regex josa = new Regex(@"\(([가-힣])\)([가-힣])");

    public static string ReplaceJosa(string text)
    {
        return josa.Replace(text, m =>
        {
            string withFinal = m.Groups[1].Value;
            string withoutFinal = m.Groups[2].Value;
            int pair = WithFinal.IndexOf(withFinal);
            if (pair < 0 || WithoutFinal.IndexOf(withoutFinal) != pair)
            {
                // "(으)로" style: the bracketed syllable is added in front.
                withFinal += withoutFinal;
            }

            int final = FinalConsonant(text, m.Index);
            // "(으)로" after a final ㄹ (index 8) takes the form without 으.
            bool useFinal = final > 0 && !(final == 8 && withoutFinal == "로");
            return useFinal ? withFinal : withoutFinal;
        });
    }

    /// <summary>
    /// The final consonant index (0 = none, 8 = ㄹ) of the last letter before end, skipping NGUI
    /// colour tags; digits and Latin letters by their Korean reading.
    /// </summary>
    private static int FinalConsonant(string text, int end)
    {
        int i = end - 1;
        while (i >= 0 && text[i] == ']')
        {
            i = text.LastIndexOf('[', i) - 1;
        }
        if (i < 0)
        {
            return 0;
        }

        char c = char.ToLowerInvariant(text[i]);
        if (c >= '가' && c <= '힣')
        {
            return (c - '가') % 28;
        }
        if ("178l".IndexOf(c) >= 0)
        {
            return 8;
        }
        return "036mn".IndexOf(c) >= 0 ? 1 : 0;
    }
}
