/*
 * Holds every product config, grouped by kind, and answers lookups by product id, character class,
 * grade, skin type, product type or supply box type. The Model constructor adopts each supplied
 * list by reference, then builds a combined products list for id lookups across kinds. Each finder
 * does a linear first-match search over one list. On a miss, most single-item finders log an error
 * through ArchLogger and return null, so callers must check the result.
 */
using System.Collections.Generic;

public class ProductDB {
    /// <summary>
    /// Input shape for the Model constructor, with one list per product kind; enhance and recover
    /// reuse the character config type.
    /// </summary>
    public class Model {
        public List<ProductConfigData> basic;
        public List<ProductConfigBooster> booster;
        public List<ProductConfigRoulette> roulette;
        public List<ProductConfigCharacter> character;
        public List<ProductConfigCharacter> enhance;
        public List<ProductConfigCharacter> recover;
        public List<ProductConfigCharacterSkin> skin;
        public List<ProductConfigSupplyBox> supplyBox;
        public List<ProductConfigPotentialSkill> potentialSkill;
        public List<ProductConfigPack> pack;
    }

    public readonly List<ProductConfigData> basic;
    public readonly List<ProductConfigBooster> booster;
    public readonly List<ProductConfigRoulette> roulette;
    public readonly List<ProductConfigCharacter> character;
    public readonly List<ProductConfigCharacter> enhance;
    public readonly List<ProductConfigCharacter> recover;
    public readonly List<ProductConfigCharacterSkin> skin;
    public readonly List<ProductConfigSupplyBox> supplyBox;
    public readonly List<ProductConfigPotentialSkill> potentialSkill;
    public readonly List<ProductConfigPack> pack;

    /// <summary>
    /// Flat list that combines the per-kind lists; BindProduct fills it and Find searches it.
    /// </summary>
    public readonly List<ProductConfigData> products;

    /// <summary>
    /// Empty database: every list exists but holds nothing, so single-item finders return null and
    /// list finders return empty lists.
    /// </summary>
    public ProductDB() {
        basic = new List<ProductConfigData>();
        booster = new List<ProductConfigBooster>();
        roulette = new List<ProductConfigRoulette>();
        character = new List<ProductConfigCharacter>();
        enhance = new List<ProductConfigCharacter>();
        recover = new List<ProductConfigCharacter>();
        skin = new List<ProductConfigCharacterSkin>();
        supplyBox = new List<ProductConfigSupplyBox>();
        potentialSkill = new List<ProductConfigPotentialSkill>();
        pack = new List<ProductConfigPack>();
        potentialSkill = new List<ProductConfigPotentialSkill>();

        products = new List<ProductConfigData>();
    }

    /// <summary>
    /// Lists are taken by reference, so later changes to the model's lists show through the
    /// per-kind finders. The combined products list is built only once and does not pick up those
    /// changes. A null list among those BindProduct reads makes it throw.
    /// </summary>
    public ProductDB(Model model) {
        basic = model.basic;
        booster = model.booster;
        roulette = model.roulette;
        character = model.character;
        enhance = model.enhance;
        recover = model.recover;
        skin = model.skin;
        supplyBox = model.supplyBox;
        potentialSkill = model.potentialSkill;
        pack = model.pack;

        products = new List<ProductConfigData>();
        BindProduct();
    }

    /// <summary>
    /// 모든 상품 리스트에 담아서 productId로 찾기 쉽도록
    /// </summary>
    private void BindProduct () {
        // Appends in a fixed order: basic, booster, roulette, character, enhance, recover, skin,
        // supplyBox, potentialSkill. Find takes the first match, so a product id present in two
        // kinds resolves to the earliest kind in this order.
        products.AddRange(basic);
        booster.ForEach(x => { products.Add(x); });
        roulette.ForEach(x => { products.Add(x); });
        character.ForEach(x => { products.Add(x); });
        enhance.ForEach(x => { products.Add(x); });
        recover.ForEach(x => { products.Add(x); });
        skin.ForEach(x => { products.Add(x); });
        supplyBox.ForEach(x => { products.Add(x); });
        potentialSkill.ForEach(x => { products.Add(x); });
    }

