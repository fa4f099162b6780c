// Stand-in for SimpleJSON (the game's copy, namespace SimpleJSONTormenex): parsing and reading a JSON text, handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SimpleJSONTormenex
{
    public static class JSON
    {
        /// <summary>The node of a JSON text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JToken.Parse(aJSON));
        }
    }

    /// <summary>A node of a parsed JSON text: an object, an array or a value. As in SimpleJSON, a key that
    /// is not there gives an empty node rather than null.</summary>
    public class JSONNode
    {
        private readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        /// <summary>The keys of an object, in the order of the text; none for other nodes.</summary>
        public IEnumerable<string> Keys
        {
            get
            {
                var obj = token as JObject;
                return obj == null ? Enumerable.Empty<string>() : obj.Properties().Select(p => p.Name).ToList();
            }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                var obj = token as JObject;
                return new JSONNode(obj == null ? null : obj[aKey]);
            }
        }

        /// <summary>The value as a whole number: a number's whole part, a text that holds one, otherwise 0.</summary>
        public int AsInt
        {
            get
            {
                var value = token as JValue;
                if (value == null || value.Value == null) return 0;
                if (value.Type == JTokenType.Integer || value.Type == JTokenType.Float) return (int)value.ToObject<double>();
                int v;
                return int.TryParse(value.ToString(CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }
    }
}
