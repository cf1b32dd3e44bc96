/*
 * Swaps a tab button's sprite according to its state, taking the four sprites from a
 * TabsManager_TC found on this object or a parent. Hovering only moves a tab between NORMAL and
 * HIGHLIGHT, so SELECTED and BET tabs keep their look until ChangeState is called directly.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButton_TC : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    /// <summary>
    /// Various states of the button
    /// </summary>
    public enum TabState { HIGHLIGHT, SELECTED, NORMAL, BET}
    /// <summary>
    /// The state of the tab
    /// </summary>
    public TabState tabState;

    #region properties

    /// <summary>
    /// Each sprite property searches up the hierarchy on every read, so the button must stay under
    /// a TabsManager_TC.
    /// </summary>
    private Sprite highLightSprite
    {
        get
        {
            return transform.GetComponentInParent<TabsManager_TC>().highlightedSprite;
        }
    }

    private Sprite normalSprite
    {
        get
        {
            return transform.GetComponentInParent<TabsManager_TC>().normalSprite;
        }
    }

    private Sprite selectedSprite
    {
        get
        {
            return transform.GetComponentInParent<TabsManager_TC>().selectedSprite;
        }
    }

    private Sprite betSprite
    {
        get
        {
            return transform.GetComponentInParent<TabsManager_TC>().betSprite;
        }
    }

    /// <summary>
    /// Gets reference to the button component
    /// </summary>
    private Button button
    {
        get
        {
            // Requires a Button on this same object; its image is what ChangeState repaints.
            return GetComponent<Button>();
        }
    }

    #endregion

    /// <summary>
    /// Triggers when pointer enters
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only a NORMAL tab reacts to the pointer entering, so a selected or bet tab is not
        // overwritten by the highlight.
        if(tabState == TabState.NORMAL)
        {
            ChangeState(TabState.HIGHLIGHT);
        }
    }

    /// <summary>
    /// Triggers when pointer exits
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Reverting only from HIGHLIGHT keeps a tab that was selected while hovered from dropping
        // back to NORMAL on exit.
        if (tabState == TabState.HIGHLIGHT)
        {
            ChangeState(TabState.NORMAL);
        }
    }

    /// <summary>
    /// Changes the state of the button
    /// </summary>
    internal void ChangeState(TabState state)
    {
        // The state is stored before the sprite is swapped, so the hover handlers see the new
        // state even if the sprite lookup fails.
        this.tabState = state;
        switch (state)
        {
            case TabState.SELECTED:
                button.image.sprite = selectedSprite;
                break;
            case TabState.NORMAL:
                button.image.sprite = normalSprite;
                break;
            case TabState.BET:
                button.image.sprite = betSprite;
                break;
            case TabState.HIGHLIGHT:
                button.image.sprite = highLightSprite;
                break;
        }
    }
}
