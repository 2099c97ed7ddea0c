/*
 * Checks the Stats bookkeeping by feeding scores straight into GameOver on fresh Stats objects,
 * without playing, then reading records, counts, streaks and ranks. Only the last test uses the
 * shared in-process game, playing by touch so that Stats.instance measures stillness and left-half
 * play itself.
 */
using System;
using System.Linq;
using Xunit;

public class StatsTests
{
    private static Stats Rounds(params uint[] scores)
    {
        Stats stats = new Stats();
        foreach (uint score in scores)
            stats.GameOver(score, false, 0, false);
        return stats;
    }

    [Fact]
    public void RanksAndRankStatesFollowTheThresholds()
    {
        Stats stats = new Stats();
        // Ranks by score: below 100 none (-1), 100 to 249 rank 0, 250 rank 1, 999 rank 2, and 1000
        // upward rank 3.
        Assert.Equal(new[] { -1, 0, 0, 1, 2, 3, 3 }, new uint[] { 99, 100, 249, 250, 999, 1000, 5000 }.Select(stats.DetermineRankFromScore));

        stats.medalsCollected = new uint[] { 4, 5, 20, 50 };
        Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(stats.DetermineRankState));
    }

    [Fact]
    public void RoundsKeepRecordsTotalsMedalsAndStreaks()
    {
        // Ranks here are 0, 1, 2, 3, none, 2, 2: total 3770, medals per rank 1, 1, 3 and 1, the
        // first four a medal streak of 4 with rising ranks, and 700 and 800 a rank-2 streak of 2.
        Stats stats = Rounds(120, 300, 600, 1200, 50, 700, 800);

        Assert.Equal(7u, stats.gamesPlayed);
        Assert.Equal(800u, stats.scoreLast);
        Assert.Equal(1200u, stats.scorePrevious);
        Assert.Equal(1200u, stats.scoreRecord);
        Assert.Equal(3770u, stats.scoreTotal);
        Assert.Equal(new uint[] { 120, 300, 600, 1200, 50, 700, 800 }, stats.recentScores.Take(stats.recentScoreIdx));
        Assert.Equal(new uint[] { 1, 1, 3, 1 }, stats.medalsCollected);
        Assert.Equal(4u, stats.medalStreakRecord);
        Assert.Equal(new uint[] { 1, 1, 2, 1 }, stats.medalStreaksRecords);
        Assert.Equal(4, stats.increasingRankStreakRecord);
        Assert.Equal(1200u, stats.scoreSessionRecordPrevious);
    }

    [Fact]
    public void DailyRecordStartsAgainOnANewDay()
    {
        Stats stats = Rounds(900);
        Assert.Equal(900u, stats.scoreDailyRecord);
        // Moving the stored day back makes the next round start a new daily record, while the
        // all-time record stays 900.
        stats.scoreDailyRecordDay = DateTime.Today.AddDays(-1);

        stats.GameOver(100, false, 0, false);
        Assert.Equal(0u, stats.scoreDailyRecordPrevious);
        Assert.Equal(100u, stats.scoreDailyRecord);
        stats.GameOver(200, false, 0, false);
        Assert.Equal(100u, stats.scoreDailyRecordPrevious);
        Assert.Equal(200u, stats.scoreDailyRecord);
        Assert.Equal(900u, stats.scoreRecord);
    }

    [Fact]
    public void RecentScoresDropTheOldestWhenFull()
    {
        // Twenty-one scores fill the twenty slots; the oldest, 1, is dropped and the rest shift
        // down.
        Stats stats = Rounds(Enumerable.Range(1, 21).Select(i => (uint)i).ToArray());

        Assert.Equal(20, stats.recentScoreIdx);
        Assert.Equal(2u, stats.recentScores[0]);
        Assert.Equal(21u, stats.recentScores[19]);
    }

    [Fact]
    public void BitesReleasesStillnessAndLeftOnlyKeepTheirBest()
    {
        Stats stats = new Stats();
        // The arguments after the score count a bite, give 2.5 seconds of stillness and mark the
        // round left-only; the later round's 1 second and unflagged 500 leave those records alone.
        stats.GameOver(10, true, 2.5f, true);
        Assert.Equal(1u, stats.gameOverBitten);
        Assert.False(stats.showReleaseWarning);

        stats.GameOver(500, false, 1f, false);
        Assert.Equal(1u, stats.gameOverBitten);
        Assert.True(stats.showReleaseWarning);
        Assert.Equal(2.5f, stats.dontMoveRecord);
        Assert.Equal(10u, stats.scoreLeftOnlyRecord);
    }

    [Fact]
    public void TheRoundMeasuresStillnessAndTheLeftHalf()
    {
        InGame.Run(0.1f);
        Stats.instance.dontMoveRecord = 0;
        // Zeroing both records lets this round set them.
        Stats.instance.scoreLeftOnlyRecord = 0;

        InGame.Touch(100, 300);
        InGame.Run(2f);
        // x 110 is still on the left, so the round stays left-only, and the first 2 seconds
        // without moving set the stillness record near 2.
        InGame.Touch(110, 300);
        InGame.Run(1f);
        InGame.Release();
        InGame.Run(3f);
        Assert.InRange(Stats.instance.dontMoveRecord, 1.9f, 2.1f);
        Assert.Equal(Stats.instance.scoreLast, Stats.instance.scoreLeftOnlyRecord);
        uint leftOnly = Stats.instance.scoreLeftOnlyRecord;

        InGame.Touch(100, 300);
        InGame.Run(4f);
        // Moving to x 400 leaves the left half, so this longer, higher round leaves the left-only
        // record unchanged.
        InGame.Touch(400, 300);
        InGame.Release();
        InGame.Run(3f);
        Assert.True(Stats.instance.scoreLast > leftOnly);
        Assert.Equal(leftOnly, Stats.instance.scoreLeftOnlyRecord);
    }
}
