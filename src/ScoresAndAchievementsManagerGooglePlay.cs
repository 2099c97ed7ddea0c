/*
 * Backs the score and achievement front with Play Game Services. Start subscribes handlers to
 * GPGManager events and begins authentication, and Stop removes the same handlers. Requests go out
 * through PlayGameServices, and their results come back only through those handlers, which set the
 * connected flag, local player id, post and load states and the global score cache. LoadScores
 * guards against overlapping and too-frequent loads, and only the load events move its state out
 * of LocalScore. Game enums are mapped to service id strings in both directions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScoresAndAchievementsManagerGooglePlay : ScoresAndAchievementsManager
{	
	/// <summary>
	/// Holds the raw result of the latest successful load, kept alongside the converted Score
	/// entries.
	/// </summary>
	private List<GPGScore> _leaderboards;
    /// <summary>
    /// Starts far in the past so the first load is never throttled: at Time.time 5 the gap is 1005
    /// seconds, well over the 180-second limit.
    /// </summary>
    private float _lastScoreLoadTime = -1000.0f;

	public ScoresAndAchievementsManagerGooglePlay()
	{
		_achievementsSupported = true;
		_leaderboardsSupported = true;
		_profilePhotosSupported = false;
	}
	
	

	/// <summary>
	/// Handlers are attached before authenticate is called, so any result it raises finds them in
	/// place. Calling Start twice adds each handler twice, since += does not check for duplicates.
	/// </summary>
	public override void Start()
	{
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
		GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
		GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;

        Debug.Log("******* ScoresAndAchievementsManagerGooglePlay - START");
        
        PlayGameServices.authenticate();
        PlayGameServices.reloadAchievementAndLeaderboardData();	
	}
	
	/// <summary>
	/// Must remove exactly the handlers Start added; afterwards results from the service no longer
	/// update this object's state.
	/// </summary>
	public override void Stop()
	{		
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
	}
	
	
	/// <summary>
	/// Marks the session connected and records the id that loadScoresSucceededEvent compares
	/// entries against to find the local player's rank. It then asks the service to reload
	/// achievement and leaderboard data.
	/// </summary>
	void authenticationSucceededEvent(string user_id)
	{
		Debug.Log("[ScoresAndAchievementsManager] authenticationSucceededEvent( " + user_id + " )");
        _connected = true;
        _localPlayerId = user_id;

		PlayGameServices.reloadAchievementAndLeaderboardData();
	}
	void authenticationFailedEvent(string user_id)
	{
		Debug.Log("[ScoresAndAchievementsManager] ERROR authenticationFailedEvent( " + user_id + " )");
	}
	
	/// <summary>
	/// Only the flag is cleared. Cached scores and ranks stay until the next LoadScores clears
	/// them, and the player id stays until the next sign-in.
	/// </summary>
	void userSignedOutEvent()
	{
        _connected = false;

		Debug.Log("[ScoresAndAchievementsManager] userSignedOutEvent");
	}
	
	
	void unlockAchievementSucceededEvent(string achievementId, bool isNew)
	{
		Debug.Log("[ScoresAndAchievementsManager] unlockAchievementSucceededEvent(" + achievementId + ", " + isNew +")");   
	}
	
	void unlockAchievementFailedEvent(string achievementId, string error)
	{
		Debug.Log("[ScoresAndAchievementsManager] ERROR unlockAchievementFailedEvent(" + achievementId + ", " + error +")");
	}
	
	
	void incrementAchievementSucceededEvent(string achievementId, bool isNew)
	{
		Debug.Log("[ScoresAndAchievementsManager] incrementAchievementSucceededEvent(" + achievementId + ", " + isNew +")"); 		
	}
	
	void incrementAchievementFailedEvent(string achievementId, string error)
	{
		Debug.Log("[ScoresAndAchievementsManager] ERROR incrementAchievementFailedEvent(" + achievementId + ", " + error +")");
	}
	
	
	/// <summary>
	/// Completion of ReportScore is visible only here and in the failure handler, through
	/// scorePostState.
	/// </summary>
	void submitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> extraData)
	{					
		_scorePostState = ScorePostStates.Done;
	
		Debug.Log("[ScoresAndAchievementsManager] submitScoreSucceededEvent(" + leaderboardId + ", " + extraData +")");		
	}
	
	void submitScoreFailedEvent(string leaderboardId, string error)
	{		
		_scorePostState = ScorePostStates.Error;
		
		Debug.Log("[ScoresAndAchievementsManager] submitScoreFailedEvent(" + leaderboardId + ", " + error +")");
	}
	
	/// <summary>
	/// Appends every returned entry to the global list, which LoadScores cleared beforehand, and
	/// sets the global rank when an entry's player id equals the signed-in id. Setting Done lets
	/// the next LoadScores past its in-progress guard.
	/// </summary>
	void loadScoresSucceededEvent(List<GPGScore> scores)
	{
        _leaderboards = scores;
        foreach (GPGScore score in scores)
        {
            _globalScores.Add(new Score { score = score.value, playerId = score.playerId, rank = score.rank });
            if (score.playerId == _localPlayerId)
                _globalRank = score.rank;
        }
        _scoreLoadState = ScoreLoadStates.Done;

		Debug.Log("[ScoresAndAchievementsManager] loadScoresSucceededEvent(" + scores + ")");		
	}
	
	/// <summary>
	/// Error also frees the in-progress guard, so a later LoadScores can retry once the 180-second
	/// throttle allows it or force is set.
	/// </summary>
	void loadScoresFailedEvent(string leaderboardId, string error)
	{
		_scoreLoadState = ScoreLoadStates.Error;
		Debug.Log("[ScoresAndAchievementsManager] loadScoresFailedEvent(" + leaderboardId + ", " + error +")");
	}



	/// <summary>
	/// Only Best_Score has an id; other leaderboards give null, which ShowLeaderboard checks for.
	/// </summary>
	private string GetLeaderboardId(Leaderboards leaderboard)
	{
		switch(leaderboard)
		{
		    case Leaderboards.Best_Score:
			    return "YOUR_LEADERBOARD_ID_BEST_SCORE";
		}
		return null;
	}

    /// <summary>
    /// Reverse of GetLeaderboardId; an unknown id is logged and still mapped to Best_Score rather
    /// than failing.
    /// </summary>
    private Leaderboards GetLeaderboard(string leaderboard)
    {
        if (leaderboard.Equals("YOUR_LEADERBOARD_ID_BEST_SCORE"))
        {
            return Leaderboards.Best_Score;
        }
        Debug.Log("Unknown leaderboard!!!");
        return Leaderboards.Best_Score;
    }

    /// <summary>
    /// Unmapped achievements give null, which makes ReportAchievement do nothing.
    /// </summary>
    private string GetAchievementId(Achievements achievement)
	{
		switch(achievement)
		{
        case Achievements.Give_Me_A_Hand:
            return "YOUR_ACHIEVEMENT_ID_GIVE_ME_A_HAND";
        case Achievements.Bronze_Start:
            return "YOUR_ACHIEVEMENT_ID_BRONZE_START";
        case Achievements.Bronze_Medal:
            return "YOUR_ACHIEVEMENT_ID_BRONZE_MEDAL";
        case Achievements.Silver_Start:
            return "YOUR_ACHIEVEMENT_ID_SILVER_START";
        case Achievements.Silver_Medal:
            return "YOUR_ACHIEVEMENT_ID_SILVER_MEDAL";
        case Achievements.Gold_Start:
            return "YOUR_ACHIEVEMENT_ID_GOLD_START";
        case Achievements.Gold_Medal:
            return "YOUR_ACHIEVEMENT_ID_GOLD_MEDAL";
        case Achievements.Diamond_Start:
            return "YOUR_ACHIEVEMENT_ID_DIAMOND_START";
        case Achievements.Diamond_Medal:
            return "YOUR_ACHIEVEMENT_ID_DIAMOND_MEDAL";
        case Achievements.Hundred_Bites:
            return "YOUR_ACHIEVEMENT_ID_HUNDRED_BITES";
        case Achievements.Shiny_Dozen:
            return "YOUR_ACHIEVEMENT_ID_SHINY_DOZEN";
        case Achievements.Gold_Set:
            return "YOUR_ACHIEVEMENT_ID_GOLD_SET";
        case Achievements.Triple_Diamond:
            return "YOUR_ACHIEVEMENT_ID_TRIPLE_DIAMOND";
        case Achievements.Straight:
            return "YOUR_ACHIEVEMENT_ID_STRAIGHT";
        case Achievements.Zen:
            return "YOUR_ACHIEVEMENT_ID_ZEN";
        case Achievements.Pro:
            return "YOUR_ACHIEVEMENT_ID_PRO";
        case Achievements.Master:
            return "YOUR_ACHIEVEMENT_ID_MASTER";
        case Achievements.Lefty:
            return "YOUR_ACHIEVEMENT_ID_LEFTY";
        case Achievements.Two_Fifty_K:
            return "YOUR_ACHIEVEMENT_ID_TWO_FIFTY_K";
        case Achievements.Done:
            return "YOUR_ACHIEVEMENT_ID_DONE";
		    default: 
			    return null;
		}		
	}	
	
	/// <summary>
	/// Only a completed achievement is sent. Progress below 100, an unknown id or a disconnected
	/// session means nothing is reported, so partial progress is dropped rather than queued.
	/// </summary>
	public override void ReportAchievement(Achievements achievement, float progress)
	{
		string achievementId;

		achievementId = GetAchievementId(achievement);
		
		if(achievementId != null && _connected && progress >= 100.0f)
		{
			progress = Mathf.Clamp(progress, 0.0f, 100.0f);
            PlayGameServices.unlockAchievement(achievementId, true);
		}
	}
	
	public override void ResetAchievements()
	{
	}
	
	/// <summary>
	/// The score is submitted without checking the connection; the outcome arrives later through
	/// the submit events that set scorePostState.
	/// </summary>
	public override void ReportScore(long score, Leaderboards leaderboard)
	{
		string leaderboardId;
		
		leaderboardId = GetLeaderboardId(leaderboard);
		
		PlayGameServices.submitScore(leaderboardId, score);       
	}
	
	/// <summary>
	/// A load is skipped while one is in progress (LocalScore, FriendsScores or GlobalScores), when
	/// disconnected, or, unless force is set, when the last load began under 180 seconds ago; a
	/// call at Time.time 250 after one at 100 is ignored. Otherwise caches and ranks are cleared
	/// before the request, so readers see empty lists until the success event refills them. If no
	/// load event ever arrives, the state stays LocalScore and every later call, forced or not,
	/// returns early.
	/// </summary>
	public override void LoadScores(bool force = false)
	{
		if(_scoreLoadState != ScoreLoadStates.LocalScore &&
		   _scoreLoadState != ScoreLoadStates.FriendsScores &&
		   _scoreLoadState != ScoreLoadStates.GlobalScores)
		{
		    if(!_connected)
			    return;

            if (force == false && Time.time - _lastScoreLoadTime < 180.0f)
            {
                return;
            }		    
		    
		    
    	    _friendScores.Clear();
    	    _globalScores.Clear();		
    	
		    _friendRank = -1;
		    _globalRank = -1;		
		
		    _scoreLoadState = ScoreLoadStates.LocalScore;
		    _lastScoreLoadTime = Time.time;
		
		    LoadScoresForLocalPlayer();
		}
	}

    /// <summary>
    /// Clears the local list and requests the all-time Best_Score board. The entries arrive in
    /// loadScoresSucceededEvent, which fills only the global list.
    /// </summary>
    public override void LoadScoresForLocalPlayer()
    {
	    _localScores.Clear();
	    PlayGameServices.loadScoresForLeaderboard(GetLeaderboardId(Leaderboards.Best_Score), GPGLeaderboardTimeScope.AllTime);
    }

    public override void LoadPlayerData(string playerId)
    {
    }	
   
	
	public override Texture GetProfilePhotoTexture(string playerId)
	{	
		return null;
	}
	
	public override void ShowLeaderboard(Leaderboards leaderboard)
	{
	    string leaderboardId;
		
		leaderboardId = GetLeaderboardId(leaderboard);
		
		if(leaderboardId != null)
		{
            PlayGameServices.showLeaderboard(leaderboardId, GPGLeaderboardTimeScope.AllTime);			
		}
	}
	
	public override void ShowAchievements()
	{
        PlayGameServices.showAchievements();
	}
	
	
	/// <summary>
	/// Sets the session connected, runs the local achievements check with true, and forces a score
	/// load past the 180-second throttle.
	/// </summary>
	private void playerAuthenticated()
	{
		Debug.Log("playerAuthenticated!");
        _connected = true;

		LocalAchievements.instance.Check(true);	
        LoadScores(true);		
	}
	
	private void playerFailedToAuthenticate(string error)
	{
		Debug.Log("playerFailedToAuthenticate: " + error);
		_connected = false;
	}
	
    private void playerLoggedOut()
    {
        _connected = false;
    }
	
	
	private void profilePhotoLoaded(string path)
	{
		Debug.Log("profilePhotoLoaded: " + path);
	}
	
	private void profilePhotoFailed(string error)
	{
		Debug.Log("profilePhotoFailed: " + error);	
	}
	
	
	private void categoriesFailed(string error)
	{
		Debug.Log("Leaderboards failed: " + error);
	}
	
	
	private void reportScoreFinished(string category)
	{
		_scorePostState = ScorePostStates.Done;
		
		Debug.Log("reportScoreFinished for category: " + category);
	}
	
	private void reportScoreFailed(string error)
	{		
		_scorePostState = ScorePostStates.Error;
		
		Debug.Log("reportScoreFailed: " + error);
	}

    /// <summary>
    /// Error frees the LoadScores in-progress guard, as in loadScoresFailedEvent.
    /// </summary>
    private void retrieveScoresForPlayerIdFailed(string error)
    {
        Debug.Log("retrieveScoresForPlayerIdFailed: " + error);
        _scoreLoadState = ScoreLoadStates.Error;
    }	
}
