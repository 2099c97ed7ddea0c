/*
 * Defines the platform-neutral front for scores and achievements. It is a lazily created singleton
 * whose getter builds the Google Play subclass, with virtual hooks that the base leaves empty and
 * a shared cache of score lists and ranks that subclasses fill. Lookups such as GetScore and
 * GetLowestRank read that cache directly and assume each list is sorted by ascending, consecutive
 * rank. Callers start the instance, trigger LoadScores, then poll scoreLoadState before reading
 * results.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScoresAndAchievementsManager
{
	private static ScoresAndAchievementsManager _instance;
	
	protected bool _connected;
	protected bool _achievementsSupported;
	protected bool _leaderboardsSupported;
	protected bool _profilePhotosSupported;
	
	protected Texture2D _localPlayerPhoto;
	protected string _localPlayerId;
	
	protected ScoreLoadStates _scoreLoadState;
	protected ScorePostStates _scorePostState;
	
	protected List<Score> _localScores = new List<Score>();
	protected List<Score> _friendScores = new List<Score>();
	protected List<Score> _globalScores = new List<Score>();
	
	/// <summary>
	/// A rank of -1 means the local player was not found in the last load; starting a load resets
	/// both to -1.
	/// </summary>
	protected int _friendRank = -1;
	protected int _globalRank = -1;
	
	
	/// <summary>
	/// Protected, so instances come from the instance getter or a subclass. Everything starts
	/// disconnected and unsupported until a subclass says otherwise.
	/// </summary>
	protected ScoresAndAchievementsManager()
	{
		_connected = false;
		_achievementsSupported = false;
		_leaderboardsSupported = false;    
		_profilePhotosSupported = false;    

		_scoreLoadState = ScoreLoadStates.None;
		_scorePostState = ScorePostStates.None;
	}
	
	public virtual void Start()
	{		
	}
	
	public virtual void Stop()
	{		
	}
	
	public virtual void ReportAchievement(Achievements achievement, float progress)
	{
		
	}
	
	public virtual void ResetAchievements()
	{
		
	}
	
	public virtual void ReportScore(long score, Leaderboards leaderboard)
	{
		Debug.Log("Reporting score: " + score + " for leaderboard: " + leaderboard);
	}
	
	public virtual void LoadScores(bool force = false)
	{
	}
	
	public virtual void LoadScoresForLocalPlayer()
	{	
	}

    public virtual void LoadPlayerData(string playerId)
    {
    }	

	
	public virtual Texture GetProfilePhotoTexture(string playerId)
	{
		return null;
	}
	
	/// <summary>
	/// Finds an opponent whose score lies in (start, end]: start is excluded and end included, so
	/// with start 100 and end 200 a score of 100 is skipped and 200 matches. Friend scores are
	/// searched before global ones and the local player is skipped. The first match triggers
	/// LoadPlayerData on the singleton before it is returned; null means no match.
	/// </summary>
	public virtual Score GetScoreInRange(Leaderboards leaderboard, int start, int end)
	{
	    int i;
	    Score score;
				
	    // First look into friendscores, preffer friends
		for(i = 0; i < _friendScores.Count; i++)
		{
			score = _friendScores[i];
			
			if(score.score > start && score.score <= end && score.playerId.Equals(_localPlayerId) == false)
			{
                ScoresAndAchievementsManager.instance.LoadPlayerData(score.playerId);
				
				return score;
			}
		}
				
		// Otherwise, look into global
		for(i = 0; i < _globalScores.Count; i++)
		{
			score = _globalScores[i];
			
			if(score.score > start && score.score <= end && score.playerId.Equals(_localPlayerId) == false)
			{
                ScoresAndAchievementsManager.instance.LoadPlayerData(score.playerId);
				
				return score;
			}
		}
		
		return null;
				
	}
	
	/// <summary>
	/// Returns the cached rank, which stays -1 until a load has found the local player.
	/// </summary>
	public virtual int GetRank(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{		
		if(playerScope == LeaderboardPlayerScopes.Friends)
		{
			return _friendRank;
		}
        else 
        {
			return _globalRank;
		}
	}
	
	public virtual int GetScoreCount(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{		
		if(playerScope == LeaderboardPlayerScopes.Friends)
		{
			return _friendScores.Count;
		}
        else 
        {
			return _globalScores.Count;
		}
	}
	
	/// <summary>
	/// Takes the rank of the last cached entry, which is the lowest only because lists are kept in
	/// rank order; an empty list gives 0.
	/// </summary>
	public virtual int GetLowestRank(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{
		if(playerScope == LeaderboardPlayerScopes.Friends)
		{
			if(_friendScores.Count > 0)
			{
				return _friendScores[_friendScores.Count - 1].rank;
			}
		}
        else 
        {
			if(_globalScores.Count > 0)
			{
				return _globalScores[_globalScores.Count - 1].rank;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Turns a rank into a list index by subtracting the first entry's rank: with cached ranks 11
	/// to 20, rank 14 gives index 3. Ranks outside the cached window, or an empty list, give null.
	/// </summary>
	public virtual Score GetScore(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope, int rank)
	{
		List<Score> scores;
		
		scores = null;
		
		if(playerScope == LeaderboardPlayerScopes.Friends)
		{
			scores = _friendScores;
		}
        else
        {
			scores = _globalScores;
		}
		
		if(scores.Count > 0)
		{
			int index;
			
			index = rank - scores[0].rank;			
			
			if(index >= 0 && index < scores.Count)
			{
				return scores[index];
			}
			else
			{
				return null;
			}
		}
				
		return null;
	}

	public virtual void ShowLeaderboard(Leaderboards leaderboard)
	{
	}
	
	public virtual void ShowAchievements()
	{
	}
	
	public virtual void SignOut()
	{
	}

	/// <summary>
	/// Created on first access with the concrete type fixed to the Google Play subclass; Start must
	/// still be called on it before anything connects.
	/// </summary>
	public static ScoresAndAchievementsManager instance
	{
		get
		{
			if(_instance == null)
			{
                Debug.Log("About to happen: ScoresAndAchievementsManagerGooglePlay");
                _instance = new ScoresAndAchievementsManagerGooglePlay();
			}
			
			return _instance;
		}
	}
	
	public bool connected
	{
		get
		{
			return _connected;
		}
	}
	
	
	
	public Texture2D localPlayerPhoto
	{
		get
		{
			return _localPlayerPhoto;
		}
	}

	public string localPlayerId
	{
		get
		{
			return _localPlayerId;
		}
	}

	public bool achievementsSupported
	{
		get
		{
			return _achievementsSupported;
		}
	}
	public bool leaderboardsSupported
	{
		get
		{
			return _leaderboardsSupported;
		}
	}
	
	public bool profilePhotosSupported
	{
		get
		{
			return _profilePhotosSupported;
		}
	}
	
	public ScoreLoadStates scoreLoadState
	{
		get
		{
			return _scoreLoadState;
		}
	}

	public ScorePostStates scorePostState
	{
		get
		{
			return _scorePostState;
		}
	}

	/// <summary>
	/// Returns the live list, not a copy, so callers that change it change the cache.
	/// </summary>
	public List<Score> friendScores
	{
		get
		{
			return _friendScores;
		}
	}
	
	public List<Score> globalScores
	{
		get
		{
			return _globalScores;
		}
	}
	
	public int friendRank
	{
		get
		{
			return _friendRank;
		}
	}
	
	public int globalRank
	{
		get
		{
			return _globalRank;
		}
	}

	

}
