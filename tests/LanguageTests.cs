using BlackSurvival.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LanguageTests
{
    [Fact]
    public void AppLanguageCodesRoundTripAndUnknownFallsBackToKorean()
    {
        foreach (var code in new[] { "en", "ja", "ko", "th", "es" })
            Assert.Equal(code, SupportLanguageExtension.FromAppLanguageCode(code).FromAppLanguage());
        Assert.Equal(SupportLanguage.Korean, SupportLanguageExtension.FromAppLanguageCode("xx"));
        Assert.Equal(SupportLanguage.English, SupportLanguageExtension.FromStringCode("korean"));
    }
}
