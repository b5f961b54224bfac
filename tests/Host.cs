using System;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host's part for the tests, through the example's scenes, with the card server
/// stand-in, which is also the web proxy, on this machine.
/// </summary>
static class Host
{
    public const string Server = "http://127.0.0.1:8090";

    static Host()
    {
        Scenes.Register();
        CardServer.Start(Server);
    }

    public static void UseProxy(string proxy) => WebRequest.DefaultWebProxy = new WebProxy(proxy);

    public static GameObject Obj(string name) => Scenes.Objects[name];

    public static bool Shown(string name) => Scenes.Objects.TryGetValue(name, out var obj) && obj.activeSelf;

    public static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.RunFrames(1);
    }

    public static void RunUntil(Func<bool> done, int maxFrames = 600)
    {
        for (int frame = 0; frame < maxFrames && !done(); frame++) Engine.RunFrames(1);
        Assert.True(done());
    }

    /// <summary>What the engine logged while the action ran.</summary>
    public static string Log(Action action)
    {
        var before = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(before);
        }
        return log.ToString();
    }
}
