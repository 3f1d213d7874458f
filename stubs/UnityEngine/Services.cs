// Stand-in for the Unity engine: time, input, logging, application, PlayerPrefs, Resources,
// scenes and the editor attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    // Advanced by the host's loop, not by the wall clock.
    public static class Time
    {
        /// <summary>
        /// Always 0.02, whatever timeScale or a frame's real length, unlike Unity, where deltaTime
        /// is scaled and varies each frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// The button argument is ignored, so any button reports the host's one simulated press,
        /// unlike Unity, which tracks each button on its own.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => EngineHost.frame == EngineHost.downFrame;

        public static bool GetMouseButtonUp(int button) => EngineHost.frame == EngineHost.upFrame;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string dataPath;

        // From GAME_DATA_PATH, by default a folder under the user's home; the host may set it.
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".idle-stadium");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set
            {
                dataPath = value;
                PlayerPrefs.values = null;
            }
        }

        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string identifier = Environment.GetEnvironmentVariable("GAME_APP_ID") ?? "com.example.idlestadium";

        public static string LastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Console.WriteLine("Application.OpenURL: " + url);
        }
    }

    // Kept in a file in Application.persistentDataPath.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        /// <summary>
        /// Values are kept as strings, so text stored with SetString is parsed here and throws if
        /// it is not an integer, whereas Unity returns defaultValue for a key of another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (!EngineHost.prefabs.TryGetValue(path, out GameObject prefab)) return null;
            return prefab is T asObject ? asObject : prefab.GetComponent<T>();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => EngineHost.sceneCount;

        // At the end of the frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.pendingScene = sceneBuildIndex;
    }
}
