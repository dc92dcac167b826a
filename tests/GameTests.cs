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

    const string Play = "call GameManager BtnClick Play", City = "call Maps SelectScene", Level1 = "call 1 Selectlevel 1";

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void ClearingALevelAddsItsTotalOnceAndUnlocksTheNext()
    {
        Run(Play, City, Level1, "call GameManager CalculateScore 300");
        for (int kill = 0; kill < 4; kill++)
            Run("call GameManager enemyCount 1");
        Run("wait 4");
        Assert.Equal("300", Text("Score"));
        Assert.True(Shown("LevelUpPanel"));
        Assert.Equal(Text("LevelScore"), PlayerPrefs.GetFloat("Totalscore").ToString("0"));
        Assert.Equal(3, PlayerPrefs.GetInt("Scene_1_Level_Complete_"));
        Assert.Equal(0, Time.timeScale);
    }
}
