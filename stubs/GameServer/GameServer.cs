// Stand-in for the game's own servers (Halloween odds, admin device list, time, promo codes): one HTTP server on
// loopback that answers the requests the client code makes, with its state kept in memory.
// RewardRoutes.cs adds the wheel of fortune's table (/wheel).
// SocialRoutes.cs adds the social server (/social: users, friends, life requests, scores and tops) and the tops switch (/tops).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>Further requests by path, each answering with the body for its request; the
        /// server's other parts add theirs.</summary>
        private readonly Dictionary<string, Func<HttpListenerRequest, string>> routes = new Dictionary<string, Func<HttpListenerRequest, string>>();
        partial void AddSocialRoutes(Dictionary<string, Func<HttpListenerRequest, string>> table);
        partial void AddRewardRoutes(Dictionary<string, Func<HttpListenerRequest, string>> table);

        private GameServer()
        {
            AddSocialRoutes(routes);
            AddRewardRoutes(routes);
        }

        private static GameServer running;
        private readonly HttpListener listener = new HttpListener();

        /// <summary>The Halloween event's odds that the server hands out.</summary>
        public int TurnsBetweenSpawn = 3;
        public int Chance = 30;
        /// <summary>The devices approved for the admin tools: always none.</summary>
        public readonly List<string> AdminDevices = new List<string>();
        /// <summary>The valid promo codes and what each grants (a key the client knows, e.g. "Money" or
        /// "BBum", and an amount). Each user can use a code once. Lock it to change it while running.</summary>
        public readonly Dictionary<string, Dictionary<string, int>> PromoCodes = new Dictionary<string, Dictionary<string, int>>
        {
            { "welcome-gift-00001", new Dictionary<string, int> { { "Money", 100 }, { "BBum", 2 } } }
        };
        /// <summary>The answer to a code that is not in the table or that the user has used.</summary>
        public const string PromoWrongAnswer = "{\"WrongCode\":1}";
        private readonly HashSet<string> usedPromoCodes = new HashSet<string>();

        /// <summary>The server listening at the base address (started once per process).</summary>
        public static GameServer Start(string baseUrl)
        {
            if (running != null) return running;
            var server = new GameServer();
            try
            {
                server.listener.Prefixes.Add(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/");
                server.listener.Start();
            }
            catch (Exception e)
            {
                Debug.LogError("Game server stand-in not started at " + baseUrl + ": " + e.Message);
                return null;
            }
            running = server;
            Task.Run(server.Serve);
            return server;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Debug.LogError("Game server stand-in: " + e.Message); }
                finally { context.Response.Close(); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            Func<HttpListenerRequest, string> route;
            switch (path)
            {
                case "/halloween":
                    body = JsonConvert.SerializeObject(new { TurnsBetweenSpawn, Chance });
                    break;
                case "/admins/ids.txt":
                    body = JsonConvert.SerializeObject(AdminDevices);
                    break;
                case "/promo":
                    body = Promo(HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd()));
                    break;
                case "/time":
                    body = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
                    break;
                default:
                    if (routes.TryGetValue(path, out route))
                    {
                        body = route(context.Request);
                        break;
                    }
                    context.Response.StatusCode = 404;
                    body = "not found";
                    break;
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>A promo code sent as a form (code, user, sign with the config's promo salt): what the
        /// code grants, as a JSON object, the first time the user sends it; PromoWrongAnswer otherwise.</summary>
        private string Promo(System.Collections.Specialized.NameValueCollection form)
        {
            var code = form["code"] ?? string.Empty;
            lock (PromoCodes)
            {
                Dictionary<string, int> grants;
                if (!SignIsRight(form, ResourceValue("ConfigProvider", "GameConfig.SoltPromoServer")) || !PromoCodes.TryGetValue(code, out grants) || !usedPromoCodes.Add(code + "\n" + form["user"]))
                    return PromoWrongAnswer;
                return JsonConvert.SerializeObject(grants);
            }
        }

        /// <summary>A value of a shipped settings file in Resources (e.g. a salt the client signs with), by its JSON path.</summary>
        private static string ResourceValue(string resource, string path)
        {
            var settings = Resources.Load<TextAsset>(resource);
            return settings == null ? string.Empty : (string)JObject.Parse(settings.text).SelectToken(path) ?? string.Empty;
        }
    }
}
