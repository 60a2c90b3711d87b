/*
 * Lists one popup per achievement definition, built each time the panel opens and destroyed each
 * time it closes. Open enables navigation, routes the B and Escape inputs to the back action, then
 * fills the list. Close clears the list, unsubscribes those inputs and closes the base panel, so
 * each Open is matched by one set of subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelAchievements : TPanel 
{
	public static PanelAchievements Get;

	public NavigationGroup navGroup { get; private set; }

	public GameObject prefabAchievementPopup;
	public Transform content;
	public Button buttonBack;
	public Text textDemo;

	private List<AchievementPopup> elements;

	public void Start()
	{
		textDemo.enabled = false;
	}

	public override void Init()
	{
		navGroup = GetComponent<NavigationGroup>();

		Get = this;
		base.Init();
	}

	public override void Open()
	{
		base.Open();

		navGroup.SetNavigation(true);
		navGroup.SelectFirst();

        Singleton<UIController>.Get.onPressB += OnPressBack;
        Singleton<UIController>.Get.onPressEscape += OnPressBack;

        InitList();
	}

	public override void Close()
	{
		ClearList();

        Singleton<UIController>.Get.onPressB -= OnPressBack;
        Singleton<UIController>.Get.onPressEscape -= OnPressBack;

        base.Close();
	}

	public void OnClickBack()
	{
		Close();
	}

    /// <summary>
    /// Plays the click sound and resets the selection to the first element before closing, so the
    /// next Open starts from a known selection.
    /// </summary>
    private void OnPressBack()
	{
        Singleton<AudioManager>.Get.PlaySound(Main.Get.soundClick);
        navGroup.SelectFirst();
        OnClickBack();
    }

    private void InitList()
	{
		elements = new List<AchievementPopup>();
		for (int i = 0; i < Singleton<AchievementManager>.Get.achievementsDefinition.Count; i++)
		{
			AchievementPopup element = Instantiate(prefabAchievementPopup).GetComponent<AchievementPopup>();
			element.Init(Singleton<AchievementManager>.Get.achievementsDefinition[i]);
			element.transform.SetParent(content);

			elements.Add(element);
		}

		// Content height is 130 pixels per popup plus 10; 12 definitions give 1570. Resetting the
		// position scrolls the list back to its start.
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Singleton<AchievementManager>.Get.achievementsDefinition.Count * 130 + 10);
		content.GetComponent<RectTransform>().localPosition = Vector2.zero;
	}

	private void ClearList()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			Destroy(elements[i].gameObject);
		}
		elements.Clear();
		// The list exists only between Open and Close.
		elements = null;
	}
}
