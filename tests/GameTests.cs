/*
 * xUnit tests that each build a new scene through Example after writing PlayerPrefs.txt, drive it
 * with the example's text commands, and check the status line, the scene's objects and the console
 * output. The console is redirected into a StringWriter, so sign-in, score reports, achievements
 * and sounds are checked as printed text. The tests share the engine's static scene, clock and
 * PlayerPrefs, the static Play Games instance and the PlayerPrefs.txt file, which Start overwrites
 * before each new scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each test starts the example's scene and drives it with the example's commands.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // xUnit makes a new instance for each test, so each test reads only the output printed
        // during its own run.
        Console.SetOut(output);
    }

    // A new start, with the preferences that the start screen would have saved.
    static Example Start(string prefs = "")
    {
        // The file must be written before new Example. Engine.Clear drops the cached values, and
        // PlayerPrefs reads the file again at first use; an empty file gives every key its
        // default.
        File.WriteAllText("PlayerPrefs.txt", prefs);
        return new Example();
    }

    static string Play(Example example, params string[] commands)
    {
        foreach (string command in commands) example.Run(command);
        // The trailing space lets assertions match " key=value " on the last field too, as in
        // EndsWith("popup=\"1 Pts\" ").
        return example.Status() + " ";
    }

    static List<GameObject> InPlay(string name) => Engine.objects.Where(obj => obj.name.StartsWith(name) && obj.activeInHierarchy).ToList();

    static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Occurrences counted by splitting: "a got score b got score" splits into 3 parts, giving 2.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void StartSetsAudioKeepsTheScreenAwakeAndGivesTwoSpares(int audio, bool muted)
    {
        // The scene reads audio=0 as muted and audio=1 as sound on.
        string status = Play(Start("audio=" + audio), "wait 0.5");

        Assert.Equal(muted, Find("AudioSource").GetComponent<AudioSource>().mute);
        Assert.Equal(muted, Find("audio_sfx").GetComponent<AudioSource>().mute);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Contains(" parachutes=2 spares=2 ", status);
    }

    [Theory]
    [InlineData(1, 2.5f)]
    [InlineData(2, 1.8f)]
    [InlineData(3, 0.8f)]
    public void PlaneGapShrinksByAFifthDownToTheDifficultysShortest(int difficult, float shortest)
    {
        Example example = Start("difficult=" + difficult);
        HashSet<GameObject> seen = new HashSet<GameObject>();
        List<float> spawns = new List<float>();
        // Steps one frame at a time for 25 seconds of game time. seen.Add is false for a plane
        // already recorded, so each plane's time is taken only on the first frame it is active.
        for (int frame = 0; frame < 25 * 60; frame++)
        {
            example.Run("wait 0.0167");
            spawns.AddRange(InPlay("Plane").Where(seen.Add).Select(plane => Time.time));
        }

        // The assertions expect the first plane at about 3 s, the next about 2.8 s later, and the
        // last gap near the difficulty's shortest.
        Assert.InRange(spawns[0], 3f, 3.05f);
        Assert.InRange(spawns[1] - spawns[0], 2.79f, 2.84f);
        Assert.InRange(spawns[^1] - spawns[^2], shortest - 0.01f, shortest + 0.04f);
    }

    [Fact]
    public void CloudsRiseFasterWhileFallingAndAreRemovedPastY8()
    {
        Example example = Start();
        example.Run("wait 0.6");
        GameObject first = Assert.Single(InPlay("Cloud"));
        float y = first.transform.position.y;
        Assert.InRange(first.transform.position.x, -5f, 5f);
        example.Run("wait 1");
        // The assertion expects clouds to rise 3 units in a second while the parachute is open; at
        // 732 the rise is about 7 in a second while falling.
        Assert.Equal(y + 3, first.transform.position.y, 0.05f);

        Play(example, "wait 9", "tap btnDrop", "wait 10");
        Assert.DoesNotContain(first, Engine.objects);
        GameObject cloud = InPlay("Cloud").Last();
        y = cloud.transform.position.y;
        example.Run("wait 1");
        Assert.InRange(cloud.transform.position.y - y, 6.9f, 7.1f);
        Assert.Contains(Engine.objects, obj => obj.name == "CloudNear(Clone)");
        Assert.Contains(Engine.objects, obj => obj.name == "CloudFar(Clone)");
    }

    [Fact]
    public void PassingPlaneAddsTheFallSpeedAndShowsAPopupForOneSecond()
    {
        Example example = Start();
        Assert.Contains(" score=0 ", Play(example, "wait 3.1"));
        // The plane's |x| lies between 4 and 5, beyond the camera's half-width of 2.8125.
        Assert.InRange(Math.Abs(Assert.Single(InPlay("Plane")).transform.position.x), 4f, 5f);

        string status = Play(example, "wait 3.7");
        Assert.Contains(" score=1 ", status);
        Assert.EndsWith("popup=\"1 Pts\" ", status);
        // An empty popup means either no active Display_Score copy or one with empty text.
        Assert.EndsWith("popup=\"\" ", Play(example, "wait 1"));
    }

    [Fact]
    public void DropThrowsTheParachuteOffAndTheBodySpinsFasterDown()
    {
        Example example = Start();
        Assert.Contains(" falling=True ", Play(example, "wait 1", "tap btnDrop"));
        // Find returns only active objects, so the parachute is either inactive or gone from the
        // scene.
        Assert.Null(Find("PlayerParachut"));
        GameObject lost = Assert.Single(InPlay("LostParachut"));

        // The assertions expect the speed to reach 3.5 after 5 s of falling and 5 after 4 more,
        // with the spin near 270 degrees.
        Assert.Contains(" speed=3.50 ", Play(example, "wait 5"));
        Assert.DoesNotContain(lost, Engine.objects);
        Assert.Contains(" speed=5.00 ", Play(example, "wait 4"));
        Assert.Equal(5f, PSceneManagement._singelton.FallSpeed);
        Assert.InRange(Find("PlayerCollection").transform.eulerAngles.z, 269f, 272f);
    }

    [Fact]
    public void RaiseWithASpareReopensTheParachuteAndUnwinds()
    {
        Example example = Start();
        // A raise with the parachute open and a drop while falling are used up: neither fires later.
        string status = Play(example, "tap btnRaise", "tap btnDrop", "tap btnDrop", "wait 9", "tap btnRaise");

        // Of the taps, only the last raise counts: it uses one of the two spares.
        Assert.Contains(" spares=1 ", status);
        Assert.Contains(" falling=False ", status);
        Assert.NotNull(Find("PlayerParachut"));
        Assert.Contains(" speed=1.00 falling=False gameover=False panel=False txtScore= x=0.00 angle=0 ", Play(example, "wait 8"));
        Assert.Equal(1f, PSceneManagement._singelton.FallSpeed);
    }

    [Fact]
    public void RaiseWithNoSpareIsUsedUpAndTheFallGoesOn()
    {
        Example example = Start();
        // Each tap runs one frame. The trace the assertions expect: a drop, a raise that uses a
        // spare (2 to 1), a drop, a raise (1 to 0), a drop, and a raise that finds no spare.
        string status = Play(example, "tap btnDrop", "tap btnRaise", "tap btnDrop", "tap btnRaise", "tap btnDrop", "tap btnRaise");
        Assert.Contains(" spares=0 ", status);
        Assert.Contains(" falling=True ", status);

        // A spare caught later does not reopen the parachute: the press was used up.
        status = Play(example, "wait 10.1", "hit CollectParachut box");
        // A catch adds two spares: 0 becomes 2 here, and 2 becomes 4 at 802.
        Assert.Contains(" spares=2 ", status);
        Assert.Contains(" falling=True ", status);
    }

    [Fact]
    public void SpareParachuteRisesEveryTenSecondsAndIsCaughtOrGone()
    {
        Example example = Start();
        example.Run("wait 10.1");
        GameObject spare = Assert.Single(InPlay("CollectParachut"));
        Assert.Equal(0, spare.transform.position.x);
        // The first spare appears after 10 s at x 0, near the template's y of -5.
        Assert.InRange(spare.transform.position.y, -5f, -4.8f);

        Assert.Contains(" spares=4 ", Play(example, "hit CollectParachut box"));
        Assert.False(spare.activeSelf);

        example.Run("wait 10");
        spare = Assert.Single(InPlay("CollectParachut"));
        // The second spare is expected to leave the scene between 14.8 and 15.1 s after it
        // appears.
        example.Run("wait 14.8");
        Assert.Contains(spare, Engine.objects);
        example.Run("wait 0.3");
        Assert.DoesNotContain(spare, Engine.objects);
    }

    [Fact]
    public void PickupOnTheBodyColliderGivesSparesWithoutACrash()
    {
        string status = Play(Start(), "wait 10.1", "hit CollectParachut body");

        Assert.Contains(" spares=4 ", status);
        Assert.Contains(" gameover=False ", status);
        Assert.NotNull(Find("PlayerObj"));
    }

    [Fact]
    public void TiltMovesThePlayerWithinTheCameraWidthIgnoringSmallTilts()
    {
        Example example = Start();
        // A 0.1 tilt leaves x at 0. A 0.5 tilt moves 2.5 units in a second, and -0.5 for 2 s takes
        // x from 2.5 to -2.5, inside the camera's ±2.8125.
        Assert.Contains(" x=0.00 ", Play(example, "tilt 0.1", "wait 1"));
        Assert.Contains(" x=2.50 ", Play(example, "tilt 0.5", "wait 1"));
        Assert.Contains(" x=-2.50 ", Play(example, "tilt -0.5", "wait 2"));
    }

    [Fact]
    public void PlaneOnTheBoxScreamsAndOnTheBodyEndsTheGame()
    {
        Example example = Start();
        Assert.Contains(" gameover=False ", Play(example, "wait 3.1", "hit Plane box"));
        Assert.Contains("sound: scream", output.ToString());

        string status = Play(example, "hit Plane body");
        Assert.Contains(" falling=True gameover=True panel=True ", status);
        Assert.Null(Find("PlayerObj"));
        Assert.Null(Find("PlayerParachut"));
        Assert.Single(InPlay("LostParachut"));
        Assert.Single(InPlay("PlayerSplashEff"));
        // Click does nothing while a button is not interactable, which is why later taps have no
        // effect.
        Assert.False(Find("btnDrop").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AfterACrashButtonsTiltAndScoringStop()
    {
        Example example = Start();
        Play(example, "wait 3.1", "hit Plane body", "tilt 1", "tap btnRaise", "tap btnDrop");

        // After the crash the tilt, raise and drop change nothing. Ten more seconds leave the
        // score at 0 and the panel showing txtScore=0.
        Assert.Contains(" score=0 parachutes=2 spares=2 speed=1.00 falling=True gameover=True panel=True txtScore=0 x=0.00 ", Play(example, "wait 10"));
        Assert.Empty(InPlay("LostParachut"));
    }

    [Fact]
    public void MutedScreamIsSilent()
    {
        Play(Start("audio=0"), "wait 3.1", "hit Plane box");

        Assert.DoesNotContain("sound:", output.ToString());
    }

    [Fact]
    public void GameOverShowsTheScoreAndReportsItAndItsAchievements()
    {
        Example example = Start("difficult=3");
        Play(example, "tap btnDrop", "wait 40", "hit Plane body");
        long score = PSceneManagement._singelton.PlayerScore;

        // A score from 100 to 299 earns the 100 achievement but not the 300 one, and
        // PlayerPrefs.txt is expected to record achieves=1.
        Assert.InRange(score, 100, 299);
        Assert.Contains($" txtScore={score} ", Play(example, "wait 4"));
        Assert.Contains($"Play Games: LEADERBOARD_ID_3 got score {score}", output.ToString());
        Assert.Contains("achievement ACHIEVEMENT_ID_SCORE100 unlocked", output.ToString());
        Assert.DoesNotContain("ACHIEVEMENT_ID_SCORE300", output.ToString());
        Assert.Contains("achieves=1", File.ReadAllLines("PlayerPrefs.txt"));
    }

    [Fact]
    public void AchievementIsReportedOnceAlsoAfterANewStart()
    {
        Example example = Start("difficult=3");
        Play(example, "tap btnDrop", "wait 40", "hit Plane body", "tap btnOK", "tap btnDrop", "wait 40", "hit Plane body");
        // A new Example without Start keeps the saved PlayerPrefs.txt, so the achievement already
        // recorded is not reported again.
        Play(new Example(), "tap btnDrop", "wait 40", "hit Plane body");

        Assert.Equal(3, Count(output.ToString(), "got score"));
        Assert.Equal(1, Count(output.ToString(), "ACHIEVEMENT_ID_SCORE100"));
    }

    [Fact]
    public void FailedAchievementReportIsTriedAgainAtTheNextGameOver()
    {
        Example example = Start("difficult=3");
        example.Run("wait 0.1");
        // Going offline after the first frame keeps sign-in successful while the later score and
        // achievement reports fail.
        PlayGamesPlatform.Instance.online = false;
        Play(example, "tap btnDrop", "wait 40", "hit Plane body", "tap btnOK");
        PlayGamesPlatform.Instance.online = true;
        Play(example, "tap btnDrop", "wait 40", "hit Plane body");

        Assert.Equal(1, Count(output.ToString(), "ACHIEVEMENT_ID_SCORE100 unlocked"));
    }

    [Fact]
    public void ZeroScoreIsNotReported()
    {
        // At 3.1 s no plane has been passed, so the score is still 0.
        Play(Start(), "wait 3.1", "hit Plane body");

        Assert.DoesNotContain("got score", output.ToString());
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void EachDifficultyReportsToItsOwnLeaderboard(int difficult)
    {
        // Seven seconds pass one plane, so each difficulty reports a score of 1.
        Play(Start("difficult=" + difficult), "wait 7", "hit Plane body");

        Assert.Contains($"Play Games: LEADERBOARD_ID_{difficult} got score 1", output.ToString());
    }

    [Fact]
    public void PlayAgainStartsANewRoundThatReportsAgain()
    {
        Example example = Start();
        Play(example, "wait 7", "hit Plane body", "wait 1");
        List<GameObject> planes = InPlay("Plane").Where(plane => plane.transform.position.y < 5).ToList();
        Assert.NotEmpty(planes);

        string status = Play(example, "tap btnOK");
        Assert.Contains(" score=0 parachutes=2 spares=2 speed=1.00 falling=False gameover=False panel=False ", status);
        Assert.Contains(" angle=0 ", status);
        Assert.NotNull(Find("PlayerObj"));
        Assert.True(Find("btnRaise").GetComponent<Button>().interactable);
        example.Run("wait 1");
        // None of the planes on screen before the new round remain in the scene a second later.
        Assert.Empty(planes.Intersect(Engine.objects));

        Play(example, "wait 7", "hit Plane body");
        Assert.Equal(2, Count(output.ToString(), "got score"));
    }

    [Fact]
    public void ScoreButtonShowsTheDifficultysLeaderboard()
    {
        Play(Start("difficult=2"), "wait 7", "hit Plane body", "tap btnScore");

        Assert.Contains("Play Games: leaderboard LEADERBOARD_ID_2: local player 1", output.ToString());
    }

    [Fact]
    public void MenuAsksForTheStartScreen()
    {
        // Run returns false as soon as a scene has been asked for.
        Assert.False(Start().Run("tap btnMenu"));
        Assert.Equal("StartScreen", SceneManager.requestedScene);
    }

    [Fact]
    public void SignsInAtStart()
    {
        Play(Start(), "wait 0.1");

        Assert.Contains("Play Games: signed in", output.ToString());
        // Both the platform's sign-in line and the game's own log of the result are expected.
        Assert.Contains("GPGS: auth true", output.ToString());
    }
}
