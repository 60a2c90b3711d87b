/*
 * Turns each unlock event from the manager into a popup, stacking popups upward by queue size; any
 * popup closing removes the oldest queue entry.
 */
using System.Collections;
using UnityEngine;

public class AchievementListener : MonoBehaviour
{
	public GameObject prefabAchievementPopup;

	private Queue popups;

	public string testId = "A01";

	private void Start()
	{
		Singleton<AchievementManager>.Get.onUnlock += OnUnlock;

		popups = new Queue();
	}

	private void OnUnlock(string id)
	{
		AchievementPopup popup = Instantiate<GameObject>(prefabAchievementPopup).GetComponent<AchievementPopup>();
		popup.transform.SetParent(transform);
		// Two popups already queued gives y = 80 + 140 × 2 = 360.
		popup.transform.position = new Vector2(Screen.width / 2, 80 + (140 * popups.Count));
		popup.InitPopup(id);
		popup.onClose += OnClosePopup;
		popups.Enqueue(popup);
	}

	private void OnClosePopup()
	{
		popups.Dequeue();
	}
}
