/// <summary>
/// Extension methods on NormalModeDifficulty that turn each difficulty into display text: a name, a
/// star-limit label, limit and mode descriptions, a league description and a downgrade notice. Each
/// method switches over the same four cases: Joiner, Beginner, intermediate and Master. Any other
/// value yields an empty string. Most methods pass a Korean source string to
/// LocalizationDB.Dynamic. GetLimitedStar returns fixed literals without localizing them. The caps
/// used by IsSublatedToEnter (2, 3 and 4) match the star counts in GetLimitedStar, so a cap change
/// must be made in both places.
/// </summary>
public static class NormalModeDifficutyExtension
{
	public static string GetName(this NormalModeDifficulty difficulty)
	{
		NormalModeDifficulty normalModeDifficulty = difficulty;
		switch (normalModeDifficulty)
		{
		case NormalModeDifficulty.Joiner:
			return LocalizationDB.Dynamic("입문");
		case NormalModeDifficulty.Beginner:
			return LocalizationDB.Dynamic("초보");
		case NormalModeDifficulty.intermediate:
			return LocalizationDB.Dynamic("견습");
		case NormalModeDifficulty.Master:
			return LocalizationDB.Dynamic("숙련");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns fixed text that is not localized. Master is the only case marked UNLIMITED.
	/// </summary>
	public static string GetLimitedStar(this NormalModeDifficulty difficulty)
	{
		NormalModeDifficulty normalModeDifficulty = difficulty;
		switch (normalModeDifficulty)
		{
		case NormalModeDifficulty.Joiner:
			return "★★ LIMITED";
		case NormalModeDifficulty.Beginner:
			return "★★★ LIMITED";
		case NormalModeDifficulty.intermediate:
			return "★★★★ LIMITED";
		case NormalModeDifficulty.Master:
			return "UNLIMITED";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The strings passed here are lookup keys, so changing them breaks the match in the
	/// localization tables.
	/// </summary>
	public static string GetLimitedDesc(this NormalModeDifficulty difficulty)
	{
		NormalModeDifficulty normalModeDifficulty = difficulty;
		switch (normalModeDifficulty)
		{
		case NormalModeDifficulty.Joiner:
			return LocalizationDB.Dynamic("모든 캐릭터가 2성 이하로 출전됩니다.");
		case NormalModeDifficulty.Beginner:
			return LocalizationDB.Dynamic("모든 캐릭터가 3성 이하로 출전됩니다.");
		case NormalModeDifficulty.intermediate:
			return LocalizationDB.Dynamic("모든 캐릭터가 4성 이하로 출전됩니다.");
		case NormalModeDifficulty.Master:
			return LocalizationDB.Dynamic("2성부터 5성까지 모든 캐릭터가 출전 가능합니다.");
		default:
			return string.Empty;
		}
	}

	public static string GetModeDesc(this NormalModeDifficulty difficulty)
	{
		NormalModeDifficulty normalModeDifficulty = difficulty;
		switch (normalModeDifficulty)
		{
		case NormalModeDifficulty.Joiner:
			return LocalizationDB.Dynamic("2성(★★)이하의\\n캐릭터들과 싸웁니다");
		case NormalModeDifficulty.Beginner:
			return LocalizationDB.Dynamic("3성(★★★)이하의\\n캐릭터들과 싸웁니다.");
		case NormalModeDifficulty.intermediate:
			return LocalizationDB.Dynamic("4성(★★★★)이하의\\n캐릭터들과 싸웁니다.");
		case NormalModeDifficulty.Master:
			return LocalizationDB.Dynamic("모든 등급의\\n캐릭터들과 싸웁니다.");
		default:
			return string.Empty;
		}
	}

	public static string GetLeagueDesc(this NormalModeDifficulty difficulty)
	{
		NormalModeDifficulty normalModeDifficulty = difficulty;
		switch (normalModeDifficulty)
		{
		case NormalModeDifficulty.Joiner:
			return LocalizationDB.Dynamic("쥐, 토끼 리그 참가");
		case NormalModeDifficulty.Beginner:
			return LocalizationDB.Dynamic("토끼, 말, 물소 리그 참가");
		case NormalModeDifficulty.intermediate:
			return LocalizationDB.Dynamic("말, 물소, 코끼리, 여우 리그 참가");
		case NormalModeDifficulty.Master:
			return LocalizationDB.Dynamic("코끼리, 육식 리그 참가");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns the notice text, not a bool. The result is empty when no cap applies. For example,
	/// Beginner with enterCharGrade 5 formats the template with 3, while grade 3 returns an empty
	/// string.
	/// </summary>
	public static string IsSublatedToEnter(this NormalModeDifficulty difficulty, int enterCharGrade)
	{
		// The {0} placeholder appears twice, and both are filled with the same cap value.
		string text = "{0}성을 넘는 캐릭터는\\n모두 {0}성으로 바뀌어 출전해요!";
		string text2 = string.Empty;
		NormalModeDifficulty normalModeDifficulty = difficulty;
		switch (normalModeDifficulty)
		{
		case NormalModeDifficulty.Joiner:
			// Uses a strict greater-than, so a grade equal to the cap gets no notice.
			if (enterCharGrade > 2)
			{
				text2 = LocalizationDB.StringFormat(text, new object[]
				{
					2
				});
			}
			break;
		case NormalModeDifficulty.Beginner:
			if (enterCharGrade > 3)
			{
				text2 = LocalizationDB.StringFormat(text, new object[]
				{
					3
				});
			}
			break;
		case NormalModeDifficulty.intermediate:
			if (enterCharGrade > 4)
			{
				text2 = LocalizationDB.StringFormat(text, new object[]
				{
					4
				});
			}
			break;
		}
		// Master and unlisted difficulties skip every case, so the empty initial value is
		// returned.
		return text2;
	}
}
