/*
 * Makes requests that start with headers from two static tables, one for all requests and one per
 * host. Open copies the global headers and then those of the URL's host, so changes to the tables
 * affect only requests made afterwards. Put and Post add an optional JSON body.
 */
using System;
using System.Collections.Generic;

namespace Valvador.Http
{
    /// <summary>
    /// Makes requests carrying the global headers and the headers kept for the request's host.
    /// </summary>
    public static class HttpRequestFactory
    {
        private static readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private static readonly Dictionary<string, Dictionary<string, string>> hostHeaders = new Dictionary<string, Dictionary<string, string>>();

        public static void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public static void SetHeader(string host, string name, string value)
        {
            if (hostHeaders.ContainsKey(host) == false)
            {
                hostHeaders[host] = new Dictionary<string, string>();
            }

            hostHeaders[host][name] = value;
        }

        public static HttpRequest Open(string method, string url, object tag)
        {
            var req = new HttpRequest(method, url) { Tag = tag };

            foreach (var header in headers)
            {
                req.SetHeader(header.Key, header.Value);
            }

            Dictionary<string, string> forHost;
            // Uri.Host has no port and is lower-cased, so a key set with a port or capitals never
            // matches. A relative URL throws UriFormatException here.
            if (hostHeaders.TryGetValue(new Uri(url).Host, out forHost))
            {
                foreach (var header in forHost)
                {
                    // A host header with the same name as a global one is added as a second value,
                    // not as a replacement.
                    req.SetHeader(header.Key, header.Value);
                }
            }

            return req;
        }

        public static HttpRequest Get(string url)
        {
            return Open("GET", url, null);
        }

        public static HttpRequest Put(string url, string body = null)
        {
            return WithBody(Open("PUT", url, null), body);
        }

        public static HttpRequest Post(string url, string body = null)
        {
            return WithBody(Open("POST", url, null), body);
        }

        private static HttpRequest WithBody(HttpRequest req, string body)
        {
            if (body != null)
            {
                req.SetBody(body);
            }

            return req;
        }
    }
}