    /// <summary>
    /// Linear search over the combined list by exact, case-sensitive productId; logs and returns
    /// null on a miss.
    /// </summary>
    public ProductConfigData Find (string productId) {
        ProductConfigData data = products.Find(data2 => data2.productId == productId);
        if (data == null) {
            ArchLogger.Error("[ProductDB.Find] Failed to find ProductConfigData: {0}", productId);
            return null;
        }

        return data;
    }

    public ProductConfigCharacter FindCharacterGold(int characterClass) {
        // Both the class and the GOLD purchase method must match, so a character entry offered
        // only for gems is a miss here.
        var data = character.Find(data2 => data2.characterClass == characterClass && data2.purchaseMethod == BlackSurvival.Model.PurchaseMethod.GOLD);
        if (data == null)
        {
            ArchLogger.Error("[ProductDB.FindCharacterGold] Failed to find ProductConfigCharacter / characterClass {0}", characterClass);
            return null;
        }

        return data;
    }

    public ProductConfigCharacter FindCharacterGem(int characterClass) {
        // Same search as the gold lookup, filtered to GEM instead.
        var data = character.Find(data2 => data2.characterClass == characterClass && data2.purchaseMethod == BlackSurvival.Model.PurchaseMethod.GEM);
        if (data == null)
        {
            ArchLogger.Error("[ProductDB.FindCharacterGem] Failed to find ProductConfigCharacter / characterClass {0}", characterClass);
            return null;
        }

        return data;
    }

    public ProductConfigCharacter FindCharacterGem(string productId)
    {
        // Matches productId only; unlike the class overload, it does not check purchaseMethod.
        var data = character.Find(data2 => data2.productId == productId);
        if (data == null)
        {
            ArchLogger.Error("[ProductDB.FindCharacterGem] Failed to find ProductConfigCharacter / productId {0}", productId);
            return null;
        }

        return data;
    }

    public ProductConfigCharacter FindCharacterPack(string productId)
    {
        // Pack entries here are character configs whose purchaseMethod is NONE; the same id with
        // any other method is a miss.
        var data = character.Find(data2 => data2.productId == productId && data2.purchaseMethod == BlackSurvival.Model.PurchaseMethod.NONE);
        if (data == null)
        {
            ArchLogger.Error("[ProductDB.FindCharacterPack] Failed to find ProductConfigCharacter / productId {0}", productId);
            return null;
        }

        return data;
    }

    public ProductConfigRoulette FindRoulette (string productId) {
        var data = roulette.Find(data2 => data2.productId == productId);
        if (data == null) {
            ArchLogger.Error("[ProductDB.FindRoulette] Failed to find ProductConfigRoulette: {0}", productId);
            return null;
        }

        return data;
    }

    public ProductConfigCharacterSkin FindCharacterSkin(int characterSkinType) {
        // Returns the first skin config with this skin type, and logs on a miss.
        var config = skin.Find(data => data.characterSkinType == characterSkinType);
        if (config == null) {
            ArchLogger.Error("[ProductDb.FindCharacterSkin] Failed to find FindCharacterSkin / characterSkinType {0}", characterSkinType);
            return null;
        }

        return config;
    }

    /// <summary>
    /// ProductId 로 찾기
    /// </summary>
    public ProductConfigCharacterSkin FindCharacterSkin(string productId) {
        // Unlike the skin-type overload, a miss returns null without logging.
        var config = skin.Find(data => data.productId == productId);
        if (config == null)
        {
            return null;
        }

        return config;
    }

    /// <summary>
    /// 캐릭터 강화에 사용할 상품 리스트
    /// </summary>
    public ProductConfigCharacter FindCharacterEnhance(int characterClass, int grade) {
        // Only GOLD enhance entries count, and class and grade must both match exactly. For
        // example, class 5 grade 2 finds only an entry carrying those two values.
        var data = enhance.Find(data2 => data2.characterClass == characterClass && data2.characterGrade == grade && data2.purchaseMethod == BlackSurvival.Model.PurchaseMethod.GOLD);
        if (data == null) {
            ArchLogger.Error("[ProductDB.FindCharacterEnhanceGold] Failed to find ProductConfigCharacter / characterClass = {0} grade = {1}", characterClass, grade);
            return null;
        }

        return data;
    }

