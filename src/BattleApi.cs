/*
 * Builds unsent HttpRequests for the battle endpoints from ApiConstants.Url paths. The nested
 * classes describe the shapes expected in the rst payloads, which ApiRequestHandler.Process
 * parses.
 */
using BlackSurvival.Model;
using Valvador.Http;
using Newtonsoft.Json;

public static class BattleApi
{
    /**
     * 매칭시작
     */
    public static HttpRequest Battle()
    {
        var url = ApiConstants.Url("/battle");

        return HttpRequestFactory.Get(url);
    }

    /// <summary>
    /// 진행중인 배틀에 다시 접속
    /// </summary>
    public static HttpRequest BattleRunning()
    {
        // RejoinBattle reads this response as MatchMakingApi.MatchMakingResult.
        string url = ApiConstants.Url("/battle/running/request");

        return HttpRequestFactory.Get(url);
    }

    /// <summary>
    /// 경기 보상
    /// </summary>
    public static HttpRequest BattleReward()
    {
        string url = ApiConstants.Url("/battle/result");

        return HttpRequestFactory.Get(url);
    }

    /// <summary>
    /// 핵 의심
    /// 로그 등록
    /// </summary>
    public static HttpRequest DoubtHacking(bool isRooted, int maxAbuseTick)
    {
        // The flag is lower-cased, so a rooted device with tick 12 gives the path
        // /battle/doubtHacking/true/12.
        string tmp = string.Format("/battle/doubtHacking/{0}/{1}", isRooted.ToString().ToLower(), maxAbuseTick);
        UnityEngine.Debug.Log(tmp);
        string url = ApiConstants.Url(tmp);

        return HttpRequestFactory.Put(url);
    }

    public static HttpRequest IsEnterableBetaMode()
    {
        string url = ApiConstants.Url("/battle/decisionStartGame");
        return HttpRequestFactory.Get(url);
    }

    public class BattleEnterableResult
    {
        public BattleTime timeRange;
    }

    public class RunningResult
    {
        public BattleToken battleToken;
    }

    public class BattleRewardResult
    {
        public BattleResult battleResult;
    }
}
