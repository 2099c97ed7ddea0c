/*
 * Plays whole rounds in separate game processes, each in a fresh working directory, and checks
 * what the game prints, dumps and saves in PlayerPrefs.json. Commands are scripted touches, waits,
 * back and pause keys; "dump" prints the stage tree, so output is split at the dump header or at
 * "Popped state stack" to inspect each part in turn. Some tests preload PlayerPrefs.json to start
 * from a given number of games and sessions. Two tests use the shared in-process game instead and
 * read the achievement counters directly.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class RoundTests
{
    private static string Prefs(string directory)
    {
        return File.ReadAllText(Path.Combine(directory, "PlayerPrefs.json"));
    }

    /// <summary>
    /// Version 2 is what a fresh start saves, so the file is not treated as older data and reset;
    /// Stats is a JSON string inside the JSON, hence the escaped quotes.
    /// </summary>
    private static void WritePrefs(string directory, string stats, int sessions)
    {
        File.WriteAllText(Path.Combine(directory, "PlayerPrefs.json"),
            "{\"Last_version_played\":2,\"NrOfSessions\":" + sessions + ",\"Stats\":\"" + stats.Replace("\"", "\\\"") + "\"}");
    }

    [Fact]
    public void RoundsScoreAndCloseOnTheResult()
    {
        string output = Player.Play(Player.NewDirectory(), "wait 1;" + Player.Round(5) + "dump;" + Player.Round(12) + "dump;quit");
        // Index 0 is the output before the first dump, so dumps[1] and dumps[2] follow the two
        // rounds.
        string[] dumps = output.Split("-FStage(Futile.stage)");

        // A round scores 10 per second held, so 5 seconds give 50 and no medal, 50 being below the
        // 100 that earns the lowest one.
        Assert.Contains("FLabel, (0, 20), 50\n", dumps[1]);
        Assert.Contains("Best: 50", dumps[1]);
        Assert.DoesNotContain("Medal", dumps[1]);
        Assert.Contains("FSprite, (-48, 0), Pupil", dumps[1]);
        Assert.Contains("FLabel, (0, 20), 120\n", dumps[2]);
        Assert.Contains("NEW RECORD!", dumps[2]);
        Assert.Contains("Medal_Bronze_2", dumps[2]);
        // Sounds are looked for only after the round screen starts; the space after Jaw_Slam keeps
        // Jaw_Slam_Reverse from matching.
        string rounds = output.Substring(output.IndexOf("setSate: GAME_SCREEN"));
        Assert.Contains("AudioController: play Jaw_Slam_Reverse", rounds);
        Assert.Contains("AudioController: play Jaw_Slam ", rounds);
        Assert.Contains("AudioController: play Mmm", rounds);
    }

    [Fact]
    public void TwoLowBitesShowTheSpikesWarning()
    {
        // The first round scores 10 at the centre before the finger moves down to y 950; the
        // second is touched there from the start, ends at 0 and brings up the warning.
        string output = Player.Play(Player.NewDirectory(), "wait 1;touch 320 300;wait 1;touch 320 950;wait 2;dump;release;touch 320 950;release;wait 2;dump;quit");
        string[] dumps = output.Split("-FStage(Futile.stage)");

        Assert.Contains("FLabel, (0, 20), 10\n", dumps[1]);
        Assert.DoesNotContain("Avoid the spikes!", dumps[1]);
        Assert.Contains("FLabel, (0, 20), 0\n", dumps[2]);
        Assert.Contains("Avoid the spikes!", dumps[2]);
    }

    [Fact]
    public void StatsPersistAcrossStarts()
    {
        string directory = Player.NewDirectory();
        Player.Play(directory, "wait 1;" + Player.Round(5) + "quit");
        // Stats are saved as an escaped JSON string, so the record appears with backslashed
        // quotes.
        Assert.Contains("\\\"scoreRecord\\\":50", Prefs(directory));

        string output = Player.Play(directory, "wait 2;dump;quit");
        // Dashes give the depth in the dump; the title's BEST label is followed by the 50 kept
        // from the earlier run.
        Assert.Contains("FLabel, (0, 40), BEST\n------FLabel, (0, -5), 50\n", output);
    }

    [Fact]
    public void AchievementsShowWhenSignedOutAndReachPlayGamesWhenSignedIn()
    {
        // Four full rounds, then a fifth dumped one second after release, while the achievement
        // notice is still on screen.
        string fiveRounds = "wait 1;" + string.Concat(Enumerable.Repeat(Player.Round(0.5f), 4)) + "touch 320 300;wait 0.5;release;wait 1;dump;quit";

        string signedOut = Player.Play(Player.NewDirectory(), fiveRounds);
        Assert.Contains("---FLabel, (-220, 20), Achievement unlocked\n---FLabel, (-220, -20), Give me a hand: play 5 rounds", signedOut);
        Assert.Contains("submitScoreFailedEvent(YOUR_LEADERBOARD_ID_BEST_SCORE, not signed in)", signedOut);

        string directory = Player.NewDirectory();
        string signedIn = Player.Play(directory, fiveRounds, "alice");
        Assert.DoesNotContain("Achievement unlocked", signedIn);
        Assert.Contains("unlockAchievementSucceededEvent(YOUR_ACHIEVEMENT_ID_GIVE_ME_A_HAND, True)", signedIn);
        Assert.Contains("\"alice\": [\n      \"YOUR_ACHIEVEMENT_ID_GIVE_ME_A_HAND\"", File.ReadAllText(Path.Combine(directory, "PlayGames.json")));
        // Achievement 0 is the five-round one, complete at 5 of 5 and reported at 100 percent.
        Assert.Contains("\\\"achievementId\\\":0,\\\"valueCurrent\\\":5,\\\"valueNeeded\\\":5,\\\"percentageReported\\\":100", Prefs(directory));
    }

    [Fact]
    public void RoundsMoveTheAchievementsOn()
    {
        InGame.Run(0.1f);
        float completion = LocalAchievements.instance.CalcCompletion();
        uint total = LocalAchievements.instance.GetAchievement(Achievements.Two_Fifty_K).valueCurrent;

        InGame.PlayRound(1f);
        // A one-second round scores 10 and this counter rises by exactly that score.
        Assert.Equal(total + 10, LocalAchievements.instance.GetAchievement(Achievements.Two_Fifty_K).valueCurrent);
        Assert.True(LocalAchievements.instance.CalcCompletion() > completion);
    }

    [Fact]
    public void AdsShowFromTheTenthGameAndTheBackKeyClosesThem()
    {
        string directory = Player.NewDirectory();
        // Starting from 8 games, the first round here is the ninth and the second the tenth.
        WritePrefs(directory, "{\"gamesPlayed\":8}", 3);
        string output = Player.Play(directory, "wait 1;" + Player.Round(1) + Player.Round(1)
            + "touch 320 300;wait 1;release;back;touch 320 300;wait 1;back;wait 1;back;wait 1");
        // rounds[1] and rounds[2] hold the two scripted rounds, rounds[3] the round ended by back
        // and the quit.
        string[] rounds = output.Split("Popped state stack");

        Assert.Contains("Games played: 9", rounds[1]);
        Assert.DoesNotContain("AdMob: banner SmartBanner", rounds[1]);
        Assert.Contains("Chartboost: interstitial shown (PageTitle)", rounds[2]);
        Assert.Contains("AdMob: banner SmartBanner at BottomCenter", rounds[2]);
        // While the ad is up a touch starts no round and the back key closes the ad, not the game.
        int closed = rounds[2].IndexOf("Chartboost: interstitial closed (PageTitle)\nNoodleBackHandler chartboostUp = false");
        Assert.True(closed > 0);
        Assert.True(rounds[2].IndexOf("setSate: GAME_SCREEN") > closed);
        Assert.Contains("AdMob: banner hidden", rounds[2]);
        // Back ends that round, then quits at the title; no ad within 180 s of the last.
        Assert.Contains("Last ad shown at", rounds[3]);
        Assert.DoesNotContain("interstitial shown", rounds[3]);
        Assert.Contains("Application.Quit", rounds[3]);
        // Sessions went from 3 to 4, one for this start.
        Assert.Contains("\"NrOfSessions\": 4", Prefs(directory));
    }

    [Fact]
    public void PauseAndResumeCountSessionsAndResumeTriesAnAd()
    {
        string directory = Player.NewDirectory();
        // A start counts one session, so ending at 4 from 2 means the resume counted another; with
        // 10 games played an interstitial is expected.
        WritePrefs(directory, "{\"gamesPlayed\":10}", 2);
        string output = Player.Play(directory, "wait 1;pause;resume;quit");

        Assert.Contains("AudioController: all paused", output);
        Assert.Contains("AudioController: all resumed", output);
        Assert.Contains("Chartboost: interstitial shown (PageTitle)", output);
        Assert.Contains("\"NrOfSessions\": 4", Prefs(directory));
    }
}
