/*
 * Load builds each static GameDB table by deserializing one JSON text asset with Json.NET and
 * wrapping it in its table class, then creates an empty ScenarioDB. The asset name is the table
 * name, and all assets come from the same bundle. isInitialized is false while the tables are
 * built and becomes true only after every read succeeds. An exception in any read leaves the flag
 * false, and the tables read before it stay replaced.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Fills GameDB from the JSON tables of the downloaded "GameData" bundle (one text asset per table)
/// and the scenario texts.
/// </summary>
public class GameDBLoader : SingletonMonoBehaviour<GameDBLoader>
{
    private const string BundleName = "GameData";

    public bool isInitialized;

    protected override void OnAwakeSingleton()
    {
        // The loader object survives scene changes, so the singleton instance stays reachable
        // after a scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void Load()
    {
        isInitialized = false;
        GameDB.item = new ItemDB(Read<List<ItemData>>("item"));
        GameDB.character = new CharacterDB(Read<List<CharacterPivotData>>("character"));
        GameDB.monster = new MonsterDB(Read<MonsterDB.Model>("monster"));
        GameDB.navigation = new NavigationDB(Read<NavigationDB.Model>("navigation"));
        GameDB.fieldType = new FieldTypeDB(Read<List<FieldTypeData>>("fieldType"));
        GameDB.battle = new BattleDB(Read<List<StanceData>>("battle"));
        GameDB.specialty = new SpecialtyDB(Read<List<SpecialtyDB.Row>>("specialty"));
        GameDB.product = new ProductDB(Read<ProductDB.Model>("product"));
        GameDB.scenario = new ScenarioDB();
        isInitialized = true;
        ArchLogger.Log("[GameDBLoader.Load] game data loaded");
    }

    private static T Read<T>(string table)
    {
        return JsonConvert.DeserializeObject<T>(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<TextAsset>(BundleName, table).text);
    }
}
