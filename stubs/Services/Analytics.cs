// Stand-ins for the attribution, analytics and social SDKs (AppsFlyer, GameAnalytics, Facebook).
// Nothing is sent: each keeps its settings or events in order and prints a line.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static string Key, AppId;

    public static void setAppsFlyerKey(string key) => Key = key;

    public static void setAppID(string appId) => AppId = appId;

    public static void init(string key, string callbackObject) => Console.WriteLine("AppsFlyer: init " + key);
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void Initialize() => Console.WriteLine("GameAnalytics: initialized");

        public static void NewDesignEvent(string eventName)
        {
            Events.Add(eventName);
            Console.WriteLine("GameAnalytics: " + eventName);
        }
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        public static readonly List<string> Events = new List<string>();

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Initialises at once and calls back within the call, whereas the Facebook SDK completes
        /// Init asynchronously.
        /// </summary>
        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => LogAppEvent("ActivateApp");

        public static void LogAppEvent(string logEvent)
        {
            Events.Add(logEvent);
            Console.WriteLine("FB: " + logEvent);
        }
    }
}
