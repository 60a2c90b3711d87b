/*
 * Fills one entry of a puzzle list: the puzzle's size and tag color always show, and the rest
 * depends on whether the current profile has solved it. A solved puzzle shows its pixel picture,
 * title, tag and best time; an unsolved one shows a question mark and a masked title. Init
 * subscribes to events on the hints and game settings tabs so the tag and time refresh live, and
 * Destroy removes those handlers and frees the texture, so each Init needs a matching Destroy.
 * FadeOut, FadeIn and ShiftIn run DOTween alpha tweens over every graphic the panel holds.
 */
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelPuzzleInfo : MonoBehaviour 
{
	public Image background;
	public Image border;
	public GameObject iconQuestionMark;
	public GameObject picture;
	public RawImage image;
	public Text textId;
	public Text textTitle;
	public Text textSize;
	public Text textTime;
	public Text textTag;
	public Image colorTag;
	public Image colorTagBorder;
	public Image questionMarkShadow;
	public Image questionMarkImage;
	public Image pictureBorder;
	public Image pictureBackground;
	public RawImage pictureImage;

	public bool InProgress { get; private set; }

	private SPuzzleData data;
	private PuzzleStatus puzzleState;
	private Texture2D texture;

	public void Init (int indexButton, SPuzzleData data) 
	{
		this.data = data;

		// The rich-text color tag tints only the word PUZZLE, so a 15 by 10 puzzle reads "PUZZLE
		// 15 x 10".
		textId.text = "<color=#FFAE00FF>PUZZLE</color> " + data.width + " x " + data.height;
		colorTag.color = data.backgroundColor;

		var profile = PlayerManager.data.profiles[PlayerManager.data.currentProfile];
		// Find yields null when the profile has no entry for this puzzle, and the code below
		// treats that as unsolved and not started.
		puzzleState = profile.puzzles.Find (p => p.id == data.id);

		if (puzzleState != null && puzzleState.resolved) 
		{
			iconQuestionMark.SetActive (false);
			picture.SetActive (true);

			textTitle.text = data.title;
			textTag.text = data.tag;

			textTime.gameObject.SetActive(true);
			textTime.text = FormatTime (puzzleState.bestTime);
			// The PlayerPrefs key "ShowTime" defaults to 1, so the time shows unless the stored
			// value is 0 or less.
			textTime.gameObject.SetActive(PlayerPrefs.GetInt("ShowTime", 1) > 0);

			InitPicture(data);
		}
		else 
		{
			iconQuestionMark.SetActive (true);
			picture.SetActive (false);

			// Each non-whitespace character becomes "?" while spaces stay, so word lengths still
			// show: "Red Fox" becomes "??? ???".
			textTitle.text = new Regex (@"\S").Replace (data.title, "?");
			// For unsolved puzzles the tag appears only while the profile's themeShown flag is on.
			textTag.text = PlayerManager.profile.themeShown ? data.tag : string.Empty;

			textTime.gameObject.SetActive (false);
			image.enabled = false;
		}

		// A saved grid marks the puzzle as started, whether or not it is solved.
		InProgress = puzzleState == null ? false : puzzleState.grid != null;

		(PanelGeneral.Get.groupSettings.tabs[0].panel as TabHints).onUpdateHints += OnUpdateHints;
		(PanelGeneral.Get.groupSettings.tabs[1].panel as TabGame).onUpdateSettingsGame += OnUpdateSettingsGame;
	}

	/// <summary>
	/// Builds one texture pixel per puzzle cell from data.colors, which is read row-major with row
	/// 0 at the top.
	/// </summary>
	public void InitPicture(SPuzzleData data) 
	{
		texture = new Texture2D(data.width, data.height, TextureFormat.ARGB32, false);

		for (int i = 0; i < data.height; i++)
			for (int j = 0; j < data.width; j++)
				texture.SetPixel(j, data.height - i - 1, data.colors[i * data.width + j]);

		// Point filtering keeps each cell a hard-edged square when the small texture is scaled up.
		texture.filterMode = FilterMode.Point;
		// Apply uploads the SetPixel changes; without it the image would not show the new pixels.
		texture.Apply(false);
		
		image.texture = texture;
		// Scales the longer side to 100 units and keeps the aspect ratio: a 20 x 10 puzzle gets
		// size 5, so the image is 100 x 50 and the border 102 x 52, one unit wider on each side.
		float size = data.width >= data.height ? 100f / data.width : 100f / data.height;
		image.rectTransform.sizeDelta = new Vector2(size * data.width, size * data.height);
		pictureBorder.rectTransform.sizeDelta = new Vector2(size * data.width + 2, size * data.height + 2);
		
		image.enabled = true;
	}

	/// <summary>
	/// Turns seconds into HH:MM:SS. For example, 3725 gives 01:02:05. Hours do not wrap, so they
	/// can run past two digits.
	/// </summary>
	private string FormatTime(float time) 
	{	
		return string.Format("{0:00}:{1:00}:{2:00}", Mathf.Floor(time / 3600f), Mathf.Floor(time / 60f) % 60f, Mathf.Floor(time) % 60f);
	}

	/// <summary>
	/// Every tween shares the same duration and delay, so all end together, and action runs once,
	/// from the border tween's completion.
	/// </summary>
	public void FadeOut(float duration, float delay = 0, TweenCallback action = null) 
	{
		pictureBackground.DOFade(  0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		pictureImage.DOFade(  0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		pictureBorder.DOFade( 0, duration).SetEase(Ease.InCubic).SetDelay(delay);

		questionMarkShadow.DOFade( 0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		questionMarkImage.DOFade(  0, duration).SetEase(Ease.InCubic).SetDelay(delay);

		textId.DOFade(   0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		textTitle.DOFade(0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		textSize.DOFade( 0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		textTime.DOFade( 0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		textTag.DOFade(  0, duration).SetEase(Ease.InCubic).SetDelay(delay);

		colorTag.DOFade(       0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		colorTagBorder.DOFade( 0, duration).SetEase(Ease.InCubic).SetDelay(delay);

		background.DOFade( 0, duration).SetEase(Ease.InCubic).SetDelay(delay);
		border.DOFade(     0, duration).SetEase(Ease.InCubic).SetDelay(delay).OnComplete(() => { if (action != null) action(); });
	}

	/// <summary>
	/// Background, question mark shadow and picture background fade back to the alpha they had on
	/// entry; every other graphic fades to 1.
	/// </summary>
	public void FadeIn(float duration, float delay = 0, TweenCallback action = null) 
	{
		var ease = Ease.OutQuad;

		// These alphas must be read before the resets below set them to 0, or those three graphics
		// would fade to 0. A call right after a finished FadeOut therefore leaves them invisible.
		var pBackground = background.color.a;
		var pQuestionMarkShadow = questionMarkShadow.color.a;
		var pPicture = pictureBackground.color.a;

		textId.color     = new Color(textId.color.r,   textId.color.g,   textId.color.b,   0);
		textTitle.color  = new Color(textTitle.color.r,  textTitle.color.g,  textTitle.color.b,  0);
		textSize.color   = new Color(textSize.color.r,  textSize.color.g,  textSize.color.b,  0);
		textTime.color   = new Color(textTime.color.r,  textTime.color.g,  textTime.color.b,  0);
		textTag.color    = new Color(textTag.color.r,    textTag.color.g,    textTag.color.b,    0);

		colorTag.color       = new Color(colorTag.color.r,       colorTag.color.g,       colorTag.color.b,       0);
		colorTagBorder.color = new Color(colorTagBorder.color.r, colorTagBorder.color.g, colorTagBorder.color.b, 0);

		background.color = new Color(background.color.r, background.color.g, background.color.b, 0);
		border.color     = new Color(border.color.r,     border.color.g,     border.color.b,     0);
		
		questionMarkShadow.color = new Color(questionMarkShadow.color.r, questionMarkShadow.color.g, questionMarkShadow.color.b, 0);
		questionMarkImage.color  = new Color(questionMarkImage.color.r,  questionMarkImage.color.g,  questionMarkImage.color.b,  0);

		pictureBackground.color = new Color(pictureBackground.color.r, pictureBackground.color.g, pictureBackground.color.b, 0);
		pictureImage.color      = new Color(pictureImage.color.r,      pictureImage.color.g,      pictureImage.color.b,      0);
		pictureBorder.color     = new Color(pictureBorder.color.r,     pictureBorder.color.g,     pictureBorder.color.b,     0);

		pictureBackground.DOFade(pPicture,   duration).SetEase(Ease.InCubic).SetDelay(delay);
		pictureImage.DOFade(1,      duration).SetEase(ease).SetDelay(delay);
		pictureBorder.DOFade(1,     duration).SetEase(ease).SetDelay(delay);

		
		questionMarkShadow.DOFade(pQuestionMarkShadow, duration).SetEase(Ease.InCubic).SetDelay(delay);
		questionMarkImage.DOFade(1,       duration).SetEase(ease).SetDelay(delay);

		textId.DOFade(1,   duration).SetEase(ease).SetDelay(delay);
		textTitle.DOFade(1,duration).SetEase(ease).SetDelay(delay);
		textSize.DOFade(1, duration).SetEase(ease).SetDelay(delay);
		textTime.DOFade(1, duration).SetEase(ease).SetDelay(delay);
		textTag.DOFade(1,  duration).SetEase(ease).SetDelay(delay);

		colorTag.DOFade(1,       duration).SetEase(ease).SetDelay(delay);
		colorTagBorder.DOFade(1, duration).SetEase(ease).SetDelay(delay);

		background.DOFade(pBackground,   duration).SetEase(ease).SetDelay(delay);
		border.DOFade(1,    duration).SetEase(ease).SetDelay(delay).OnComplete(() => { if (action != null) action(); });
	}

	/// <summary>
	/// Runs the same fades as FadeIn while sliding the panel in from 100 units to the right. Here
	/// action hangs on the slide tween, not on the border fade.
	/// </summary>
	public void ShiftIn(float duration, float delay = 0, TweenCallback action = null) 
	{
		// The resting position is captured before the offset so the tween returns the panel to it.
		Vector3 position = GetComponent<RectTransform>().anchoredPosition;
		GetComponent<RectTransform>().anchoredPosition = position + Vector3.right * 100;
		GetComponent<RectTransform>().DOAnchorPosX(position.x, duration).SetDelay(delay).OnComplete(() => { if (action != null) action(); });

		var ease = Ease.OutQuad;

		var pBackground = background.color.a;
		var pQuestionMarkShadow = questionMarkShadow.color.a;
		var pPicture = pictureBackground.color.a;

		textId.color     = new Color(textId.color.r,   textId.color.g,   textId.color.b,   0);
		textTitle.color  = new Color(textTitle.color.r,  textTitle.color.g,  textTitle.color.b,  0);
		textSize.color   = new Color(textSize.color.r,  textSize.color.g,  textSize.color.b,  0);
		textTime.color   = new Color(textTime.color.r,  textTime.color.g,  textTime.color.b,  0);
		textTag.color    = new Color(textTag.color.r,    textTag.color.g,    textTag.color.b,    0);

		colorTag.color       = new Color(colorTag.color.r,       colorTag.color.g,       colorTag.color.b,       0);
		colorTagBorder.color = new Color(colorTagBorder.color.r, colorTagBorder.color.g, colorTagBorder.color.b, 0);

		background.color = new Color(background.color.r, background.color.g, background.color.b, 0);
		border.color     = new Color(border.color.r,     border.color.g,     border.color.b,     0);

		questionMarkShadow.color = new Color(questionMarkShadow.color.r, questionMarkShadow.color.g, questionMarkShadow.color.b, 0);
		questionMarkImage.color  = new Color(questionMarkImage.color.r,  questionMarkImage.color.g,  questionMarkImage.color.b,  0);

		pictureBackground.color = new Color(pictureBackground.color.r, pictureBackground.color.g, pictureBackground.color.b, 0);
		pictureImage.color      = new Color(pictureImage.color.r,      pictureImage.color.g,      pictureImage.color.b,      0);
		pictureBorder.color     = new Color(pictureBorder.color.r,     pictureBorder.color.g,     pictureBorder.color.b,     0);

		pictureBackground.DOFade(pPicture,   duration).SetEase(Ease.InCubic).SetDelay(delay);
		pictureImage.DOFade(1,      duration).SetEase(ease).SetDelay(delay);
		pictureBorder.DOFade(1,     duration).SetEase(ease).SetDelay(delay);

		
		questionMarkShadow.DOFade(pQuestionMarkShadow, duration).SetEase(Ease.InCubic).SetDelay(delay);
		questionMarkImage.DOFade(1,       duration).SetEase(ease).SetDelay(delay);

		textId.DOFade(1,   duration).SetEase(ease).SetDelay(delay);
		textTitle.DOFade(1,duration).SetEase(ease).SetDelay(delay);
		textSize.DOFade(1, duration).SetEase(ease).SetDelay(delay);
		textTime.DOFade(1, duration).SetEase(ease).SetDelay(delay);
		textTag.DOFade(1,  duration).SetEase(ease).SetDelay(delay);

		colorTag.DOFade(1,       duration).SetEase(ease).SetDelay(delay);
		colorTagBorder.DOFade(1, duration).SetEase(ease).SetDelay(delay);

		background.DOFade(pBackground,   duration).SetEase(ease).SetDelay(delay);
		border.DOFade(1,    duration).SetEase(ease).SetDelay(delay);
	}

	public void Show() {}

	public void Hide() {}

	/// <summary>
	/// Clears the references, destroys the generated texture and removes the handlers Init added,
	/// so the settings tabs stop calling into this panel.
	/// </summary>
	public void Destroy() 
	{
		data = null;
		puzzleState = null;
		Destroy(texture);
		texture = null;

		(PanelGeneral.Get.groupSettings.tabs[0].panel as TabHints).onUpdateHints -= OnUpdateHints;
		(PanelGeneral.Get.groupSettings.tabs[1].panel as TabGame).onUpdateSettingsGame -= OnUpdateSettingsGame;
	}

	/// <summary>
	/// Reapplies Init's tag rule when hint settings change: solved puzzles always show the tag, and
	/// unsolved ones follow themeShown.
	/// </summary>
	public void OnUpdateHints() 
	{
		if (puzzleState != null && puzzleState.resolved) 
		{
			textTag.text = data.tag;
		}
		else 
		{
			textTag.text = PlayerManager.profile.themeShown ? data.tag : string.Empty;
		}
	}

	public void OnUpdateSettingsGame() 
	{
		// Reapplies the "ShowTime" preference with the same default of 1 as Init.
		textTime.gameObject.SetActive(PlayerPrefs.GetInt("ShowTime", 1) > 0);
	}
}
