using System.Collections.Generic;
using FlurrySDK;

/// <summary>
/// Sends the game's analytics events.
/// </summary>
public class AnalyticController
{
    private static AnalyticController _instance;
    public static AnalyticController Instance
    {
        get { return _instance ?? (_instance = new AnalyticController()); }
    }

    public void LogEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        Flurry.LogEvent(eventName, parameters);
    }

    /// <summary>Marks the session as an approved admin's, so its events can be told apart.</summary>
    public void SpecialAdminEvent()
    {
        LogEvent("SpecialAdminEvent", new Dictionary<string, string> { { "user", Eprefs.GetString(SK.UserKey, string.Empty) } });
    }
}
