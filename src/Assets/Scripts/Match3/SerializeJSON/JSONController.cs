/*
 * Converts play sessions and light level settings to and from JSON text, or reads a session from a
 * BSON file, with Newtonsoft.Json. The text paths pass the Obscured int, float and double
 * converters, so those fields are written as plain numbers and read back into Obscured types.
 * Every session read ends with GenerateSeedsArray, because the per-turn seed table is a private
 * field and is not serialized.
 */
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;
using UnityEngine;
using System.IO;
using Newtonsoft.Json.Bson;

namespace Assets.Scripts.Match3.SerializeJSON
{
    public class JSONController
    {
        public static SessionStackTrace DeSerializeSession(string s)
        {
            var sess = JsonConvert.DeserializeObject<SessionStackTrace>(s, new ObscuredIntConverter(), 
                new ObscuredFloatConverter(), new ObscuredDoubleConverter());
            // Deserializing runs the parameterless constructor, which seeds from the clock. This
            // call rebuilds the table from the RandomBaseSeed that was read, so replayed turns get
            // the recorded seeds.
            sess.GenerateSeedsArray();
           
            return sess;
            
        }

        /// <summary>
        /// Both the reader and the file stream are disposed on return. A missing file throws from
        /// File.Open before anything is read.
        /// </summary>
        public static SessionStackTrace DeSerializeSessionBson(string pathBson)
        {
            // Uses no anti-cheat converters.
            using (var fs = File.Open(pathBson, FileMode.Open))
            using (var reader = new BsonReader(fs))
            {
                var sr = new JsonSerializer();
                var sess = sr.Deserialize<SessionStackTrace>(reader);
                sess.GenerateSeedsArray();
                return sess;
            }
        }

        public static string SerializeSession(SessionStackTrace s)
        {
            var sbs = JsonConvert.SerializeObject(s, new ObscuredIntConverter(), 
                new ObscuredFloatConverter(), new ObscuredDoubleConverter());
            return sbs;
        }

        public static LevelSettingLight DeSerializeLightLS(string s)
        {
            var lightLS = JsonConvert.DeserializeObject<LevelSettingLight>(s, new ObscuredIntConverter(), 
                new ObscuredFloatConverter(), new ObscuredDoubleConverter());
           
            return lightLS;

        }

        /// <summary>
        /// Uses Newtonsoft's default settings with no custom converters.
        /// </summary>
        public static string SerializeLightLS(LevelSettingLight s)
        {
            var sbs = JsonConvert.SerializeObject(s);
            return sbs;
        }
    }
}
