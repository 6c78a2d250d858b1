// Stand-in game server: the startup route (GET /init) and the download server of the game's asset bundles (each src/Bundles/<Name> folder zipped and gzipped, served under the file name the game asks for).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class StartupRoutes
    {
        public static bool UpdateRecommended = false;
        // The CDN ("/cdn" or "/cdn-aws") whose size answers come 200 ms late, and the one whose downloads answer 500.
        public static string SlowCdn;
        public static string FailingCdn;

        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/init", () => ServerState.Ok(new JObject
            {
                ["assetDownloadUrlBase"] = state.BaseUrl + "/cdn",
                ["assetDownloadUrlAws"] = state.BaseUrl + "/cdn-aws",
                ["latestAssetBundles"] = new JArray(Directory.GetDirectories(state.BundlesDir).OrderBy(x => x, StringComparer.Ordinal)
                    .Select(x => new JObject { ["abn"] = Path.GetFileName(x), ["vsn"] = Version(x) })),
                ["updateRecommended"] = UpdateRecommended,
                ["fallbackUri"] = state.BaseUrl,
            }));

            foreach (var cdn in new[] { "/cdn", "/cdn-aws" })
            {
                app.MapGet(cdn + "/size", async (string files) =>
                {
                    if (SlowCdn == cdn)
                        await Task.Delay(200);
                    long total = 0;
                    foreach (var file in files.Split(','))
                    {
                        var bytes = Build(state, file);
                        if (bytes == null)
                            return Results.NotFound();
                        total += bytes.Length;
                    }
                    return Results.Text(total.ToString());
                });
                app.MapGet(cdn + "/{file}", (string file) =>
                {
                    if (FailingCdn == cdn)
                        return Results.StatusCode(500);
                    var bytes = Build(state, file);
                    return bytes == null ? Results.NotFound() : Results.Bytes(bytes, "application/octet-stream");
                });
            }
        }

        // The bundle's files in a fixed order, by path relative to its folder.
        static string[] Files(string dir)
        {
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(x => Path.GetRelativePath(dir, x).Replace('\\', '/')).OrderBy(x => x, StringComparer.Ordinal).ToArray();
        }

        // A version that changes whenever the folder's content does.
        static int Version(string dir)
        {
            using (var sha = SHA1.Create())
            {
                foreach (var file in Files(dir))
                {
                    var name = Encoding.UTF8.GetBytes(file);
                    sha.TransformBlock(name, 0, name.Length, null, 0);
                    var data = File.ReadAllBytes(Path.Combine(dir, file));
                    sha.TransformBlock(data, 0, data.Length, null, 0);
                }
                sha.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
                return (BitConverter.ToInt32(sha.Hash, 0) & 0x7fffffff) % 1000000 + 1;
            }
        }

        // <name>[_<lang>]_Android_<vsn>.unity3d.gz: the gzipped zip of folder <name> (entries named by file); a folder
        // holding one .csv (the L10n table, which the game reads as a text file) is that file itself, gzipped.
        static byte[] Build(ServerState state, string fileName)
        {
            const string suffix = ".unity3d.gz";
            if (!fileName.EndsWith(suffix, StringComparison.Ordinal))
                return null;
            var dir = Path.Combine(state.BundlesDir, fileName.Split('_')[0]);
            if (!Directory.Exists(dir))
                return null;

            var files = Files(dir);
            byte[] content;
            if (files.Length == 1 && files[0].EndsWith(".csv", StringComparison.Ordinal))
            {
                content = File.ReadAllBytes(Path.Combine(dir, files[0]));
            }
            else
            {
                var zip = new MemoryStream();
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                {
                    foreach (var file in files)
                    {
                        using (var entry = archive.CreateEntry(file).Open())
                        {
                            var data = File.ReadAllBytes(Path.Combine(dir, file));
                            entry.Write(data, 0, data.Length);
                        }
                    }
                }
                content = zip.ToArray();
            }

            var gz = new MemoryStream();
            using (var gzip = new GZipStream(gz, CompressionLevel.Optimal, true))
            {
                gzip.Write(content, 0, content.Length);
            }
            return gz.ToArray();
        }
    }
}
