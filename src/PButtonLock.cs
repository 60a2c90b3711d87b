/*
 * A PButton with a lock icon that Check either plays as an unlock animation, once per toUnlock
 * flag, or leaves disabled while still locked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PButtonLock : PButton
{
	public Image imageLock;

	public Sprite spriteLocked;
	public Sprite spriteUnlocked;

	public bool unlocked;
	public bool toUnlock;

	public float time = 1.0f;

	public void Init(bool unlocked)
	{
		this.unlocked = unlocked;
		imageLock.sprite = spriteLocked;
		imageLock.transform.localScale = Vector3.one;
	}

	public void Check()
	{
		if (toUnlock)
		{
			toUnlock = false;

			// The button stays disabled until the icon switches to unlocked after 0.2 seconds,
			// while the icon grows to double size and fades out over time.
			button.interactable = false;

			float delay = 0.2f;
			imageLock.sprite = spriteLocked;
			DOVirtual.DelayedCall(delay, () =>
			{
				imageLock.sprite = spriteUnlocked;
				button.interactable = true;
			}, true);

			imageLock.transform.localScale = Vector3.one;
			imageLock.color = Color.white;
			imageLock.transform.DOScale(2.0f, time).SetDelay(delay);
			imageLock.DOFade(0.0f, time).SetDelay(delay);
		}
		else if (!unlocked)
		{
			button.interactable = false;
			imageLock.color = Color.white;
		}
	}
}
