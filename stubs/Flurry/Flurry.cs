// Stand-in for the Flurry analytics SDK (a remote service): nothing is sent; each event is logged and kept.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FlurrySDK
{
    public static class Flurry
    {
        /// <summary>The events asked for, each as its name and parameters.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            parameters = parameters ?? new Dictionary<string, string>();
            Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
            Debug.Log("Flurry: " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
