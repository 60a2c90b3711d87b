/*
 * Screen whose B press and back button both return to ScreenMain. Open subscribes OnPressB to the
 * UIController and Close unsubscribes it, so Open and Close must stay paired or the handler fires
 * twice or after leaving. Classic goes to the levels screen, passing through the setup panel when
 * no puzzle is solved yet. The random button needs 60 solved puzzles whose id has four characters
 * before it opens its panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenPlay : TScreen {

	public NavigationGroup navGroup {
		get;
		private set;
	}

	public void Awake () {
		navGroup = GetComponent<NavigationGroup>();
	}

	public override void Open () {
		base.Open ();

		PanelLogo.Get.Open(false);

		if(navGroup != null)
			navGroup.SelectFirst ();

		Singleton<UIController>.Get.onPressB += OnPressB;
	}

	public override void Close () {
		Singleton<UIController>.Get.onPressB -= OnPressB;
		navGroup.SetNavigation (false);
		base.Close ();
	}

	private void OnPressB () {
        Singleton<AudioManager>.Get.PlaySound(Main.Get.soundClick);
		OnClickBack ();
	}
	
	public void OnClickTutorial () {
		Close ();
		ScreenManager.Open ("ScreenTutorial");
	}

	public void OnClickClassic () {
		if(PlayerManager.profile.puzzles.Exists(s => s.resolved)) {
		    Singleton<Fader>.Get.FadeIn (Singleton<ColorManager>.Get.mainColor, 1f, 0f,
		        delegate {
		        	Close ();
		    		ScreenManager.Open ("ScreenLevels");
		        }
		    );
		} else {
			navGroup.SetNavigation (false);
			PanelSetup.Get.buttonBeginner.onClick.AddListener(OnCloseSetup);
			PanelSetup.Get.buttonIntermediate.onClick.AddListener(OnCloseSetup);
			PanelSetup.Get.buttonExpert.onClick.AddListener(OnCloseSetup);
			PanelSetup.Get.Open ();
		}
	}

	/// <summary>
	/// Unhooks itself from all three difficulty buttons before fading to levels, so it runs once
	/// per opening of the setup panel.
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
	
	public void OnClickRandom () {
		int limit = 60;
		// Only resolved puzzles with a four-character id count; with 59 the message panel appears,
		// with 60 or more the random panel opens.
		List<PuzzleStatus> puzzles = PlayerManager.profile.puzzles.FindAll(s => s.resolved && s.id.Length == 4);
		if(puzzles.Count < limit) {
			string message = String.Format("Solve at least {0} puzzles in Classic mode to play Challenge mode!", limit);
			PanelMessage.Get.Open(message, "Challenge mode", "OK", null, OnCloseMessage, null, false);
		} else {
			// Navigation is only switched off on this branch; OnCloseMessage still turns it on and
			// reselects, which leaves it on either way.
			navGroup.SetNavigation (false);
			PanelRandom.Get.buttonBack.onClick.AddListener(OnCloseRandom);
			PanelRandom.Get.Open ();
		}
	}
	
	public void OnCloseMessage () {
		navGroup.SetNavigation (true);
		navGroup.selected.Select();
	}

	public void OnCloseRandom () {
		PanelRandom.Get.buttonBack.onClick.RemoveListener(OnCloseRandom);
		navGroup.SetNavigation (true);
		navGroup.selected.Select();
	}
	
	public void OnClickBack () {
		Close ();
		ScreenManager.Open ("ScreenMain");
	}

	public void OnClickSettings () {
		navGroup.SetNavigation (false);
		// B is unhooked while the settings panel is open so a B press cannot leave this screen
		// underneath it; OnCloseSettings hooks it back.
		Singleton<UIController>.Get.onPressB -= OnPressB;
		PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
		PanelGeneral.Get.Open ();
	}

	public void OnCloseSettings () {
		PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
		navGroup.SetNavigation (true);
		navGroup.selected.Select();
		Singleton<UIController>.Get.onPressB += OnPressB;
	}
}
