/*
 * Factory methods for character, skin and product endpoints. Each one only builds the HttpRequest
 * and leaves sending and parsing to the caller; the nested classes describe the rst payloads. Some
 * paths read the user number or the selected character from LobbyResult when called, so those
 * values must already be set.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;
using Newtonsoft.Json;
using UnityEngine;

public static class CharacterApi
{
    
    public static HttpRequest characters()
    {
        string url = ApiConstants.Url("/characters");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest ownCharactersAndSkins()
    {
        string url = ApiConstants.Url("/characters/all/own");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest CharacterRecords()
    {
        string url = ApiConstants.Url("/user/dairyCharacter");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest SelectCharacterRecord(int charNum)
    {
        // ApiConstants.Url fills the placeholders, e.g. user 5 and character 3 give
        // /users/5/selectDairyCharacter/3. LobbyResult.user must already be loaded.
        string url = ApiConstants.Url("/users/{0}/selectDairyCharacter/{1}", LobbyResult.user.userNum, charNum);
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest products(int characterClass)
    {
        string url = ApiConstants.Url("/characters/{0}/products", characterClass);
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest skins(int characterClass)
    {
        string url = ApiConstants.Url("/characters/{0}/skins", characterClass);
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest skins()
    {
        string url = ApiConstants.Url("/characters/skins");

        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest freeUpgrade(long userNumber)
    {
        string url = ApiConstants.Url(string.Format("/users/{0}/freeUpgradeCharacter", userNumber));

        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest deadCharacter(long userNumber)
    {
        string url = ApiConstants.Url(string.Format("/users/{0}/deadCharacter", userNumber));

        return HttpRequestFactory.Get(url);
    }

    /**
     * 캐릭터/스킨 결제후 획득 알림
     */
    public static HttpRequest skinProduct(string productId)
    {
        // The product id is concatenated directly onto the path.
        var url = ApiConstants.Url("/characters/skins/product/" + productId);

        return HttpRequestFactory.Get(url);
    }

    /**
     * 캐릭터/스킨 활성화
     */
    public static HttpRequest activate(long characterNum, int characterSkinType)
    {
        // A PUT to /characters/{num}/{skinType}. Its ActivateResult has no fields, so Process
        // returns a new empty instance when rst is missing.
        var url = ApiConstants.Url("/characters/{0}/{1}", characterNum, characterSkinType);

        return HttpRequestFactory.Put(url);
    }

    /**
     * 캐릭터 육성
     */
    public static HttpRequest CharacterEdit(int vol)
    {
        // Reads the class of LobbyResult.selectedChar, so a character must already be selected;
        // class 2 with vol 1 gives /characters/2/characterEdit/1.
        string url = ApiConstants.Url(string.Format("/characters/{0}/characterEdit/{1}", LobbyResult.selectedChar.characterClass, vol));
        
        return HttpRequestFactory.Get(url);
    }

    public class CharactersResult
    {
        public List<Character> characters;
    }

    public class OwnCharactersAndSkinsResult
    {
        /// <summary>
        /// Without a JsonProperty attribute, Newtonsoft binds this field by its exact name, so
        /// renaming it breaks binding to the payload key.
        /// </summary>
        public List<Character> onwCharacters;
        public List<CharacterSkin> ownSkins;
    }

    public class ProductsResult
    {
        public List<Product> products;
    }

    public class SkinResult
    {
        public CharacterSkin skin;
    }

    public class SkinsResult
    {
        public List<CharacterSkin> skins;
    }

    public class ActivateResult
    {
    }

    /// <summary>
    /// Empty result types still meet the parameterless-constructor requirement of Process.
    /// </summary>
    public class CharacterEditResult
    {
    }

    public class FreeUpgradeResult
    {
        public Character character;
    }
}
