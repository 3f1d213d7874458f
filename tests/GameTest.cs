/*
 * Base for the game tests: each instance gets its own temp save folder and resets the engine host.
 * Before any scene starts, it also sets the network, proxy and ad flags that the game reads.
 * Static helpers start and restart the game, step the host clock, and find components or label
 * text among the live objects. Dispose resets the host and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using TMPro;
using UnityEngine;

// Each test plays in its own save folder, on the example's scene and host loop; the game's web
// addresses go to a closed loopback port.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new GUID for each test keeps saved files from mixing between tests.
    /// </summary>
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "stadium-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // Port 9 on loopback is closed, so web requests fail unless a test replaces the proxy.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        EngineHost.Reset();
        Application.persistentDataPath = dataPath;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        AppodealAds.Unity.Api.Appodeal.Loaded = true;
    }

    protected static GameInfo Game => GameInfo.current;

    protected static void Start()
    {
        Scene.Start();
        // One frame runs so the started scene has updated once before the test reads it.
        EngineHost.Frame();
    }

    // Quits (the game saves), then starts again.
    protected static void Restart(Action beforeStart = null)
    {
        EngineHost.SendToAll("OnApplicationQuit");
        EngineHost.Reset();
        // beforeStart runs after the reset and before any game starts, so it can edit the saved
        // files and prefs the quit left behind.
        beforeStart?.Invoke();
        Start();
    }

    protected static void Step(float seconds) => EngineHost.Step(seconds);

    protected static bool StepUntil(Func<bool> done, float seconds)
    {
        // Steps one frame at a time, adding Time.deltaTime, until done holds or the simulated
        // seconds run out; the final done() call means a condition met on the last frame still
        // counts.
        for (float t = 0; t < seconds && !done(); t += Time.deltaTime) EngineHost.Frame();
        return done();
    }

    /// <summary>
    /// Gathers components of type T from every live host object, in the host's object order.
    /// </summary>
    protected static T[] All<T>() => EngineHost.Objects.SelectMany(g => g.GetComponents<T>()).ToArray();

    protected static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    protected static string Capture(Action action)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(dataPath, true);
    }
}
