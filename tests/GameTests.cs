/*
 * Plays scripted sessions through Program.Run and checks the console lines the game and the stub
 * engine print. Launch swaps the console for a StringWriter and feeds the commands as input.
 * Ordered checks that expected fragments appear in sequence, and other assertions count matches or
 * inspect objects still left in the static engine after the run. Saved progress is a file in the
 * working folder, which is deleted before each test so that only PlayerPrefs.SetInt calls inside a
 * test seed it.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const string level = "MainCanvas StartGame\n";
    /// <summary>
    /// running presses StartGame, waits one second, then holds the button down.
    /// </summary>
    const string running = level + "wait 1\ndown\n";
    /// <summary>
    /// Sending PlayerRank before the player arrives makes LaterArrivalLoses expect rank 2.
    /// </summary>
    const string rival = "GameManager PlayerRank\n";
    const string video = "AdShowRequest 4 / 2001 \"游戏通关视频\"\n";
    const string interstitial = "AdShowRequest 3 / 1001 \"游戏通关插屏\"\n";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins with no saved keys.
    /// </summary>
    public GameTests() => File.Delete("PlayerPrefs.txt");

    // One launch of the host with typed commands; returns what it printed.
    static string Launch(string commands, params string[] args)
    {
        var console = new StringWriter();
        Console.SetOut(console);
        Program.Run(args, new StringReader(commands));
        return console.ToString();
    }

    /// <summary>
    /// Each search begins where the previous match ended, so the fragments must occur in order;
    /// other output may lie between them.
    /// </summary>
    static void Ordered(string output, params string[] lines)
    {
        int at = 0;
        foreach (var line in lines)
        {
            int found = output.IndexOf(line, at, StringComparison.Ordinal);
            Assert.True(found >= 0, $"'{line}' missing after {at} in:\n{output}");
            at = found + line.Length;
        }
    }

    [Theory]
    [InlineData("VIVO", 1)]
    [InlineData("OPPO", 0)]
    public void ConsentHidesThePanelNowAndAtEachLaterLaunch(string channel, int adsEachLaunch)
    {
        // The second launch has no commands, so its result comes only from what the first launch
        // saved to the prefs file.
        foreach (var output in new[] { Launch("TiaoKuan TongYi", "1080x1920", channel), Launch("", "1080x1920", channel) })
        {
            Assert.Contains("TiaoKuan SetActive False", output);
            Assert.Equal(adsEachLaunch, Regex.Matches(output, "AdShowRequest 7 / 5001").Count);
        }
    }

    [Fact]
    public void DeclineQuitsAndThePanelShowsAgain()
    {
        var output = Launch("TiaoKuan BuTongYi\nMainCanvas StartGame");
        // The loop stops once Quit is called, so StartGame is never read and "Quit" is the last
        // line printed.
        Assert.EndsWith("Quit\n", output);
        // A relaunch after declining hides nothing, and the panel stays active and can be found.
        Assert.DoesNotContain("SetActive", Launch(""));
        Assert.NotNull(GameObject.Find("TiaoKuan"));
    }

    [Fact]
    public void PolicyLinksGoToTheBrowser()
    {
        Ordered(Launch("TiaoKuan OpenYinSi\nTiaoKuan OpenYongHu"), "OpenURL http", "/privacy/privacy_app.html", "OpenURL http", "/privacy/user_agreement_app.html");
    }

    [Fact]
    public void StartGameLoadsTheSavedLevelElseSceneOne()
    {
        Assert.Contains("LoadScene 1", Launch(level));
        PlayerPrefs.SetInt("Level No.", 4);
        // The saved number 4 is used as the build index loaded.
        Assert.Contains("LoadScene 4", Launch(level));
    }

    [Theory]
    [InlineData("HUAWEI", 1)]
    [InlineData("OPPO", 0)]
    public void SettingsRequestsAnAdExceptOnOppo(string channel, int ads)
    {
        Assert.Equal(ads, Regex.Matches(Launch("MainCanvas SetBtn", "1080x1920", channel), "AdShowRequest 3 / 1001 \"点击设置\"").Count);
    }

    [Theory]
    [InlineData("720x1280", 60, 60)]
    [InlineData("1080x2340", 70, 70)]
    [InlineData("1080x2400", 70, 70)]
    [InlineData("720x2400", 50, 55)]
    [InlineData("1080x1920", 50, 55)]
    public void CamerasFitTheScreen(string size, int first, int second)
    {
        // For example, 720x1280 expects both cameras at 60, while 720x2400 keeps the defaults 50
        // and 55.
        Ordered(Launch(level, size), $"Cam1 FOV {first}\n", $"Cam2 FOV {second}\n");
    }

    [Theory]
    [InlineData(2, false, true)]
    [InlineData(0, false, false)]
    public void ActiveCamIsOneBased(int number, bool first, bool second)
    {
        // 2 activates only the second camera, and 0 deactivates both.
        Launch(level + $"GameManager ActiveCam {number}");
        Assert.Equal(first, GameManager.instance.cams[0].activeSelf);
        Assert.Equal(second, GameManager.instance.cams[1].activeSelf);
    }

    [Fact]
    public void HoldingRunsAfterTheStartDelayReleasingIdlesAndTheBarFollows()
    {
        var output = Launch(level + "wait 0.7\ndown\nup\n" + running + "wait 1\nup\nwait 1");
        // After a one-second hold at speed 10 the player is at z 10, so progress is 10 / 200 =
        // 0.05; after release it has moved only to 10.2, giving 0.051.
        Ordered(output, "z 0 progress 0\n", "Player = 1", "z 10 progress 0.05\n", "Player = 0", "z 10.2 progress 0.051\n");
        // One run animation means the press made 0.7 seconds after loading did not start a run.
        Assert.Single(Regex.Matches(output, "Animator Player = 1"));
        Assert.Equal("PlayerParent", GameObject.Find("Player").transform.parent.gameObject.name);
    }

    [Theory]
    [InlineData("Blades", "Instantiate Splash", 2, "2.1")]
    [InlineData("Hammer", "Instantiate Splash", 3, "1.5")]
    [InlineData("Spring", "AddForce (0, 9, 0) Impulse", 7, "1.7")]
    public void HazardsKnockDownForTheirTimeThenRunIfHeld(string tag, string effect, int animation, string justBefore)
    {
        // At justBefore the knockdown has not ended; the extra 0.2 seconds crosses its end, and
        // the held button then starts the run again.
        var output = Launch(running + $"hit {tag}\nwait {justBefore}\nwait 0.2");
        Assert.Contains(effect, output);
        Ordered(output, $"Player = {animation}", "z ", "Player = 1", "z ");
    }

    [Fact]
    public void SpinWaitsForTheAnimationEventThenIdlesIfReleased()
    {
        var output = Launch(running + "hit Spin\nup\nwait 3\nPlayer SpecialFallForward\nwait 1.5\nwait 0.2");
        Ordered(output, "Instantiate Splash", "Player = 4", "z ", "z ", "Player = 0", "z ");
    }

    [Fact]
    public void ASecondHazardIsIgnoredWhileKnockedDown()
    {
        var output = Launch(running + "hit Blades\nhit Hammer\nhit Spring");
        // A single Instantiate and no animation 3 or 7 show that the Hammer and Spring hits had no
        // effect.
        Assert.Single(Regex.Matches(output, "Instantiate"));
        Assert.DoesNotMatch("Player = [37]", output);
    }

    [Fact]
    public void FirstArrivalWinsEvenWhenKnockedDown()
    {
        // The player never holds the button, is knocked down by the Spring, and then reaches the
        // finish.
        var output = Launch(level + "hit Spring\nhit Rank Decider\nwait 1.9\nwait 0.2");
        Ordered(output, "Player = 7", "Player = 5", "GeneralPanel SetActive False", "PopParticles1 SetActive True", "PopParticles2 SetActive True",
            "PlayOneShot LevelCompleteSound", "z ", "LevelCompletePanel SetActive True");
        Assert.DoesNotContain("AdShowRequest", output);
        Assert.DoesNotContain("Player = 0", output);
    }

    [Fact]
    public void LaterArrivalLoses()
    {
        var output = Launch(level + rival + "hit Rank Decider\nwait 1.9\nwait 0.2");
        Ordered(output, "Player = 6", "GeneralPanel SetActive False", "PlayOneShot LevelFailSound", "z ", "LevelFailPanel SetActive True");
        Assert.DoesNotContain("PopParticles1", output);
        Assert.Equal(2, GameManager.instance.rank);
    }

    [Theory]
    [InlineData(3, "", video + "LevelCompletePanel")]
    [InlineData(2, "", interstitial + "LevelCompletePanel")]
    [InlineData(1, rival, "progress 0\nLevelFailPanel")]
    [InlineData(6, rival, video + "LevelFailPanel")]
    [InlineData(5, rival, interstitial + "LevelFailPanel")]
    public void FinishRequestsTheAdForItsLevel(int build, string rivalFirst, string adThenPanel)
    {
        PlayerPrefs.SetInt("Level No.", build);
        Ordered(Launch(level + rivalFirst + "hit Rank Decider\nwait 1.9\nwait 0.2"), "z ", adThenPanel);
    }
}
