/*
 * Runs the extras menu: each button either closes this screen and opens another, or opens a panel
 * over it while navigation and the B-button handler are paused. Open subscribes OnPressB and Close
 * removes it, so every Open must be matched by a Close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenExtra : TScreen
{
	public NavigationGroup navGroup { get; private set; }

	public void Awake()
	{
		navGroup = GetComponent<NavigationGroup>();
	}

	public override void Open()
	{
		base.Open();

		if (navGroup != null)
			navGroup.SelectFirst();

		UIController.Get.onPressB += OnPressB;

		// Coming back from credits restores the logo, swaps particle set 1 for set 0 and fades out
		// from the main color, undoing the fade-in that OnClickCredits started.
		if (ScreenManager.instance.previousScreen == ScreenManager.GetScreen<ScreenCredits>())
		{
			PanelLogo.Get.Open(false);
			ParticlesManager.Get.SetParticles(1, false);
			ParticlesManager.Get.SetParticles(0, true);
			Fader.Get.FadeOut(ColorManager.Get.mainColor, 1, 0f, null);
		}
	}

	public override void Close()
	{
		UIController.Get.onPressB -= OnPressB;

		base.Close();
	}

	void OnPressB()
	{
		AudioManager.Get.PlaySound(Main.Get.soundClick);
		OnClickBack();
	}

	public void OnClickWorkshop()
	{
		Close();

		ScreenManager.Open("ScreenWorkshop");
	}

	public void OnClickAchievements()
	{
		// When KonamiCode.Get.done is set, this click only clears that flag and opens nothing.
		if (KonamiCode.Get.done)
		{
			KonamiCode.Get.done = false;
			return;
		}

		navGroup.SetNavigation(false);
		UIController.Get.onPressB -= OnPressB;

		PanelAchievements.Get.onClose += OnCloseAchievements;
		PanelAchievements.Get.Open();
	}

	public void OnCloseAchievements()
	{
		PanelAchievements.Get.onClose -= OnCloseAchievements;

		navGroup.SetNavigation(true);
		navGroup.selected.Select();
		UIController.Get.onPressB += OnPressB;
	}
	
	public void OnCloseMessage()
	{
		navGroup.SetNavigation(true);
		navGroup.selected.Select();
		UIController.Get.onPressB += OnPressB;
	}

	public void OnClickCredits()
	{
		// The screen switch runs in the fade callback, so it happens only after the fade-in has
		// finished.
		Fader.Get.FadeIn(ColorManager.Get.mainColor, 1f, 0f, delegate
		{
			Close();
			ScreenManager.Open("ScreenCredits");
		});
	}

	public void OnClickBack()
	{
		Close();

		ScreenManager.Open("ScreenMain");
	}

	public void OnClickSettings()
	{
		navGroup.SetNavigation(false);
		UIController.Get.onPressB -= OnPressB;
		PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
		PanelGeneral.Get.Open();
	}

	public void OnCloseSettings()
	{
		PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
		
		navGroup.SetNavigation(true);
		navGroup.selected.Select();
		UIController.Get.onPressB += OnPressB;
	}
}
