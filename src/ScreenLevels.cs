/*
 * Builds the level browser each time it opens: one page per group of nbPuzzlesPerGroup puzzles,
 * laid side by side one screen width apart, one ButtonPuzzle per puzzle, and one small group
 * button per page. Selection is kept as a group index plus a position within that group. The flat
 * index group * nbPuzzlesPerGroup + position addresses buttonsPuzzles, which works because each
 * button's index equals its position in that list. Paging slides panelPuzzles sideways, and Close
 * destroys everything Open built, so Open and Close must alternate.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenLevels : TScreen
{
	public GameObject panelPuzzles;
	public Button buttonPrevGroup;
	public Button buttonNextGroup;
	public RectTransform groupBrowser;
	public RectTransform groupBrowserContent;
	public Button buttonPlay;
	public GameObject prefabButtonPuzzle;
	public GameObject prefabPuzzlesGroup;
	public GameObject prefabButtonPuzzlesGroup;
	public GameObject prefabPanelPuzzleInfo;

	/// <summary>
	/// Set elsewhere to a puzzle id; InitIndexes reads it once to preselect that puzzle, then
	/// clears it.
	/// </summary>
	public static string lastPuzzlePlayedId = null;
	public int nbPuzzlesPerGroup = 15;

	List<GameObject> groupsPuzzles;
	List<ButtonPuzzle> buttonsPuzzles;
	List<GameObject> buttonsPuzzlesGroup;
	int indexSelectedGroup;
	int indexSelectedPuzzleInGroup;
	PanelPuzzleInfo panelPuzzleInfo;
	float lastClickTime;

	NavigationGroup navGroup;
	public List<Selectable> selectables;

	public void Awake()
	{
		navGroup = GetComponent<NavigationGroup>();
		navGroup.enabled = false;
	}

	public override void Open()
	{
		base.Open();

		ParticlesManager.Get.Enable(true);
		PanelLogo.Get.Close();

		InitPanelPuzzles();

		WindowChange.instance.windowResizeEvent += OnDimensionsChange;
		Fader.Get.FadeOut(ColorManager.Get.mainColor, 1, 0f, null);
		UIController.Get.onPressB += OnPressB;
		UIController.Get.onPressLShoulder += OnPressLShoulder;
		UIController.Get.onPressRShoulder += OnPressRShoulder;
	}

	public override void Close()
	{
		UIController.Get.onPressB -= OnPressB;
		UIController.Get.onPressLShoulder -= OnPressLShoulder;
		UIController.Get.onPressRShoulder -= OnPressRShoulder;

		WindowChange.instance.windowResizeEvent -= OnDimensionsChange;
		Clean();
		base.Close();
	}

	/// <summary>
	/// A change in width breaks the one-screen-width spacing, so the pages and the panel offset are
	/// recomputed; at group 2 and width 1920 the panel sits at x = -3840.
	/// </summary>
	public void OnDimensionsChange()
	{
		for (int i = 0; i < groupsPuzzles.Count; i++)
			groupsPuzzles[i].transform.localPosition = new Vector2(Screen.width * i, 0);

		panelPuzzles.transform.localPosition = new Vector2(-Screen.width * indexSelectedGroup, panelPuzzles.transform.localPosition.y);
	}

	void InitPanelPuzzles()
	{
		PlayerManager.UpdatePuzzlesSolved();

		int nbPuzzles = PuzzleManager.puzzles.Length;
		// Ceiling division: 31 puzzles at 15 per group give 3 groups. Without bonus levels
		// unlocked, the count drops by one group.
		int nbGroup = Mathf.CeilToInt((float)nbPuzzles / nbPuzzlesPerGroup);
		if (!PlayerManager.profile.bonusLevelsUnlocked) nbGroup--;
		groupsPuzzles = new List<GameObject>();
		for (int i = 0; i < nbGroup; i++)
		{
			GameObject go = Instantiate(prefabPuzzlesGroup);
			go.transform.SetParent(panelPuzzles.transform);
			go.transform.localPosition = new Vector2(Screen.width * i, 0);

			groupsPuzzles.Add(go);
		}

		buttonsPuzzles = new List<ButtonPuzzle>();
		// iCount counts only the puzzles kept, so with bonus levels locked the skipped bonus
		// puzzles leave no gaps in button indexes or groups.
		int iCount = -1;
		for (int i = 0; i < nbPuzzles; i++)
		{
			if (!PlayerManager.profile.bonusLevelsUnlocked)
			{
				if (Array.Exists(Main.Get.bonusPuzzlesId, id => id == PuzzleManager.puzzles[i].id))
					continue;

				iCount++;

				int group = iCount / nbPuzzlesPerGroup;
				// The index is copied into a per-iteration local so that each click listener keeps
				// its own value.
				int tempIndexPuzzle = iCount;
				ButtonPuzzle buttonPuzzle = Instantiate(prefabButtonPuzzle).GetComponent<ButtonPuzzle>();
				buttonPuzzle.transform.SetParent(groupsPuzzles[group].transform);
				buttonPuzzle.Init(tempIndexPuzzle, PuzzleManager.puzzles[i]);
				buttonPuzzle.GetComponent<Button>().onClick.AddListener(() =>
				{
					OnClickButtonPuzzle(tempIndexPuzzle);
				});
				buttonPuzzle.screen = this;
				buttonsPuzzles.Add(buttonPuzzle);
			}
			else
			{
				int group = i / nbPuzzlesPerGroup;
				int tempIndexPuzzle = i;
				ButtonPuzzle buttonPuzzle = Instantiate(prefabButtonPuzzle).GetComponent<ButtonPuzzle>();
				buttonPuzzle.transform.SetParent(groupsPuzzles[group].transform);
				buttonPuzzle.Init(tempIndexPuzzle, PuzzleManager.puzzles[i]);
				buttonPuzzle.GetComponent<Button>().onClick.AddListener(() =>
				{
					OnClickButtonPuzzle(tempIndexPuzzle);
				});
				buttonPuzzle.screen = this;
				buttonsPuzzles.Add(buttonPuzzle);
			}
		}

		buttonsPuzzlesGroup = new List<GameObject>();
		for (int i = 0; i < nbGroup; i++)
		{
			int tempIndex = i;
			GameObject go = Instantiate(prefabButtonPuzzlesGroup);
			go.transform.SetParent(groupBrowserContent);
			go.GetComponent<Button>().onClick.AddListener(() =>
			{
				OnClickPuzzlesGroup(tempIndex);
			});

			buttonsPuzzlesGroup.Add(go);
		}
		
		// Width grows by 16 per group plus 16 per gap: 4 groups give 64 + 48 = 112. With a single
		// group the browser is hidden.
		groupBrowser.sizeDelta = Vector2.right * (nbGroup * 16 + (nbGroup - 1) * 16);
		groupBrowser.gameObject.SetActive(nbGroup > 1);

		InitIndexes();

		// Jumps straight to the chosen page without a tween, then applies the selection.
		// SelectGroup must run first because it rebuilds the navigation list that SelectPuzzle
		// selects from.
		panelPuzzles.transform.localPosition = new Vector2(-Screen.width * indexSelectedGroup, panelPuzzles.transform.localPosition.y);
		SelectGroup(indexSelectedGroup);
		SelectPuzzle(indexSelectedPuzzleInGroup);
	}

	void Clean()
	{
		// Listeners are removed before each object is destroyed, and the lists are nulled so the
		// next Open builds fresh ones.
		for (int i = 0; i < buttonsPuzzles.Count; i++)
		{
			buttonsPuzzles[i].GetComponent<Button>().onClick.RemoveAllListeners();
			Destroy(buttonsPuzzles[i].gameObject);
		}
		buttonsPuzzles.Clear();
		buttonsPuzzles = null;

		for (int i = 0; i < groupsPuzzles.Count; i++)
			Destroy(groupsPuzzles[i]);
		groupsPuzzles.Clear();
		groupsPuzzles = null;

		for (int i = 0; i < buttonsPuzzlesGroup.Count; i++)
		{
			buttonsPuzzlesGroup[i].GetComponent<Button>().onClick.RemoveAllListeners();
			Destroy(buttonsPuzzlesGroup[i]);
		}
		buttonsPuzzlesGroup.Clear();
		buttonsPuzzlesGroup = null;
	}

	void DeselectGroup(int index)
	{
		buttonsPuzzlesGroup[index].transform.DOScale(1, 0.2f);
	}

	/// <summary>
	/// Picks the starting puzzle in priority order: the last played id, then the first profile
	/// entry with a saved grid, then the first button with no profile entry, else index 0. The flat
	/// index is then split, so 37 at 15 per group gives group 2, position 7.
	/// </summary>
	void InitIndexes()
	{
		PuzzleStatus state;

		int indexPuzzle = -1;

		if (lastPuzzlePlayedId != null)
		{
			ButtonPuzzle buttonPuzzle = buttonsPuzzles.Find(b => b.data.id == lastPuzzlePlayedId);
			if (buttonPuzzle != null)
				indexPuzzle = buttonPuzzle.index;
			// Cleared even when no button matches, such as a bonus puzzle hidden because bonus
			// levels are locked.
			lastPuzzlePlayedId = null;
		}

		if (indexPuzzle == -1)
		{
			state = PlayerManager.profile.puzzles.Find(s => s.grid != null);
			if (state != null && state.grid != null)
			{
				ButtonPuzzle buttonPuzzle = buttonsPuzzles.Find(b => b.data.id == state.id);
				if (buttonPuzzle != null)
					indexPuzzle = buttonPuzzle.index;
			}
		}

		if (indexPuzzle == -1)
		{
			for (int i = 0; i < buttonsPuzzles.Count; i++)
			{
				state = PlayerManager.profile.puzzles.Find(s => s.id == buttonsPuzzles[i].data.id);
				if (state == null)
				{
					indexPuzzle = buttonsPuzzles[i].index;
					break;
				}
			}
		}

		if (indexPuzzle == -1)
			indexPuzzle = 0;

		indexSelectedGroup = indexPuzzle / nbPuzzlesPerGroup;
		indexSelectedPuzzleInGroup = indexPuzzle % nbPuzzlesPerGroup;
	}

	/// <summary>
	/// Clamps the position when the new group is the short last one: with 40 buttons, group 2 and
	/// position 12 give index 42, so the position drops by 3 to 9, the last button.
	/// </summary>
	void RecalculateIndexSelectedPuzzle()
	{
		int index = indexSelectedGroup * nbPuzzlesPerGroup + indexSelectedPuzzleInGroup;
		if (index > buttonsPuzzles.Count - 1)
			indexSelectedPuzzleInGroup -= index - (buttonsPuzzles.Count - 1);
	}

	void SelectGroup(int index)
	{
		// The selected group button is scaled to 2, and DeselectGroup scales it back to 1.
		buttonsPuzzlesGroup[index].transform.DOScale(2, 0.2f);

		navGroup.SetNavigation(false);
		navGroup.Clear();

		List<Selectable> selectables = new List<Selectable>();
		foreach (ButtonPuzzle buttonPuzzle in groupsPuzzles[index].GetComponentsInChildren<ButtonPuzzle>())
			selectables.Add(buttonPuzzle.GetComponent<Button>());
		
		// Navigation stays disabled here and is enabled by SelectPuzzle once a button is chosen,
		// so only the current page's buttons are navigable.
		navGroup.enabled = false;
		navGroup.selectables = selectables.ToArray();
		navGroup.SetNavigation(true);
	}

	void DeselectPuzzle(int indexInGroup)
	{
		int index = indexSelectedGroup * nbPuzzlesPerGroup + indexInGroup;
		buttonsPuzzles[index].Deselect();
	}

	void SelectPuzzle(int indexInGroup)
	{
		int index = indexSelectedGroup * nbPuzzlesPerGroup + indexInGroup;
		buttonsPuzzles[index].Select();

		navGroup.enabled = true;
		navGroup.selected = buttonsPuzzles[index].GetComponent<Button>();
		navGroup.selected.Select();

		ShowPuzzleInfo(index);
	}

	void ShowPuzzleInfo(int indexButton)
	{
		// Only one info panel exists at a time; the previous one is torn down before a new one is
		// built.
		if (panelPuzzleInfo != null)
		{
			panelPuzzleInfo.Destroy();
			Destroy(panelPuzzleInfo.gameObject);
		}
		
		panelPuzzleInfo = Instantiate(prefabPanelPuzzleInfo).GetComponent<PanelPuzzleInfo>();
		panelPuzzleInfo.transform.SetParent(transform);
		panelPuzzleInfo.transform.localPosition = new Vector2(0, 280);
		panelPuzzleInfo.Init(indexButton, buttonsPuzzles[indexButton].data);
		panelPuzzleInfo.ShiftIn(1, 0f, null);
		// Play is disabled for locked puzzles, which are read from the button's lock icon.
		buttonPlay.interactable = !buttonsPuzzles[indexButton].iconLock.activeSelf;
	}

	public void OnClickButtonPuzzle(int indexButton)
	{
		// With a mouse, the first click selects and a second click on the same button within 0.3 s
		// plays it if it is unlocked. Other input plays on click, because selection already
		// follows navigation through OnSelectButtonPuzzle.
		if (UIController.Get.inputType == UIController.InputType.Mouse)
		{
			int indexInGroup = indexButton % nbPuzzlesPerGroup;
			if (indexSelectedPuzzleInGroup != indexInGroup)
			{
				lastClickTime = Time.time;
				DeselectPuzzle(indexSelectedPuzzleInGroup);
				indexSelectedPuzzleInGroup = indexInGroup;
				SelectPuzzle(indexSelectedPuzzleInGroup);
			}
			else
			{
				if (Time.time - lastClickTime < 0.3f && !buttonsPuzzles[indexButton].iconLock.activeSelf)
					OnClickPlay();
				lastClickTime = Time.time;
			}
		}
		else
		{
			if (!buttonsPuzzles[indexButton].iconLock.activeSelf)
				OnClickPlay();
		}
	}

	public void OnSelectButtonPuzzle(int indexButton)
	{
		// Called by ButtonPuzzle.OnSelect for non-mouse input, keeping the stored position in step
		// with navigation focus.
		DeselectPuzzle(indexSelectedPuzzleInGroup);
		indexSelectedPuzzleInGroup = indexButton % nbPuzzlesPerGroup;
		SelectPuzzle(indexSelectedPuzzleInGroup);
	}

	public void OnClickPuzzlesGroup(int index)
	{
		// The old puzzle and group are deselected before indexSelectedGroup changes, because
		// DeselectPuzzle computes its flat index from the current group.
		DeselectPuzzle(indexSelectedPuzzleInGroup);
		DeselectGroup(indexSelectedGroup);
		indexSelectedGroup = index;
		panelPuzzles.transform.DOLocalMoveX(-Screen.width * indexSelectedGroup, 0.5f);
		SelectGroup(indexSelectedGroup);

		RecalculateIndexSelectedPuzzle();
		SelectPuzzle(indexSelectedPuzzleInGroup);
	}

	public void OnClickPrevGroup()
	{
		// Bounds are checked here, so extra shoulder presses or scroll ticks at the first group do
		// nothing; OnClickNextGroup does the same at the last.
		if (indexSelectedGroup > 0)
		{
			DeselectPuzzle(indexSelectedPuzzleInGroup);
			DeselectGroup(indexSelectedGroup);
			indexSelectedGroup--;
			panelPuzzles.transform.DOLocalMoveX(-Screen.width * indexSelectedGroup, 0.5f);
			SelectGroup(indexSelectedGroup);

			RecalculateIndexSelectedPuzzle();
			SelectPuzzle(indexSelectedPuzzleInGroup);
		}
	}

	public void OnClickNextGroup()
	{
		if (indexSelectedGroup < groupsPuzzles.Count - 1)
		{
			DeselectPuzzle(indexSelectedPuzzleInGroup);
			DeselectGroup(indexSelectedGroup);
			indexSelectedGroup++;
			panelPuzzles.transform.DOLocalMoveX(-Screen.width * indexSelectedGroup, 0.5f);
			SelectGroup(indexSelectedGroup);

			RecalculateIndexSelectedPuzzle();
			SelectPuzzle(indexSelectedPuzzleInGroup);
		}
	}

	void Update()
	{
		// Scrolling up pages back and scrolling down pages forward; each frame with scroll input
		// moves at most one group.
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll > 0)
			OnClickPrevGroup();
		else if (scroll < 0)
			OnClickNextGroup();
	}

	public void OnClickPlay()
	{
		navGroup.Clear();

		int indexButton = indexSelectedGroup * nbPuzzlesPerGroup + indexSelectedPuzzleInGroup;
		// The chosen puzzle is handed over through PuzzleManager.currentSPuzzle before
		// ScreenPuzzle opens, with random mode turned off.
		PuzzleManager.currentSPuzzle = buttonsPuzzles[indexButton].data;

		Main.Get.randomMode = false;

		Close();
		ScreenManager.Open("ScreenPuzzle");
	}

	public void OnClickBack()
	{
		navGroup.Clear();

		Close();
		ScreenManager.Open("ScreenMain");
	}

	void OnPressB()
	{
		// When KonamiCode.Get.done is set, the press only clears the flag and the screen stays
		// open.
		if (KonamiCode.Get.done)
		{
			KonamiCode.Get.done = false;
			return;
		}

		AudioManager.Get.PlaySound(Main.Get.soundClick);
		OnClickBack();
	}

	void OnPressLShoulder()
	{
		OnClickPrevGroup();
	}

	void OnPressRShoulder()
	{
		OnClickNextGroup();
	}

	public void OnClickSettings()
	{
		navGroup.SetNavigation(false);
		// The B and shoulder handlers are removed while the settings panel is open, so those
		// buttons neither page nor leave this screen behind it; OnCloseSettings adds them back.
		UIController.Get.onPressB -= OnPressB;
		UIController.Get.onPressLShoulder -= OnPressLShoulder;
		UIController.Get.onPressRShoulder -= OnPressRShoulder;
		
		PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
		PanelGeneral.Get.Open();
	}

	public void OnCloseSettings()
	{
		// Removing the listener stops repeated opens from stacking calls on the shared close
		// button.
		PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
		
		navGroup.SetNavigation(true);
		navGroup.selected.Select();
		UIController.Get.onPressB += OnPressB;
		UIController.Get.onPressLShoulder += OnPressLShoulder;
		UIController.Get.onPressRShoulder += OnPressRShoulder;
	}

	public void OnClickShuffle()
	{
		navGroup.SetNavigation(false);
		PanelShuffle.Get.buttonBack.onClick.AddListener(OnCloseShuffle);
		PanelShuffle.Get.Open();
	}

	public void OnCloseShuffle()
	{
		PanelShuffle.Get.buttonBack.onClick.RemoveListener(OnCloseShuffle);
		
		navGroup.SetNavigation(true);
		navGroup.selected.Select();
	}
}
