// Stand-in game server: routes (see ServerHost).
using Microsoft.AspNetCore.Builder;

namespace GameServer
{
    public static class IngameRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
        }
    }
}
