/*
 * Reveals as many award icons as earned, each fading in and pulsing in turn with a sound, while
 * each slot's background fades back to its own alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Awards : MonoBehaviour
{
	public Image[] awards;
	public Image[] awardsBkg;

	public AudioClip soundAward;

	public void Start()
	{
		Reset();
	}

	public void Reset()
	{
		for (int i = 0; i < awards.Length; i++)
		{
			awards[i].enabled = false;
		}

		for (int i = 0; i < awardsBkg.Length; i++)
		{
			awardsBkg[i].enabled = false;
		}
	}

	public void RunAnimation(int nbAwards)
	{
		float delay = 0.5f;
		for (int i = 0; i < awards.Length; i++)
		{
			awards[i].enabled = false;
			if (i < nbAwards)
			{
				awards[i].enabled = true;
				awards[i].color = new Color(1, 1, 1, 0);
				// Icon i starts at 0.5 + 0.75 × i seconds, so the third icon begins at 2 seconds.
				awards[i].DOFade(1.0f, 0.5f).SetDelay(delay + (i * 0.75f));
				// Two yoyo loops scale up to 1.75 and back.
				awards[i].transform.DOScale(1.75f, 0.5f).SetDelay(delay + (i * 0.75f)).SetLoops(2, LoopType.Yoyo);
				DOVirtual.DelayedCall(delay + (i * 0.75f), () =>
				{
					Singleton<AudioManager>.Get.PlaySound(soundAward);
				}, true);
			}

            awardsBkg[i].enabled = true;
            float a = awardsBkg[i].color.a;
            awardsBkg[i].color = Color.clear;
			awardsBkg[i].DOFade(a, delay);
		}
	}
}
