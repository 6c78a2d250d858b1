/*
 * Builds the requests for the user account endpoints without sending them. Each method formats a
 * URL with ApiConstants.Url, serialises its arguments as a JSON body through an anonymous object,
 * and returns the HttpRequest made by HttpRequestFactory. The nested classes are the shapes that
 * replies are read into, for example through HttpRequest.ResponseJson.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;
using Valvador.Http;

public static class UserApi
{
    /// <summary>
    /// An empty encryptedUserNum asks the server for a new account.
    /// </summary>
    public static HttpRequest login(string encryptedUserNum)
    {
        string url = ApiConstants.Url("/users/login");

        // The anonymous member name becomes the JSON key, and a null argument is sent as JSON
        // null.
        return HttpRequestFactory.Post(url, JsonConvert.SerializeObject(new { encryptedUserNum }));
    }

    public static HttpRequest modify(long userNum, long activeCharacterNum, bool receivePushMsg, bool termsAgree, bool bgm, bool soundEffect, string lastword, string watchword, string appLanguageCode, int tutorialProgress)
    {
        string url = ApiConstants.Url("/users/{0}", userNum);
        // userNum goes only in the path, while each other argument becomes a body key named after
        // its parameter, so renaming a parameter changes the JSON.
        var body = new { activeCharacterNum, receivePushMsg, termsAgree, bgm, soundEffect, lastword, watchword, appLanguageCode, tutorialProgress };

        return HttpRequestFactory.Put(url, JsonConvert.SerializeObject(body));
    }

    /// <summary>
    /// 해킹 툴 사용 신고
    /// </summary>
    public static HttpRequest usehack(long userNum, string path)
    {
        string url = ApiConstants.Url("/users/{0}/usehack", userNum);

        return HttpRequestFactory.Put(url, JsonConvert.SerializeObject(new { path }));
    }

    /// <summary>
    /// The server answers an error code when the name is taken.
    /// </summary>
    public static HttpRequest checkExistNickName(string nickName)
    {
        // Escaping keeps spaces, slashes or non-ASCII letters inside one path segment.
        string url = ApiConstants.Url("/users/nickname/{0}/exist", System.Uri.EscapeDataString(nickName));

        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest modifyShopNickName(string nickName)
    {
        string url = ApiConstants.Url("/users/nickname");

        return HttpRequestFactory.Put(url, JsonConvert.SerializeObject(new { nickname = nickName }));
    }

    public static HttpRequest potentialSkillList(long userNum)
    {
        string url = ApiConstants.Url("/users/{0}/potentialSkills", userNum);

        return HttpRequestFactory.Get(url);
    }

    public class LoginResult
    {
        public Session session;
        public User user;
        public string encryptedUserNum;
    }

    public class ModifyResult
    {
        public User user;
    }

    /// <summary>
    /// Has no fields, so reading a reply into it only checks that the body is not empty or JSON
    /// null.
    /// </summary>
    public class usehackResult
    {
    }

    public class ExistNickNameResult
    {
    }

    public class PotentialSkillListResult
    {
        public List<UserPotentialSkill> list;
    }
}
