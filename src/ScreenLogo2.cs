/*
 * Starts music after 0.5 seconds, fades out from ScreenLogo1's final color and plays the logo
 * animation. It moves on after 7 seconds, or 1 second after a click, Space, Return, start or
 * escape press. OpenNextScreen unsubscribes input, loads player data, then opens profile selection
 * when no profile exists, or initializes achievements and opens the main screen.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ScreenLogo2 : TScreen 
{
	public AudioClip music;
	public Logo logo;
	public GameObject particles;

	private bool isAnimated;
	private bool buttonStartPressed;
	private Coroutine openNextScreen;

	public void Awake() {}

	#region FUNCTIONS
	
	public override void Open() 
	{
		base.Open();

		DOVirtual.DelayedCall(0.5f, () => 
		{
			Singleton<AudioManager>.Get.PlayMusic(music);
		});
		Singleton<Fader>.Get.FadeOut(new Color(46f / 255f, 53f / 255f, 63f / 255f), 1, 0, null);

		isAnimated = true;

		PanelLogo.Get.Open(isAnimated);

		// The handle lets Update stop the 7-second timer when the user skips.
		openNextScreen = StartCoroutine(OpenNextScreen(7));

		Singleton<UIController>.Get.onPressStart += OnPressStart;
		// Escape goes to the same handler, so either press counts as a skip.
		Singleton<UIController>.Get.onPressEscape += OnPressStart;
	}

	public IEnumerator OpenNextScreen(int seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		Singleton<UIController>.Get.onPressStart -= OnPressStart;
		Singleton<UIController>.Get.onPressEscape -= OnPressStart;
		
		Close ();

		MouseManager.Get.enableDisplay = true;
		Singleton<UIController>.Get.mousePosition = Input.mousePosition;
		Singleton<UIController>.Get.controlMouseDisplay = true;
		
		PlayerManager.InitData ();

		if (PlayerManager.profile == null) 
		{
			ScreenManager.Open ("ScreenProfiles");
		} 
		else 
		{
			Singleton<AchievementManager>.Get.InitProgress(PlayerManager.profile.achievements);
			ScreenManager.Open ("ScreenMain");
		}
	}

	private void OnPressStart()
	{
		buttonStartPressed = true;
	}
	
	#endregion

	#region MONOBEHAVIOUR

	protected void Update() 
	{
		if (isAnimated) 
		{
			if (Input.GetMouseButtonDown (0) || Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Return) || buttonStartPressed)
			{
				// Clearing isAnimated first ensures a skip is handled only once.
				isAnimated = false;

				if (openNextScreen != null)
					StopCoroutine (openNextScreen);
				
				PanelLogo.Get.EndAnimation();
				StartCoroutine (OpenNextScreen(1));
			}
		}
	}
	
	#endregion
}
