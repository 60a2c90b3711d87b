/*
 * Browser variant of the title menu. Each Open initialises player data, makes sure profile 0
 * exists, forces it as current and saves, so this screen always plays on the first slot. Button
 * handlers follow the same rule as the desktop menu: a set KonamiCode done flag is cleared and the
 * click ignored; otherwise the screen closes and another opens by name. Play leads to ScreenPlay
 * instead of the levels screen, and the link buttons always go through ExternalEval with no
 * platform check.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenMainWeb : TScreen {

	public NavigationGroup navGroup {
		get;
		private set;
	}

	public void Awake () {
		navGroup = GetComponent<NavigationGroup>();
	}

	public override void Open () {
		base.Open ();

        PlayerManager.InitData();
        // Only an empty slot 0 gets a new Profile; existing progress there is kept.
        if(PlayerManager.data.profiles[0] == null)
            PlayerManager.data.profiles[0] = new Profile();

        PlayerManager.data.currentProfile = 0;
        // Save runs on every Open, even when nothing changed.
        PlayerManager.Save();

		if(navGroup != null)
			navGroup.SelectFirst ();
	}

	public override void Close () {
		base.Close ();
	}
	
	public void OnClickTutorial () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		Close ();
		ScreenManager.Open ("ScreenTutorial");
	}

	public void OnClickPlay () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		Close ();
		ScreenManager.Open ("ScreenPlay");
	}

	public void OnClickEditor () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		Close ();
		ScreenManager.Open ("ScreenEditor");
	}

	public void OnClickWorkshop () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		Close ();
		ScreenManager.Open ("ScreenWorkshop");
	}

	public void OnClickExtra () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		Close ();
		ScreenManager.Open ("ScreenExtra");
	}

	public void OnClickSettings () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		navGroup.SetNavigation (false);
		// The close button listener is removed again in OnCloseSettings, which also turns
		// navigation back on and restores the selection.
		PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
		PanelGeneral.Get.Open ();
	}

	public void OnCloseSettings () {
		PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
		navGroup.SetNavigation (true);
		navGroup.selected.Select();
	}
	
	public void OnClickProfiles () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		Close ();
		ScreenManager.Open ("ScreenProfiles");
	}

	public void OnClickQuit () {
		if(Singleton<KonamiCode>.Get.done) {
			Singleton<KonamiCode>.Get.done = false;
			return;
		}
		Application.Quit ();
	}

	public void OnClickSteam () {
		Application.ExternalEval("window.open('http://steamcommunity.com/sharedfiles/filedetails/?id=784619268','Pictopix')");
	}

	public void OnClickTumblr () {
		Application.ExternalEval("window.open('http://blog.example/','Pictopix')");
	}
	
	public void OnClickTwitter () {
		Application.ExternalEval("window.open('https://social.example/twitter','Pictopix')");
	}
	
	public void OnClickFacebook () {
		Application.ExternalEval("window.open('https://social.example/facebook','Pictopix')");
	}
}
