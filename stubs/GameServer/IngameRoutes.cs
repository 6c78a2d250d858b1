// Stand-in game server: the in-game websocket (/ingame), one match for the connected player answered plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class IngameRoutes
    {
        private static readonly ConditionalWeakTable<ServerState, Match> matches = new ConditionalWeakTable<ServerState, Match>();

        public static Match MatchOf(ServerState state)
        {
            return matches.GetValue(state, s => new Match(s));
        }

        public static void Map(WebApplication app, ServerState state)
        {
            app.Map("/ingame", async (HttpContext context) =>
            {
                if (!context.WebSockets.IsWebSocketRequest)
                {
                    context.Response.StatusCode = 400;
                    return;
                }
                using (WebSocket socket = await context.WebSockets.AcceptWebSocketAsync())
                {
                    await MatchOf(state).Serve(socket);
                }
            });
        }

        public class Match
        {
            public const float MONSTER_MAX_HEALTH = 100f;
            public const int ENEMY_DAMAGE = 10;
            public const float SKILL_COOLTIME = 10f;
            public const float ITEM_SKILL_DURATION = 5f;
            public const float MOVE_COOLTIME = 3f;
            public const float REST_PER_SECOND = 5f;
            public const float FOOD_VALUE = 20f;

            // JSON of the client's models (FieldCharacter, Inventory, Equipments, EnemyInfomation); tests may change them.
            public JObject Me;
            public JObject Inventory;
            public JObject Equipments;
            public JArray Skills;
            public JObject Opponent;
            // What the next searches find, in order (item codes); when none are left a search meets the monster of
            // SearchMonsterClass, or the opponent when it is 0: every second meeting with the opponent is their ambush.
            public List<int> SearchItems;
            public int SearchMonsterClass;
            public bool Started;
            public int LeftTime = 600;
            public int FieldType = 1;
            public int Kills;
            public int MonsterClass;
            public float MonsterHealth;
            public string Target;

            private readonly ServerState state;
            private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
            private Dictionary<int, JToken> itemRows;
            private WebSocket socket;
            private DateTime? restStart;
            private int itemCount;
            private int rivalMeetings;

            public Match(ServerState state)
            {
                this.state = state;
                Reset();
            }

            public void Reset()
            {
                Me = JObject.FromObject(new
                {
                    userNickname = (string)state.User["nickname"],
                    activeCharacterSkinType = 1,
                    characterAbility = new { level = 1, exp = 0f, health = 100f, maxHealth = 100f, stamina = 100f, maxStamina = 100f },
                    characterStance = "NORMAL",
                    CharacterOffence = 30f,
                    CharacterDefence = 10f,
                    familiarity = new { BLADE = 100f, GUN = 85f, PUNCH = 60f },
                });
                Inventory = JObject.FromObject(new { FieldItems = new object[0], capacity = 5 });
                Equipments = new JObject();
                Skills = new JArray("THROW", "CHANCE");
                Opponent = JObject.FromObject(new
                {
                    userNickname = "Rival", userWatchword = "", activeCharacterSkinType = 2, health = 100f, maxHealth = 100f,
                    weaponType = 1, familiarity = 50f, FieldCharacterLevel = 1, woundedTypes = new object[0], equipments = new { },
                });
                SearchItems = new List<int> { 1001 };
                SearchMonsterClass = 1;
                Started = false;
                Kills = 0;
                MonsterClass = 0;
                Target = null;
                restStart = null;
                rivalMeetings = 0;
            }

            // Sends a notice the player did not ask for (noti: the client holds it back during a battle).
            public Task Push(string cmd, JObject data)
            {
                return Send(cmd, data, true);
            }

            public async Task Serve(WebSocket socket)
            {
                this.socket = socket;
                var buffer = new byte[8192];
                var text = new MemoryStream();
                while (socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    text.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        JObject message = JObject.Parse(Encoding.UTF8.GetString(text.ToArray()));
                        text.SetLength(0);
                        await Answer((string)message["cmd"], message["data"] as JObject ?? new JObject());
                    }
                }
            }

            private async Task Send(string cmd, JObject data, bool noti = false)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(new JObject { ["cmd"] = cmd, ["noti"] = noti, ["data"] = data }.ToString(Formatting.None));
                await sendLock.WaitAsync();
                try
                {
                    await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
                }
                finally
                {
                    sendLock.Release();
                }
            }

            private async Task Answer(string cmd, JObject data)
            {
                JToken ability = Me["characterAbility"];
                switch (cmd)
                {
                    case "join":
                        if (!Issued(data["token"]))
                        {
                            await socket.CloseOutputAsync(WebSocketCloseStatus.PolicyViolation, "token not issued", CancellationToken.None);
                            break;
                        }
                        if (!(bool)data["rejoin"])
                        {
                            Reset();
                        }
                        await Send(cmd, new JObject { ["me"] = Me, ["inventory"] = Inventory, ["equipments"] = Equipments, ["skills"] = Skills, ["totalKill"] = Kills, ["aliveUsers"] = AliveUsers() });
                        break;
                    case "ready":
                        await Send(cmd, new JObject { ["wasStarted"] = Started });
                        if (!Started)
                        {
                            Started = true;
                            await Push("start", new JObject { ["leftTime"] = LeftTime, ["fieldType"] = FieldType });
                        }
                        break;
                    case "exit":
                        End();
                        await Send(cmd, new JObject { ["deadReasonResult"] = data["deadReasonResult"] });
                        break;
                    case "startRest":
                        restStart = DateTime.UtcNow;
                        break;
                    case "endRest":
                        if (restStart != null)
                        {
                            float gain = (float)(DateTime.UtcNow - restStart.Value).TotalSeconds * REST_PER_SECOND;
                            Gain(ability, "health", "maxHealth", gain);
                            Gain(ability, "stamina", "maxStamina", gain);
                            restStart = null;
                        }
                        await Send(cmd, new JObject { ["me"] = Me });
                        break;
                    case "search":
                        await Search();
                        break;
                    case "move":
                        FieldType = (int)data["fieldType"];
                        await Send(cmd, new JObject { ["fieldType"] = FieldType, ["shiftFieldCoolTime"] = MOVE_COOLTIME, ["me"] = Me });
                        break;
                    case "useItem":
                        await UseItem((string)data["fieldItemCode"], ability);
                        break;
                    case "useFieldSkill":
                        await Send("field", new JObject { ["me"] = Me, ["skillStatus"] = SkillStatus(data["specialty"]) });
                        break;
                    case "viewFieldSkill":
                        await Send("field", new JObject());
                        break;
                    case "findEverythingLocation":
                        await Send("field", new JObject
                        {
                            ["charLocation"] = new JObject { [FieldType.ToString()] = AliveUsers().Count },
                            ["monsterLocation"] = new JObject { [FieldType.ToString()] = MonsterClass > 0 && MonsterHealth > 0 ? 1 : 0 },
                        });
                        break;
                    case "targetingEnemy":
                        Target = (string)data["target"];
                        break;
                    case "attack":
                    case "useAbilityMultiAttack":
                    case "useAbilityTorpedo":
                    case "useAbilityThrow":
                    case "useCombatAbility":
                        await Fight(cmd, data, ability);
                        break;
                    case "changeStance":
                        Me["characterStance"] = data["stance"];
                        await Send(cmd, new JObject { ["result"] = true, ["me"] = Me });
                        break;
                    case "takeStartEquip":
                        int code = StartWeapon((string)data["weaponType"]);
                        if (code != 0)
                        {
                            Equipments["weapon"] = NewItem(code);
                        }
                        await Send("state", new JObject { ["equipments"] = Equipments });
                        break;
                    case "makeWound":
                        await Send("wound", new JObject { ["woundedType"] = 1 });
                        break;
                    case "ping":
                        await Send(cmd, data);
                        break;
                }
            }

            private async Task Search()
            {
                var reply = new JObject { ["items"] = new JArray() };
                if (SearchItems.Count > 0)
                {
                    JObject item = NewItem(SearchItems[0]);
                    SearchItems.RemoveAt(0);
                    if (AddToInventory(item))
                    {
                        reply["items"] = new JArray(item);
                    }
                    reply["inventory"] = Inventory;
                }
                else if (SearchMonsterClass > 0)
                {
                    MeetMonster(SearchMonsterClass);
                    AddMonster(reply);
                }
                else if (++rivalMeetings % 2 == 0)
                {
                    reply = RivalStrike();
                }
                else
                {
                    reply["enemy"] = Opponent;
                }
                await Send("search", reply);
                await ExitIfDead();
            }

            private async Task UseItem(string fieldItemCode, JToken ability)
            {
                var items = (JArray)Inventory["FieldItems"];
                var item = (JObject)items.FirstOrDefault(x => (string)x["fieldItemCode"] == fieldItemCode);
                if (item != null)
                {
                    int code = (int)item["item"];
                    string itemType = (string)ItemRows()[code]["itemType"];
                    string slot = Slot(itemType);
                    JObject skillStatus = null;
                    if (slot != null)
                    {
                        item.Remove();
                        var old = Equipments[slot] as JObject;
                        Equipments[slot] = item;
                        if (old != null)
                        {
                            items.Add(old);
                        }
                        // An item's skill starts again with each equip and ends when an item without it takes the slot.
                        JToken skill = ItemRows()[code]["itemSpecialty"];
                        JToken oldSkill = old != null ? ItemRows()[(int)old["item"]]["itemSpecialty"] : null;
                        if (skill != null || oldSkill != null)
                        {
                            skillStatus = new JObject { ["isp"] = skill != null ? skill : oldSkill, ["isa"] = skill != null, ["rdu"] = ITEM_SKILL_DURATION, ["rco"] = SKILL_COOLTIME };
                        }
                    }
                    else
                    {
                        if (itemType == "HEALTH_FOOD")
                        {
                            Gain(ability, "health", "maxHealth", FOOD_VALUE);
                        }
                        else if (itemType == "STAMINA_FOOD")
                        {
                            Gain(ability, "stamina", "maxStamina", FOOD_VALUE);
                        }
                        item["quantity"] = (int)item["quantity"] - 1;
                        if ((int)item["quantity"] <= 0)
                        {
                            item.Remove();
                        }
                    }
                    var reply = new JObject { ["me"] = Me, ["inventory"] = Inventory, ["equipments"] = Equipments, ["usedItem"] = code };
                    if (skillStatus != null)
                    {
                        reply["skillStatus"] = skillStatus;
                    }
                    await Send("useItem", reply);
                }
            }

            // The player strikes first for their offence; a surviving opponent strikes back for ENEMY_DAMAGE, and a surviving
            // rival counter-attacks once the fight is over. The rival's fall leaves the player the last survivor.
            private async Task Fight(string cmd, JObject data, JToken ability)
            {
                int damage = (int)(float)Me["CharacterOffence"];
                int monsterClass = (int)data["monsterClass"];
                var reply = new JObject { ["items"] = new JArray() };
                float enemyHealth;
                if (monsterClass > 0)
                {
                    MeetMonster(monsterClass);
                    enemyHealth = MonsterHealth = Math.Max(0f, MonsterHealth - damage);
                    AddMonster(reply);
                }
                else
                {
                    if ((float)Opponent["health"] <= 0)
                    {
                        Opponent["health"] = Opponent["maxHealth"];
                    }
                    enemyHealth = Math.Max(0f, (float)Opponent["health"] - damage);
                    Opponent["health"] = enemyHealth;
                    reply["enemy"] = Opponent;
                }

                JObject enemyResult = FightResult(enemyHealth <= 0 ? "DEAD" : "DAMAGED", damage, false);
                JObject myResult;
                if (enemyHealth <= 0)
                {
                    Kills++;
                    reply["items"] = new JArray(NewItem(1001));
                    myResult = FightResult("NOT_ATTACKED", 0, true);
                }
                else
                {
                    ability["health"] = Math.Max(0f, (float)ability["health"] - ENEMY_DAMAGE);
                    myResult = FightResult((float)ability["health"] <= 0 ? "DEAD" : "DAMAGED", ENEMY_DAMAGE, true);
                }
                reply["me"] = Me;
                reply["totalKill"] = Kills;
                reply["aliveUsers"] = AliveUsers();
                reply["myFightResult"] = myResult;
                reply["enemyFightResult"] = enemyResult;
                if (cmd == "useAbilityMultiAttack" && monsterClass == 0)
                {
                    reply["enemyFightResultMap"] = new JObject { [(string)Opponent["userNickname"]] = enemyResult };
                }
                if ((string)data["specialty"] != "NONE")
                {
                    reply["skillStatus"] = SkillStatus(data["specialty"]);
                }
                await Send("fight", reply);
                if (monsterClass == 0 && (float)ability["health"] > 0)
                {
                    if (enemyHealth <= 0)
                    {
                        End();
                    }
                    await Push(enemyHealth > 0 ? "contreAttaque" : "win", enemyHealth > 0 ? RivalStrike() : new JObject());
                }
                await ExitIfDead();
            }

            // The rival strikes first for ENEMY_DAMAGE and is not struck back.
            private JObject RivalStrike()
            {
                JToken ability = Me["characterAbility"];
                ability["health"] = Math.Max(0f, (float)ability["health"] - ENEMY_DAMAGE);
                return new JObject
                {
                    ["items"] = new JArray(), ["me"] = Me, ["enemy"] = Opponent,
                    ["myFightResult"] = FightResult((float)ability["health"] <= 0 ? "DEAD" : "DAMAGED", ENEMY_DAMAGE, false),
                    ["enemyFightResult"] = FightResult("NOT_ATTACKED", 0, true),
                };
            }

            private async Task ExitIfDead()
            {
                if ((float)Me["characterAbility"]["health"] <= 0)
                {
                    End();
                    await Push("exit", new JObject { ["deadReasonResult"] = new JObject() });
                }
            }

            private bool Issued(JToken token)
            {
                lock (state.Lock)
                {
                    return JToken.DeepEquals(token, state.RunningBattle);
                }
            }

            // The player's death, giving up or being the last one alive ends the running match.
            private void End()
            {
                lock (state.Lock)
                {
                    state.RunningBattle = null;
                }
            }

            // The monster met stays, wounded, until it dies or another kind is met.
            private void MeetMonster(int monsterClass)
            {
                if (monsterClass != MonsterClass || MonsterHealth <= 0)
                {
                    MonsterClass = monsterClass;
                    MonsterHealth = MONSTER_MAX_HEALTH;
                }
            }

            private void AddMonster(JObject reply)
            {
                reply["monsterClass"] = MonsterClass;
                reply["monsterHealth"] = MonsterHealth;
                reply["monsterMaxHealth"] = MONSTER_MAX_HEALTH;
                reply["monsterDropItems"] = new JArray();
                reply["monsterRandomDropCount"] = 0;
            }

            private JArray AliveUsers()
            {
                var alive = new JArray(Me["userNickname"]);
                if ((float)Opponent["health"] > 0)
                {
                    alive.Add(Opponent["userNickname"]);
                }
                return alive;
            }

            private JObject NewItem(int code)
            {
                return JObject.FromObject(new { item = code, quantity = 1, fieldItemCode = "item-" + ++itemCount, weaponAlmostBroken = false });
            }

            // Food and traps stack; anything else needs a free slot.
            private bool AddToInventory(JObject item)
            {
                var items = (JArray)Inventory["FieldItems"];
                string itemType = (string)ItemRows()[(int)item["item"]]["itemType"];
                JToken stack = items.FirstOrDefault(x => (int)x["item"] == (int)item["item"]);
                if (stack != null && (itemType == "HEALTH_FOOD" || itemType == "STAMINA_FOOD" || itemType == "TRAP"))
                {
                    stack["quantity"] = (int)stack["quantity"] + (int)item["quantity"];
                    return true;
                }
                if (items.Count >= (int)Inventory["capacity"])
                {
                    return false;
                }
                items.Add(item);
                return true;
            }

            private Dictionary<int, JToken> ItemRows()
            {
                if (itemRows == null)
                {
                    itemRows = JArray.Parse(File.ReadAllText(Path.Combine(state.BundlesDir, "GameData", "item.json"))).ToDictionary(x => (int)x["code"]);
                }
                return itemRows;
            }

            private static void Gain(JToken ability, string key, string maxKey, float amount)
            {
                ability[key] = Math.Min((float)ability[maxKey], (float)ability[key] + amount);
            }

            private static string Slot(string itemType)
            {
                switch (itemType)
                {
                    case "WEAPON": return "weapon";
                    case "HEAD_PROTECTOR": return "head";
                    case "CHEST_PROTECTOR": return "chest";
                    case "ARM_PROTECTOR": return "arm";
                    case "LEG_PROTECTOR": return "leg";
                    case "TRINKET": return "trinket";
                    default: return null;
                }
            }

            private static int StartWeapon(string weaponType)
            {
                switch (weaponType)
                {
                    case "PUNCH": return 8321;
                    case "THROW": return 8322;
                    case "BOW": return 8323;
                    case "GUN": return 8324;
                    case "BLUNT": return 8325;
                    case "BLADE": return 8326;
                    case "STAB": return 8327;
                    default: return 0;
                }
            }

            private static JObject SkillStatus(JToken specialty)
            {
                return new JObject { ["csp"] = specialty, ["rco"] = SKILL_COOLTIME };
            }

            private static JObject FightResult(string type, int damage, bool firstAttack)
            {
                return JObject.FromObject(new
                {
                    fightResultType = type, damagedAmount = damage, criticalAttacked = false, firstAttack,
                    weaponDestroyed = false, weaponAlmostBroken = false, deadReasonResult = type == "DEAD" ? new { } : null,
                });
            }
        }
    }
}
