/*
 * Shows one of two tab groups, settings or info, with a button that switches to the hidden group
 * while the button for the visible group is hidden. The plain Open shows settings with its first
 * tab on. The other overload shows the requested group and turns on the tab whose button name
 * matches the requested tab. Close closes the group that is showing and saves the player profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGeneral : TPanel
{
	public enum Group
	{
		Settings,
		Info
	}

    public enum Tab
	{
		Hints,
		Gameplay,
		Video,
		Audio,
		Controls,
		Awards
    }

    public static PanelGeneral Get;

    public Image background;
    public Text caption;
    public GroupTabs groupSettings;
    public GroupTabs groupInfo;
    public Button buttonSettings;
	public Button buttonInfo;
	public Button buttonClose;

	public NavigationGroup navGroup { get; private set; }

	public override void Init()
    {
        Get = this;
		navGroup = GetComponent<NavigationGroup>();

		base.Init();

		InitGroups();
	}

	public override void Open()
    {
        base.Open();

		navGroup.SetNavigation(true);
		OnClickSettings();
		// Turns on the first settings tab on every plain Open, whatever tab was on last time.
		groupSettings.tabs[0].button.toggle.isOn = true;
		navGroup.SelectFirst();
	}

	public void Open(Group group, Tab tab)
	{
		base.Open();

		navGroup.SetNavigation(true);

		switch (group)
		{
			case Group.Settings:
				OnClickSettings();
				// Tabs are matched by their button's GameObject name. A tab that belongs to the
				// other group, such as Controls with Settings, matches nothing and leaves the
				// group's tabs unchanged.
				for (int i = 0; i < groupSettings.tabs.Length; i++)
				{
					if (tab == Tab.Hints && groupSettings.tabs[i].button.name == "PToggleHints")
					{
						groupSettings.tabs[i].button.toggle.isOn = true;
					}
					else if (tab == Tab.Gameplay && groupSettings.tabs[i].button.name == "PToggleGame")
					{
						groupSettings.tabs[i].button.toggle.isOn = true;
					}
					else if (tab == Tab.Video && groupSettings.tabs[i].button.name == "PToggleGraphics")
					{
						groupSettings.tabs[i].button.toggle.isOn = true;
					}
					else if (tab == Tab.Audio && groupSettings.tabs[i].button.name == "PToggleAudio")
					{
						groupSettings.tabs[i].button.toggle.isOn = true;
					}
				}
				break;
			case Group.Info:
				OnClickInfo();
				for (int i = 0; i < groupInfo.tabs.Length; i++)
				{
					if (tab == Tab.Controls && groupInfo.tabs[i].button.name == "PToggleControls")
					{
						groupInfo.tabs[i].button.toggle.isOn = true;
					}
					else if (tab == Tab.Awards && groupInfo.tabs[i].button.name == "PToggleAwards")
					{
						groupInfo.tabs[i].button.toggle.isOn = true;
					}
				}
				break;
		}

		navGroup.SelectFirst();
	}

	public override void Close()
    {
        base.Close();

		// The Settings button is visible only while the info group is showing, because OnClickInfo
		// activates it, so that group is the one closed.
		if (buttonSettings.gameObject.activeSelf)
		{
			groupInfo.Close();
		}
		else
		{
			groupSettings.Close();
		}

		PlayerManager.Save();
	}

	public void OnClickSettings()
	{
		caption.text = "OPTIONS";
		buttonSettings.gameObject.SetActive(false);
		buttonInfo.gameObject.SetActive(true);

		groupSettings.Open();
		groupInfo.Close();
		// Focus moves to a fixed index in the navigation group's selectables, so reordering them
		// changes which element gets focus after a switch.
		navGroup.selectables[2].Select();
	}

	public void OnClickInfo()
	{
		caption.text = "INFORMATION";
		buttonSettings.gameObject.SetActive(true);
		buttonInfo.gameObject.SetActive(false);

		groupSettings.Close();
		groupInfo.Open();
		navGroup.selectables[1].Select();
	}

	/// <summary>
	/// Starting state is settings shown and info hidden, with only the Info button available.
	/// </summary>
	private void InitGroups()
	{
		groupSettings.Init();
		groupSettings.gameObject.SetActive(true);

		groupInfo.Init();
		groupInfo.gameObject.SetActive(false);

		buttonSettings.gameObject.SetActive(false);
		buttonInfo.gameObject.SetActive(true);
	}
}
