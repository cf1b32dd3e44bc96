using UnityEngine;
using UnityEngine.UI;

public class TabsManager_TC : MonoBehaviour {

    /// <summary>
    /// The ten containers of 100 triple seats, one per tab
    /// </summary>
    public GameObject[] tabs;

    /// <summary>
    /// The ten tab buttons, in the order of the tabs
    /// </summary>
    public TabButton_TC[] tabButtons;

    public Sprite highlightedSprite, normalSprite, selectedSprite, betSprite;

    public int currentTab;

    void Awake()
    {
        for (int i = 0; i < tabButtons.Length; i++)
        {
            // The index is copied into a new variable so each listener captures its own tab number
            // rather than the final loop value.
            int tabId = i;
            tabButtons[i].GetComponent<Button>().onClick.AddListener(() => TabClicked(tabId));
        }
    }

    public GameObject GetTabById(int tabId)
    {
        return tabs[tabId];
    }

    public TabButton_TC GetTabButtonById(int tabId)
    {
        return tabButtons[tabId];
    }

    /// <summary>
    /// Shows the tab's seats and marks its button as selected
    /// </summary>
    public void TabClicked(int tabId)
    {
        // The previous button is reset only if it is SELECTED, so other states set elsewhere are
        // kept. The length check covers a stored index that is out of range.
        if (tabButtons.Length > currentTab && tabButtons[currentTab].tabState == TabButton_TC.TabState.SELECTED)
        {
            tabButtons[currentTab].ChangeState(TabButton_TC.TabState.NORMAL);
        }
        currentTab = tabId;
        for (int i = 0; i < tabs.Length; i++)
        {
            // Exactly one tab stays active. tabId must be a valid index into tabs, but the button
            // array is checked separately.
            tabs[i].SetActive(i == tabId);
        }
        if (tabButtons.Length > tabId)
        {
            tabButtons[tabId].ChangeState(TabButton_TC.TabState.SELECTED);
        }
    }

    public void ResetTabs()
    {
        foreach (TabButton_TC tabButton in tabButtons)
        {
            tabButton.ChangeState(TabButton_TC.TabState.NORMAL);
        }
    }
}
