/*
 * Converts between the supported-language enum, two-letter app codes, Unity's system language and
 * English language names, each with its own fallback for unmatched input.
 */
using BlackSurvival.Model;
using UnityEngine;

public static class SupportLanguageExtension {

	public static SupportLanguage FromAppLanguageCode(string code) {
		// Unknown or null codes fall to Korean, the same as "ko".
		switch (code) {
		case "en":
	    	  return SupportLanguage.English;
		case "ja":
    		return SupportLanguage.Japanese;
		case "th":
    		return SupportLanguage.Thai;
		case "es":
    		return SupportLanguage.Spanish;
		case "ko":
		default:
			return SupportLanguage.Korean;
		}
	}

	/// <summary>
	/// For the five named languages this inverts FromAppLanguageCode, so their codes round-trip;
	/// anything else returns "ko".
	/// </summary>
	public static string FromAppLanguage(this SupportLanguage language) {
		switch(language) {
		case SupportLanguage.English:
			return "en";
		case SupportLanguage.Japanese:
			return "ja";
		case SupportLanguage.Korean:
			return "ko";
		case SupportLanguage.Thai:
			return "th";
		case SupportLanguage.Spanish:
			return "es";
		default:
			return "ko";
		}
	}

	public static SupportLanguage FromSystemLanguage() {
		// Unlike the app code mapping, an unmatched system language gives English.
		switch (Application.systemLanguage) {
		case SystemLanguage.Spanish:
			return SupportLanguage.Spanish;
		case SystemLanguage.Thai:
			return SupportLanguage.Thai;
		case SystemLanguage.Japanese:
			return SupportLanguage.Japanese;
		case SystemLanguage.Korean:
			return SupportLanguage.Korean;
		default:
			return SupportLanguage.English;
		}
	}

	public static SupportLanguage FromStringCode(string code) {
		switch (code) {
		case "Korean":
			return SupportLanguage.Korean;
		case "Japanese":
			return SupportLanguage.Japanese;
		case "Thai":
			return SupportLanguage.Thai;
		case "Spanish":
			return SupportLanguage.Spanish;
		case "English":
		default:
			return SupportLanguage.English;
		}
	}

	public static SupportLanguage GetSupportedException(this SupportLanguage language) {
		// Korean and Japanese pass through; every other language, Thai and Spanish included,
		// becomes English.
		switch (language) {
		case SupportLanguage.Korean:
		case SupportLanguage.Japanese:
			return language;
		case SupportLanguage.English:
		default:
			return SupportLanguage.English;
		}
	}
}
