// Stand-in for the game's own servers (Halloween odds, admin device list, time): one HTTP server on loopback
// that answers the requests the client code makes, with its state kept in memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace GameServerStandIn
{
    public class GameServer
    {
        private static GameServer running;
        private readonly HttpListener listener = new HttpListener();

        /// <summary>The Halloween event's odds that the server hands out.</summary>
        public int TurnsBetweenSpawn = 3;
        public int Chance = 30;
        /// <summary>The devices approved for the admin tools: always none.</summary>
        public readonly List<string> AdminDevices = new List<string>();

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
            switch (context.Request.Url.AbsolutePath.TrimEnd('/'))
            {
                case "/halloween":
                    body = JsonConvert.SerializeObject(new { TurnsBetweenSpawn, Chance });
                    break;
                case "/admins/ids.txt":
                    body = JsonConvert.SerializeObject(AdminDevices);
                    break;
                case "/time":
                    body = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
                    break;
                default:
                    context.Response.StatusCode = 404;
                    body = "not found";
                    break;
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
