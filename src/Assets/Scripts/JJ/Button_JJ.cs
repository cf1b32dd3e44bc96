/*
 * Implements a bet spot that registers in GameJJ.betButtons and turns input into bet requests to
 * GameJJ. With mouse input, a left click sends a bet directly. With other input, an input field
 * opens and each edit is sent as a bet; an emptied field clears the bet. ValueUpdates receives the
 * new total, records the added amount in betHistory and redraws the chip. A right click asks
 * GameJJ to remove the last added amount, and OnUndo pops it from betHistory. parentName records,
 * per counted click, "S" for a direct click or a GroupBtn_JJ name, so undo can also roll back
 * group counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class Button_JJ : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private enum ButtonState
    {
        NORMAL,
        BET,
        WIN
    }

    /// <summary>
    /// Set to the GameObject name. It keys seatBetDict, and its first two characters are parsed as
    /// digits for group row and column lookups.
    /// </summary>
    [HideInInspector]
    public string seat;

    public int betButtonValue;
    private int lastBet;

    /// <summary>
    /// Counts the parentName entries that can still be undone. It is decremented before indexing,
    /// so it points at the latest entry.
    /// </summary>
    public int groupBetCount;
    public List<string> parentName = new List<string>();
    /// <summary>
    /// Holds the GroupBtn_JJ object names that Clear looks up to decide whether the bet background
    /// stays lit.
    /// </summary>
    public List<string> parents = new List<string>();
    public bool lastbetGroup;

    private GameJJ gameS{
        get
        {
            return transform.GetComponentInParent<GameJJ>();
        }
    }

    /// <summary>
    /// Holds the amount added by each bet, in order; undo removes the last entry.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }
    /// <summary>
    /// Set from outside; must be assigned before ValueUpdates or the non-mouse ButtonClick path
    /// runs.
    /// </summary>
    public GameObject valueChipG { get; set; }
    private InputField inputField
    {
        get
        {
            return transform.GetChild(2).GetChild(0).GetComponent<InputField>();
        }
    }
    /// <summary>
    /// Must run before any click or ValueUpdates, because it creates betHistory. RemoveAllListeners
    /// stops a repeated init from sending duplicate requests per edit.
    /// </summary>
    public void InitButton()
    {
        seat = name;
        GameJJ.betButtons.Add(this);
        betHistory = new LinkedList<int>();
        GetComponent<Button>().onClick.AddListener(ButtonClick);
        inputField.onValueChanged.RemoveAllListeners();
        inputField.onValueChanged.AddListener((string data) =>
        {
            SendBetRequest(data);
        });
        UpdateState(ButtonState.NORMAL);
    }

    /// <summary>
    /// An empty field clears the bet: if this seat has one, GameJJ is asked to clear the stored
    /// amount; otherwise only the local display resets. Non-numeric text makes int.Parse throw.
    /// </summary>
    private void SendBetRequest(string chipData)
    {
        if (chipData.Length <= 0)
        {
            if (gameS.seatBetDict.ContainsKey(seat))
            {
                gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
            }
            else
            {
                Clear();
            }
        }
        else
        {
            int data = int.Parse(chipData);
            gameS.SendBetRequest(seat, data, OnError);
        }
    }

    public void DisableInputField()
    {
        inputField.gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops the last typed character so a rejected edit is undone; for example, a rejected "1005"
    /// returns to "100". A single character is kept. Only two exception types produce a status
    /// message.
    /// </summary>
    public void OnError(Exception e)
    {
        if (inputField != null && inputField.text.Length > 1)
        {
            inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
        }
        if (e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
        }
        else if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
        }
    }

    private void UpdateState(ButtonState buttonState)
    {
        switch (buttonState)
        {
            case ButtonState.NORMAL:
                break;
            case ButtonState.BET:
                break;
        }
    }

    internal void Reset()
    {
        DisableInputField();
    }

    /// <summary>
    /// The non-mouse path closes every other input field, opens this one, blanks the "Play" label
    /// and hides the chip image.
    /// </summary>
    public void ButtonClick()
    {
        if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.MOUSE)
        {
            gameS.SendBetRequest(seat, OnError);
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            groupBetCount++;
            parentName.Add("S");
        }else{
            gameS.DisableInputFields();
            inputField.gameObject.SetActive(true);
            inputField.Select();
            transform.GetChild(3).GetChild(1).GetComponent<Text>().text = string.Empty;
            valueChipG.GetComponent<Image>().enabled = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Acts only when there is a bet to undo.
        if (eventData.button == PointerEventData.InputButton.Right && betHistory.Count > 0)
        {
                if (parentName.Count>0 && groupBetCount>0 ) {
                    groupBetCount--;
                    // An "S" entry needs no group work. Otherwise, a row group's counter is
                    // indexed by the seat's first digit and a column group's by its second. For
                    // example, seat "34" decrements childBetValue[3] in a row group or
                    // childBetValue[4] in a column group, but only while the counter is above
                    // zero.
                    if (parentName[groupBetCount] != "S") {
                        GroupBtn_JJ gb = GameObject.Find (parentName [groupBetCount]).GetComponent<GroupBtn_JJ> ();
                        if (gb.row) {
                            if (gb.childBetValue [int.Parse (seat.Substring (0, 1))] > 0) {
                                gb.childBetValue [int.Parse (seat.Substring (0, 1))]--;
                                if (gb.chipValueHistory.Count > 0)
                                    gb.chipValueHistory.RemoveAt (gb.chipValueHistory.Count - 1);
                            }
                            gb.UpdateTotalAmount ();
                        } else {
                            if (gb.childBetValue [int.Parse (seat.Substring (1, 1))] > 0) {
                                gb.childBetValue [int.Parse (seat.Substring (1, 1))]--;
                                if (gb.chipValueHistory.Count > 0)
                                    gb.chipValueHistory.RemoveAt (gb.chipValueHistory.Count - 1);
                            }

                            gb.UpdateTotalAmount ();
                        }
                        gameS.UpdateTotalBalanceGroup ();
                    }
                    parentName.RemoveAt (groupBetCount);
                }

            gameS.PlayMusic(GameUtil.Music.UNDO);
            // betHistory.Count was checked above, so this sends the latest added amount rather
            // than the default 0.
            gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// betHistory must not be empty, or RemoveLast throws. Lowering lastBet by the removed amount
    /// keeps the next ValueUpdates difference correct. chip is the new total to display.
    /// </summary>
    public void OnUndo(int chip)
    {
        int lastChip = betHistory.LastOrDefault();
        betHistory.RemoveLast();

        lastBet -= lastChip;

        ValueUpdates(chip, true);

        if (betHistory.Count <= 0)
        {
            Clear();
            gameS.seatBetDict.Remove(seat);
        }
    }

    /// <summary>
    /// chip is the seat's new total. With lastBet 10 and chip 25, 15 is added to betHistory and
    /// lastBet becomes 25. Undo skips this step because OnUndo has already adjusted both. A chip of
    /// 0 or less leaves the visuals unchanged.
    /// </summary>
    public void ValueUpdates(int chip, bool undo = false)
    {
        Debug.Log("bet chip update "+gameS.seatBetDict.Count);
        betButtonValue = chip;
        BetButtonChipUpdate();

        if (chip > 0)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip + "";
            valueChipG.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
            valueChipG.GetComponent<Image>().enabled = true;
            transform.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(1).GetComponent<Image>().enabled = true;
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.betSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.betSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = true;
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
            if (!undo)
            {
                int addedChips = chip - lastBet;
                betHistory.AddLast(addedChips);
                lastBet = chip;
            }
            UpdateState(ButtonState.BET);
        }
        else
        {
            UpdateState(ButtonState.NORMAL);
        }
        gameS.UpdateTotalBalanceGroup();
    }

    /// <summary>
    /// Resets this seat to the unbet state.
    /// </summary>
    internal void Clear()
    {
        betButtonValue = 0;
        groupBetCount = 0;
        parentName.Clear();
        lastbetGroup = false;
        gameS.seatBetDict.Remove(seat);
        transform.GetChild(3).GetComponent<Image>().enabled = false;
        transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
        transform.GetChild(3).GetChild(1).GetComponent<Text>().text = "Play";
        transform.GetChild(1).GetComponent<Image>().enabled = false;
        transform.GetChild(1).GetComponent<Image>().sprite = gameS.normalSprite;
        transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.normalSprite;
        transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = false;
        // Counts parent groups that still hold chips; if any do, the bet background stays lit even
        // though this seat's own bet is gone.
        int parentDis = 0;
        foreach (string group in parents)
        {
            GroupBtn_JJ gb = GameObject.Find(group).GetComponent<GroupBtn_JJ>();
           if (gb.ChipValue > 0)
            {
                parentDis++;
            }
        }
        if (parentDis > 0)
        {
            EnableBetBG(true);
        }else
        {
            EnableBetBG(false);
        }
        betHistory.Clear();
        lastBet = 0;
        gameS.UpdateTotalBalanceGroup();
        UpdateState(ButtonState.NORMAL);
        // With no seat bets left, Clear and Double are disabled while Even and Odd stay enabled.
        if (gameS.seatBetDict.Count <= 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
        }
    }

    public void EnableBetBG(bool enable)
    {
        if(enable == true)
        {
            transform.GetChild(1).GetComponent<Image>().enabled = true;
            transform.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.betSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.betSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = true;
        }else
        {
            transform.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(1).GetComponent<Image>().enabled = false;
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.normalSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.normalSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = false;
        }
    }

    /// <summary>
    /// Uses the sprite of the last chip in betChips whose value does not exceed the bet. With chips
    /// ordered ascending, for example 1, 5 and 10 with a bet of 7, that is the 5 chip. If no chip
    /// qualifies, the sprites stay unchanged.
    /// </summary>
    private void BetButtonChipUpdate()
    {
        int betValue = betButtonValue;

        for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
        {
            if (betValue >= gameS.betChipsController.betChips[i].chipValue)
            {
                valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                transform.GetChild(3).GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
            }
        }
    }

    /// <summary>
    /// Removes this button from the static list, so GameJJ.betButtons does not keep destroyed
    /// buttons.
    /// </summary>
    void OnDestroy()
    {
        if (betHistory != null)
        {
            betHistory.Clear();
        }
        GameJJ.betButtons.Remove(this);
    }

    /// <summary>
    /// Blanks the label only when enable is true and the label still reads exactly "Play".
    /// </summary>
    public void ClearPlay(bool enable)
    {
        if(transform.GetChild(3).GetChild(1).GetComponent<Text>().text == "Play" && enable == true)
            transform.GetChild(3).GetChild(1).GetComponent<Text>().text = string.Empty;
    }
}
