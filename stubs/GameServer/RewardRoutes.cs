// Stand-in for the game's servers, rewards part: the wheel of fortune's table (GET /wheel), served as the
// client's WheelLoader reads it: base64 of the table's JSON, signed (Hash) with the salt of the shipped
// WheelLoader settings (Resources "WheelLoader", SoltServer). The time is the main file's /time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>A prize of a wheel slot, with the client's field names; every field given, so that
        /// the signed text is the one the client builds from what it reads.</summary>
        public class WheelPrize
        {
            public string Skill = "SLopata";
            public int CountSkills;
            public string Buster = "Lock";
            public int CountBusters;
            public string Health = "Life";
            public int CountHealth;

            public override string ToString()
            {
                return string.Format("s {0} c{1} b {2} c{3} h{4} h{5}", Skill, CountSkills, Buster, CountBusters, Health, CountHealth);
            }
        }

        /// <summary>One wheel: its type (Wood, Stone, Gold), the chance of each slot out of 10000, its prizes.</summary>
        public class Wheel
        {
            public string Type;
            public int[] Chance;
            public WheelPrize[] Items;

            public override string ToString()
            {
                return Type + List(Chance) + List(Items);
            }
        }

        /// <summary>The wheels served. Lock it to change it while running.</summary>
        public readonly List<Wheel> Wheels = new List<Wheel>
        {
            new Wheel
            {
                Type = "Wood", Chance = new[] { 4000, 3000, 2000, 1000 },
                Items = new[]
                {
                    new WheelPrize { Health = "Money", CountHealth = 20 },
                    new WheelPrize { Buster = "BBum", CountBusters = 1 },
                    new WheelPrize { Health = "Life", CountHealth = 1 },
                    new WheelPrize { Skill = "SLopata", CountSkills = 1 },
                }
            },
            new Wheel
            {
                Type = "Stone", Chance = new[] { 4000, 3000, 2000, 1000 },
                Items = new[]
                {
                    new WheelPrize { Health = "Money", CountHealth = 50 },
                    new WheelPrize { Buster = "BMulticolor", CountBusters = 1 },
                    new WheelPrize { Health = "Life", CountHealth = 2 },
                    new WheelPrize { Skill = "SMagicWand", CountSkills = 1 },
                }
            },
            new Wheel
            {
                Type = "Gold", Chance = new[] { 4000, 3000, 2000, 1000 },
                Items = new[]
                {
                    new WheelPrize { Health = "Money", CountHealth = 100 },
                    new WheelPrize { Buster = "BBlini", CountBusters = 2 },
                    new WheelPrize { Health = "Life", CountHealth = 3 },
                    new WheelPrize { Skill = "SKistochka", CountSkills = 2 },
                }
            },
        };

        partial void AddRewardRoutes(Dictionary<string, Func<HttpListenerRequest, string>> table)
        {
            table["/wheel"] = request => WheelTableAnswer();
        }

        /// <summary>The wheels as the client's WheelTable, its Hash the MD5 of the table's text and the salt.</summary>
        private string WheelTableAnswer()
        {
            string json;
            lock (Wheels)
            {
                var hash = Md5(List(Wheels.ToArray()) + ResourceValue("WheelLoader", "SoltServer"));
                json = JsonConvert.SerializeObject(new { WheelItems = Wheels, Hash = hash });
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>A list as the client prints one: "[a, b]".</summary>
        private static string List<T>(T[] items)
        {
            return "[" + string.Join(", ", items.Select(i => i.ToString())) + "]";
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }
}
