/*
 * Shows a menu screen and slides its active buttons in over 0.8 seconds; locked buttons get a
 * cleared lock image and run the lock's Check when the slide ends. Close stores this screen as
 * ScreenManager's previous screen before hiding it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TScreen : MonoBehaviour {
	public PButton[] buttons;
	
	public virtual void Open() {
		gameObject.SetActive(true);

		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i].gameObject.activeSelf) {
				PButtonLock bLock = buttons[i].GetComponent<PButtonLock>();
				
				if (bLock != null) {
					bLock.imageLock.color = Color.clear;
					buttons[i].ShiftIn(0.8f, 0, bLock.Check);
				}
				else
					buttons[i].ShiftIn(0.8f, 0);
			}
		}
	}
	
	public virtual void Close() {
		ScreenManager.instance.previousScreen = this;
		gameObject.SetActive(false);
	}
	
	protected void DOFadeButton(Button button, float endValue, float duration, float delay = 0, TweenCallback action = null) {
		button.GetComponentInChildren<Text>().DOFade(endValue, duration).SetDelay(delay);
		// Only the image tween carries the callback, so it fires once even though the text fades
		// in step with it.
		button.GetComponentInChildren<Image>().DOFade(endValue, duration).SetDelay(delay).OnComplete(action);
	}
}
