/*
 * Checks the game's data layer after booting a TestHost to the lobby. Covered are the scenario,
 * product, monster, navigation and skill tables in GameDB, asset bundle naming, and helpers that
 * map enum values to sprites and localised texts. Also covered are latency-corrected skill timers,
 * language-code conversions and a purchase through host.Server. Most tests set English first so
 * expected texts are fixed. Logs are caught to count the errors that product lookups log when they
 * miss, and requests are answered through RequestDelegate while TestHost.Run pumps frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using BlackSurvival.Model;
using Newtonsoft.Json;
using UnityEngine;
using Valvador.Http;
using Xunit;
using Bundle = BlackSurvival.Model.AssetBundle;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
{
    /// <summary>
    /// Each line starts with the LogType name, so filters such as StartsWith("Error") pick error
    /// messages.
    /// </summary>
    private static List<string> CatchLogs()
    {
        var logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(type + " " + text);
        return logs;
    }

    /// <summary>
    /// The callback's error argument is ignored; only a non-null result ends the wait.
    /// </summary>
    private static T Fetch<T>(HttpRequest request) where T : class
    {
        T result = null;
        RequestDelegate.request<T>(request, (err, res) => result = res);
        TestHost.Run(() => result != null);
        return result;
    }

    /// <summary>
    /// Scenario ids map to scene names and load their texts from the ScenarioText bundle. Unknown
    /// ids, given as a number or a string, give null. Once Education.xml is deleted from the
    /// bundle's archive on disk, building a new ScenarioDB throws.
    /// </summary>
    [Fact]
    public void ScenariosLoadFromTheBundleAndAMissingAssetFailsTheLoad()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            var db = GameDB.scenario;
            Assert.Equal(new[] { "Intro", "Intro_Skip", "Tutorial_1", "Education" }, new[] { 10001, 10002, 10101, 10201 }.Select(n => db.GetScenario(n).sceneName));
            var tutorial = db.GetScenario("10101");
            Assert.Equal(("튜토리얼 클리어", "탐색하고 싸우고 살아남는 법을 배웁니다."), (tutorial.goal, tutorial.desc));
            Assert.StartsWith("<contents>", tutorial.data);
            Assert.Null(db.GetScenario(10102));
            Assert.Null(db.GetScenario("101"));

            var manager = SingletonMonoBehaviour<AssetBundleManager>.Instance;
            string path = manager.GetAssetFullPath("ScenarioText");
            manager.UnLoadLocalizedAssets(new List<Bundle> { new Bundle { name = "ScenarioText" } });
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                zip.GetEntry("Education.xml").Delete();
            }
            Assert.Throws<NullReferenceException>(() => new ScenarioDB());
        }
    }

    /// <summary>
    /// SetClear marks a task already in LobbyResult.taskSummaries, and only clearing 10101 logs
    /// TutorialEnd. When the task is missing, SetClear fetches the list again, here four entries
    /// from the server, and logs TutorialEnd a second time.
    /// </summary>
    [Fact]
    public void SetClearMarksTheTaskOrRefetchesTheListAndLogsTheTutorialEnd()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            var logs = CatchLogs();
            var tutorial = GameDB.scenario.GetScenario(10101);
            var education = GameDB.scenario.GetScenario(10201);
            LobbyResult.taskSummaries = new List<TaskSummary> { new TaskSummary { taskNum = 10201 }, new TaskSummary { taskNum = 10101 } };
            education.SetClear();
            Assert.Equal((true, false), (education.IsClearedScenario(), tutorial.IsClearedScenario()));
            Assert.DoesNotContain(logs, l => l.Contains("TutorialEnd"));
            tutorial.SetClear();
            Assert.True(tutorial.IsClearedScenario());
            Assert.Single(logs, l => l.Contains("TutorialEnd"));

            LobbyResult.taskSummaries = new List<TaskSummary> { new TaskSummary { taskNum = 10201 } };
            Assert.False(tutorial.IsClearedScenario());
            tutorial.SetClear();
            TestHost.Run(() => tutorial.IsClearedScenario());
            Assert.Equal(4, LobbyResult.taskSummaries.Count);
            Assert.Equal(2, logs.Count(l => l.Contains("TutorialEnd")));

            LocalizationDB.language = SupportLanguage.English;
            // TaskInfo reads the server's short keys, such as gld for gold and rpt for rankPoint.
            // Its texts are looked up by tsn in the current language.
            var info = JsonConvert.DeserializeObject<TaskInfo>("{\"tsn\":10101,\"gld\":100,\"gem\":50,\"obx\":1,\"dbx\":2,\"ibx\":3,\"lbx\":4,\"rpt\":10,\"cct\":5}");
            Assert.Equal((100, 50, 1, 2, 3, 4, 10, 5), (info.gold, info.gem, info.offensiveSupplyBox, info.deffensiveSupplyBox, info.iceBox, info.lightSupplyBox, info.rankPoint, info.clearedCount));
            Assert.Equal(new[] { "Tutorial", "Learn how to search, fight and survive.", "Clear the tutorial" }, new[] { info.GetTitle(), info.GetDesc(), info.GetGoal() });
        }
    }

    /// <summary>
    /// Each finder picks a product of its kind by id, class, grade, type or skin. A miss gives null
    /// and logs one error starting "Error [ProductD". FindCharacterSkin by string is the exception:
    /// it misses without logging, which the final count relies on.
    /// </summary>
    [Fact]
    public void ProductDBFindsEachKindAndLogsAndNullsAMiss()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            var logs = CatchLogs();
            var db = GameDB.product;
            Assert.IsType<ProductConfigBooster>(db.Find("GBGM003"));
            Assert.IsType<ProductConfigPotentialSkill>(db.Find("PSGM001"));
            Assert.Equal(5000, db.Find("CHGD001").originalPrice);
            // The same id comes back with originalPrice 800, not the 5000 that Find gives, while
            // grade 2 gives the separate product RCGD001.
            Assert.Equal(("CHGD001", 800), (db.FindCharacterRecover(1, 3).productId, db.FindCharacterRecover(1, 3).originalPrice));
            Assert.Equal("RCGD001", db.FindCharacterRecover(1, 2).productId);
            Assert.Equal(("CHGD001", "CHGM001", "CHGD001"), (db.FindCharacterGold(1).productId, db.FindCharacterGem(1).productId, db.FindCharacterGem("CHGD001").productId));
            Assert.Equal(2, db.FindCharacterPack("CHPK001").characterClass);
            Assert.Equal("ENGD001", db.FindCharacterEnhance(1, 2).productId);
            Assert.Equal(("SKGM001", 101), (db.FindCharacterSkin(101).productId, db.FindCharacterSkin("SKGM001").characterSkinType));
            Assert.Equal(new[] { "GDGM001", "GDGM002", "GDGM003", "GDGM004", "GDBP001" }, db.FindBasicProducts(ProductType.GOLD).Select(p => p.productId));
            Assert.Equal(12000, db.FindBasicProduct("GMIP003").originalPrice);
            Assert.Equal("RVIP001", db.FindBasicProduct(ProductType.REVIVE).productId);
            Assert.Equal("SBGM001", db.FindSupplyBox(SupplyBoxType.OFFENSIVE).productId);
            // For NONE, the one box in the list is the very object FindSupplyBox returns.
            Assert.Same(db.FindSupplyBox(ProductType.NONE), Assert.Single(db.FindSupplyBoxes(ProductType.NONE)));
            Assert.Equal(168, db.FindBooster("EBGM004").originalAmount);
            Assert.Equal(new[] { "CHPK001", "GMIP002" }, db.FindPack("PKIP002").products);
            Assert.Equal(new[] { (Goods.GOLD, 0.8f), (Goods.GEM, 0.2f) }, db.FindRoulette("RLGM001").pmf.Select(p => (p.key, p.value)));
            Assert.Empty(db.FindBasicProducts(ProductType.NONE));
            Assert.Empty(db.FindSupplyBoxes(ProductType.GEM));
            Assert.DoesNotContain(logs, l => l.StartsWith("Error"));

            var misses = new Func<object>[]
            {
                () => db.Find("PKIP001"), () => db.FindCharacterGold(2), () => db.FindCharacterGem(2), () => db.FindCharacterGem("ENGD001"),
                () => db.FindCharacterPack("CHGD001"), () => db.FindCharacterEnhance(1, 3), () => db.FindCharacterRecover(2, 3),
                () => db.FindRoulette("GDGM001"), () => db.FindCharacterSkin(5), () => db.FindBasicProduct("GBGM001"),
                () => db.FindBasicProduct(ProductType.NONE), () => db.FindSupplyBox(SupplyBoxType.ICE), () => db.FindSupplyBox(ProductType.GEM),
                () => db.FindBooster("GDGM001"), () => db.FindPack("GMIP001"),
            };
            Assert.All(misses, find => Assert.Null(find()));
            Assert.Null(db.FindCharacterSkin("SKGM002"));
            Assert.Equal(misses.Length, logs.Count(l => l.StartsWith("Error [ProductD")));
        }
    }

    /// <summary>
    /// Monsters are found by class. Class 3 has one entry and class 8 none. A missing class gives
    /// empty names, a null class and null textures. The navigation table instead throws
    /// KeyNotFoundException for a missing type.
    /// </summary>
    [Fact]
    public void MonstersAnswerByClassAndNavigationByType()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            LocalizationDB.language = SupportLanguage.English;
            var monsters = GameDB.monster;
            Assert.Equal(MonsterClassType.HUNTING_DOG, Assert.Single(monsters.Find(3)).monster);
            Assert.Equal(("Bear", "A bear with sharp claws.", "Roar!"), (monsters.GetName(5), monsters.GetDesc(5), monsters.FindClass(5).GetWatchword()));
            Assert.Equal(("Profile_5", "Full_5"), (monsters.GetProfileTexture(5).name, monsters.GetFullTexture(5).name));
            Assert.Empty(monsters.Find(8));
            Assert.Null(monsters.FindClass(8));
            Assert.Equal(("", ""), (monsters.GetName(8), monsters.GetDesc(8)));
            Assert.Null(monsters.GetProfileTexture(8));
            Assert.Null(monsters.GetFullTexture(8));

            Assert.Equal(20, GameDB.navigation.GetActionScore(2));
            Assert.Throws<KeyNotFoundException>(() => GameDB.navigation.GetActionScore(9));
        }
    }

    /// <summary>
    /// Icon names end in the skill id written with three digits. For example, Throw's id 3 gives
    /// Ingame_Abil_Icon_Char_003, and a hand-built SpecialtyData with id 7 gives ..._007. That
    /// unset entry has no character specialty and an empty condition text.
    /// </summary>
    [Fact]
    public void SkillsGiveTheirIdTextsAndIcon()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            LocalizationDB.language = SupportLanguage.English;
            var logs = CatchLogs();
            var skill = GameDB.specialty.Find(Specialty.THROW);
            Assert.Equal(SkillDataBase.Type.Character, skill.type);
            Assert.Equal(new[] { "3", "Throw", "Throw", "Throw your weapon at a distant enemy.", "Cooldown 45 s", "Ingame_Abil_Icon_Char_003" },
                new[] { skill.GetSkillId(), skill.GetName(), skill.GetTooltipName(), skill.GetDesc(), skill.GetDescCondition(), skill.GetIconSprite() });
            var character = skill.GetCharacterSpecialty();
            Assert.Equal((skill, 1.5f, true, "Ingame_Abil_Icon_Char_003"), (character.specialtyData, character.castingTime, character.isForceCancel, character.GetIconSprite()));
            Assert.Equal(("6001", "Chance"), (GameDB.specialty.Find(Specialty.CHANCE).GetSkillId(), GameDB.specialty.GetName(Specialty.CHANCE)));
            Assert.Null(GameDB.specialty.Find(Specialty.NONE));
            Assert.Equal("", GameDB.specialty.GetName(Specialty.NONE));

            var unset = new SpecialtyData(7, "Seven", Specialty.NONE, SkillActivateType.Field, SkillEffectType.None, null, null);
            Assert.Null(unset.GetCharacterSpecialty());
            Assert.Equal(("", "Ingame_Abil_Icon_Char_007"), (unset.GetDescCondition(), unset.GetIconSprite()));
            // Three error logs arise across these lookups; only their count is fixed.
            Assert.Equal(3, logs.Count(l => l.StartsWith("Error")));
        }
    }

    /// <summary>
    /// FileName joins name, platform and version. A localised bundle puts its language after the
    /// name in both the file and save names. No boot is needed, only the host's data path.
    /// </summary>
    [Fact]
    public void AssetBundleDescriptorNamesItsFileAndDeletesOnlyAPresentOne()
    {
        using (var host = new TestHost())
        {
            var bundle = JsonConvert.DeserializeObject<Bundle>("{\"abn\":\"ScenarioText\",\"vsn\":3}");
            Assert.Equal(("ScenarioText_Android_3.unity3d", "ScenarioText"), (bundle.FileName, bundle.GetSaveName()));
            bundle.isLocalizedResource = true;
            bundle.language = "English";
            Assert.Equal(("ScenarioText_English_Android_3.unity3d", "ScenarioText_English"), (bundle.GetFileName(), bundle.GetSaveName()));
            Assert.Equal(Path.Combine(host.DataPath, "assetbundles", bundle.FileName), bundle.FullPath);

            PlayerPrefs.SetInt(bundle.GetSaveName(), 3);
            // Delete returns false and leaves the PlayerPrefs version key when the file is absent.
            // When the file exists, it removes both.
            Assert.False(bundle.IsFileExists);
            Assert.False(bundle.Delete());
            Assert.True(PlayerPrefs.HasKey(bundle.GetSaveName()));

            // The bundle folder must exist before the file can be written into it.
            Directory.CreateDirectory(Bundle.AssetBundlePath);
            File.WriteAllText(bundle.GetFullPath(), "bundle");
            Assert.True(bundle.IsFileExists);
            Assert.True(bundle.Delete());
            Assert.False(File.Exists(bundle.FullPath));
            Assert.False(PlayerPrefs.HasKey(bundle.GetSaveName()));
        }
    }

    /// <summary>
    /// Status effect 5 reads as Burn with icon ItemSkillIcon_28. Across all StatusEffectType values
    /// there are 12 distinct non-empty icons, and value 12 gives an empty name. Roulette reward
    /// types map to sprite names, with value 7 giving "".
    /// </summary>
    [Fact]
    public void DisplayHelpersGiveSpritesTextsAndSpecialties()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            LocalizationDB.language = SupportLanguage.English;
            var burn = JsonConvert.DeserializeObject<StatusEffect>("{\"set\":5,\"stk\":2,\"gdf\":3.5,\"usd\":true}");
            Assert.Equal(new[] { "ItemSkillIcon_28", "Burn", "You lose health over time.", "" }, new[] { burn.GetIconSprite(), burn.GetName(), burn.GetDesc(), burn.GetDesc_Add() });
            Assert.Equal(12, Enum.GetValues<StatusEffectType>().Select(t => new StatusEffect { statusEffectType = t }.GetIconSprite()).Where(s => s != "").Distinct().Count());
            Assert.Equal("", new StatusEffect { statusEffectType = (StatusEffectType)12 }.GetIconSprite());

            Assert.Equal(new[] { "Lobby_StartOpt_Icon_item", "Lobby_Shop_StartOpt_Icon__Abox", "Lobby_Shop_StartOpt_Icon__Dbox", "Lobby_Shop_StartOpt_Icon__Ibox",
                "Lobby_Shop_StartOpt_Icon__Lunch", "Lobby_Shop_Item_GMIP002", "Lobby_Shop_Item_GDGM002", "" },
                Enum.GetValues<RouletteRewardType>().Append((RouletteRewardType)7).Select(t => t.GetSpriteName()));

            var effect = new SpecialtyEffects { specialty = Specialty.HUMAN_TORPEDO, nickname = "Rival", damage = 35, fieldType = 3 };
            // In English, fieldType 3 is named Hospital. The log line names the nickname, skill,
            // field and damage in that order.
            Assert.Equal("Rival's Human Torpedo hit you in Hospital for 35 damage.", effect.GetActionLog());

            // csp 3 resolves to the same object GameDB holds for THROW, and csp 0 to no skill
            // data.
            Assert.Same(GameDB.specialty.Find(Specialty.THROW), JsonConvert.DeserializeObject<SkillEffectResult>("{\"csp\":3}").skillData);
            Assert.Null(JsonConvert.DeserializeObject<SkillEffectResult>("{\"csp\":0}").skillData);
            Assert.Same(GameDB.specialty.Find(Specialty.CHANCE), new ActionResult { activatedSpecialty = Specialty.CHANCE }.specialtyData);
            Assert.Null(new ActionResult().specialtyData);
        }
    }

    /// <summary>
    /// Timers are the server values minus half the socket's latency. With latency 0.4, 5 - 0.2
    /// gives 4.8, and 0.1 - 0.2 is held at 0. Before an Ingame_Socket exists, both read 0.
    /// </summary>
    [Fact]
    public void SkillTimersAreCorrectedByHalfTheSocketLatency()
    {
        using (var host = new TestHost())
        {
            var status = JsonConvert.DeserializeObject<SkillStatus>("{\"rdu\":5,\"rco\":0.1}");
            Assert.Equal((0f, 0f), (status.remainDuration, status.remainCooltime));
            var socket = new GameObject("Ingame_Socket").AddComponent<Ingame_Socket>();
            // latency is private, so it is set by reflection.
            typeof(Ingame_Socket).GetField("latency", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(socket, 0.4f);
            Assert.Equal(4.8, status.remainDuration, 4);
            Assert.Equal(0f, status.remainCooltime);
        }
    }

    /// <summary>
    /// App codes round-trip through FromAppLanguageCode and FromAppLanguage, and an unknown code
    /// gives Korean. FromStringCode takes exact enum names and gives English for anything else,
    /// including lower-case "korean".
    /// </summary>
    [Fact]
    public void LanguageCodesConvertBothWaysWithTheirFallbacks()
    {
        foreach (var code in new[] { "en", "ja", "ko", "th", "es" })
        {
            Assert.Equal(code, SupportLanguageExtension.FromAppLanguageCode(code).FromAppLanguage());
        }
        Assert.Equal(SupportLanguage.Korean, SupportLanguageExtension.FromAppLanguageCode("xx"));
        var all = Enum.GetValues<SupportLanguage>();
        Assert.Equal(all, all.Select(l => SupportLanguageExtension.FromStringCode(l.ToString())));
        Assert.Equal(SupportLanguage.English, SupportLanguageExtension.FromStringCode("korean"));
        // In GetSupportedException, the first three enum values map to themselves and the fourth
        // and fifth fall back to English.
        Assert.Equal(new[] { SupportLanguage.Korean, SupportLanguage.English, SupportLanguage.Japanese, SupportLanguage.English, SupportLanguage.English },
            all.Select(l => l.GetSupportedException()));

        // The UI culture is thread state that later code sees, so it is restored in finally even
        // when an assertion fails.
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            var cultures = new[] { "ko-KR", "ja-JP", "th-TH", "es-ES", "de-DE" };
            var expected = new[] { SupportLanguage.Korean, SupportLanguage.Japanese, SupportLanguage.Thai, SupportLanguage.Spanish, SupportLanguage.English };
            // A culture with no language of its own, here de-DE, gives English.
            Assert.Equal(expected, cultures.Select(c =>
            {
                CultureInfo.CurrentUICulture = new CultureInfo(c);
                return SupportLanguageExtension.FromSystemLanguage();
            }));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void DifficultiesGiveEveryTextAndTheGradeCapNotice()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            LocalizationDB.language = SupportLanguage.English;
            // Value 4 lies past the enum and gives empty text from every helper. The expected
            // texts contain a backslash followed by n, not a line break.
            var all = Enum.GetValues<NormalModeDifficulty>().Append((NormalModeDifficulty)4).ToArray();
            Assert.Equal(new[] { "Joiner", "Beginner", "Apprentice", "Master", "" }, all.Select(d => d.GetName()));
            Assert.Equal(new[] { "★★ LIMITED", "★★★ LIMITED", "★★★★ LIMITED", "UNLIMITED", "" }, all.Select(d => d.GetLimitedStar()));
            Assert.Equal(new[] { "Every character plays at 2 stars or less.", "Every character plays at 3 stars or less.", "Every character plays at 4 stars or less.",
                "Every character from 2 to 5 stars may play.", "" }, all.Select(d => d.GetLimitedDesc()));
            Assert.Equal(new[] { "Fight characters of\\n2 stars (★★) or less", "Fight characters of\\n3 stars (★★★) or less.", "Fight characters of\\n4 stars (★★★★) or less.",
                "Fight characters\\nof every grade.", "" }, all.Select(d => d.GetModeDesc()));
            Assert.Equal(new[] { "For Rat and Rabbit leagues", "For Rabbit, Horse and Buffalo leagues", "For Horse, Buffalo, Elephant and Fox leagues",
                "For Elephant and carnivore leagues", "" }, all.Select(d => d.GetLeagueDesc()));

            // IsSublatedToEnter gives the notice only when the grade is above the difficulty's
            // cap. Joiner warns at grade 3 but not at 2, and Master, with no cap, gives "" even at
            // 5.
            Assert.Equal(new[] { "Characters above 2 stars\\nenter as 2-star characters!", "", "Characters above 3 stars\\nenter as 3-star characters!", "", "Characters above 4 stars\\nenter as 4-star characters!", "" },
                new[] { (0, 3), (0, 2), (1, 4), (1, 3), (2, 5), (3, 5) }.Select(c => ((NormalModeDifficulty)c.Item1).IsSublatedToEnter(c.Item2)));
        }
    }

    /// <summary>
    /// MakePayload gives an IAP token, which the receipt carries into the purchase. Pack PKIP002
    /// spends 9900 and gives two results, the first a character of class 2. This matches the
    /// product table's pack contents, CHPK001 and GMIP002.
    /// </summary>
    [Fact]
    public void ServerModelsFillFromTheStandInServersJson()
    {
        using (var host = new TestHost())
        {
            var token = Fetch<ProductApi.PayloadResult>(ProductApi.MakePayload()).iapToken;
            var pack = Fetch<ProductApi.PurchaseResult>(ProductApi.InAppPurchase(new InAppReceipt { developerPayload = token }, "PKIP002")).purchaseResult;
            Assert.Equal((9900f, 2, 2), (pack.spentAmount, pack.packResult.Count, pack.packResult[0].character.characterClass));
        }
    }
}
