// Stand-in for the Play Games plug-in (a sign-in service, not rebuilt). It signs in only the player
// named by the environment variable PLAY_GAMES_PLAYER, else raises the failure event. Best scores and
// unlocked achievements are kept in PlayGames.json in the working directory, where other players may
// be written by hand; loads answer with those scores ranked 1 = best; show* prints them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum GPGLeaderboardTimeScope
{
    AllTime
}

public class GPGScore
{
    public string playerId;
    public long value;
    public int rank;
}

public static class GPGManager
{
    public static Action<string> authenticationSucceededEvent;
    public static Action<string> authenticationFailedEvent;
    public static Action userSignedOutEvent;
    public static Action<string, bool> unlockAchievementSucceededEvent;
    public static Action<string, string> unlockAchievementFailedEvent;
    public static Action<string, bool> incrementAchievementSucceededEvent;
    public static Action<string, string> incrementAchievementFailedEvent;
    public static Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
    public static Action<string, string> submitScoreFailedEvent;
    public static Action<List<GPGScore>> loadScoresSucceededEvent;
    public static Action<string, string> loadScoresFailedEvent;
}

public static class PlayGameServices
{
    const string _fileName = "PlayGames.json";
    const string _notSignedIn = "not signed in";

    private static string _player;

    // leaderboard id -> player -> best score, and player -> unlocked achievement ids
    private class Data
    {
        public Dictionary<string, Dictionary<string, long>> leaderboards = new Dictionary<string, Dictionary<string, long>>();
        public Dictionary<string, List<string>> achievements = new Dictionary<string, List<string>>();
    }

    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    private static Data Read()
    {
        return File.Exists(_fileName) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(_fileName), _options) : new Data();
    }

    private static void Write(Data data)
    {
        File.WriteAllText(_fileName, JsonSerializer.Serialize(data, _options));
    }

    /// <summary>
    /// Every event here fires before the call returns, unlike the plug-in, whose events arrive
    /// later from the platform.
    /// </summary>
    public static void authenticate()
    {
        _player = Environment.GetEnvironmentVariable("PLAY_GAMES_PLAYER");
        if (string.IsNullOrEmpty(_player))
        {
            _player = null;
            if (GPGManager.authenticationFailedEvent != null) GPGManager.authenticationFailedEvent(_notSignedIn);
        }
        else if (GPGManager.authenticationSucceededEvent != null)
        {
            GPGManager.authenticationSucceededEvent(_player);
        }
    }

    /// <summary>
    /// Only logs, unlike the plug-in, which asks the service for fresh achievement and leaderboard
    /// data.
    /// </summary>
    public static void reloadAchievementAndLeaderboardData()
    {
        Debug.Log("PlayGameServices: reloading achievements and leaderboards");
    }

    /// <summary>
    /// showsCompletionNotification is ignored, so nothing is shown on an unlock.
    /// </summary>
    public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
    {
        if (_player == null)
        {
            if (GPGManager.unlockAchievementFailedEvent != null) GPGManager.unlockAchievementFailedEvent(achievementId, _notSignedIn);
            return;
        }
        Data data = Read();
        if (!data.achievements.ContainsKey(_player)) data.achievements[_player] = new List<string>();
        bool isNew = !data.achievements[_player].Contains(achievementId);
        if (isNew) data.achievements[_player].Add(achievementId);
        Write(data);
        if (GPGManager.unlockAchievementSucceededEvent != null) GPGManager.unlockAchievementSucceededEvent(achievementId, isNew);
    }

    public static void submitScore(string leaderboardId, long score)
    {
        if (_player == null)
        {
            if (GPGManager.submitScoreFailedEvent != null) GPGManager.submitScoreFailedEvent(leaderboardId, _notSignedIn);
            return;
        }
        Data data = Read();
        if (!data.leaderboards.ContainsKey(leaderboardId)) data.leaderboards[leaderboardId] = new Dictionary<string, long>();
        Dictionary<string, long> board = data.leaderboards[leaderboardId];
        long best;
        board[_player] = board.TryGetValue(_player, out best) ? Math.Max(best, score) : score;
        Write(data);
        if (GPGManager.submitScoreSucceededEvent != null) GPGManager.submitScoreSucceededEvent(leaderboardId, new Dictionary<string, object> { { "score", score } });
    }

    private static List<GPGScore> Ranked(string leaderboardId)
    {
        Dictionary<string, long> board;
        if (!Read().leaderboards.TryGetValue(leaderboardId, out board)) return new List<GPGScore>();
        return board.OrderByDescending(entry => entry.Value)
            .Select((entry, index) => new GPGScore { playerId = entry.Key, value = entry.Value, rank = index + 1 })
            .ToList();
    }

    /// <summary>
    /// timeScope is ignored, so every load ranks all scores in the file, while the plug-in's scope
    /// enum has further scopes besides AllTime.
    /// </summary>
    public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
    {
        if (_player == null)
        {
            if (GPGManager.loadScoresFailedEvent != null) GPGManager.loadScoresFailedEvent(leaderboardId, _notSignedIn);
        }
        else if (GPGManager.loadScoresSucceededEvent != null)
        {
            GPGManager.loadScoresSucceededEvent(Ranked(leaderboardId));
        }
    }

    public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
    {
        Debug.Log("PlayGameServices: leaderboard " + leaderboardId);
        foreach (GPGScore score in Ranked(leaderboardId))
        {
            Debug.Log("  " + score.rank + ". " + score.playerId + " " + score.value);
        }
    }

    public static void showAchievements()
    {
        List<string> unlocked;
        Read().achievements.TryGetValue(_player ?? string.Empty, out unlocked);
        Debug.Log("PlayGameServices: achievements unlocked: " + string.Join(", ", unlocked ?? new List<string>()));
    }
}
