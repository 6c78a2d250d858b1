// Stand-in game server: routes of the lobby (ProductApi, the lobby's own requests, potential skills; see ServerHost).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class LobbyRoutes
    {
        // The client's ErrorType counts up from BATTLE_WAITING = 0.
        public const int UnknownError = 3, NoCharacterSkinExists = 8;
        const int InvalidPromotion = 9, RackOfGem = 11, PaymentInvalidReceipt = 17, PaymentInvalidToken = 18;

        // PurchaseMethod names paid with the user's currency, and their User keys (IAP is paid in the store).
        static readonly string[] Currencies = { "GEM", "GOLD", "BEARPOINT" }, CurrencyKeys = { "gem", "gold", "bearPoint" };

        // What a product gives per unit of its originalAmount, by id or id prefix (as Lobby_Tab_Shop_Items.BuyItem counts boosters).
        static readonly Dictionary<string, (string key, int unit)> Gives = new Dictionary<string, (string, int)>
        {
            ["GD"] = ("gold", 1), ["GM"] = ("gem", 1),
            ["GBGM001"] = ("goldBoosterRemainCount", 1), ["GBGM002"] = ("goldBoosterRemainCount", 1),
            ["GBGM003"] = ("goldBoostTimerRemainSeconds", 3600), ["GBGM004"] = ("goldBoostTimerRemainSeconds", 3600),
            ["EBGM001"] = ("leagueRankBoosterRemainCount", 1), ["EBGM002"] = ("leagueRankBoosterRemainCount", 1),
            ["EBGM003"] = ("leagueRankBoostTimerRemainSeconds", 3600), ["EBGM004"] = ("leagueRankBoostTimerRemainSeconds", 3600),
        };

        public class Data
        {
            public readonly JArray PurchaseHistories = new JArray();
            public readonly JArray NewProducts = JArray.FromObject(new[] { new { productId = "GMIP001", startTime = DateTime.Now.AddDays(-1), endTime = DateTime.Now.AddDays(30) } });
            public readonly JArray Promotions = JArray.FromObject(new[] { new { pid = "GDGM002", spr = 40f, prm = new { promotionId = "PRM001" } } });
            public readonly JArray PotentialSkills = JArray.FromObject(new[] { new { skillId = 6001, expireTime = DateTime.Now.AddDays(7) } });
            public readonly JArray BattleRecords = JArray.FromObject(new[] { new { rank = 3, killCount = 2 }, new { rank = 1, killCount = 5 } });
            public JObject Ranking = JObject.FromObject(new { rank = 120, rankPoint = 1350, battleRecord = new { rank = 1, killCount = 5 } });
            public readonly HashSet<string> PayloadTokens = new HashSet<string>();
        }

        // The lobby state of the server started last.
        public static Data Current;

        public static void Map(WebApplication app, ServerState state)
        {
            var data = Current = new Data();

            app.MapGet("/products/new", () => ServerState.Reply(state, () => new JObject { ["newProduct"] = data.NewProducts }));
            app.MapGet("/products/history", () => ServerState.Reply(state, () => new JObject { ["purchaseHistories"] = data.PurchaseHistories }));
            app.MapGet("/products/promotions", () => ServerState.Reply(state, () => new JObject { ["promotionProducts"] = data.Promotions }));
            app.MapGet("/products/all", () => ServerState.Reply(state, () => new JObject
            {
                ["newProduct"] = data.NewProducts, ["promotionProducts"] = data.Promotions, ["purchaseHistories"] = data.PurchaseHistories,
                ["ownCharacters"] = state.Characters, ["ownSkins"] = state.OwnSkins,
            }));
            app.MapPut("/products/{pid}/purchase", (string pid) => Purchase(state, data, pid, null, null));
            app.MapPut("/products/{pid}/promotions/{promotionId}/purchase", (string pid, string promotionId) => Purchase(state, data, pid, promotionId, null));
            app.MapGet("/products/payload", () =>
            {
                var token = Guid.NewGuid().ToString("N");
                lock (state.Lock)
                    data.PayloadTokens.Add(token);
                return ServerState.Ok(new JObject { ["iapToken"] = token });
            });
            app.MapPost("/products/{pid}/inapp/android", async (HttpContext ctx, string pid) =>
                StorePurchase(state, data, pid, (string)(await ServerState.Body(ctx))["developerPayload"]));
            // The store's receipt data (the billing stand-in's JSON receipt) carries the payload token the purchase began with.
            app.MapPost("/products/{pid}/inapp/ios", async (HttpContext ctx, string pid) =>
            {
                var receipt = (string)(await ServerState.Body(ctx))["receiptData"];
                var parsed = receipt != null && receipt.TrimStart().StartsWith("{") ? JObject.Parse(receipt) : new JObject();
                return StorePurchase(state, data, pid, (string)parsed["developerPayload"]);
            });

            app.MapGet("/users/{userNum:long}/currency", () => ServerState.Reply(state, () => new JObject { ["gem"] = state.User["gem"], ["gold"] = state.User["gold"], ["bearPoint"] = state.User["bearPoint"] }));
            app.MapGet("/users/{userNum:long}/ranking", () => ServerState.Reply(state, () =>
            {
                data.Ranking["nickname"] = state.User["nickname"];
                return new JObject { ["ranking"] = data.Ranking };
            }));
            app.MapGet("/users/{userNum:long}/battleRecords", () => ServerState.Reply(state, () => new JObject { ["battleRecords"] = data.BattleRecords }));
            app.MapPut("/users/{userNum:long}/init", () => ServerState.Reply(state, () =>
            {
                data.PurchaseHistories.Clear();
                data.PotentialSkills.Clear();
                state.User["activatedPotentialSkillId"] = 0;
                return null;
            }));
            app.MapDelete("/mails/{mailNum:long}", () => ServerState.Reply(state, () => null));
            app.MapGet("/users/{userNum:long}/potentialSkills", () => ServerState.Reply(state, () => new JObject { ["list"] = data.PotentialSkills }));
            app.MapPut("/users/{userNum:long}/potentialSkills/{skillId:int}", (int skillId) => ServerState.Reply(state, () =>
            {
                if (!data.PotentialSkills.Any(s => (int)s["skillId"] == skillId))
                    data.PotentialSkills.Add(new JObject { ["skillId"] = skillId, ["expireTime"] = DateTime.Now.AddDays(1) });
                state.User["activatedPotentialSkillId"] = skillId;
                return new JObject { ["user"] = state.User.DeepClone() };
            }));
        }

        // A store purchase is granted only once, and only for a payload token this server issued.
        static IResult StorePurchase(ServerState state, Data data, string pid, string token)
        {
            lock (state.Lock)
                return token != null && data.PayloadTokens.Remove(token) ? Purchase(state, data, pid, null, "store") : ServerState.Fail(PaymentInvalidToken, "invalid payload token");
        }

        // Store purchases (paidBy "store") are paid already; others take the price, or the promotion's sale price, off the user's currency.
        static IResult Purchase(ServerState state, Data data, string pid, string promotionId, string paidBy)
        {
            lock (state.Lock)
            {
                var product = FindProduct(state, pid);
                if (product == null)
                    return ServerState.Fail(UnknownError, "no such product " + pid);

                var price = (int)product["opr"];
                if (promotionId != null)
                {
                    var promotion = data.Promotions.FirstOrDefault(p => (string)p["pid"] == pid && (string)p["prm"]["promotionId"] == promotionId);
                    if (promotion == null)
                        return ServerState.Fail(InvalidPromotion, "promotion is over");
                    price = (int)(float)promotion["spr"];
                }

                var method = (string)product["pmt"];
                if (paidBy == null && method == "IAP")
                    return ServerState.Fail(PaymentInvalidReceipt, "store product " + pid + " is paid in the store");
                var refused = paidBy == null ? Pay(state, product, price) : null;
                if (refused != null)
                    return refused;

                var result = Give(state, data, product);
                result["spa"] = price;
                data.PurchaseHistories.Add(new JObject { ["usn"] = state.User["userNum"], ["pid"] = pid, ["ldt"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000 });
                return ServerState.Ok(new JObject { ["user"] = state.User.DeepClone(), ["purchaseResult"] = result });
            }
        }

        // Takes price off the user's currency the product is paid with; the shortage error when short, else null.
        public static IResult Pay(ServerState state, JObject product, int price)
        {
            var currency = Array.IndexOf(Currencies, (string)product["pmt"]);
            if (currency < 0)
                return null;
            var key = CurrencyKeys[currency];
            if ((int)state.User[key] < price)
                return ServerState.Fail(RackOfGem + currency, "not enough " + key);
            state.User[key] = (int)state.User[key] - price;
            return null;
        }

        // Gives what a catalogue row holds (currency or booster amount, a potential skill for amt days, a character, a pack's
        // products) and answers it as the client's Purchase (cha, prt).
        static JObject Give(ServerState state, Data data, JObject product)
        {
            var pid = (string)product["pid"];
            var amount = (int)product["amt"];
            var result = new JObject();
            (string key, int unit) give;
            if (Gives.TryGetValue(pid, out give) || Gives.TryGetValue(pid.Substring(0, 2), out give))
                state.User[give.key] = (int)state.User[give.key] + amount * give.unit;
            if (product["ski"] != null)
            {
                data.PotentialSkills.Where(s => (int)s["skillId"] == (int)product["ski"]).ToList().ForEach(s => s.Remove());
                data.PotentialSkills.Add(new JObject { ["skillId"] = product["ski"], ["expireTime"] = DateTime.Now.AddDays(amount) });
            }
            if (product["ccs"] != null)
            {
                var character = new JObject { ["characterNum"] = state.Characters.Count + 1, ["characterClass"] = product["ccs"], ["characterGrade"] = product["cgd"], ["activeCharacterSkinType"] = 0 };
                state.Characters.Add(character);
                result["cha"] = character.DeepClone();
            }
            if (product["pds"] != null)
                result["prt"] = new JArray(product["pds"].Select(id => Give(state, data, FindProduct(state, (string)id))));
            return result;
        }

        // The row of the shipped catalogue (GameData/product.json, keys as ProductConfigData: pid, ptp, opr, amt, pmt) whose key (the id unless named) is value.
        public static JObject FindProduct(ServerState state, string value, string key = "pid")
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(state.BundlesDir, "GameData", "product.json"))).Properties()
                .SelectMany(list => list.Value.OfType<JObject>()).FirstOrDefault(row => (string)row[key] == value);
        }
    }
}
