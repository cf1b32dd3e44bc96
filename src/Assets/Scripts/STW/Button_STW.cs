/*
 * A seat button that takes bets by mouse click or by an amount typed into its input field, sends
 * them through the parent GameSTW, and draws the seat's total as a stack of chip images. Each
 * total comes back through ValueUpdates, which records the increase in betHistory so a right-click
 * undo can remove the latest addition. OnUndo and Clear unwind that history and the seat's entry
 * in gameS.seatBetDict. InitButton must run first, since it creates betHistory and registers the
 * button in GameSTW.betButtons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class Button_STW :  MonoBehaviour , IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    internal bool redBtn;

    private enum ButtonState
    {
        NORMAL,
        BET,
        WIN
    }

    [HideInInspector] public string seat;
    public int betButtonValue;
    /// <summary>
    /// The running total already recorded in betHistory, used to turn each new total into the
    /// amount added.
    /// </summary>
    int lastBet; 
    public GameObject ChipContainer;
    public GameObject chipImage;

    
    private GameSTW gameS
    {
        get
        {
            return transform.GetComponentInParent<GameSTW>();
        }
    }

    /// <summary>
    /// Holds per-step increases, not totals: totals of 20 then 50 store 20 and 30.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }

    /// <summary>
    /// The input field is expected at child index 2; child 0 holds the seat label and child 1's
    /// second child the amount text.
    /// </summary>
    InputField inputField
    {
        get
        {
            return transform.GetChild(2).GetComponent<InputField>();
        }
    }

    public void InitButton()
    {
        GameSTW.betButtons.Add(this);
        transform.GetChild(0).GetComponent<Text>().text = seat;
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
    /// Empty text clears the seat's bet. It goes through the game when seatBetDict has the seat,
    /// and otherwise clears only locally. Text that isn't an integer is ignored; any other value is
    /// sent as this seat's bet.
    /// </summary>
    private void SendBetRequest(string chipData)
    {
        if(chipData.Length <= 0)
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
            int val;
            if (!int.TryParse(chipData, out val)) return;
            gameS.SendBetRequest(gameObject.name, val, OnError);
        }
        
    }

    public void DisableInputField()
    {
        inputField.gameObject.SetActive(false);
    }

    /// <summary>
    /// Dropping the last typed character assigns the field's text, which fires onValueChanged and
    /// sends the shortened amount as a new request; for example, "250" becomes "25".
    /// </summary>
    public void OnError(Exception e)
    {
        if (inputField != null && inputField.text.Length > 0)
        {
            inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
        }

        if (e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
        }
        else if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
        }
    }

    void UpdateState(ButtonState buttonState)
    {
        switch (buttonState)
        {
            case ButtonState.NORMAL:
                transform.GetChild(1).GetChild(1).GetComponent<Text>().text = string.Empty;

                break;

            case ButtonState.BET:
                transform.GetChild(1).GetChild(1).GetComponent<Text>().text = betButtonValue.ToString();

                break;

        }
    }

    internal void Reset()
    {
        transform.GetChild(1).GetChild(1).GetComponent<Text>().text = string.Empty;

        DisableInputField();
    }

    public void ButtonClick()
    {
        gameS.PlayMusic(GameUtil.Music.BUTTON);

        // Mouse input bets directly with the game's own amount. Other input closes every seat's
        // field and opens this one for typing.
        if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.MOUSE)
        {
            gameS.SendBetRequest(gameObject.name, OnError);
        }
        else // keyboard support
        {
            gameS.DisableInputFields();
            inputField.gameObject.SetActive(true);
            inputField.Select();
        }
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A right click undoes the most recent increase by asking the game to clear that amount;
        // with an empty history it only plays the sound.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            gameS.PlayMusic(GameUtil.Music.UNDO);
            if(betHistory.Count > 0)
            {
                gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// chip is the total after the undo, and undo is passed so the lowered total isn't recorded as
    /// a new step. For example, history 20, 30 with lastBet 50 becomes history 20 with lastBet 20.
    /// RemoveLast throws on an empty list.
    /// </summary>
    public void OnUndo(int chip)
    {
        int lastBet = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        this.lastBet -= lastBet;
        ValueUpdates(chip, true);

        if (betHistory.Count <= 0)
        {
            Clear();
            gameS.seatBetDict.Remove(seat);
        }
    }

    public void ValueUpdates(int chip, bool undo = false)
    {
        betButtonValue = chip;
        BetButtonChipUpdate();

        // A positive total enables clear, double, even and odd; zero or less only blanks the
        // amount text.
        if (chip > 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);

            if (!undo)
            {
                // For example, lastBet 20 and a new total of 50 record 30.
                int c = chip - this.lastBet;
                betHistory.AddLast(c);
                this.lastBet = chip;
            }
            UpdateState(ButtonState.BET);
        }
        else
        {
            UpdateState(ButtonState.NORMAL);
        }
    }

    internal void Clear()
    {
        betButtonValue = 0;
        gameS.seatBetDict.Remove(seat);
        betHistory.Clear();
        lastBet = 0;
        BetButtonChipUpdate();
        UpdateState(ButtonState.NORMAL);

        // Once no seat has a bet, clear and double are disabled while even and odd stay enabled.
        if (gameS.seatBetDict.Count <= 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
        }
    }

    /// <summary>
    /// Splits the total greedily from the last chip to the first, so betChips must be ordered by
    /// ascending value. With chips 10, 50 and 100, a total of 160 gives one 100, one 50 and one 10.
    /// Any remainder below the smallest chip is not drawn.
    /// </summary>
    private void BetButtonChipUpdate()
    {
        int remaining = betButtonValue;
        int[] tempChips = new int[gameS.betChipsController.betChips.Length];
        for (int i = gameS.betChipsController.betChips.Length - 1; i > -1; i--)
        {
            while (remaining >= gameS.betChipsController.betChips[i].chipValue)
            {
                tempChips[i]++;
                remaining -= gameS.betChipsController.betChips[i].chipValue;
            }
        }

        // Destroy takes effect at the end of the frame, so childCount and indices stay stable
        // through this loop. The new chips all get the same local position and stack on one
        // another.
        for (int i = 0; i < ChipContainer.transform.childCount; i++)
        {
            Destroy(ChipContainer.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < tempChips.Length; i++)
        {
            for (int j = 0; j < tempChips[i]; j++)
            {
                GameObject chip = Instantiate(chipImage, new Vector3(-50, -40, 0), Quaternion.identity, ChipContainer.transform);
                chip.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                chip.transform.localPosition = new Vector3(-40, -40, 0);
            }
        }
    }
}
