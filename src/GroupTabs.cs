/*
 * Switches between a set of tab panels, one visible at a time, driven by the tab toggle buttons
 * and the controller shoulder buttons. Init only records the static instance and marks the tabs as
 * not set up. The first Open wires each button's OnToggleOn to OnClickTab, hides and initializes
 * every panel, and shows tab 0. Every Open reopens the current tab and subscribes to the shoulder
 * events, which Close unsubscribes.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class GroupTabs : MonoBehaviour
{
    public static GroupTabs Get;

    public Tabs[] tabs;

    private int currentTabIndex;
    private bool tabsInitialized;

    public void Init()
    {
        Get = this;

        tabsInitialized = false;
    }

    public void InitTabs()
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // Copies the loop variable so that each lambda captures its own index instead of the
            // final value of i.
            int tempIndex = i;
            tabs[i].button.OnToggleOn.AddListener(() => OnClickTab(tempIndex));

            tabs[i].panel.gameObject.SetActive(false);
            tabs[i].panel.Init();
        }

        currentTabIndex = 0;
        tabs[currentTabIndex].panel.gameObject.SetActive(true);
        tabs[currentTabIndex].panel.Open();

        tabsInitialized = true;
    }

    public void Open()
    {
        gameObject.SetActive(true);

        // Tabs are set up lazily on the first open after Init.
        if (!tabsInitialized) InitTabs();

        tabs[currentTabIndex].panel.Open();

        Singleton<UIController>.Get.onPressLShoulder += OnPressLShoulder;
        Singleton<UIController>.Get.onPressRShoulder += OnPressRShoulder;
    }

    public void Close()
    {
        Singleton<UIController>.Get.onPressLShoulder -= OnPressLShoulder;
        Singleton<UIController>.Get.onPressRShoulder -= OnPressRShoulder;

        for (int i = 0; i < tabs.Length; i++)
        {
            int tempIndex = i;
            tabs[i].button.OnToggleOn.RemoveListener(() => OnClickTab(tempIndex));
        }

        gameObject.SetActive(false);
    }

    public void OnClickTab(int index)
    {
        tabs[currentTabIndex].panel.gameObject.SetActive(false);
        currentTabIndex = index;
        tabs[currentTabIndex].panel.gameObject.SetActive(true);

        tabs[currentTabIndex].panel.Open();
    }

    private void OnPressLShoulder()
    {
        // Wraps around, so from tab 0 it moves to the last tab.
        int tabIndex = currentTabIndex > 0 ? currentTabIndex - 1 : tabs.Length - 1;
        tabs[tabIndex].button.Toggle();
    }

    private void OnPressRShoulder()
    {
        // Wraps from the last tab back to tab 0.
        int tabIndex = currentTabIndex < tabs.Length - 1 ? currentTabIndex + 1 : 0;
        tabs[tabIndex].button.Toggle();
    }
}
