/*
 * Title menu screen. Opening it shows the logo panel when returning from the levels screen, runs
 * the KonamiCode check and labels the slot button from the current profile. Most buttons then
 * close this screen and open another by name through ScreenManager. Each of those handlers first
 * tests the KonamiCode singleton's done flag and, when it is set, clears it and ignores that
 * click. Settings and first-time setup open a panel over the screen with navigation turned off,
 * and hook a close handler that removes itself and turns navigation back on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenMain : TScreen {

	public NavigationGroup navGroup {
		get;
		private set;
	}

	public PButton buttonSlot;

	public void Awake () {
		navGroup = GetComponent<NavigationGroup>();
	}

	public override void Open () {
		base.Open ();

		if(ScreenManager.instance.previousScreen == ScreenManager.GetScreen<ScreenLevels>())
			PanelLogo.Get.Open(false);

		Singleton<KonamiCodeManager>.Get.CheckKonamiCode ();

		// Profiles 0, 1 and 2 map to SLOT A, B and C; any other value leaves the previous text.
		switch( PlayerManager.data.currentProfile ) {
			case 0:
				buttonSlot.textAlt.text = "SLOT A";
				break;
			case 1:
				buttonSlot.textAlt.text = "SLOT B";
				break;
			case 2:
				buttonSlot.textAlt.text = "SLOT C";
				break;
		}

		if(navGroup != null)
			navGroup.SelectFirst ();
	}

	public override void Close () {
		base.Close ();
	}
	
	public void OnClickTutorial () {
		// A set done flag consumes exactly one click: it is reset to false and the screen stays,
		// so the click after it goes through unless the flag is set again.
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
		// With at least one resolved puzzle the screen fades to the main colour and switches to
		// levels in the fade callback; otherwise the setup panel is shown first.
		if(PlayerManager.profile.puzzles.Exists(s => s.resolved)) {
		    Singleton<Fader>.Get.FadeIn (Singleton<ColorManager>.Get.mainColor, 1f, 0f,
		        delegate {
		        	Close ();
		    		ScreenManager.Open ("ScreenLevels");
		        }
		    );
		} else {
			navGroup.SetNavigation (false);
			// The same handler goes on all three difficulty buttons, so whichever one is chosen
			// continues to the levels screen.
			PanelSetup.Get.buttonBeginner.onClick.AddListener(OnCloseSetup);
			PanelSetup.Get.buttonIntermediate.onClick.AddListener(OnCloseSetup);
			PanelSetup.Get.buttonExpert.onClick.AddListener(OnCloseSetup);
			PanelSetup.Get.Open ();
		}
	}

	/// <summary>
	/// Removes itself from all three buttons so a later opening of the setup panel does not run it
	/// twice, then restores navigation and the selection before fading to levels.
	/// </summary>
	public void OnCloseSetup () {
		PanelSetup.Get.buttonBeginner.onClick.RemoveListener(OnCloseSetup);
		PanelSetup.Get.buttonIntermediate.onClick.RemoveListener(OnCloseSetup);
		PanelSetup.Get.buttonExpert.onClick.RemoveListener(OnCloseSetup);
		navGroup.SetNavigation (true);
		navGroup.selected.Select();
		Singleton<Fader>.Get.FadeIn (Singleton<ColorManager>.Get.mainColor, 1f, 0f,
	        delegate {
	        	Close ();
	    		ScreenManager.Open ("ScreenLevels");
	        }
	    );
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
		// Paired with the RemoveListener in OnCloseSettings; without that removal each settings
		// visit would add another call.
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
        // In a WebGL build the page is opened with window.open through ExternalEval; other
        // platforms hand the address to OpenURL.
        if(Application.platform == RuntimePlatform.WebGLPlayer) {
            Application.ExternalEval("window.open('http://steamcommunity.com/sharedfiles/filedetails/?id=784619268','Pictopix')");
        } else {
            Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=784619268");
		}
	}

	public void OnClickTumblr () {
        if(Application.platform == RuntimePlatform.WebGLPlayer) {
            Application.ExternalEval("window.open('http://blog.example/','Pictopix')");
        } else {
            Application.OpenURL("http://blog.example/");
		}
	}
	
	public void OnClickTwitter () {
        if(Application.platform == RuntimePlatform.WebGLPlayer) {
            Application.ExternalEval("window.open('https://social.example/twitter','Pictopix')");
        } else {
            Application.OpenURL("https://social.example/twitter");
		}
	}
	
	public void OnClickFacebook () {
        if(Application.platform == RuntimePlatform.WebGLPlayer) {
            Application.ExternalEval("window.open('https://social.example/facebook','Pictopix')");
        } else {
            Application.OpenURL("https://social.example/facebook");
		}
	}
}
