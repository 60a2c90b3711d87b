/*
 * Shows one puzzle in the level browser. A solved puzzle gets a pixel thumbnail and award icons;
 * otherwise it gets a question mark and, by the unlock rule, a lock. It keeps its flat index and
 * data for ScreenLevels, forwards non-mouse focus to it, and tints its background when the main
 * color changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonPuzzle : MonoBehaviour
{
	public GameObject picture;
	public GameObject iconQuestionMark;
	public Image background;
	public RawImage image;
	public Image imageBorder;
	public Image focus;
	public GameObject iconLock;
	public GameObject iconDisk;
	public GameObject groupAwards;
	public GameObject[] iconsAwards;

	[HideInInspector]
	public ScreenLevels screen;

	public int index { get; private set; }
	public SPuzzleData data { get; private set; }

	Texture2D texture;

	public void Start()
	{
		ColorManager.Get.onMainColorChangedEvent.AddListener(ColorChanged);
	}

	public void Init(int index, SPuzzleData data)
	{
		this.index = index;
		this.data = data;

		iconLock.SetActive(false);
		iconQuestionMark.SetActive(false);

		if (PlayerManager.profile.puzzles == null) print("oups");
		PuzzleStatus puzzleState = PlayerManager.profile.puzzles.Find(p => p.id == data.id);

		if (puzzleState != null && puzzleState.resolved)
		{
			ShowAwards(puzzleState);
			ShowPicture();
		}
		else
		{
			picture.SetActive(false);
			iconQuestionMark.SetActive(true);
			groupAwards.SetActive(false);

			// Puzzles below index 150 unlock ten ahead of the solved count: with 12 solved,
			// unsolved puzzles at index 22 or higher are locked. From index 150 on, all stay
			// locked until 150 puzzles are solved, and then the same ten-ahead rule applies.
			if (index < 150)
			{
				if (index >= PlayerManager.puzzlesSolved.Count + 10)
					iconLock.SetActive(true);
			}
			else
			{
				if (PlayerManager.puzzlesSolved.Count < 150)
					iconLock.SetActive(true);
				else
				{
					if (index >= PlayerManager.puzzlesSolved.Count + 10)
						iconLock.SetActive(true);
				}
			}
		}

		focus.gameObject.SetActive(false);
		
		iconDisk.SetActive(puzzleState != null && puzzleState.grid != null);
	}

	public void OnSelect(BaseEventData data)
	{
		if (UIController.Get.inputType != UIController.InputType.Mouse)
			screen.OnSelectButtonPuzzle(index);
	}

	public void Deselect()
	{
		focus.gameObject.SetActive(false);
	}

	public void Select()
	{
		focus.gameObject.SetActive(true);
		
		// For mouse input the EventSystem selection is cleared, so only the focus image marks the
		// choice.
		if (UIController.Get.inputType == UIController.InputType.Mouse)
			EventSystem.current.SetSelectedGameObject(null);
	}

	void ShowAwards(PuzzleStatus puzzleState)
	{
		groupAwards.SetActive(true);

		iconsAwards[0].SetActive(true);
		// The first award is always shown for a solved puzzle; the second needs nbAwards above 1
		// and the third above 2.
		iconsAwards[1].SetActive(puzzleState.nbAwards > 1);
		iconsAwards[2].SetActive(puzzleState.nbAwards > 2);
	}

	void ShowPicture()
	{
		picture.SetActive(true);

		texture = new Texture2D(data.width, data.height, TextureFormat.ARGB32, false);

		for (int y = 0; y < data.height; y++)
			for (int x = 0; x < data.width; x++)
				texture.SetPixel(x, data.height - y - 1, data.colors[y * data.width + x]);

		texture.filterMode = FilterMode.Point;
		texture.Apply(false);

		image.texture = texture;

		// The longer side is scaled to 100 units: a 20 by 10 puzzle gives p = 5, an image of 100
		// by 50 and a border of 102 by 52.
		float p = data.width >= data.height ? 100f / data.width : 100f / data.height;

		image.rectTransform.sizeDelta = new Vector2(p * data.width, p * data.height);
		imageBorder.rectTransform.sizeDelta = new Vector2(p * data.width + 2, p * data.height + 2);
	}

	void OnDestroy()
	{
		if (ColorManager.Get != null)
			ColorManager.Get.onMainColorChangedEvent.RemoveListener(ColorChanged);
		Destroy(texture);
	}

	void ColorChanged(Color newColor)
	{
		background.color = newColor;
	}
}
