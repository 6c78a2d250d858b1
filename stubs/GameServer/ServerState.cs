// Stand-in game server: the small in-memory state its replies are built from, and the reply envelope.
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ServerState
    {
        public string BaseUrl;
        public readonly string BundlesDir;
        public readonly object Lock = new object();

        public ServerState(string bundlesDir)
        {
            BundlesDir = bundlesDir;
        }

        public static IResult Ok(object rst)
        {
            return Reply(200, "", 0, rst);
        }

        public static IResult Fail(int cod, string msg, int eac = 0)
        {
            return Reply(cod, msg, eac, null);
        }

        static IResult Reply(int cod, string msg, int eac, object rst)
        {
            var envelope = new JObject { ["cod"] = cod, ["msg"] = msg, ["eac"] = eac };
            if (rst != null)
                envelope["rst"] = rst as JToken ?? JToken.FromObject(rst);
            return Results.Text(envelope.ToString(Formatting.None), "application/json");
        }
    }
}
