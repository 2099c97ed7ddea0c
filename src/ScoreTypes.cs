/// <summary>
/// Enums naming the leaderboard, the scopes of a score query, the steps of loading and posting
/// scores, and the achievements, plus Score, which holds a score value with its player id and rank.
/// </summary>
public enum Leaderboards
{
    Best_Score
}

public enum LeaderboardPlayerScopes
{
    Friends,
    Global
}

public enum ScoreLoadStates
{
    None,
    LocalScore,
    FriendsScores,
    GlobalScores,
    Done,
    Error
}

public enum ScorePostStates
{
    None,
    Done,
    Error
}

public enum Achievements
{
    Give_Me_A_Hand,
    Bronze_Start,
    Bronze_Medal,
    Silver_Start,
    Silver_Medal,
    Gold_Start,
    Gold_Medal,
    Diamond_Start,
    Diamond_Medal,
    Hundred_Bites,
    Shiny_Dozen,
    Gold_Set,
    Triple_Diamond,
    Straight,
    Zen,
    Pro,
    Master,
    Lefty,
    Two_Fifty_K,
    Done
}

public class Score
{
    public long score;
    public string playerId;
    public int rank;
}
