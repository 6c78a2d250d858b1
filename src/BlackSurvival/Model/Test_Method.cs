/*
 * Holds the data classes that server responses for battle actions are deserialized into, along
 * with a generic response envelope and an asset bundle descriptor. ActionResult is the shared base
 * carrying character, combat, item, trap and monster fields, and its subclasses add item-use and
 * search details. ApiResultContainer carries a code, message and error action, and its generic
 * subclass adds a typed payload under a short JSON key. AssetBundle turns its name, version and
 * language into a file name under the writable assetbundles folder. It can check, resolve and
 * delete that file, and it clears the matching PlayerPrefs key when it deletes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

namespace BlackSurvival.Model
{
    //===============[유저]====================
    public class UseInventoryItemResult : ActionResult
    {
        /// <summary>
        /// Health and stamina amounts reported for the item use; hackCoolTime is an int, unlike the
        /// float cooldown fields inherited from ActionResult.
        /// </summary>
        public float increaseHealth;
        public float increaseStamina;
        public int hackCoolTime;
    }

    /// <summary>
    /// Base payload for action responses; a field missing from a given response keeps its default
    /// (null, zero or false) after Json.NET deserialization, so readers must null-check lists and
    /// objects.
    /// </summary>
    public class ActionResult
    {
        public float receiveTime;
        public FieldCharacter me;
        public int exp;
        public bool clue;
        public long restrictRemainSec;
        public float shiftFieldCoolTime;

        public List<FieldItem> memoryFieldItem;
        public int memoryFieldItemCount;
        public InstalledTrap trap;

        public DeadReasonResult deadReasonResult;
        public HackResult? hackResult;
        public List<FieldItem> items;

        // searchAndKillResult
        public string killerNickname;
        /// <summary>
        /// Nullable, so an absent value stays null instead of reading as class 0.
        /// </summary>
        public int? killerMonsterClass;
        public Specialty activatedSpecialty;
        private string UsedSkillName;
        private string TextResult;
        public float damage;

        public string deadNickname;
        public string enemyNickname;
        public long enemyUserNum;
        public int enemySkinType;
        public HealthStatus healthStatus;
        public HealthStatus monsterHealthStatus;
        public FightResult myFightResult;
        public FightResult enemyFightResult;
        /// <summary>
        /// Keyed by string; indexing with a missing key throws KeyNotFoundException, so use
        /// TryGetValue.
        /// </summary>
        public Dictionary<string, FightResult> enemyFightResultMap;

        public int? monsterClass;


        public Inventory inventory;
        public Equipments equipments;
        public List<FieldItem> itemList;

        public FieldItem supplyItem;

        public WeaponEnhanceResult? weaponEnhanceResult;

        // exhauest result
        public bool exhaust;
        public float exhaustDamage;

        // 디펜스 몬스터 결과
        public List<FieldItem> monsterDropItems;
        public int monsterRandomDropCount;
        public float monsterHealth;
        public float monsterMaxHealth;

        // Readonly
        public SpecialtyData specialtyData
        {
            get
            {
                // NONE yields null with no lookup; any other value is looked up in
                // GameDB.specialty on every read, because nothing is cached.
                return activatedSpecialty == Specialty.NONE
                    ? null
                    : GameDB.specialty.Find(activatedSpecialty);
            }
        }
    }

    public class SearchResult : ActionResult
    {
        public BattleSearchResultType searchResultType;
    }

    public class BattleStatusResult
    {
        public List<FieldCharacterStatus> fieldCharacterStatus;
    }

    public class ReadyResult
    {
        public bool wasStarted;
    }

    public class RefreshStatus
    {
        /// <summary>
        /// The short JSON keys "cto" and "ctd" must match the server payload; renaming the
        /// attribute values breaks deserialization, while renaming the fields does not.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cto")] public float CharacterOffence;
        [Newtonsoft.Json.JsonProperty("ctd")] public float CharacterDefence;
    }

    public class FinishSkillDuration
    {
        public FieldCharacter me;
        public SkillStatus skillStatus;
    }

    public class ReviveForPracticeResult
    {
        public FieldCharacter me;
        public int fieldType;
        public List<int> restrictedFieldTypes;
        public List<int> willRestrictFieldTypes;
        public Dictionary<int, int> remainRestrictionCounts;
        public int fieldRestrictRemainSec;
        public bool isNight;
        public int restrictionFieldStep;
    }

    public class RestResult
    {
        public float healthTic;
        public float staminaTic;
        public float cureTime;
        public float staminaRequire;
    }

    public class StartResetResult
    {
        public float incrPerTime;
        public float needTime;
        private FieldCharacter me;
    }
    //==========================================================

    public class ApiResultContainer
    {
        /// <summary>
        /// Only code and errorAction use short keys; msg is bound by its field name because it has
        /// no attribute.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cod")] public int code;
        public string msg;
        [Newtonsoft.Json.JsonProperty("eac")] public ErrorAction errorAction;
    }

    public class ApiResultContainer<T> : ApiResultContainer
    {
        /// <summary>
        /// The payload of type T is read from "rst"; the non-generic base lets callers inspect code
        /// and errorAction without knowing T.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rst")] public T results;
    }

    //==========================================================

    public class AssetBundle
    {
        [Newtonsoft.Json.JsonProperty("abn")] public string name;
        [Newtonsoft.Json.JsonProperty("vsn")] public int version;

        /// <summary>
        /// Language only enters the file and save names when isLocalizedResource is true.
        /// </summary>
        public string language;
        public bool isLocalizedResource;

        /// <summary>
        /// Download progress is runtime-only, so it is kept out of serialized data.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]

        public float DownloadProgress { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string FileName
        {
            get
            {
                return GetFileName();
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string FullPath
        {
            get
            {
                return GetFullPath();
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsFileExists
        {
            get
            {
                // Any exception from resolving the path or checking the file is logged and
                // reported as false, so a failed check looks the same as a missing file.
                try
                {
                    var fullPath = GetFullPath();

                    ArchLogger.Log("[FileExistCheck] path {0}, exist {1}", fullPath, System.IO.File.Exists(fullPath));

                    return System.IO.File.Exists(fullPath);
                }
                catch (System.Exception ex)
                {
                    Valvador.Log.Logger.Error(ex);
                }

                return false;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public static string AssetBundlePath
        {
            get
            {
                // Rebuilt on every read from the writable path, with no caching.
                return System.IO.Path.Combine(ArchFileHandler.GetWritablePath(), "assetbundles");
            }
        }

        public string GetFileName()
        {
            // The platform segment is fixed, so name "ui" with version 3 gives
            // "ui_Android_3.unity3d", and with language "en" when localized it gives
            // "ui_en_Android_3.unity3d".
            string platform = "Android";

            if (isLocalizedResource)
            {
                return name + "_" + language + "_" + platform + "_" + version + ".unity3d";
            }
            else
            {
                return name + "_" + platform + "_" + version + ".unity3d";
            }
        }

        /// <summary>
        /// Used as the PlayerPrefs key; it leaves out platform and version, so every version of a
        /// bundle shares one key such as "ui" or "ui_en".
        /// </summary>
        public string GetSaveName()
        {
            if (isLocalizedResource)
            {
                return name + "_" + language;
            }
            else
            {
                return name;
            }
        }

        public string GetFullPath()
        {
            // The existence check only logs; the combined path is returned whether or not the file
            // exists.
            if (System.IO.File.Exists(System.IO.Path.Combine(AssetBundlePath, GetFileName())))
            {
                ArchLogger.DebugHighlight("[파일존재 O] " + GetFileName());
            }
            else
            {
                ArchLogger.DebugHighlight("[파일존재 X] " + GetFileName());
            }

            return System.IO.Path.Combine(AssetBundlePath, GetFileName());
        }

        public bool Delete()
        {
            try
            {
                // Returns true only when the file existed and was deleted; the PlayerPrefs key is
                // removed before the file, so if File.Delete throws, the key is already gone and
                // false is returned.
                string fullPath = GetFullPath();

                if (System.IO.File.Exists(fullPath))
                {
                    // delete from local storage
                    PlayerPrefs.DeleteKey(GetSaveName());
                    System.IO.File.Delete(fullPath);

                    ArchLogger.Log("<color=#FF0000>[AssetBundle deleted]</color> : {0}", GetFileName());

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Valvador.Log.Logger.Error(ex);
            }

            return false;
        }
    }
}
