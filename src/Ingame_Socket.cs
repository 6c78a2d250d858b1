/*
 * Runs one match's websocket session. Each request method sends a command name with optional JSON
 * data, and messages wait in a queue until the socket opens. OnMessage passes each incoming
 * message to the notification queue or to Handle. Handle updates the shared Ingame player and game
 * contexts through ApplyState, then drives the battle manager, panels and event callbacks. Ready
 * and StartChangeStance keep their callbacks in first-in-first-out queues that the matching
 * replies empty, and a fight request stores its weapon type for the later fight reply. A close or
 * error the game did not ask for sends the player back to the title.
 */
using System;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using BlackSurvival.Model;
using Calronia;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The match's connection to the game server. Each request is one JSON message over the websocket; the replies and
/// the server's notices are handled on the frame loop and go where the scenario's local results go.
/// </summary>
public class Ingame_Socket : MonoBehaviour
{
    /// <summary>
    /// Seconds between pings. The first ping goes one interval after StartRejoinRoom, not at once.
    /// </summary>
    private const float PING_INTERVAL = 5f;
    /// <summary>
    /// Used only to turn request data into a JObject. StringEnumConverter writes enums such as
    /// WeaponType or Specialty by name, not by number.
    /// </summary>
    private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });
    /// <summary>
    /// With Replace, PopulateObject in the "field" case builds new lists and objects for
    /// fieldResult instead of adding to the old ones, so earlier field entries do not pile up.
    /// </summary>
    private static readonly JsonSerializerSettings replace = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    /// <summary>
    /// Set by the latest Awake. OnDestroy clears it only if it still points at the instance being
    /// destroyed.
    /// </summary>
    public static Ingame_Socket Instance { get; private set; }

    /// <summary>
    /// Holds the player, game, state and event contexts that the replies update. It is created once
    /// in Awake.
    /// </summary>
    private Ingame ingame;
    private WebSocket webSocket;
    /// <summary>
    /// True from OnOpen until CloseSocket. Send uses it to choose between writing to the socket and
    /// adding to outbox.
    /// </summary>
    private bool isOpen;
    private bool startedFromLobby;
    private bool loadSceneOnJoin;
    /// <summary>
    /// Round-trip time of the last answered ping, in seconds of Time.realtimeSinceStartup. It stays
    /// 0 until the first ping reply.
    /// </summary>
    private float latency;
    /// <summary>
    /// Weapon type of the latest fight request, read when the "fight" reply arrives. Each new fight
    /// request overwrites it.
    /// </summary>
    private WeaponType attackWeaponType;
    /// <summary>
    /// Serialized messages sent while the socket was not open. OnOpen sends them in the order they
    /// were added.
    /// </summary>
    private readonly List<string> outbox = new List<string>();
    /// <summary>
    /// One callback per Ready call still waiting for its reply. Replies are matched to calls in the
    /// order the calls were made.
    /// </summary>
    private readonly Queue<Action<bool>> readyCallbacks = new Queue<Action<bool>>();
    private readonly Queue<Action<bool>> changeStanceCallbacks = new Queue<Action<bool>>();

    private void Awake()
    {
        Instance = this;
        // The object survives scene loads, so the session carries over into the in-game scene. It
        // must therefore be destroyed explicitly, through DestroySocket or Disconnected.
        DontDestroyOnLoad(gameObject);
        ingame = new Ingame(new GameContext());
    }

    private void OnDestroy()
    {
        // A newer instance's Awake may already have replaced Instance. Clearing it only when it is
        // this one keeps that newer reference.
        if (Instance == this)
        {
            Instance = null;
        }
        ingame.Release();
        // Does nothing if DestroySocket or Disconnected already closed the socket, because
        // CloseSocket checks for null.
        CloseSocket();
    }

    /// <summary>
    /// Joins the match of the token: a new one (started from the lobby) or, with isRejoin, one already running. With
    /// loadScene the in-game scene is loaded once the server has sent the player's state.
    /// </summary>
    public void StartRejoinRoom(BattleToken battleToken, bool isRejoin, bool loadScene, bool isChatRestricted)
    {
        startedFromLobby = !isRejoin;
        loadSceneOnJoin = loadScene;

        string url = ApiConstants.RootHttpsUrl.Replace("https://", "wss://").Replace("http://", "ws://").TrimEnd('/') + "/ingame";
        webSocket = new WebSocket(new Uri(url));
        webSocket.OnOpen = OnOpen;
        webSocket.OnMessage = OnMessage;
        webSocket.OnClosed = OnClosed;
        webSocket.OnError = OnError;
        // Open does not wait for the connection. The join below therefore finds isOpen false, goes
        // into outbox, and is sent first when OnOpen runs.
        webSocket.Open();

        Send("join", new { token = battleToken, rejoin = isRejoin });
        // Ping sends nothing while the socket is closed, so pings never collect in outbox.
        InvokeRepeating("Ping", PING_INTERVAL, PING_INTERVAL);
    }

    public bool IsStartedFromLobby()
    {
        return startedFromLobby;
    }

    public float GetLatency()
    {
        return latency;
    }

    public void DestroySocket(float delay)
    {
        // Stops the repeating Ping before the socket is closed.
        CancelInvoke();
        CloseSocket();
        // The object stays alive for delay seconds after its socket is closed. When OnDestroy
        // later calls CloseSocket, webSocket is already null and nothing happens.
        Destroy(gameObject, delay);
    }

    #region Requests
    /// <summary>
    /// The callback gets whether the match had already started.
    /// </summary>
    public void Ready(Action<bool> callback)
    {
        // The callback is queued before the request is sent, so it is already waiting when the
        // reply is handled.
        readyCallbacks.Enqueue(callback);
        Send("ready");
    }

    public void ExitGame(DeadReasonResult deadReasonResult)
    {
        Send("exit", new { deadReasonResult });
    }

    public void StartRest()
    {
        Send("startRest");
    }

    public void EndRest()
    {
        Send("endRest");
    }

    public void Search()
    {
        Send("search");
    }

    public void Move(int fieldType)
    {
        Send("move", new { fieldType });
    }

    public void UseItem(string fieldItemCode)
    {
        Send("useItem", new { fieldItemCode });
    }

    public void UseFieldSkill(CharacterSkillContext context)
    {
        Send("useFieldSkill", new { specialty = context.characterSpecialtyData.specialty });
    }

    public void ViewFieldSkill(Specialty specialty)
    {
        Send("viewFieldSkill", new { specialty });
    }

    public void FindEverythingLocation(int range)
    {
        Send("findEverythingLocation", new { range });
    }

    public void TargetingEnemy(string target)
    {
        Send("targetingEnemy", new { target });
    }

    public void StartAttack(int monsterClass, string target, WeaponType weaponType)
    {
        // A plain attack always sends Specialty.NONE. The ability variants below send the player's
        // combat specialty instead.
        RequestFight("attack", monsterClass, target, weaponType, Specialty.NONE);
    }

    public void UseAbilityMultiAttack(int monsterClass, string target, WeaponType weaponType)
    {
        RequestFight("useAbilityMultiAttack", monsterClass, target, weaponType, GetCombatSpecialty());
    }

    public void UseAbilityTorpedo(int monsterClass, string target, WeaponType weaponType)
    {
        RequestFight("useAbilityTorpedo", monsterClass, target, weaponType, GetCombatSpecialty());
    }

    public void UseAbilityThrow(int monsterClass, string target, WeaponType weaponType)
    {
        RequestFight("useAbilityThrow", monsterClass, target, weaponType, GetCombatSpecialty());
    }

    public void UseCombatAbility(int monsterClass, string target, WeaponType weaponType, Specialty specialty)
    {
        RequestFight("useCombatAbility", monsterClass, target, weaponType, specialty);
    }

    /// <summary>
    /// The callback gets whether the server took the new stance.
    /// </summary>
    public void StartChangeStance(CharacterStance stance, Action<bool> callback)
    {
        changeStanceCallbacks.Enqueue(callback);
        Send("changeStance", new { stance });
    }

    public void TakeStartEquip(WeaponType weaponType)
    {
        Send("takeStartEquip", new { weaponType });
    }

    public void ShowSkillEffect(string skillName)
    {
        Send("showSkillEffect", new { skillName });
    }

    public void MakeWound()
    {
        Send("makeWound");
    }

    private void RequestFight(string cmd, int monsterClass, string target, WeaponType weaponType, Specialty specialty)
    {
        // Stored for StartBattle, which hands it to the battle manager when the "fight" reply
        // arrives.
        attackWeaponType = weaponType;
        Send(cmd, new { monsterClass, target, weaponType, specialty });
    }

    private Specialty GetCombatSpecialty()
    {
        // Takes the first of the player's skill contexts whose activation type is Combat. If there
        // is none, NONE is sent.
        CharacterSkillContext context = ingame.player.characterSkillContextList.Find(x => x.GetActivateType() == SkillActivateType.Combat);
        return context != null ? context.characterSpecialtyData.specialty : Specialty.NONE;
    }

    private void Ping()
    {
        if (isOpen)
        {
            // The reply's "ping" case reads this time back from data and subtracts it from the
            // current clock.
            Send("ping", new { time = Time.realtimeSinceStartup });
        }
    }
    #endregion

    #region Connection
    private void Send(string cmd, object data = null)
    {
        // With no data, the message's data is null, as in Send("search"). Otherwise the anonymous
        // object becomes a JObject: new { weaponType } gives a weaponType field holding the enum's
        // name.
        var message = new WebSocketMessage { cmd = cmd, data = data != null ? JObject.FromObject(data, serializer) : null };
        // Default settings are enough here because data is already a JObject with its enums
        // written.
        string text = JsonConvert.SerializeObject(message);
        if (isOpen)
        {
            webSocket.Send(text);
        }
        else
        {
            // Kept in call order, so every request made before the connection opens is sent once
            // it does.
            outbox.Add(text);
        }
    }

    private void OnOpen(WebSocket ws)
    {
        // Set first so that later Sends go straight to the socket. The outbox is emptied only
        // after every queued text has been sent.
        isOpen = true;
        foreach (string text in outbox)
        {
            ws.Send(text);
        }
        outbox.Clear();
    }

    private void OnClosed(WebSocket ws, ushort code, string reason)
    {
        ArchLogger.Log("[Ingame_Socket] closed {0} {1}", code, reason);
        // CloseSocket sets webSocket to null, so once it has run, a close from a socket this
        // object let go of no longer matches. Only the current socket's close counts as a lost
        // connection.
        if (ws == webSocket)
        {
            Disconnected();
        }
    }

    private void OnError(WebSocket ws, Exception ex)
    {
        // Errors from a socket this object already let go of are ignored without logging.
        if (ws != webSocket)
        {
            return;
        }
        ArchLogger.Exception(ex);
        Disconnected();
    }

    /// <summary>
    /// A close the game did not ask for: the socket is ended at once, and the object goes with the move to the title.
    /// </summary>
    private void Disconnected()
    {
        // Pings stop and the socket is closed at once. The popup's handler then destroys this
        // object and loads the title scene.
        CancelInvoke();
        CloseSocket();
        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와의 연결이 끊어졌습니다."), () =>
        {
            Destroy(gameObject);
            GlobalData.LoadTitleScene();
        });
    }

    private void CloseSocket()
    {
        if (webSocket != null)
        {
            webSocket.Close();
            webSocket = null;
            isOpen = false;
        }
    }

    /// <summary>
    /// Notices that come during a battle wait in the notification queue until it ends.
    /// </summary>
    private void OnMessage(WebSocket ws, string text)
    {
        // Messages from a socket that is no longer current are dropped.
        if (ws != webSocket)
        {
            return;
        }
        var message = JsonConvert.DeserializeObject<WebSocketMessage>(text);
        // Only notices (noti true) are held back, and only while the game status is Battle. Other
        // messages are handled at once.
        if (message.noti && ingame.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.AddNotification(message);
        }
        else
        {
            Handle(message);
        }
    }
    #endregion

    #region Replies
    public void Handle(WebSocketMessage message)
    {
        // data is null for a message sent without data. The cases that read it need the server to
        // have sent it.
        JObject data = message.data;
        IngameEventManager events = ingame.eventManager;
        switch (message.cmd)
        {
            case "join":
                // The player's state is applied before the optional scene load, so the scene opens
                // with that state in place.
                ApplyState(data);
                if (loadSceneOnJoin)
                {
                    GlobalData.LoadScene(SceneName.Ingame);
                }
                break;
            case "ready":
                // Takes the oldest waiting Ready callback. Each ready reply needs an earlier Ready
                // call, since Queue.Dequeue throws on an empty queue.
                readyCallbacks.Dequeue()(data.Value<bool>("wasStarted"));
                break;
            case "start":
                Ingame_Panel<Ingame_Basic>.inst.StartGame(false);
                Ingame_Panel<Ingame_Basic>.inst.ShowFakeTime(data.Value<int>("leftTime"));
                Ingame_Panel<Ingame_Basic>.inst.SetCurMapPlace(data.Value<int>("fieldType"));
                break;
            case "state":
                ApplyState(data);
                break;
            case "endRest":
                ApplyState(data);
                MonoBehaviourInstance<CastingUI>.inst.EndRest();
                break;
            case "search":
                ApplyState(data);
                Search(data);
                break;
            case "move":
                ApplyState(data);
                Ingame_Panel<Ingame_Basic>.inst.SetCurMapPlace(data.Value<int>("fieldType"));
                Ingame_Panel<Ingame_Basic>.inst.StartMoveCoolDown(data.Value<float>("shiftFieldCoolTime"));
                break;
            case "useItem":
                ApplyState(data);
                if (events.OnUseItem != null)
                {
                    events.OnUseItem(GameDB.item.Find(data.Value<int>("usedItem")));
                }
                break;
            case "changeStance":
                ApplyState(data);
                // Pairs with StartChangeStance the same way "ready" pairs with Ready: the oldest
                // waiting callback gets the result.
                changeStanceCallbacks.Dequeue()(data.Value<bool>("result"));
                break;
            case "field":
                ApplyState(data);
                // After ApplyState has read the player keys, the whole data object is copied onto
                // fieldResult, replacing values rather than merging. The field view is then
                // refreshed.
                JsonConvert.PopulateObject(data.ToString(), ingame.game.fieldResult, replace);
                events.UpdateField();
                break;
            case "fight":
                ApplyState(data);
                StartBattle(data);
                break;
            case "wound":
                // This reply changes only the wound list; ApplyState is not called.
                ingame.player.AddWound(data["woundedType"].ToObject<WoundType>());
                break;
            case "statusEffect":
                if (events.OnStatusEffectActivated != null)
                {
                    events.OnStatusEffectActivated(data.ToObject<StatusEffectStatus>().statusEffect);
                }
                break;
            case "deactivateStatusEffect":
                if (events.OnStatusEffectDeactivated != null)
                {
                    events.OnStatusEffectDeactivated(data.ToObject<DeactivateStatusEffect>().effectType);
                }
                break;
            case "fieldStatusActivated":
                if (events.OnFieldStatusActivated != null)
                {
                    events.OnFieldStatusActivated(data.ToObject<FieldStatusNoti>());
                }
                break;
            case "fieldStatusDeactivated":
                if (events.OnFieldStatusDeactivated != null)
                {
                    events.OnFieldStatusDeactivated(data.ToObject<FieldStatusNoti>());
                }
                break;
            case "contreAttaque":
                ApplyState(data);
                ContreAttaque counter = data.ToObject<ContreAttaque>();
                // The counterattack uses the same enemy building as a search encounter, plus the
                // player's current equipment familiarity.
                BattleManager.Instance.Counter(counter.myFightResult, counter.enemyFightResult, counter.items, GetEnemy(counter, data), ingame.player.GetEquipFamiliarity());
                break;
            case "win":
                Ingame_Panel<GameWinEffect>.inst.GameWin();
                break;
            case "exit":
                ingame.state.Exit(data["deadReasonResult"].ToObject<DeadReasonResult>());
                break;
            case "ping":
                // Worked example: a ping sent at 100.00 s and answered when the clock reads 100.15
                // s gives a latency of 0.15 s.
                latency = Time.realtimeSinceStartup - data.Value<float>("time");
                break;
            default:
                // Unknown commands are logged and otherwise ignored.
                ArchLogger.Warning("[Ingame_Socket] unknown message {0}", message.cmd);
                break;
        }
    }

    private void ApplyState(JObject data)
    {
        // Every key is optional. A key that is present overwrites that part of the state, even
        // with 0 or an empty list. A missing key leaves that part as it was, so a reply with only
        // inventory changes nothing else.
        PlayerContext player = ingame.player;
        if (data["totalKill"] != null)
        {
            player.totalKill = data.Value<int>("totalKill");
        }
        if (data["me"] != null)
        {
            player.SetFieldCharacter(data["me"].ToObject<FieldCharacter>());
        }
        if (data["inventory"] != null)
        {
            player.SetInventory(data["inventory"].ToObject<Inventory>());
        }
        if (data["equipments"] != null)
        {
            player.SetEquipments(data["equipments"].ToObject<Equipments>());
        }
        if (data["skills"] != null)
        {
            player.SetSkills(data["skills"].ToObject<List<Specialty>>());
        }
        if (data["aliveUsers"] != null)
        {
            // The list of users still alive is stored on the game context, not on the player.
            ingame.game.aliveUsers = data["aliveUsers"].ToObject<List<string>>();
        }
        if (data["skillStatus"] != null)
        {
            player.UpdateSkillStatus(data["skillStatus"].ToObject<SkillStatus>());
        }
    }

    /// <summary>
    /// A search meets a monster or a player (the battle opens; with both results it was a surprise attack), or finds
    /// items, which are logged.
    /// </summary>
    private void Search(JObject data)
    {
        ActionResult result = data.ToObject<ActionResult>();
        // A monster class or an "enemy" object means a battle. GetEnemy uses the monster when both
        // are present.
        if (result.monsterClass != null || data["enemy"] != null)
        {
            BattleManager.Instance.Encounter(result.myFightResult, result.enemyFightResult, result.items, GetEnemy(result, data), ingame.player.GetEquipFamiliarity());
            return;
        }
        // An empty item list gives one "nothing found" log line. Otherwise there is one line per
        // item found.
        if (result.items.Count == 0)
        {
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("아무것도 발견하지 못했습니다."));
        }
        foreach (FieldItem item in result.items)
        {
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, string.Format(LocalizationDB.Dynamic("{0}(을)를 발견했습니다."), item.GetFieldCompleteName()));
        }
    }

    /// <summary>
    /// A fight result plays as the scenario's reserved results do: the opponent is updated, then the battle runs.
    /// </summary>
    private void StartBattle(JObject data)
    {
        ActionResult result = data.ToObject<ActionResult>();
        // The opponent is updated before the battle starts, so the battle uses the new opponent
        // data.
        BattleManager.Instance.UpdateEnemy(GetEnemy(result, data));
        BattleManager.Instance.StartBattle(result.myFightResult, result.enemyFightResult, result.enemyFightResultMap, result.items, attackWeaponType);
    }

    private static BattleUserInfo GetEnemy(ActionResult result, JObject data)
    {
        // No monster class means the opponent is a player, read from the data's "enemy" object.
        if (result.monsterClass == null)
        {
            return new BattleUserInfo(data["enemy"].ToObject<EnemyInfomation>());
        }
        var monsterInfo = new MonsterInfomation();
        // The monster is built from the result's flat fields. Its drop info combines the listed
        // drop items with the random drop count.
        monsterInfo.monsterClass = (int)result.monsterClass;
        monsterInfo.health = result.monsterHealth;
        monsterInfo.maxHealth = result.monsterMaxHealth;
        monsterInfo.dropItemInfo = new DropItemInfo(result.monsterDropItems, result.monsterRandomDropCount);
        return new BattleUserInfo(monsterInfo);
    }
    #endregion
}
