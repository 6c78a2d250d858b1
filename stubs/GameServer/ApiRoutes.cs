// Stand-in game server: routes of the user, notice, task, battle and character APIs (see ServerHost).
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class ApiRoutes
    {
        // ErrorType.NO_USER_EXISTS in the client; 9068 is the client's "nickname exists" code.
        const int NoUserExists = 5, NickNameExists = 9068;
        // ErrorType.BATTLE_WAITING and ErrorAction.BATTLE_RESUME in the client; while a match is running, every request
        // but these is answered with them.
        const int BattleWaiting = 0, BattleResume = 3;
        static readonly string[] NoResume = { "/init", "/cdn", "/ingame", "/users/login", "/battle/running/request" };

        public static void Map(WebApplication app, ServerState state)
        {
            app.Use(async (ctx, next) =>
            {
                string session = ctx.Request.Headers["X-Bs-Session"];
                bool running;
                lock (state.Lock)
                {
                    if (!string.IsNullOrEmpty(session))
                        state.Session = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(session)));
                    state.UserAgent = ctx.Request.Headers.UserAgent;
                    running = state.RunningBattle != null;
                }
                if (running && !NoResume.Any(p => ctx.Request.Path.Value.StartsWith(p)))
                {
                    await ServerState.Fail(BattleWaiting, "a match is running", BattleResume).ExecuteAsync(ctx);
                    return;
                }
                await next();
            });

            app.MapPost("/users/login", async (HttpContext ctx) =>
            {
                var key = (string)(await ServerState.Body(ctx))["encryptedUserNum"];
                lock (state.Lock)
                {
                    if (string.IsNullOrEmpty(key))
                    {
                        if (state.EncryptedUserNum != null)
                            state.User = ServerState.NewUser((long)state.User["userNum"] + 1);
                        state.EncryptedUserNum = Guid.NewGuid().ToString("N");
                    }
                    else if (key != state.EncryptedUserNum)
                        return ServerState.Fail(NoUserExists, "no such user");
                    state.SessionKey = Guid.NewGuid().ToString("N");
                    var session = new JObject { ["shardNum"] = 1, ["sessionKey"] = state.SessionKey };
                    return ServerState.Ok(new JObject { ["session"] = session, ["user"] = state.User.DeepClone(), ["encryptedUserNum"] = state.EncryptedUserNum });
                }
            });
            app.MapPut("/users/{userNum:long}", async (HttpContext ctx) =>
            {
                var body = await ServerState.Body(ctx);
                lock (state.Lock)
                {
                    foreach (var p in body.Properties())
                        state.User[p.Name] = p.Value.DeepClone();
                    return UserReply(state);
                }
            });
            app.MapPut("/users/{userNum:long}/usehack", async (HttpContext ctx) =>
            {
                var path = (string)(await ServerState.Body(ctx))["path"];
                lock (state.Lock)
                    state.HackReports.Add(path);
                return ServerState.Ok(null);
            });
            app.MapGet("/users/nickname/{name}/exist", (string name) =>
            {
                lock (state.Lock)
                    return IsTaken(state, name) ? ServerState.Fail(NickNameExists, "nickname exists") : ServerState.Ok(null);
            });
            app.MapPut("/users/nickname", async (HttpContext ctx) =>
            {
                var name = (string)(await ServerState.Body(ctx))["nickname"];
                lock (state.Lock)
                {
                    if (IsTaken(state, name))
                        return ServerState.Fail(NickNameExists, "nickname exists");
                    var product = LobbyRoutes.FindProduct(state, "NICKNAME", "ptp");
                    var refused = LobbyRoutes.Pay(state, product, (int)product["opr"]);
                    if (refused != null)
                        return refused;
                    state.User["nickname"] = name;
                    return UserReply(state);
                }
            });
            app.MapGet("/notices/{type}/{language}", (string type) =>
                ServerState.Reply(state, () => new JObject { ["notices"] = new JArray(state.Notices.Where(n => string.Equals((string)n["type"], type, StringComparison.OrdinalIgnoreCase))) }));
            app.MapGet("/tasks", () => ServerState.Reply(state, () => new JObject { ["tasks"] = state.Tasks }));

            app.MapGet("/battle", () => ServerState.Reply(state, () =>
            {
                state.RunningBattle = new JObject { ["token"] = Guid.NewGuid().ToString("N") };
                return new JObject { ["battleToken"] = state.RunningBattle, ["isChatRestricted"] = false };
            }));
            app.MapGet("/battle/running/request", () => ServerState.Reply(state, () => new JObject { ["battleToken"] = state.RunningBattle, ["isChatRestricted"] = false }));
            app.MapGet("/battle/result", () => ServerState.Reply(state, () => new JObject { ["battleResult"] = state.BattleResult }));
            app.MapPut("/battle/doubtHacking/{isRooted:bool}/{maxAbuseTick:int}", (bool isRooted, int maxAbuseTick) =>
                ServerState.Reply(state, () =>
                {
                    state.HackReports.Add("rooted=" + isRooted + " maxAbuseTick=" + maxAbuseTick);
                    return null;
                }));
            app.MapGet("/battle/decisionStartGame", () => ServerState.Reply(state, () => new JObject { ["timeRange"] = state.BattleTime }));

            app.MapGet("/characters", () => ServerState.Reply(state, () => new JObject { ["characters"] = state.Characters }));
            app.MapGet("/characters/all/own", () => ServerState.Reply(state, () => new JObject { ["onwCharacters"] = state.Characters, ["ownSkins"] = state.OwnSkins }));
            app.MapGet("/user/dairyCharacter", () => ServerState.Reply(state, () => new JObject { ["characterNum"] = state.DairyCharacter }));
            app.MapGet("/users/{userNum:long}/selectDairyCharacter/{charNum:long}", (long charNum) => ServerState.Reply(state, () =>
            {
                state.DairyCharacter = charNum;
                return null;
            }));
            app.MapGet("/characters/{cls:int}/products", (int cls) => ServerState.Reply(state, () => new JObject { ["products"] = state.CharacterProducts[cls.ToString()] ?? new JArray() }));
            app.MapGet("/characters/{cls:int}/skins", (int cls) => ServerState.Reply(state, () => new JObject { ["skins"] = new JArray(state.Skins.Where(s => (int)s["characterClass"] == cls)) }));
            app.MapGet("/characters/skins", () => ServerState.Reply(state, () => new JObject { ["skins"] = state.Skins }));
            app.MapGet("/users/{userNum:long}/freeUpgradeCharacter", () => ServerState.Reply(state, () => new JObject { ["character"] = ActiveCharacter(state) }));
            app.MapGet("/users/{userNum:long}/deadCharacter", () => ServerState.Ok(null));
            app.MapGet("/characters/skins/product/{pid}", (string pid) =>
            {
                lock (state.Lock)
                {
                    var skin = state.Skins.FirstOrDefault(s => (string)s["productId"] == pid);
                    var product = LobbyRoutes.FindProduct(state, pid);
                    if (skin == null || product == null)
                        return ServerState.Fail(LobbyRoutes.UnknownError, "no such skin product " + pid);
                    if (state.OwnSkins.Any(s => JToken.DeepEquals(s, skin)))
                        return ServerState.Fail(LobbyRoutes.NoCharacterSkinExists, "skin already owned " + pid);
                    var refused = LobbyRoutes.Pay(state, product, (int)product["opr"]);
                    if (refused != null)
                        return refused;
                    state.OwnSkins.Add(skin.DeepClone());
                    return ServerState.Ok(new JObject { ["skin"] = skin.DeepClone() });
                }
            });
            app.MapPut("/characters/{characterNum:long}/{skinType:int}", (long characterNum, int skinType) => ServerState.Reply(state, () =>
            {
                state.User["activeCharacterNum"] = characterNum;
                var character = ActiveCharacter(state);
                if (character != null)
                    character["activeCharacterSkinType"] = skinType;
                return null;
            }));
            app.MapGet("/characters/{cls:int}/characterEdit/{vol:int}", () => ServerState.Ok(null));
        }

        static IResult UserReply(ServerState state)
        {
            return ServerState.Ok(new JObject { ["user"] = state.User.DeepClone() });
        }

        static bool IsTaken(ServerState state, string name)
        {
            return state.Nicknames.Contains(name) || name == (string)state.User["nickname"];
        }

        static JObject ActiveCharacter(ServerState state)
        {
            return state.Characters.OfType<JObject>().FirstOrDefault(c => (long)c["characterNum"] == (long)state.User["activeCharacterNum"]);
        }
    }
}
