using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of the game driven through the player's commands, each on a fresh engine and save folder.</summary>
public class JobTests : IDisposable
{
    readonly string saves = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public JobTests()
    {
        Console.SetOut(output);
        Player.Launch(saves);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(saves, true);
    }

    static GameManager Game => GameManager.instance;

    /// <summary>Runs the commands and returns what they printed.</summary>
    string Play(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
            Player.Execute(command);
        return output.ToString();
    }

    static T Live<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

    [Fact]
    public void StartBootsEveryManagerAndWritesTheFirstLaunchSave()
    {
        foreach (var type in new[] { typeof(GameManager), typeof(SaveManager), typeof(SoundManager), typeof(GoogleServiceManager), typeof(UtilityManager), typeof(AdmobManager), typeof(ServerManager) })
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(type));
        Assert.Equal(GameManager.GameState.MainMenu, Game.gameState);
        Assert.Contains("Analytics: Home", output.ToString());
        Assert.True(SoundManager.instance.MenuAS.isPlaying);
        using (var save = ES2Reader.Create("saved0"))
        {
            Assert.Equal(Enumerable.Repeat(8000f, 18), save.ReadArray<float>("BestScore"));
            Assert.Equal(new[] { 1 }.Concat(new int[17]), save.ReadArray<int>("UnlockedLevels"));
        }
        Assert.Equal(0, ES2.Load<int>("NbGamePlayed"));
        Assert.Equal(new int[18], ES2.LoadList<int>("LevelStars"));

        Player.Launch(saves, "Game");
        Assert.Equal(GameManager.GameState.Game, Game.gameState);
    }

    [Fact]
    public void GooglePlaySignsInAtLaunchSwapsTheButtonsAndTakesScoresOnlyWhenSignedIn()
    {
        Assert.Contains("Player Connected", output.ToString());
        Assert.Contains("Leaderboards loaded", output.ToString());
        Assert.Null(GameObject.Find("ConnectBt"));
        Assert.NotNull(GameObject.Find("DisconnectBt"));
        Assert.Contains("Leaderboard leaderboard_high_score_2: 12345", Play("GameManager.CurrentLevel 2", "GameManager.SaveBestScore 12.345"));

        Assert.Contains("Player Disconnected", Play("GoogleServiceManager.Disconnect"));
        Assert.NotNull(GameObject.Find("ConnectBt"));
        Assert.Null(GameObject.Find("DisconnectBt"));
        Assert.DoesNotContain("Leaderboard leaderboard", Play("GameManager.SaveBestScore 10"));
    }

    [Fact]
    public void TurningAutoSignInOffHoldsAcrossARestart()
    {
        Play("GoogleServiceManager.SetAutoConnection false");
        Player.Launch(saves);
        Assert.DoesNotContain("Player Connected", output.ToString());
        Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);

        Play("GoogleServiceManager.SetAutoConnection true");
        Player.Launch(saves);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
    }

    [Fact]
    public void LevelGridMakesEveryLevelWithItsStarsAndLock()
    {
        Play("GameManager.CurrentLevel 1", "GameManager.UnlockNextLevel", "GameManager.UnlockLevelStars 2",
            "LevelSelectionManager.InitLevelSelection", "LevelSelectionManager.InitLevelSelection");
        var grid = GameObject.Find("LevelGrid").transform.Cast<Transform>().ToList();
        Assert.Equal(Enumerable.Range(0, 18).Select(i => "level" + i), grid.Select(item => item.name));
        Assert.Equal("18", grid[17].FindChild("LevelTitle").GetComponent<Text>().text);
        Assert.Equal(2, grid[0].Cast<Transform>().Count(star => star.name == "StarOK" && star.gameObject.activeSelf));
        Assert.True(grid[1].GetComponent<Button>().interactable);
        Assert.False(grid[17].GetComponent<Button>().interactable);
        Assert.Equal("lockImage", grid[17].GetComponent<Image>().sprite.name);

        Assert.Contains("level5 is not interactable", Play("click level5"));
        Play("click level1");
        Assert.Equal(2, Game.CurrentLevel);
        Assert.Equal(GameManager.GameState.ControlMenu, Game.gameState);
    }
}
