/*
 * Keeps one shared Stats record. Load reads it as JSON from SavedData under "Stats", with dates
 * going through DateTimeConverter, and falls back to a fresh record when the save is missing or
 * cannot be read. Save writes the shared record back. Load, Save and Reset act on the shared
 * record, not on the object used to call them. GameOver updates every counter for one round in
 * memory only, and nothing is stored until Save runs.
 */
using System;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The player's records, saved through SavedData. GameOver records one round. Ranks are indices into
/// Medal.Level, reached by the scores in _rankScores; -1 is below the first.
/// </summary>
public class Stats
{
    private const string _key = "Stats";
    private const int _recentScoresCount = 20;
    /// <summary>
    /// Thresholds for ranks 0 to 3, in ascending order: a score of 250 to 499 is rank 1. The
    /// four-slot medal arrays below have one slot per threshold.
    /// </summary>
    private static readonly uint[] _rankScores = new uint[] { 100, 250, 500, 1000 };

    private static Stats _instance;

    public uint gamesPlayed;
    public uint gameOverBitten;
    public bool showReleaseWarning;

    public uint scoreLast;
    public uint scorePrevious;
    public uint scoreRecord;
    public uint scoreTotal;

    public DateTime scoreDailyRecordDay;
    public uint scoreDailyRecord;
    public uint scoreDailyRecordPrevious;

    // For this launch only: Load starts them again.
    public uint scoreSessionRecord;
    public uint scoreSessionRecordPrevious;

    // The last scores, oldest first; recentScoreIdx of them are filled.
    public uint[] recentScores = new uint[_recentScoresCount];
    public int recentScoreIdx;

    public uint[] medalsCollected = new uint[4];
    public uint medalStreak;
    public uint medalStreakRecord;
    public uint[] medalStreaks = new uint[4];
    public uint[] medalStreaksRecords = new uint[4];
    public int lastRank = -1;
    public int increasingRankStreak;
    public int increasingRankStreakRecord;

    public float dontMoveRecord;
    public uint scoreLeftOnlyRecord;

    public void Load()
    {
        SavedData savedData = SavedData.Load(_key);
        if (savedData != null)
        {
            try
            {
                _instance = JsonReader.Deserialize<Stats>(savedData.decryptedData, new DateTimeConverter());
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
                _instance = new Stats();
            }
        }
        else
        {
            _instance = new Stats();
        }

        _instance.scoreSessionRecord = 0;
        _instance.scoreSessionRecordPrevious = 0;
    }

    public void Save()
    {
        SavedData.Save(_instance, _key);
    }

    public void Reset()
    {
        _instance = new Stats();
    }

    public int DetermineRankFromScore(uint score)
    {
        // Scans from the highest threshold down, so the first match is the best rank. For 700, the
        // 1000 threshold fails and 500 passes, giving rank 2. A score of 99 passes none and gives
        // -1.
        for (int rank = _rankScores.Length - 1; rank >= 0; rank--)
        {
            if (score >= _rankScores[rank])
                return rank;
        }
        return -1;
    }

    // 0-3: how many of Medal.rankStatesValues the count of this medal has reached.
    public int DetermineRankState(int rank)
    {
        // rank must be 0 to 3. The -1 that DetermineRankFromScore returns for a score below 100
        // would fall outside medalsCollected.
        int state = 0;
        foreach (int value in Medal.rankStatesValues)
        {
            if (medalsCollected[rank] >= value)
                state++;
        }
        return state;
    }

    /// <summary>
    /// Records a round: its score, whether it ended in a bite (else a release), the longest time the
    /// finger stayed still, and whether the finger stayed on the left half all the time.
    /// </summary>
    public void GameOver(uint score, bool bitten, float dontMoveTime, bool leftOnly)
    {
        gamesPlayed++;
        scoreLast = score;
        // scorePrevious holds the record from before this round. After the call it is lower than
        // scoreRecord exactly when this round set a new record.
        scorePrevious = scoreRecord;
        scoreRecord = Math.Max(scoreRecord, score);
        scoreTotal += score;

        // A new local calendar day sets the daily record back to 0 before comparing, so the first
        // round of a day always sets it and leaves scoreDailyRecordPrevious at 0. A fresh record's
        // default date also counts as a new day.
        if (scoreDailyRecordDay != DateTime.Today)
        {
            scoreDailyRecordDay = DateTime.Today;
            scoreDailyRecord = 0;
        }
        scoreDailyRecordPrevious = scoreDailyRecord;
        scoreDailyRecord = Math.Max(scoreDailyRecord, score);

        scoreSessionRecordPrevious = scoreSessionRecord;
        scoreSessionRecord = Math.Max(scoreSessionRecord, score);

        // When all 20 slots are full, the oldest score is shifted out: slots 1 to 19 move to 0 to
        // 18 and the index drops to 19, so the new score lands in the last slot. recentScoreIdx
        // stays between 0 and 20.
        if (recentScoreIdx == recentScores.Length)
        {
            Array.Copy(recentScores, 1, recentScores, 0, recentScores.Length - 1);
            recentScoreIdx--;
        }
        recentScores[recentScoreIdx++] = score;

        int rank = DetermineRankFromScore(score);
        if (rank >= 0)
            medalsCollected[rank]++;

        // Any medal (rank 0 or higher) extends the streak, and a round under 100 ends it.
        medalStreak = rank >= 0 ? medalStreak + 1 : 0;
        medalStreakRecord = Math.Max(medalStreakRecord, medalStreak);
        for (int level = 0; level < medalStreaks.Length; level++)
        {
            // Only the streak for this round's exact rank grows, and the others go back to 0. A
            // rank-2 round after three rank-1 rounds gives streaks of 0,0,1,0, while level 1 keeps
            // its record of 3.
            medalStreaks[level] = rank == level ? medalStreaks[level] + 1 : 0;
            medalStreaksRecords[level] = Math.Max(medalStreaksRecords[level], medalStreaks[level]);
        }

        // A medal higher than the previous round's rank extends the streak, an equal or lower
        // medal restarts it at 1, and no medal sets it to 0. Because lastRank starts at -1, the
        // first medal counts as a rise: ranks 0,1,3,1 give streaks of 1,2,3,1.
        increasingRankStreak = rank < 0 ? 0 : (rank > lastRank ? increasingRankStreak + 1 : 1);
        increasingRankStreakRecord = Math.Max(increasingRankStreakRecord, increasingRankStreak);
        lastRank = rank;

        if (bitten)
            gameOverBitten++;
        // Reflects only the latest round: true after a release, false after a bite.
        showReleaseWarning = !bitten;

        // The longest still time over all rounds is kept. The left-only record counts only rounds
        // that were played entirely on the left.
        dontMoveRecord = Math.Max(dontMoveRecord, dontMoveTime);
        if (leftOnly)
            scoreLeftOnlyRecord = Math.Max(scoreLeftOnlyRecord, score);
    }

    public static Stats instance
    {
        get
        {
            if (_instance == null)
                _instance = new Stats();
            return _instance;
        }
    }
}
