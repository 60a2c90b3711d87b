/*
 * Slot selection screen. Open resets the ready count, hides the prompt label at once and calls
 * Init on every slot button. The prompt fades in over 0.7 seconds once OnSlotReady has been called
 * three times.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenProfiles : TScreen {

	public Text labelSelectSlot;
	public PButtonSlot[] buttonSlots;

	public NavigationGroup navGroup {
		get;
		private set;
	}

	private int nbSlotsReady;
	private float speedTextFade = 0.7f;

	public void Awake () {
		navGroup = GetComponent<NavigationGroup>();
	}

	public override void Open () {
		base.Open ();

		nbSlotsReady = 0;

		labelSelectSlot.DOFade (0f, 0f);

		//profiles
		for (int i = 0; i < buttonSlots.Length; i++)
            buttonSlots[i].Init();

		if(navGroup != null)
			navGroup.selected.Select ();
	}

	public override void Close () {
		base.Close ();
	}

	public void OnSlotReady () {
		nbSlotsReady++;
		// The test is == 3 rather than the slot array length, so a fourth call does not fade again
		// and fewer than three slots never show the prompt.
		if(nbSlotsReady == 3) {
			labelSelectSlot.DOFade (1f, speedTextFade);
		}
	}

	public void OnSlotClicked () {
		labelSelectSlot.DOFade (0f, speedTextFade);
	}

	public void OnSlotMoved () {
		Close ();
		ScreenManager.Open ("ScreenMain");
	}

	public void OnClickSettings () {
		navGroup.SetNavigation (false);
		PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
		PanelGeneral.Get.Open ();
	}

	public void OnCloseSettings () {
		PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
		navGroup.SetNavigation (true);
		navGroup.selected.Select();
	}
}
