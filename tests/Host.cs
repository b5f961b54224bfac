using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the host's part for the tests, through the example's scenes.</summary>
static class Host
{
    static Host() => Scenes.Register();

    public static GameObject Obj(string name) => Scenes.Objects[name];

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
