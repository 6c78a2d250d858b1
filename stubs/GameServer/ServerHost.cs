// Stand-in for the game's own server and its download server: ASP.NET Core on 127.0.0.1 with a port chosen at start, answering the routes the game calls from ServerState.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public class ServerHost : IDisposable
    {
        public string Url { get; private set; }
        public ServerState State { get; private set; }
        WebApplication app;

        public static ServerHost Start(string bundlesDir = null)
        {
            var host = new ServerHost();
            host.State = new ServerState(bundlesDir ?? FindBundles());
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            host.app = builder.Build();
            host.app.UseWebSockets();
            StartupRoutes.Map(host.app, host.State);
            ApiRoutes.Map(host.app, host.State);
            LobbyRoutes.Map(host.app, host.State);
            IngameRoutes.Map(host.app, host.State);
            host.app.StartAsync().GetAwaiter().GetResult();
            host.Url = host.app.Urls.First().TrimEnd('/');
            host.State.BaseUrl = host.Url;
            return host;
        }

        static string FindBundles()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "src", "Bundles");
                if (Directory.Exists(path))
                    return path;
            }
            return null;
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
