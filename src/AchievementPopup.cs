/*
 * Fills an achievement card with definition and progress data in two modes: Init renders a static
 * card, and InitPopup plays an unlock notification. InitPopup chains DOTween callbacks: the card
 * widens, texts appear, the locked image fades to the unlocked one, and after five seconds the box
 * fades out, onClose fires and the object destroys itself. Both read definitions and progress from
 * the AchievementManager singleton.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AchievementPopup : MonoBehaviour
{
	public delegate void OnClose();

	public GameObject box;

	public Image boxFader;

	public GameObject imageOff;
	public GameObject imageOn;

	public Image imageOffIconMaskShadow;
	public Image imageOffIconMask;
	public Image imageOnIconShadow;
	public Image imageOnIcon;
	public Image imageFader;

	public Text labelTitle;

	public Text labelDescription;

	public Slider sliderProgress;
	public Text labelProgress;

	public Text labelUnlocked;

	public OnClose onClose;

	private AchievementDefinition data;

	/// <summary>
	/// Hidden achievements not yet completed show placeholder texts and no progress; otherwise the
	/// real texts, icons and, for non-Bool types, a zeroed slider are shown.
	/// </summary>
	public void Init(AchievementDefinition data)
	{
		this.data = data;

		labelUnlocked.enabled = false;

		AchievementProgress achievementProgress = null;
		if (Singleton<AchievementManager>.Get.achievementsProgress != null)
		{
			achievementProgress = Singleton<AchievementManager>.Get.achievementsProgress.Find(a => a.id == data.id);
		}

		if (data.hidden && (achievementProgress == null || !achievementProgress.completed))
		{
			labelTitle.text = "Secret achievement";
			labelDescription.text = "Unlock it to see description.";
			sliderProgress.gameObject.SetActive(false);
			labelProgress.gameObject.SetActive(false);
		}
		else
		{
			labelTitle.text = data.title;
			labelDescription.text = data.description;

			if (data.image != null)
			{
				imageOnIconShadow.sprite = data.image;
				imageOnIcon.sprite = data.image;
			}
			imageOnIcon.color = Color.white;

			if (data.mask != null)
			{
				imageOffIconMaskShadow.sprite = data.mask;
				imageOffIconMask.sprite = data.mask;
			}

			if (data.type == AchievementDefinition.Type.Bool)
			{
				sliderProgress.gameObject.SetActive(false);
				labelProgress.gameObject.SetActive(false);
			}
			else
			{
				sliderProgress.value = 0;
				sliderProgress.maxValue = data.endValue;
				labelProgress.text = "0/" + data.endValue;
			}
		}

		// Progress, when present, overrides the zeroed slider and picks the locked or unlocked
		// image; with no progress neither image state is set here.
		if (achievementProgress != null)
		{
			imageOff.SetActive(!achievementProgress.completed);
			imageOn.SetActive(achievementProgress.completed);

			if (data.type != AchievementDefinition.Type.Bool)
			{
				sliderProgress.value = achievementProgress.value;
				sliderProgress.maxValue = data.endValue;
				// For end value 10 and progress 4 the label reads 4/10.
				labelProgress.text = achievementProgress.value + "/" + data.endValue;
			}
		}
	}

	public void InitPopup(string id)
	{
		AchievementDefinition achievementDefinition = Singleton<AchievementManager>.Get.achievementsDefinition.Find(a => a.id == id);

		if (achievementDefinition != null)
		{
			box.SetActive(true);

			labelTitle.text = achievementDefinition.title;
			labelDescription.text = achievementDefinition.description;

			if (achievementDefinition.image != null)
			{
				imageOnIconShadow.sprite = achievementDefinition.image;
				imageOnIcon.sprite = achievementDefinition.image;
			}
			imageOnIcon.color = Color.white;

			if (achievementDefinition.mask != null)
			{
				imageOffIconMaskShadow.sprite = achievementDefinition.mask;
				imageOffIconMask.sprite = achievementDefinition.mask;
			}

			imageOff.SetActive(true);
			imageOn.SetActive(false);

			labelTitle.enabled = false;
			labelDescription.enabled = false;
			labelUnlocked.enabled = false;

			sliderProgress.gameObject.SetActive(false);
			labelProgress.gameObject.SetActive(false);

			Singleton<AudioManager>.Get.PlaySound(Main.Get.soundAchievement);
			RectTransform imageTransform = GetComponent<RectTransform>();
			// The popup starts square at 120 by 120 and widens to 600 over 0.3 seconds; texts stay
			// hidden until the widening ends.
			imageTransform.sizeDelta = new Vector2(120, 120);
			imageTransform.DOSizeDelta(new Vector2(600, 120), 0.3f).SetEase(Ease.Linear).OnComplete(() =>
			{
				labelTitle.enabled = true;
				labelDescription.enabled = true;
				labelUnlocked.enabled = true;
				// From makes the label fade in from transparent to its current alpha after half a
				// second.
				labelUnlocked.DOFade(0, 0.5f).From().SetDelay(0.5f);

				// Fading the overlay in covers the swap from locked to unlocked image, then it
				// fades out again.
				imageFader.DOFade(1.0f, 0.5f).OnComplete(() =>
				{
					imageOff.SetActive(false);
					imageOn.SetActive(true);
					imageFader.DOFade(0.0f, 0.5f).OnComplete(() =>
					{
						// The true argument makes the five-second wait ignore time scale.
						DOVirtual.DelayedCall(5.0f, () =>
						{
							boxFader.DOFade(1.0f, 0.5f).OnComplete(() =>
							{
								box.SetActive(false);
								boxFader.DOFade(0.0f, 0.5f).OnComplete(() =>
								{
									if (onClose != null)
									{
										onClose();
									}

									// onClose is raised before destruction so the listener can
									// remove its queue entry.
									Destroy(gameObject);
								});
							});
						}, true);
					});
				});
			});
		}
	}
}
