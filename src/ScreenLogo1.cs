/*
 * Fades in from white, waits 1.5 seconds, then fades to the dark color that ScreenLogo2 fades out
 * from, closing itself and opening ScreenLogo2 once that fade completes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ScreenLogo1 : TScreen 
{
	public void Awake() {}

	#region FUNCTIONS
	
	public override void Open() 
	{
		base.Open();

		Singleton<Fader>.Get.FadeOut(Color.white, 1, 0, null);

		StartCoroutine(Fade());
	}
	
	#endregion

	#region COROUTINE

	public IEnumerator Fade() 
	{
		yield return new WaitForSeconds(1.5f);

		Singleton<Fader> .Get.FadeIn(new Color(46f / 255f, 53f / 255f, 63f / 255f), 1, 0, () =>
		{
			Close ();
			ScreenManager.Open("ScreenLogo2");
		});
	}
	
	#endregion
}
