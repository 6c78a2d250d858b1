// Stand-in game server: the small in-memory state its replies are built from, and the reply envelope.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ServerState
    {
        public string BaseUrl;
        public readonly string BundlesDir;
        public readonly object Lock = new object();

        // The client's User JSON; other route files read and change it (gem, gold...).
        public JObject User = NewUser(1);
        // The key of User's account; null until a login without a key takes User as its new account.
        public string EncryptedUserNum;
        public string SessionKey;
        public JObject Session;
        public string UserAgent;
        public readonly HashSet<string> Nicknames = new HashSet<string> { "Admin", "Survivor" };
        public readonly List<string> HackReports = new List<string>();
        public JArray Tasks = JArray.FromObject(new[] { 10001, 10002, 10101, 10201 }.Select(n => new { taskNum = n, cleared = false }));
        public JArray Notices = JArray.FromObject(new[]
        {
            new { type = "PROMOTION", smallSizeImage = "Lobby_Promotion_1_Small.png" },
            new { type = "PROMOTION", smallSizeImage = "Lobby_Promotion_2_Small.png" },
            new { type = "NORMAL", smallSizeImage = "Lobby_Notice_1_Small.png" },
        });
        public JArray Characters = JArray.FromObject(new[] { new { characterNum = 1, characterClass = 1, characterGrade = 1, activeCharacterSkinType = 0 } });
        public JArray Skins = JArray.FromObject(new[]
        {
            new { characterClass = 1, characterSkinType = 0, productId = "" },
            new { characterClass = 1, characterSkinType = 1, productId = "SKGM001" },
        });
        public JArray OwnSkins = JArray.FromObject(new[] { new { characterClass = 1, characterSkinType = 0, productId = "" } });
        public JObject CharacterProducts = JObject.FromObject(new Dictionary<string, object>
        {
            ["1"] = new[] { new { pid = "CHGM001", ptp = 0, opr = 300f, spr = 0f, amt = 1, pmt = 1 } },
        });
        public long DairyCharacter;
        public JObject RunningBattle;
        public JObject BattleTime = JObject.FromObject(new { startTime = "00:00", endTime = "23:59" });
        public JObject BattleResult = JObject.FromObject(new { rank = 1, killCount = 0, gold = 0, exp = 0 });

        public ServerState(string bundlesDir)
        {
            BundlesDir = bundlesDir;
        }

        // A new account's user.
        public static JObject NewUser(long userNum)
        {
            return JObject.FromObject(new
            {
                userNum, nickname = "Player", activeCharacterNum = 1, receivePushMsg = true, termsAgree = false,
                bgm = true, soundEffect = true, lastword = "", watchword = "", appLanguageCode = "en", tutorialProgress = 0,
                league = 1, gem = 1000, gold = 1000, bearPoint = 1000, activatedPotentialSkillId = 0,
                goldBoosterRemainCount = 0, goldBoostTimerRemainSeconds = 0, leagueRankBoosterRemainCount = 0,
                leagueRankBoostTimerRemainSeconds = 0, freeReviveRemainSeconds = 0, isAssigningLeague = false, carnivorousTenPlay = 0,
            });
        }

        public static IResult Ok(object rst)
        {
            return Reply(200, "", rst);
        }

        public static IResult Fail(int cod, string msg, int eac = 0)
        {
            return Reply(cod, msg, null, eac);
        }

        public static async Task<JObject> Body(HttpContext ctx)
        {
            var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }

        // Builds the reply under the state lock; tokens are copied so the state is never re-parented.
        public static IResult Reply(ServerState state, Func<JObject> rst)
        {
            lock (state.Lock)
                return ServerState.Ok(rst()?.DeepClone());
        }

        static IResult Reply(int cod, string msg, object rst, int eac = 0)
        {
            var envelope = new JObject { ["cod"] = cod, ["msg"] = msg, ["eac"] = eac };
            if (rst != null)
                envelope["rst"] = rst as JToken ?? JToken.FromObject(rst);
            return Results.Text(envelope.ToString(Formatting.None), "application/json");
        }
    }
}
