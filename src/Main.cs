/*
 * Publishes itself as Main.Get in Awake, before any Start runs; Start loads achievement
 * definitions and puzzles, applies stored VSync (default 1) and smart slide (default off), then
 * opens the first screen.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
	public static Main Get;

	public AudioClip soundClick;
	public AudioClip soundAchievement;

	public string[] bonusPuzzlesId;

	[HideInInspector]
	public WorkData currentWork;
	[HideInInspector]
	public bool randomMode;

	void Awake()
	{
		Get = this;
	}

	void Start()
	{
		Singleton<AchievementManager>.Get.LoadDefinitions();
		PuzzleManager.LoadPuzzles();

		QualitySettings.vSyncCount = PlayerPrefs.GetInt("VSync", 1);
		GameCell.smartSlide = PlayerPrefs.GetInt("SmartSlide", 0) > 0;

		ScreenManager.Open("ScreenLogo1");
	}
}
