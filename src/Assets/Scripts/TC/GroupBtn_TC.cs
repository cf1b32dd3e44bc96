/*
 * A clickable group button covering ten seats of one row or column in a two-digit (DOUBLE) or
 * three-digit (TRIPLE) bet grid. A left click, through the Button's onClick, sends a group bet
 * request to the parent GameTC. A right click collects each of the ten seats that has an entry in
 * seatBetDict, pairs it with the last bet in its Button_TC's history, and sends an undo request.
 * Hovering shows a shared panel with the sum of those seats' bet values and stores the button in
 * the static groupBetBtn so RefreshInfoUI can recompute it later. Failed bet requests come back
 * through OnError, which swaps the panel for a balance message box.
 */
using Aptitude;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GroupBtn_TC : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// True makes the ten seats share the tens digit (a row); false makes them share the units
    /// digit (a column).
    /// </summary>
    public bool rowBtn = false;
    public enum Section { DOUBLE, TRIPLE };
    public Section section;
    /// <summary>
    /// Last button hovered while a bet price was known; RefreshInfoUI reads it to update the open
    /// panel.
    /// </summary>
    public static GroupBtn_TC groupBetBtn;
    public string seatName;

    /// <summary>
    /// Current tab of the triple tab manager, used as the hundreds digit of TRIPLE seat keys.
    /// </summary>
    public int tab
    {
        get
        {
            return gameS.tripleTabManager.currentTab;
        }
    }

    /// <summary>
    /// Looked up on every access, so the button must sit under a GameTC in the hierarchy.
    /// </summary>
    private GameTC gameS
    {
        get
        {
            return GetComponentInParent<GameTC>();
        }
    }

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(BtnClick);
        // Second character of the object name, e.g. "x7" gives "7"; it is parsed as an int later,
        // so it must be a digit.
        seatName = this.gameObject.name.Substring(1, 1);
    }

    public void BtnClick()
    {
        gameS.PlayMusic(GameUtil.Music.BUTTON);
        // OnError is the callback used when the request fails.
        gameS.SendBetArrayRequest(section, rowBtn, tab, seatName, OnError);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only right clicks undo; left clicks reach BtnClick through the Button listener.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            gameS.PlayMusic(GameUtil.Music.UNDO);

            Dictionary<string, int> undoBets = new Dictionary<string, int>();
            string seat = null;

            for (int i = 0; i < 10; i++)
            {
                if (rowBtn)
                {
                    // Example: DOUBLE with seatName "3" gives "30" to "39" as a row, or "03", "13"
                    // … "93" as a column.
                    if (section == Section.DOUBLE)
                        seat = ((i) + int.Parse(seatName) * 10).ToString("D2");
                    else if (section == Section.TRIPLE)
                    {
                        // Example: tab 2, row, seatName "3" gives "230" to "239"; on tab 0 the
                        // keys keep a leading zero, "030" to "039".
                        int tabOffset = tab == 0 ? 0 : tab * 100;
                        seat = (tabOffset + ((i) + int.Parse(seatName) * 10)).ToString("D3");
                    }
                }
                else
                {
                    if (section == Section.DOUBLE)
                        seat = ((i) * 10 + int.Parse(seatName)).ToString("D2");
                    else if (section == Section.TRIPLE)
                    {
                        int tabOffset = tab == 0 ? 0 : tab * 100;
                        seat = (tabOffset + ((i) * 10 + int.Parse(seatName))).ToString("D3");
                    }
                }

                // Only seats that already hold a bet are added to the undo.
                if (gameS.seatBetDict.ContainsKey(seat))
                {
                    Button_TC seatButton = null;
                    if (GameObject.Find(seat).GetComponent<Button_TC>())
                    {
                        seatButton = GameObject.Find(seat).GetComponent<Button_TC>();
                    }
                    // For three-digit seats the first digit selects the tab, and the button found
                    // under that tab object replaces the global Find result.
                    if (seat.Length == 3)
                    {
                        int id = int.Parse(seat.Substring(0, 1));
                        GameObject tabObj = gameS.tripleTabManager.GetTabById(id);
                        seatButton = tabObj.transform.Find(seat).GetComponent<Button_TC>();
                    }
                    // Yields 0 when the seat's history is empty.
                    int lastBetPlayed = seatButton.betHistory.LastOrDefault();
                    // The ten keys built in this loop are distinct, so Add cannot meet a
                    // duplicate.
                    undoBets.Add(seat, lastBetPlayed);
                }
            }
            // Sent even when no seat had a bet and the dictionary is empty.
            gameS.SendUndoGroupBetRequest(undoBets);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // DOUBLE panels sit up and to the right of the button, TRIPLE panels up and to the left.
        Vector3 offset = new Vector3(20, 40, 0);
        GameObject gameInfoUI = GameTC.totalPlayInfoUI;

        if (section == Section.TRIPLE)
        {
            offset = new Vector3(-20, 40, 0);
            gameInfoUI = GameTC.totalPlayInfoRUI;
        }

        // While the balance message is open, the info panel stays hidden so it does not cover the
        // message.
        if ((section == Section.TRIPLE ? gameS.insuffBalanceBoxR : gameS.insuffBalanceBox).activeSelf)
        {
            gameInfoUI.SetActive(false);
            return;
        }

        int totWinningAmt = GetTotalWinAmt();
        if (gameInfoUI == null)
            return;
        // The panel opens only if a bet price is mapped for 2 (DOUBLE) or 3 (TRIPLE) digits.
        if (GameController.Instance.betPriceMap.ContainsKey(section == Section.DOUBLE ? 2 : 3))
        {
            int magnification = GameController.Instance.betPriceMap[section == Section.DOUBLE ? 2 : 3];
            gameInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = totWinningAmt.ToString();
            gameInfoUI.SetActive(true);
            gameInfoUI.transform.position = transform.position + offset;

            // Lets RefreshInfoUI recompute this button's total while the panel stays open.
            groupBetBtn = gameObject.GetComponent<GroupBtn_TC>();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameObject gameInfoUI = null;
        if (section == Section.DOUBLE)
            gameInfoUI = GameTC.totalPlayInfoUI;
        else if (section == Section.TRIPLE)
            gameInfoUI = GameTC.totalPlayInfoRUI;
        else
            gameInfoUI = GameTC.totalPlayInfoRUI;


        if (gameInfoUI == null)
            return;

        gameInfoUI.SetActive(false);

        // The message box is hidden as well and moved back to the button's own position.
        GameObject msgBox = gameS.insuffBalanceBox;
        if (section == Section.TRIPLE)
            msgBox = gameS.insuffBalanceBoxR;
        if (msgBox == null)
            return;
        msgBox.transform.position = transform.position;
        msgBox.SetActive(false);
    }
    /// <summary>
    /// Shows the message box at the same offset the info panel uses and hides the panel; text is
    /// set only for the two known exceptions, so any other keeps the box's existing text.
    /// </summary>
    public void OnError(Exception e)
    {

        GameObject gameInfoUI = GameTC.totalPlayInfoUI;
        GameObject msgBox = gameS.insuffBalanceBox;
        Vector3 offset = new Vector3(20, 40, 0);
        if (section == Section.TRIPLE)
        {
            offset = new Vector3(-20, 40, 0);
            msgBox = gameS.insuffBalanceBoxR;
            gameInfoUI = GameTC.totalPlayInfoRUI;
        }
        msgBox.transform.position = transform.position + offset;
        msgBox.SetActive(true);
        gameInfoUI.SetActive(false);
        if (e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
            msgBox.transform.GetChild(0).GetComponent<Text>().text = Constants_TC.NOT_ENOUGH_POINTS;
        }

        if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
            msgBox.transform.GetChild(0).GetComponent<Text>().text = Constants_TC.MAX_LIMIT_REACHED;
        }
    }
    /// <summary>
    /// Recomputes the total for the last hovered button, but only while its panel is still visible.
    /// </summary>
    public static void RefreshInfoUI()
    {
        if (groupBetBtn == null) return;
        var gameInfoUI = GameTC.totalPlayInfoUI;
        if (groupBetBtn.section == Section.TRIPLE)
            gameInfoUI = GameTC.totalPlayInfoRUI;
        if (gameInfoUI != null && gameInfoUI.activeSelf)
        {
            int totWinningAmt = groupBetBtn.GetTotalWinAmt();
            int magnification = GameController.Instance.betPriceMap.ContainsKey(groupBetBtn.section == Section.DOUBLE ? 2 : 3) ? GameController.Instance.betPriceMap[groupBetBtn.section == Section.DOUBLE ? 2 : 3] : 0;
            gameInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = totWinningAmt.ToString();
        }
    }

    /// <summary>
    /// Sums the seatBetDict values of the same ten seats the undo builds, so seats without an entry
    /// add nothing; e.g. seats "30" = 10 and "35" = 5 give 15.
    /// </summary>
    public int GetTotalWinAmt()
    {
        int totWinningAmt = 0;
        string seat = null;
        for (int i = 0; i < 10; i++)
        {
            seat = null;
            if (rowBtn)
            {
                if (section == Section.DOUBLE)
                    seat = ((i) + System.Convert.ToInt32(seatName) * 10).ToString("D2");
                else if (section == Section.TRIPLE)
                {
                    int tabOffset = tab == 0 ? 0 : tab * 100;
                    seat = (tabOffset + ((i) + System.Convert.ToInt32(seatName) * 10)).ToString("D3");
                }
            }
            else
            {
                if (section == Section.DOUBLE)
                    seat = ((i) * 10 + System.Convert.ToInt32(seatName)).ToString("D2");
                else if (section == Section.TRIPLE)
                {
                    int tabOffset = tab == 0 ? 0 : tab * 100;
                    seat = (tabOffset + ((i) * 10 + System.Convert.ToInt32(seatName))).ToString("D3");
                }
            }
            if (gameS.seatBetDict.ContainsKey(seat))
            {
                totWinningAmt += gameS.seatBetDict[seat];
            }
        }
        return totWinningAmt;
    }
}
