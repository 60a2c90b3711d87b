/*
 * Profile slot button that slides in staggered by index, and when chosen loads that profile's
 * achievements, fades out and notifies ScreenProfiles once the fade ends.
 */
using DG.Tweening;
using UnityEngine;

public class PButtonSlot : ButtonProfile
{
	public new void Init()
	{
		base.Init();

		// Staggered start: slot index 2 begins after 0.4 s.
		ShiftIn(0.8f, index * 0.2f, ScreenManager.GetScreen<ScreenProfiles>().OnSlotReady);
	}

	public new void OnClickSelect()
	{
		base.OnClickSelect();
		Singleton<AchievementManager>.Get.InitProgress(PlayerManager.profile.achievements);

		ScreenManager.GetScreen<ScreenProfiles>().OnSlotClicked();

		FadeOut(0.5f);
		DOVirtual.DelayedCall(0.5f, ScreenManager.GetScreen<ScreenProfiles>().OnSlotMoved);
	}
}