    /// <summary>
    /// 캐릭터 회복시 사용될 상품 리스트
    /// </summary>
    public ProductConfigCharacter FindCharacterRecover(int characterClass, int grade) {
        // Matches class and grade with any purchase method; the log message reports only the
        // class.
        var config = recover.Find(data => data.characterClass == characterClass && data.characterGrade == grade);
        if (config == null) {
            ArchLogger.Error("[ProductDB.FindCharacterRecover] Failed to find FindCharacterRecover / characterClass {0}", characterClass);
            return null;
        }

        return config;
    }

    /// <summary>
    /// Basic 재화 목록
    /// </summary>
    /// <param name="productType">Product type.</param>
    public List<ProductConfigData> FindBasicProducts(BlackSurvival.Model.ProductType productType) {
        // FindAll returns a new list that is empty when nothing matches, so callers get an empty
        // list rather than null.
        var configList = basic.FindAll(data => data.productType == productType);
        if (configList == null) {
            ArchLogger.Error("[ProductDB.FindInAppProducts] Failed to find products");
            return null;
        }

        return configList;
    }

    /// <summary>
    /// Basic 재화 목록
    /// </summary>
    public ProductConfigData FindBasicProduct(string productId) {
        // Searches the basic list only, not the combined list.
        var data = basic.Find(x => x.productId == productId);
        if (data == null) {
            ArchLogger.Error("[ProductDB.FindBasicProduct] Failed to find product = {0}", productId);
            return null;
        }

        return data;
    }

    /// <summary>
    /// Basic 재화 목록
    /// </summary>
    /// <param name="productType">Product type.</param>
    public ProductConfigData FindBasicProduct(BlackSurvival.Model.ProductType productType) {
        // Returns the first basic entry of this type; FindBasicProducts returns all of them.
        var data = basic.Find(x => x.productType == productType);
        if (data == null) {
            ArchLogger.Error("[ProductDB.FindInAppProduct] Failed to find product = {0}", productType);
            return null;
        }

        return data;
    }

    public ProductConfigSupplyBox FindSupplyBox(BlackSurvival.Model.SupplyBoxType supplyBoxType) {
        // Returns the first supply box of the given box type; logs and returns null on a miss.
        var config = supplyBox.Find(data => data.supplyBoxType == supplyBoxType);
        if (config == null) {
            ArchLogger.Error("[ProductDB.FindSupplyBox] Failed to find produt = {0}", supplyBoxType);
            return null;
        }

        return config;
    }

    public ProductConfigSupplyBox FindSupplyBox(BlackSurvival.Model.ProductType productType) {
        // Same search keyed on productType; when several boxes share a type, the earliest in the
        // list wins.
        var config = supplyBox.Find(data => data.productType == productType);
        if (config == null) {
            ArchLogger.Error("[ProductDB.FindSupplyBox] Failed to find produt = {0}", productType);
            return null;
        }

        return config;
    }

    /// <summary>
    /// 구독, 기간제 상품에 쓰이는 상품 조회
    /// </summary>
    /// <returns>The supply boxes.</returns>
    /// <param name="productType">Product type.</param>
    public List<ProductConfigSupplyBox> FindSupplyBoxes(BlackSurvival.Model.ProductType productType) {
        // Returns every supply box of this type as a new list, which is empty when none match.
        var config = supplyBox.FindAll(data => data.productType == productType);
        if (config == null) {
            ArchLogger.Error("[ProductDB.FindSupplyBoxes] Failed to find produt = {0}", productType);
            return null;
        }

        return config;
    }

    public ProductConfigBooster FindBooster (string productId) {
        // Searches the booster list only.
        var config = booster.Find (data => data.productId == productId);
        if (config == null) {
            ArchLogger.Error ("[ProductDB.FindBooster] Failed to find produt = {0}", productId);
            return null;
        }

        return config;
    }

    public ProductConfigPack FindPack(string productId) {
        // Searches the pack list by exact productId; logs and returns null on a miss.
        var data = pack.Find(x => x.productId == productId);
        if (data == null) {
            ArchLogger.Error("[ProductDB.FindPack] Failed to find produt = {0}", productId);
            return null;
        }

        return data;
    }


}
