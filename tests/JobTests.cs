/*
 * Tests that drive the game through text commands sent to Player.Execute, then check the console
 * output, the live objects and the saved data. Console.Out is redirected into a StringWriter
 * before each launch. Each test gets a new temp save folder, and Dispose restores the console and
 * deletes that folder. Play clears what was captured before running its commands, so it returns
 * only their output, while output.ToString() used outside Play still holds what the launch
 * printed. Parallel runs are turned off because the tests share process-wide static state: the
 * console, GameManager.instance, Time.timeScale, HttpClient.DefaultProxy and the current culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of the game driven through the player's commands, each on a fresh engine and save folder.</summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// xUnit builds one instance per test, so every test gets its own empty temp directory; Dispose
    /// deletes it recursively.
    /// </summary>
    readonly string saves = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// The real console writer, kept so Dispose can put it back after SetOut has sent everything to
    /// output.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public JobTests()
    {
        // Output is redirected before launching so that what the launch prints, such as analytics
        // and sign-in lines, is captured; several tests read it without calling Play.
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
        // Clearing the builder empties the StringWriter, so the returned text is only these
        // commands' output; launch output is gone after the first Play.
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
            Player.Execute(command);
        return output.ToString();
    }

    /// <summary>
    /// Gives null when Find finds nothing, instead of throwing on the component lookup.
    /// </summary>
    static T Live<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

    /// <summary>
    /// Local y of a named object, used to check where a sliding panel came to rest; throws if the
    /// object is not found.
    /// </summary>
    static float Y(string name) => GameObject.Find(name).transform.localPosition.y;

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
            // A first launch writes a best time of 8000 for each of the 18 levels and unlocks only
            // the first: 1 followed by 17 zeros.
            Assert.Equal(Enumerable.Repeat(8000f, 18), save.ReadArray<float>("BestScore"));
            Assert.Equal(new[] { 1 }.Concat(new int[17]), save.ReadArray<int>("UnlockedLevels"));
        }
        Assert.Equal(0, ES2.Load<int>("NbGamePlayed"));
        Assert.Equal(new int[18], ES2.LoadList<int>("LevelStars"));

        // Launching straight into the Game scene must set the state to Game, not MainMenu.
        Player.Launch(saves, "Game");
        Assert.Equal(GameManager.GameState.Game, Game.gameState);
    }

    [Fact]
    public void GooglePlaySignsInAtLaunchSwapsTheButtonsAndTakesScoresOnlyWhenSignedIn()
    {
        // Sign-in happens during launch, so its messages are in the launch output rather than in a
        // Play result.
        Assert.Contains("Player Connected", output.ToString());
        Assert.Contains("Leaderboards loaded", output.ToString());
        Assert.Null(GameObject.Find("ConnectBt"));
        Assert.NotNull(GameObject.Find("DisconnectBt"));
        // Level 2 posts to leaderboard_high_score_2, and the time is posted times 1000: 12.345
        // becomes 12345.
        Assert.Contains("Leaderboard leaderboard_high_score_2: 12345", Play("GameManager.CurrentLevel 2", "GameManager.SaveBestScore 12.345"));

        Assert.Contains("Player Disconnected", Play("GoogleServiceManager.Disconnect"));
        Assert.NotNull(GameObject.Find("ConnectBt"));
        Assert.Null(GameObject.Find("DisconnectBt"));
        // Once signed out, saving a score must post to no leaderboard.
        Assert.DoesNotContain("Leaderboard leaderboard", Play("GameManager.SaveBestScore 10"));
    }

    [Fact]
    public void TurningAutoSignInOffHoldsAcrossARestart()
    {
        // Relaunching on the same save folder is what tests persistence: the next launch must not
        // sign in.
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
        // Finishing level 1 unlocks level 2 and gives it 2 stars; InitLevelSelection runs twice,
        // so the grid must be rebuilt rather than added to, leaving exactly 18 children.
        Play("GameManager.CurrentLevel 1", "GameManager.UnlockNextLevel", "GameManager.UnlockLevelStars 2",
            "LevelSelectionManager.InitLevelSelection", "LevelSelectionManager.InitLevelSelection");
        var grid = GameObject.Find("LevelGrid").transform.Cast<Transform>().ToList();
        Assert.Equal(Enumerable.Range(0, 18).Select(i => "level" + i), grid.Select(item => item.name));
        // Titles count from 1, so child level17 shows 18.
        Assert.Equal("18", grid[17].FindChild("LevelTitle").GetComponent<Text>().text);
        Assert.Equal(2, grid[0].Cast<Transform>().Count(star => star.name == "StarOK" && star.gameObject.activeSelf));
        Assert.True(grid[1].GetComponent<Button>().interactable);
        Assert.False(grid[17].GetComponent<Button>().interactable);
        Assert.Equal("lockImage", grid[17].GetComponent<Image>().sprite.name);

        // Clicking a locked item must not fire it; Player prints a notice instead.
        Assert.Contains("level5 is not interactable", Play("click level5"));
        // level1 is the second item, so clicking it picks level 2 and moves on to the control
        // choice.
        Play("click level1");
        Assert.Equal(2, Game.CurrentLevel);
        Assert.Equal(GameManager.GameState.ControlMenu, Game.gameState);

        // A partly filled last row or column still counts in the grid's size.
        var levels = GameObject.Find("LevelGrid").GetComponent<LevelSelectionManager>();
        levels.CellSize = new Vector2(100, 100);
        levels.padding = new RectOffset();
        // 18 items in 4 columns or rows make 5 rows or columns: 4 full and one holding 2. With
        // 100-pixel cells and zero padding, the expected -250 and -500 both follow from that 5,
        // not from the 4 full ones.
        Play("LevelSelectionManager.disposition GRID_VERTICAL", "LevelSelectionManager.NbColumnForGridVertical 4", "LevelSelectionManager.InitLevelSelection");
        Assert.Equal(-250, levels.GetComponent<RectTransform>().offsetMin.y);
        Play("LevelSelectionManager.disposition GRID_HORIZONTAL", "LevelSelectionManager.NbRowForGridHorizontal 4", "LevelSelectionManager.InitLevelSelection");
        Assert.Equal(-500, levels.GetComponent<RectTransform>().offsetMin.x);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        // Each kind of progress is set once, so a single relaunch can check every saved value.
        Play("SaveManager.SaveRemoveAd true", "GameManager.CurrentLevel 1", "GameManager.SaveBestScore 42",
            "GameManager.UnlockNextLevel", "GameManager.UnlockLevelStars 3", "GameManager.UpdateNbGamePlayed");
        Player.Launch(saves);
        Assert.True(Game.RemoveAd);
        // BestScore and LevelStars use index 0 for level 1, while UnlockedLevels[1] is the lock of
        // level 2.
        Assert.Equal(42f, Game.BestScore[0]);
        Assert.Equal(1, Game.UnlockedLevels[1]);
        Assert.Equal(3, Game.LevelStars[0]);
        Assert.Equal(1, Game._gamePlayedNb);
    }

    [Fact]
    public void MenusShowOnlyTheCurrentStateAndPagesOfSix()
    {
        // Menu changes animate, so each one is followed by a wait before the analytics line and
        // the CanvasGroup alphas are checked.
        Assert.Contains("Analytics: Level Selection", Play("GameManager.LevelSelection false", "wait 1"));
        Assert.Equal(GameManager.GameState.LevelMenu, Game.gameState);
        Assert.Equal(1, Live<CanvasGroup>("LevelMenu").alpha);
        Assert.Equal(0, Live<CanvasGroup>("MainMenu").alpha);
        // On a fresh save only the first level is unlocked, so LevelItem1 is enabled and
        // LevelItem3 is not.
        Assert.False(Live<Button>("LevelItem3").interactable);
        Assert.True(Live<Button>("LevelItem1").interactable);

        // A page holds six items: the next page hides LevelItem1 and shows LevelItem7, and the
        // previous page swaps them back.
        Play("GameManager.NextPanelLevel");
        Assert.Equal(new[] { 0f, 1f }, new[] { Live<CanvasGroup>("LevelItem1").alpha, Live<CanvasGroup>("LevelItem7").alpha });
        Play("GameManager.PrevPanelLevel");
        Assert.Equal(new[] { 1f, 0f }, new[] { Live<CanvasGroup>("LevelItem1").alpha, Live<CanvasGroup>("LevelItem7").alpha });

        Assert.Contains("Analytics: Home", Play("GameManager.Home", "wait 1"));
        Assert.Equal(GameManager.GameState.MainMenu, Game.gameState);
        Assert.Equal(1, Live<CanvasGroup>("MainMenu").alpha);
    }

    [Fact]
    public void LaunchLoadsTheLevelAfterTheControlChoiceOrOnItsOwn()
    {
        // Launching a level first stops at the control menu; the Game scene loads only after a
        // mode is chosen and some time has passed.
        Assert.Contains("Analytics: Loading", Play("GameManager.SetLevelAndLaunchGame 1"));
        Assert.Equal(GameManager.GameState.ControlMenu, Game.gameState);
        Assert.Contains("Analytics: Level1", Play("GameManager.SetControlMode Tilt", "wait 2"));
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal(GameManager.GameState.Game, Game.gameState);
        Assert.Equal(GameManager.ControlMode.Tilt, Game.Controles);
        // The black fade panel must be gone three seconds into the level.
        Play("wait 3");
        Assert.Null(GameObject.Find("BlackPanel"));
        Assert.DoesNotContain("Void", Play("wait 4"));

        // After a fresh launch, with no control choice made, the same command must reach the Game
        // scene on its own within 10 seconds.
        Player.Launch(saves);
        Play("GameManager.SetLevelAndLaunchGame 1", "wait 10");
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void PauseSlidesInThenStopsTimeAndUnpauseResumes()
    {
        // Escape pauses; after the one-second slide the title and buttons rest at 150, -100 and
        // -300, and time has stopped.
        Play("GameManager.RestartLevel", "key Escape", "wait 1");
        Assert.Equal(new[] { 150f, -100f, -300f }, new[] { Y("PauseTitle"), Y("BtResume"), Y("BtPromoPause") });
        Assert.Equal(0, Time.timeScale);

        Play("GameManager.UnPauseGame", "wait 1");
        Assert.Equal(1, Time.timeScale);
        // -1500 is the resting y of a hidden panel in these tests.
        Assert.Equal(-1500, Y("PauseTitle"));

        // UnPauseAndGoHome is sent twice in a row, and the result must still be running time and
        // the Home scene.
        Play("key Escape", "wait 1", "GameManager.UnPauseAndGoHome", "GameManager.UnPauseAndGoHome", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void EndAndPausePanelsExcludeEachOther()
    {
        // While paused, ShowEndCanvas must leave the end panel hidden.
        Play("GameManager.RestartLevel", "key Escape", "wait 1", "GameManager.ShowEndCanvas", "wait 1");
        Assert.Equal(-1500, Y("EndTitle"));

        // The other way round: with the end panel up, Escape must not pause, so the pause title
        // stays hidden and time keeps running.
        Play("GameManager.UnPauseGame", "GameManager.ShowEndCanvas", "wait 1", "key Escape", "wait 1");
        Assert.Equal(200, Y("EndTitle"));
        Assert.Equal(-1500, Y("PauseTitle"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EndPanelSlidesInChecksTheAdOnceAndHides()
    {
        // With showPubAtEnd on, the end panel checks for an interstitial; when none is loaded,
        // that report must appear exactly once during the slide.
        string shown = Play("GameManager.RestartLevel", "GameManager.showPubAtEnd true", "GameManager.ShowEndCanvas", "wait 1");
        Assert.Equal(new[] { 200f, -50f, -250f }, new[] { Y("EndTitle"), Y("BtNextLevel"), Y("BtPromoEnd") });
        Assert.Contains("End Anim Done", shown);
        Assert.Single(shown.Split('\n'), line => line == "No interstitial loaded");

        Play("GameManager.HideEndCanvas", "wait 1");
        Assert.Equal(-1500, Y("BtPromoEnd"));
    }

    [Fact]
    public void RestartGoesToTheNextLevelOnlyWhenItIsUnlocked()
    {
        // On a fresh save, level 2 is locked after level 1, so Restart falls back to the Home
        // scene.
        Play("GameManager.RestartLevel", "GameManager.CurrentLevel 1", "GameManager.Restart");
        Assert.Equal("Home", Application.loadedLevelName);

        // Once level 2 is unlocked, Restart moves the current level on to 2 and reloads the Game
        // scene.
        Play("GameManager.RestartLevel", "GameManager.UnlockNextLevel", "GameManager.Restart");
        Assert.Equal(2, Game.CurrentLevel);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal(GameManager.GameState.Game, Game.gameState);
    }

    [Fact]
    public void ResultsKeepTheBestTimeTheThresholdAndTheMostStars()
    {
        // A lower time is better, so 50 survives a later 60. UnlockNextLevel takes a score
        // threshold: 199 leaves level 2 locked and 200 unlocks it.
        Play("GameManager.CurrentLevel 1", "GameManager.SaveBestScore 50", "GameManager.SaveBestScore 60", "GameManager.UnlockNextLevel 199");
        Assert.Equal(50, Game.BestScore[0]);
        Assert.Equal(0, Game.UnlockedLevels[1]);
        // Stars keep the highest result: 2 followed by 1 stays 2.
        Play("GameManager.UnlockNextLevel 200", "GameManager.UnlockLevelStars 2", "GameManager.UnlockLevelStars 1");
        Assert.Equal(1, Game.UnlockedLevels[1]);
        Assert.Equal(2, Game.LevelStars[0]);

        // Level 18 is the last, so nothing more unlocks and the sum stays 2, for levels 1 and 2.
        Play("GameManager.CurrentLevel 18", "GameManager.UnlockNextLevel", "GameManager.UnlockNextLevel 99999");
        Assert.Equal(2, Game.UnlockedLevels.Sum());
        // Minutes and whole seconds with no padding: 125.7 is 2 minutes and 5.7 seconds, shown as
        // 2:5.
        Assert.Equal("2:5\n", Play("GameManager.FormatedTime 125.7"));
    }

    [Fact]
    public void AdsLoadAndShowEveryFrequenceGames()
    {
        // With no games played the show check answers True, and the interstitial is shown on the
        // next wait.
        Assert.Contains("Interstitial loaded", Play("GameManager.CheckLoadingAd"));
        Assert.StartsWith("True", Play("GameManager.CheckShowingAd"));
        Assert.Contains("Interstitial shown", Play("wait 1"));

        // After one more game the output is exactly False, so neither the loading check nor the
        // wait printed anything.
        string later = Play("GameManager.UpdateNbGamePlayed", "GameManager.CheckLoadingAd", "GameManager.CheckShowingAd", "wait 1");
        Assert.Equal("False\n", later);
    }

    [Fact]
    public void AdCheckedNavigationStaysOnTheFirstTapAndGoesOnTheSecond()
    {
        // The first tap of an ad-checked navigation stays in the Game scene and the second one
        // goes; LevelSelection true is held to the same rule.
        Play("GameManager.RestartLevel", "GameManager.HomeWithAdCheck", "wait 1");
        Assert.Equal("Game", Application.loadedLevelName);
        Play("GameManager.HomeWithAdCheck", "wait 1");
        Assert.Equal(GameManager.GameState.MainMenu, Game.gameState);

        Play("GameManager.RestartLevel", "GameManager.LevelSelection true", "wait 1");
        Assert.Equal("Game", Application.loadedLevelName);
        Play("GameManager.LevelSelection true", "wait 1");
        Assert.Equal(GameManager.GameState.LevelMenu, Game.gameState);
    }

    [Fact]
    public void SoundMutesAndHomeHidesTheMuteButtons()
    {
        // The mute buttons follow the mute state when Home runs: hidden after muting both, shown
        // again after unmuting.
        Play("SoundManager.MuteMusic", "SoundManager.MuteSounds", "GameManager.Home", "wait 1");
        Assert.True(SoundManager.instance.MenuAS.mute && SoundManager.instance.GameAS.mute);
        Assert.Null(GameObject.Find("ButtonMuteMusic"));
        Assert.Null(GameObject.Find("ButtonMuteSound"));

        // The win and look-up sounds are played after sounds are unmuted, so their sources must
        // report playing.
        Play("SoundManager.UnMuteMusic", "SoundManager.UnMuteSounds", "GameManager.Home", "SoundManager.PlayWin", "SoundManager.PlayLookUp");
        Assert.False(SoundManager.instance.MenuAS.mute || SoundManager.instance.GameAS.mute || SoundManager.instance.MuteSound);
        Assert.NotNull(GameObject.Find("ButtonMuteMusic"));
        Assert.True(SoundManager.instance.WinAS.isPlaying && SoundManager.instance.LookUpAS.isPlaying);
    }

    [Fact]
    public void PromoButtonsTakeTheDefaultsWithoutAServer()
    {
        // With no server reachable at launch, the promo setup prints its no-network message and
        // keeps the defaults: admob, a frequency of 3 and a delay of 0.75.
        Assert.Contains("Pas de réseau", output.ToString());
        Assert.Equal(("admob", 3, 0.75f), (ServerManager.CurrentAdNetwork, ServerManager.Frequence, ServerManager.Delayvar));
        Assert.Equal("OpenURL: market://details?id=com.example.game\n", Play("click BtPromo"));
        Assert.Equal("DefaultPromoPicture", Live<Image>("BtPromo").sprite.texture.name);
    }

    [Fact]
    public void PromoAnswerFromTheServerSetsTheConfigAndThePicture()
    {
        // A listener on a port the system chooses answers both the config request and the picture
        // request, because DefaultProxy routes all HttpClient traffic to it.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        int port = ((IPEndPoint)server.LocalEndpoint).Port;
        bool servePicture = true;
        var png = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 32, 0, 0, 0, 16 };
        var answering = Task.Run(() =>
        {
            try
            {
                while (true)
                    using (var client = server.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream);
                        // The request line names the path: a .png path means the picture request,
                        // and anything else the config request.
                        bool picture = reader.ReadLine().Contains(".png");
                        // Reads the remaining header lines up to the blank line before answering.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        // Fields are joined by ###; the second to eighth line up with the values
                        // asserted after launch: market URL, picture address, network, mode,
                        // delay, frequency, and a 0 read as HomeAd false.
                        var body = !picture ? Encoding.UTF8.GetBytes("0###market://details?id=x###127.0.0.1:" + port + "/p.png###other###1###0.5###5###0")
                            : servePicture ? png : new byte[0];
                        // An empty body becomes a 404, which is how the later refresh makes the
                        // picture fail; Connection: close and the using blocks end each exchange
                        // so the loop can accept the next one.
                        stream.Write(Encoding.ASCII.GetBytes((body.Length > 0 ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                        stream.Write(body);
                    }
            }
            catch (SocketException) { }
        });
        var proxy = HttpClient.DefaultProxy;
        var culture = CultureInfo.CurrentCulture;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        try
        {
            // French writes decimals with a comma, so reading Delayvar as 0.5 shows the server's
            // value is parsed regardless of the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            Player.Launch(saves);
            Assert.Equal(("market://details?id=x", "other", "1", 0.5f, 5, false),
                (ServerManager.AutoPromoMarketUrl, ServerManager.CurrentAdNetwork, ServerManager.ModeAgressif, ServerManager.Delayvar, ServerManager.Frequence, ServerManager.HomeAd));
            // The width comes from the served header through the WWW stub; no image is decoded.
            Assert.Equal(32, ServerManager.Instance.TextureToShow.width);
            Assert.Equal("OpenURL: market://details?id=x\n", Play("click BtPromo"));

            // With the picture now answering 404, a refresh must fall back to the default picture.
            servePicture = false;
            Play("ServerManager.UpdateInfo", "wait 0.1");
            Assert.Equal("DefaultPromoPicture", Live<Image>("BtPromo").sprite.texture.name);
        }
        finally
        {
            // Restores the process-wide settings even when an assertion fails, so later tests are
            // neither routed to a stopped listener nor run in French.
            HttpClient.DefaultProxy = proxy;
            CultureInfo.CurrentCulture = culture;
            server.Stop();
            answering.Wait();
        }
    }

    [Fact]
    public void UtilityLoadsScenesAndHandsOnAScreenSizedScreenshot()
    {
        // Loading a scene other than the game, such as Intro, leaves the state at MainMenu.
        Play("UtilityManager.LoadScene Intro", "wait 0.1");
        Assert.Equal("Intro", Application.loadedLevelName);
        Assert.Equal(GameManager.GameState.MainMenu, Game.gameState);
        // Both lines arrive in one string: the immersive-mode message, then HasConnection's True.
        Assert.Equal("Immersive mode enabled\nTrue\n", Play("UtilityManager.EnableImmersiveMode", "UtilityManager.HasConnection"));

        Texture2D shot = null;
        // The screenshot arrives through a callback, and its size must match the stub's fixed
        // Screen size.
        UtilityManager.Instance.OnScreenshotReady = texture => shot = texture;
        Play("UtilityManager.GetScreenshot");
        Assert.Equal((1280, 720), (shot.width, shot.height));
    }

    [Fact]
    public void LinksOpenTheirUrlsAndQuitEndsThePlayer()
    {
        Assert.Equal("OpenURL: market://details?id=\nOpenURL: https://twitter.com/examplestudio\nOpenURL: https://www.facebook.com/ExampleStudio\n",
            Play("GameManager.RateGame", "GameManager.OpenTwitter", "GameManager.OpenFacebook"));
        // Execute returns false for the command that quits the player.
        Assert.False(Player.Execute("GameManager.Quit"));
    }
}
