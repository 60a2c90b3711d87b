/*
 * Turns on navigation and selects its first element when opened; its close button is public so
 * other panels can attach a listener to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAwards : TPanel
{
	public static PanelAwards Get;

	public Button buttonClose;

	private NavigationGroup navGroup;

	private void Awake()
	{
		navGroup = GetComponent<NavigationGroup>();
	}

	public override void Init()
	{
		Get = this;
		base.Init();
	}

	public override void Open()
	{
		base.Open();
		navGroup.SetNavigation(true);
		navGroup.SelectFirst();
	}

	public override void Close()
	{
		base.Close();
	}
}
