/*
 * Builds the GET request for the notices of one type in one language; the answer is read as
 * NoticeResult, a list of notices.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;

public static class NoticeApi
{
    public static HttpRequest notice(NoticeType type, SupportLanguage language)
    {
        string url = ApiConstants.Url("/notices/{0}/{1}", type, language);

        return HttpRequestFactory.Get(url);
    }

    public class NoticeResult
    {
        public List<Notice> notices;
    }
}
