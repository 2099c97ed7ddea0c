/*
 * Checks the Play Games layer through the shared game that InGame starts in this process, signed
 * in as "tester" against a leaderboard holding bob at 300 and carol at 5. Each test drives frames
 * or rounds through InGame, then queries or prints through the manager singleton. Printed views
 * are captured by swapping Console.Out for the length of one call. One test instead starts the
 * game as a separate process with no player set, so nothing signs in.
 */
using System;
using System.IO;
using Xunit;

public class PlayGamesTests
{
    private static ScoresAndAchievementsManager manager
    {
        get { return ScoresAndAchievementsManager.instance; }
    }

    /// <summary>
    /// Output written while the action runs is collected; the finally puts the console back even
    /// when the action throws, so later output is not swallowed.
    /// </summary>
    private static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); } finally { Console.SetOut(console); }
        return printed.ToString();
    }

    [Fact]
    public void LoadedScoresAnswerTheLookUps()
    {
        InGame.PlayRound(2f);
        manager.LoadScores(true);
        // Rank 2 is the player's own entry, so its score lies between carol's 5 and bob's 300 and
        // serves as the top of the ranges below.
        long own = manager.GetScore(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global, 2).score;

        Assert.Equal(ScoreLoadStates.Done, manager.scoreLoadState);
        Assert.Equal("tester", manager.localPlayerId);
        Assert.Equal(2, manager.GetRank(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global));
        Assert.Equal("bob", manager.GetScore(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global, 1).playerId);
        Assert.Equal("tester", manager.GetScore(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global, 2).playerId);
        // Only three entries exist, so rank 4 has none.
        Assert.Null(manager.GetScore(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global, 4));
        Assert.Equal(3, manager.GetLowestRank(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global));
        Assert.Equal(3, manager.GetScoreCount(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global));
        // The player's own score is in the range, but another player's is given.
        Assert.Equal("carol", manager.GetScoreInRange(Leaderboards.Best_Score, 0, (int)own).playerId);
        // With 5 as the low end, carol's entry no longer qualifies and nothing comes back.
        Assert.Null(manager.GetScoreInRange(Leaderboards.Best_Score, 5, (int)own));

        string leaderboard = Printed(() => manager.ShowLeaderboard(Leaderboards.Best_Score));
        // Removing carriage returns lets the newline-separated expectation match on any platform.
        Assert.Contains("1. bob 300\n  2. tester " + own + "\n  3. carol 5", leaderboard.Replace("\r", ""));
    }

    [Fact]
    public void LoadsAreThrottledUnlessForced()
    {
        InGame.Run(0.1f);
        manager.LoadScores(true);
        int count = manager.GetScoreCount(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global);
        string saved = File.ReadAllText("PlayGames.json");
        // The shared game's working directory holds the Play Games data; adding dave at 1 gives
        // one more entry once the scores are really reloaded.
        File.WriteAllText("PlayGames.json", saved.Replace("\"bob\"", "\"dave\": 1, \"bob\""));

        // An unforced load right after the forced one is held back, so the count still reflects
        // the old file.
        manager.LoadScores();
        Assert.Equal(count, manager.GetScoreCount(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global));
        manager.LoadScores(true);
        Assert.Equal(count + 1, manager.GetScoreCount(Leaderboards.Best_Score, LeaderboardPlayerScopes.Global));
        // Restoring the file keeps later tests on bob and carol only.
        File.WriteAllText("PlayGames.json", saved);
    }

    [Fact]
    public void AchievementsAreUnlockedAtFullProgress()
    {
        InGame.Run(0.1f);
        manager.ReportAchievement(Achievements.Silver_Start, 50f);
        // At 50 percent the achievement is still in progress and not listed.
        Assert.DoesNotContain("SILVER_START", Printed(manager.ShowAchievements));

        manager.ReportAchievement(Achievements.Silver_Start, 100f);
        string shown = Printed(manager.ShowAchievements);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_SILVER_START", shown);
        Assert.DoesNotContain("BRONZE_START", shown);
    }

    [Fact]
    public void SignedOutTheGameGoesOnWithoutPlayGames()
    {
        // Player.Play clears PLAY_GAMES_PLAYER when no player is given, so this game runs signed
        // out.
        string output = Player.Play(Player.NewDirectory(), "wait 1;" + Player.Round(1) + Player.Round(2) + "dump;quit");

        Assert.Contains("authenticationFailedEvent( not signed in )", output);
        Assert.Contains("submitScoreFailedEvent(YOUR_LEADERBOARD_ID_BEST_SCORE, not signed in)", output);
        Assert.DoesNotContain("loadScores", output);
        // The second round, held 2 seconds, shows 20 points, so play went on after the failed
        // sign-in and submit.
        Assert.Contains("FLabel, (0, 20), 20\n", output);
    }
}
