/*
 * Holds achievement definitions loaded from resources and a per-id progress list, and advances
 * progress by increments or absolute values. LoadDefinitions and InitProgress must run before
 * updates or queries, since each of those searches both lists. Reaching a definition's end value
 * marks the entry completed and raises the unlock event; completed entries are not changed again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementManager : Singleton<AchievementManager>
{
	public delegate void OnUnlock(string id);
	public OnUnlock onUnlock;

	public List<AchievementProgress> achievementsProgress;
	public List<AchievementDefinition> achievementsDefinition;

	/// <summary>
	/// Loads every AchievementDefinition asset under a Resources folder named Achievements.
	/// </summary>
	public void LoadDefinitions()
	{
		achievementsDefinition = Resources.LoadAll<AchievementDefinition>("Achievements").ToList();
	}

	/// <summary>
	/// A null list is replaced with an empty one so the updates below can add entries.
	/// </summary>
	public void InitProgress(List<AchievementProgress> achievementsProgress)
	{
		if (achievementsProgress == null)
		{
			achievementsProgress = new List<AchievementProgress>();
		}
		this.achievementsProgress = achievementsProgress;
	}

	public void UpdateAchievement(string id, float value = 1)
	{
		// Ids without a definition are ignored and get no progress entry.
		AchievementDefinition achievementDefinition = achievementsDefinition.Find(a => a.id == id);

		if (achievementDefinition != null)
		{
			AchievementProgress achievementProgress = achievementsProgress.Find(a => a.id == id);

			if (achievementProgress == null)
			{
				achievementProgress = new AchievementProgress(achievementDefinition.id);
				achievementsProgress.Add(achievementProgress);
			}

			if (!achievementProgress.completed)
			{
				achievementProgress.value += value;
				// Clamping makes the equality test below reliable: with end value 10 and value 8,
				// adding 5 gives 13, clamped to 10, which then completes.
				if (achievementProgress.value > achievementDefinition.endValue)
				{
					achievementProgress.value = achievementDefinition.endValue;
				}

				if (achievementProgress.value == achievementDefinition.endValue)
				{
					achievementProgress.completed = true;
					if (onUnlock != null)
					{
						onUnlock(id);
					}
				}
			}

		}
	}

	public void SetAchievement(string id, float value)
	{
		AchievementDefinition achievementDefinition = achievementsDefinition.Find(a => a.id == id);

		if (achievementDefinition != null)
		{
			AchievementProgress achievementProgress = achievementsProgress.Find(a => a.id == id);

			if (achievementProgress == null)
			{
				achievementProgress = new AchievementProgress(achievementDefinition.id);
				achievementsProgress.Add(achievementProgress);
			}

			if (!achievementProgress.completed)
			{
				// Unlike UpdateAchievement, the value replaces the stored one, so it can also move
				// progress downward.
				achievementProgress.value = value;
				if (achievementProgress.value > achievementDefinition.endValue)
				{
					achievementProgress.value = achievementDefinition.endValue;
				}

				if (achievementProgress.value == achievementDefinition.endValue)
				{
					achievementProgress.completed = true;
					if (onUnlock != null)
					{
						onUnlock(id);
					}
				}
			}

		}
	}

	public float GetAchievementValue(string id)
	{
		AchievementDefinition achievementDefinition = achievementsDefinition.Find(a => a.id == id);

		if (achievementDefinition != null)
		{
			AchievementProgress achievementProgress = achievementsProgress.Find(a => a.id == id);

			if (achievementProgress != null)
			{
				return achievementProgress.value;
			}
		}
		// Unknown ids and ids never updated both read as zero.
		return 0;
	}
}
