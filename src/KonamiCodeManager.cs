/*
 * Hooks OnKonamiCode to the KonamiCode listener only while the current profile lacks the bonus
 * levels; entering the code unlocks them, grants the scanner achievement and saves.
 */
using UnityEngine;

public class KonamiCodeManager : Singleton<KonamiCodeManager>
{
	public void CheckKonamiCode()
	{
		Singleton<KonamiCode>.Get.onCode = null;

		if (!PlayerManager.profile.bonusLevelsUnlocked)
		{
			Singleton<KonamiCode>.Get.onCode = OnKonamiCode;
		}
	}

	private void OnKonamiCode()
	{
		// Detached first, so the code can pay out at most once per CheckKonamiCode call.
		Singleton<KonamiCode>.Get.onCode = null;

		PlayerManager.profile.bonusLevelsUnlocked = true;

		Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SCANNER", 1f);
		PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
		SteamStatsAndAchievements.Get.OnScannerComplete();

		PlayerManager.Save();
	}
}
