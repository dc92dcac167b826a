using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh (scene, prefs, time) and drives it with the example's commands.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Program.Start();
    }

    string Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
        return output.ToString();
    }

    static bool Shown(string name)
    {
        return GameObject.Find(name);
    }

    [Fact]
    public void MainMenuPlayLoadsTheSceneSelection()
    {
        Run("call GameManager BtnClick Play");
        Assert.Equal("SceneSelection", Application.loadedLevelName);
        Assert.True(Shown("Maps"));
    }
}
