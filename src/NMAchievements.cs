/*
 * Tracks achievement progress, stores it locally and reports it to ScoresAndAchievementsManager.
 * LocalAchievements is a singleton over static lists keyed by achievement id; Load reads the saved
 * JSON under the "Achievements" key, calls Reset on missing or unreadable data, then Init
 * registers each achievement with its target and saves. Check reads counters from Stats, converts
 * each to a clamped percentage and reports those that changed, queuing an unlock message when one
 * first reaches 100% while the manager is not connected. CalcCompletion turns the stored
 * percentages into an overall figure from 0 to 200.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class Achievement {
	public Achievements achievementId;
	public uint valueCurrent = 0;
	public uint valueNeeded = 0;
	/// <summary>
	/// Last percentage computed by UpdateAchievement; it is compared with the new value to decide
	/// whether to report.
	/// </summary>
	public float percentageReported = 0;
	
	/// <summary>
	/// Progress as a percentage clamped to 0 to 100: 3 of 5 gives 60, and 7 of 5 gives 140, clamped
	/// to 100.
	/// </summary>
	public float CalcPercentage() {
		float p = (float)valueCurrent / valueNeeded * 100;
		p = Mathf.Clamp(p, 0, 100);
		
		return p;
	}
}

public class LocalAchievements {
	const string _keyAchievements = "Achievements";
	
	private static LocalAchievements _instance;
	/// <summary>
	/// The list keeps the save order and the dictionary gives lookup by id; both hold the same
	/// objects and must be changed together.
	/// </summary>
	static List<Achievement> _achievements = new List<Achievement>();
	static Dictionary<Achievements, Achievement> _achievementsById = new Dictionary<Achievements, Achievement>();
	
	private LocalAchievements() {
	}
	
	public static LocalAchievements instance {
		get {
			if (_instance == null) {
				_instance = new LocalAchievements();
			}
			return _instance;
		}
	}	
	
	public void Load() {
		SavedData data = SavedData.Load(_keyAchievements);
		
		if (data != null) {
			try {
				Achievement[] achievements = JsonReader.Deserialize<Achievement[]>(data.decryptedData);
				foreach(Achievement a in achievements) {
					_achievements.Add(a);
					// Dictionary.Add throws on a duplicate id in the saved data; the catch then
					// logs and resets, so all stored progress is discarded.
					_achievementsById.Add(a.achievementId, a);
				} 
			} catch(Exception ex) {
				Debug.Log(ex);
				Reset();
			}
		} else {
			Reset();
		}
		
		Init();
	}
	
	/// <summary>
	/// An achievement already loaded from saved data keeps its current value and reported
	/// percentage; only its id and target are overwritten, so target changes here apply to existing
	/// saves.
	/// </summary>
	void AddAchievement(Achievements achievementId, uint valueNeeded) {
		Achievement achievement = null;
		if (_achievementsById.ContainsKey(achievementId)) {
			achievement = _achievementsById[achievementId];
		} else {
			achievement = new Achievement();				
			_achievements.Add(achievement);
			_achievementsById.Add(achievementId, achievement);
		}
		achievement.achievementId = achievementId;
		achievement.valueNeeded = valueNeeded;
	}
	
	void Init() {		
		AddAchievement(Achievements.Give_Me_A_Hand, 5);
		
		AddAchievement(Achievements.Bronze_Start, (uint)Medal.rankStatesValues[0]);
		AddAchievement(Achievements.Bronze_Medal, (uint)Medal.rankStatesValues[1]);
		
		AddAchievement(Achievements.Silver_Start, (uint)Medal.rankStatesValues[0]);
		AddAchievement(Achievements.Silver_Medal, (uint)Medal.rankStatesValues[1]);		
		
		AddAchievement(Achievements.Gold_Start, (uint)Medal.rankStatesValues[0]);
		AddAchievement(Achievements.Gold_Medal, (uint)Medal.rankStatesValues[1]);
		
		AddAchievement(Achievements.Diamond_Start, (uint)Medal.rankStatesValues[0]);
		AddAchievement(Achievements.Diamond_Medal, (uint)Medal.rankStatesValues[1]);
		
		AddAchievement(Achievements.Hundred_Bites, 100);
		AddAchievement(Achievements.Shiny_Dozen, 12);
		AddAchievement(Achievements.Gold_Set, 2);
		AddAchievement(Achievements.Triple_Diamond, 3);
		AddAchievement(Achievements.Straight, 4);
		AddAchievement(Achievements.Zen, 5);
		AddAchievement(Achievements.Pro, 1500);
		AddAchievement(Achievements.Master, 2000);
		AddAchievement(Achievements.Lefty, 500);
		AddAchievement(Achievements.Two_Fifty_K, 250000);
		
		// Done's target is four times rankStatesValues[2], one full share per medal level counted
		// in Check.
		AddAchievement(Achievements.Done, (uint)(4 * Medal.rankStatesValues[2]));
		
		// Saving here writes the registered list back, including the targets set just now.
		_instance.Save();
	}

	public void Save() {
		SavedData.Save(_achievements, _keyAchievements);
	}
	
	/// <summary>
	/// Clears progress in memory and in PlayerPrefs, then re-registers every achievement with zero
	/// progress through Init, which also saves.
	/// </summary>
	public void Reset() {
		_achievements.Clear();
		_achievementsById.Clear();
		PlayerPrefs.DeleteKey(_keyAchievements);
		_instance.Init();
	}
	
	/// <summary>
	/// Ids not registered are ignored. The new percentage is stored before any report, so a later
	/// call compares against it.
	/// </summary>
	void UpdateAchievement(Achievements achievementId, uint newValue, bool forceReport) {
		if (_achievementsById.ContainsKey(achievementId)) {
			Achievement achievement = _achievementsById[achievementId];
			float oldPercentage = achievement.percentageReported;
			
			achievement.valueCurrent = newValue;
			achievement.percentageReported = achievement.CalcPercentage();
			
			// Reports when the percentage changed, or when forceReport is set and the achievement
			// is complete, which lets completed achievements be sent again.
			if (oldPercentage != achievement.percentageReported
				|| (forceReport && achievement.percentageReported >= 100)) {
				
				// The local unlock message is queued only on the call that crosses 100% and only
				// while the manager is not connected.
				if (oldPercentage < 100
					&& achievement.percentageReported >= 100
					&& !ScoresAndAchievementsManager.instance.connected) {
			
					
					MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("ACHIEVEMENT_UNLOCKED"),
					                                      GetAchievementText(achievementId),
					                                      "Achievement_" + achievementId.ToString(),
					                                      1, 3);
				}
				
				ScoresAndAchievementsManager.instance.ReportAchievement(achievementId, achievement.percentageReported);
			}
		}
	}
	
	/// <summary>
	/// CheckZen and CheckLeftOnly update a single achievement and do not save; their progress
	/// reaches storage on the next Save or Check.
	/// </summary>
	public void CheckZen() {
		UpdateAchievement(Achievements.Zen, (uint)Stats.instance.dontMoveRecord, false);
	}
	
	public void CheckLeftOnly() {
		UpdateAchievement(Achievements.Lefty, Stats.instance.scoreLeftOnlyRecord, false);
	}
	

	/// <summary>
	/// Updates every registered achievement from Stats and saves once at the end. Several
	/// achievements share one counter, such as the Start and Medal pair for each level with
	/// different targets.
	/// </summary>
	public void Check(bool forceReport = false) {
		UpdateAchievement(Achievements.Give_Me_A_Hand, Stats.instance.gamesPlayed, forceReport);
		
		UpdateAchievement(Achievements.Bronze_Start, Stats.instance.medalsCollected[(int)Medal.Level.Bronze], forceReport);
		UpdateAchievement(Achievements.Bronze_Medal, Stats.instance.medalsCollected[(int)Medal.Level.Bronze], forceReport);
		
		UpdateAchievement(Achievements.Silver_Start, Stats.instance.medalsCollected[(int)Medal.Level.Silver], forceReport);
		UpdateAchievement(Achievements.Silver_Medal, Stats.instance.medalsCollected[(int)Medal.Level.Silver], forceReport);
		
		UpdateAchievement(Achievements.Gold_Start, Stats.instance.medalsCollected[(int)Medal.Level.Gold], forceReport);
		UpdateAchievement(Achievements.Gold_Medal, Stats.instance.medalsCollected[(int)Medal.Level.Gold], forceReport);
		
		UpdateAchievement(Achievements.Diamond_Start, Stats.instance.medalsCollected[(int)Medal.Level.Diamond], forceReport);
		UpdateAchievement(Achievements.Diamond_Medal, Stats.instance.medalsCollected[(int)Medal.Level.Diamond], forceReport);
		
		UpdateAchievement(Achievements.Hundred_Bites, Stats.instance.gameOverBitten, forceReport);
		UpdateAchievement(Achievements.Shiny_Dozen, Stats.instance.medalStreakRecord, forceReport);
		UpdateAchievement(Achievements.Gold_Set, Stats.instance.medalStreaksRecords[(int)Medal.Level.Gold], forceReport);
		UpdateAchievement(Achievements.Triple_Diamond, Stats.instance.medalStreaksRecords[(int)Medal.Level.Diamond], forceReport);
		UpdateAchievement(Achievements.Straight, (uint)Stats.instance.increasingRankStreakRecord, forceReport);
		
		UpdateAchievement(Achievements.Zen, (uint)Stats.instance.dontMoveRecord, forceReport);
		UpdateAchievement(Achievements.Pro, Stats.instance.scoreRecord, forceReport);
		UpdateAchievement(Achievements.Master, Stats.instance.scoreRecord, forceReport);
		UpdateAchievement(Achievements.Lefty, Stats.instance.scoreLeftOnlyRecord, forceReport);
		UpdateAchievement(Achievements.Two_Fifty_K, Stats.instance.scoreTotal, forceReport);
		
		// Done -calculated
		uint doneEffectiveValue = 0;
		// Each of the four medal counts at indices 0 to 3 is capped at rankStatesValues[2]: with a
		// cap of 10, counts 12, 3, 10 and 0 add up to 10 + 3 + 10 + 0 = 23.
		for (int i=0; i<4; i++) {
			if (Stats.instance.medalsCollected[i] >= Medal.rankStatesValues[2]) {
				doneEffectiveValue += (uint)Medal.rankStatesValues[2];
			} else {
				doneEffectiveValue += Stats.instance.medalsCollected[i];
			}
		}
		UpdateAchievement(Achievements.Done, doneEffectiveValue, forceReport);
		
		_instance.Save();
	}
	
	public float CalcCompletion() {
		// The average covers every achievement except Done, so total is 100 for each of the
		// others; with 19 of them all at 100%, sum is 1900 and completion is 100.
		float total = (_achievements.Count - 1) * 100f;
		float sum = 0f;
		
		foreach(Achievement achievement in _achievements) {
			if (achievement.achievementId != Achievements.Done) {
				sum += achievement.percentageReported;
			}
		}
		
		float completion = Mathf.Clamp01(sum / total) * 100;
		
		// Determine thrown away/overachived medal achievement extra percentage
		if (completion >= 100f) {
			Achievement achievement = _achievementsById[Achievements.Done];
			// Once the rest is complete, up to 100 more points come from how far Done's value has
			// moved from 4 × rankStatesValues[1] toward 4 × rankStatesValues[2]; values below the
			// lower bound clamp to 0.
			total = Medal.rankStatesValues[2] * 4 - Medal.rankStatesValues[1] * 4;
			sum = achievement.valueCurrent - Medal.rankStatesValues[1] * 4;
			
			completion += Mathf.Clamp01(sum / total) * 100;
		}
		
		return Mathf.Clamp(completion, 0, 200);
	}
	
	public Achievement GetAchievement(Achievements achievementId) {
		// Throws KeyNotFoundException for an id that was never registered.
		return _achievementsById[achievementId];
	}
	
	/// <summary>
	/// Maps each id to its localised text key; an unknown id logs a warning and returns an empty
	/// string.
	/// </summary>
	public string GetAchievementText(Achievements achievementId) {
		switch(achievementId) {
		case Achievements.Give_Me_A_Hand:			return TextManager.GetInstance().GetText("ACHIEVEMENT_GIVE_ME_A_HAND");
		case Achievements.Bronze_Start:				return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_START");
		case Achievements.Bronze_Medal:				return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_MEDAL");
		case Achievements.Silver_Start:				return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_START");
		case Achievements.Silver_Medal:				return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_MEDAL");
		case Achievements.Gold_Start:				return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_START");
		case Achievements.Gold_Medal:				return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_MEDAL");
		case Achievements.Diamond_Start:			return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_START");
		case Achievements.Diamond_Medal:			return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_MEDAL");
		case Achievements.Hundred_Bites:			return TextManager.GetInstance().GetText("ACHIEVEMENT_HUNDRED_BITES");
		case Achievements.Shiny_Dozen:				return TextManager.GetInstance().GetText("ACHIEVEMENT_SHINY_DOZEN");
		case Achievements.Gold_Set:					return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_SET");
		case Achievements.Triple_Diamond:			return TextManager.GetInstance().GetText("ACHIEVEMENT_TRIPLE_DIAMOND");
		case Achievements.Straight:					return TextManager.GetInstance().GetText("ACHIEVEMENT_STRAIGHT");
		case Achievements.Zen:						return TextManager.GetInstance().GetText("ACHIEVEMENT_ZEN");
		case Achievements.Pro:						return TextManager.GetInstance().GetText("ACHIEVEMENT_PRO");
		case Achievements.Master:					return TextManager.GetInstance().GetText("ACHIEVEMENT_MASTER");
		case Achievements.Lefty:					return TextManager.GetInstance().GetText("ACHIEVEMENT_LEFTY");
		case Achievements.Two_Fifty_K:				return TextManager.GetInstance().GetText("ACHIEVEMENT_TWO_FIFTY_K");
		case Achievements.Done:						return TextManager.GetInstance().GetText("ACHIEVEMENT_DONE");
		}
		
		Debug.Log("WARNING: Unknown achievement: " + achievementId);
		return string.Empty;
	}
}
