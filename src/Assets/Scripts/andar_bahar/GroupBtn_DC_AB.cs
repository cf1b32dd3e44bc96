/*
 * Drives one row or column button over a ten-by-ten grid of seats whose keys run from "00" to
 * "99". A left click asks the parent GameDC_AB to place a bet on the whole group. A right click
 * builds an undo request from the last bet of every seat in the group that has a bet. While the
 * pointer is over the button, a shared popup shows the sum of the group's entries in seatBetDict.
 * The static groupBetBtn records the hovered button so that RefreshInfoUI can update that popup
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;
using Aptitude;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;



public class GroupBtn_DC_AB : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    #region Variables
    /// <summary>
    /// True makes seatName the tens digit of the group's seat keys. False makes it the units digit.
    /// </summary>
    public bool             rowBtn;
    /// <summary>
    /// Set by OnPointerEnter once the insufficient-balance check passes. RefreshInfoUI reads it, so
    /// it refers to the last group hovered.
    /// </summary>
    public static GroupBtn_DC_AB groupBetBtn;
    /// <summary>
    /// Must parse as an integer, because both OnPointerClick and GetTotalWinAmt build seat keys
    /// from it.
    /// </summary>
    public string           seatName;
   
    public Sprite            enableSprite;
    public Sprite            disableSprite;

   

    public enum ButtonStateG
    {
        ENABLE,
        DISABLE,
    }
    #endregion

    #region Setup
    /// <summary>
    /// Looks up the parent component again on every access.
    /// </summary>
    GameDC_AB gameS 
    {
         get{ return GetComponentInParent<GameDC_AB>() ;}
    }

    public void UpdateState(ButtonStateG buttonState)
    {
        switch (buttonState)
        {
            case ButtonStateG.ENABLE:
                GetComponent<Image>().sprite = enableSprite;      
                break;

            case ButtonStateG.DISABLE:
                GetComponent<Image>().sprite = disableSprite;

                break;
        }
    }
    #endregion

    #region Lifecycle
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(BtnClick);
        // Takes only the character at index 1 of the object's name. For example, an object named
        // "R4" gives "4".
        seatName = gameObject.name.Substring(1, 1);
        
        // The second child starts hidden.
        transform.GetChild(1).gameObject.SetActive(false);        
    }
 

    #endregion

    #region Button Callbacks
    public void BtnClick()
    {
        gameS.PlayMusic(GameUtil.Music.BUTTON);

        // OnError is passed as the failure callback, so a rejected bet shows the balance box next
        // to this button.
        gameS.SendBetArrayRequest(rowBtn, seatName, OnError);
    }
    #endregion

    #region Undo using Right click
    public void OnPointerClick(PointerEventData eventData)
    {
        //Right click is to cancel the last bet
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            gameS.PlayMusic(GameUtil.Music.UNDO);
            Dictionary<string, int> UndoGroupBetDict = new Dictionary<string, int>();
            string seatKey = null;

            // Visits the ten seats of the group and collects only those that already have a bet.
            for (int i = 0; i < 10; i++)
            {
                if (rowBtn)
                {
                    // For a row with seatName "4", i = 0..9 gives keys "40" to "49".
                    seatKey = (i + (int.Parse(seatName) * 10)).ToString("D2");
                }
                else
                {
                    // For a column with seatName "4", i = 0..9 gives "04", "14", up to "94".
                    seatKey = ((i * 10) + int.Parse(seatName)).ToString("D2");
                }

                // If button exist in seatBetDict (means selected bet) then undo/ send this seat in undo bet request
                if (gameS.seatBetDict.ContainsKey(seatKey))
                {
                    Button_DC_AB parentButton = null;

                    // The seat's GameObject is found by name, so each seat object must be named
                    // with its two-digit key.
                    if (GameObject.Find(seatKey).GetComponent<Button_DC_AB>())
                    {
                        parentButton = GameObject.Find(seatKey).GetComponent<Button_DC_AB>();
                    }
                    // LastOrDefault gives 0 when the seat's bet history is empty.
                    int preBetAmt = parentButton.betHistory.LastOrDefault();


                    UndoGroupBetDict.Add(seatKey, preBetAmt);
                }
                
            }
            // The request is sent even when no seat in the group had a bet, in which case the
            // dictionary is empty.
            gameS.SendUndoGroupBetRequest(UndoGroupBetDict);
        }
        
    }
    #endregion

    #region Hover Support
    public void OnPointerEnter(PointerEventData eventData)
    {
        Vector3 pos = new Vector3(20, 40, 0);
        GameObject pInfo = GameDC_AB.totalPlayInfoRUI;

        // While the insufficient-balance box is open, the hover popup stays hidden and groupBetBtn
        // is left unchanged.
        if (gameS.insuffBalanceBox.activeSelf)
        {
            pInfo.SetActive(false);
            return;
        }

        int winAmt = GetTotalWinAmt();
        groupBetBtn = this.gameObject.GetComponent<GroupBtn_DC_AB>();

        if (pInfo == null)
            return;
        // The popup appears only when betPriceMap has key 2. The text shows the bet sum, not the
        // value stored under that key.
        if (GameController.Instance.betPriceMap.ContainsKey(2))
        {
            int ratio = GameController.Instance.betPriceMap[2];
            pInfo.transform.Find("WinTxt").GetComponent<Text>().text = winAmt.ToString();

            pInfo.SetActive(true);
            // The popup is offset 20 right and 40 up from the button.
            pInfo.transform.position = transform.position + pos;
        }
    }

    #endregion

    public void OnPointerExit(PointerEventData eventData)
    {
        GameObject pInfo = GameDC_AB.totalPlayInfoRUI;
        if (pInfo == null)
            return;
        pInfo.SetActive(false);
        // The balance box is moved back onto this button before it is hidden.
        GameObject insuffBox = gameS.insuffBalanceBox;
        if (insuffBox == null)
            return;
        insuffBox.transform.position = this.transform.position;
        insuffBox.SetActive(false);
    }


    #region "Error Handling"
    /// <summary>
    /// Shows the balance box just above and right of the button and hides the popup. It sets a
    /// message only for the two exception types below, so any other exception leaves the box with
    /// its previous text.
    /// </summary>
    public void OnError(System.Exception e)
    {
        GameObject pInfo = GameDC_AB.totalPlayInfoRUI;
        GameObject insuffBox = gameS.insuffBalanceBox;
                
        Vector3 pos = new Vector3(0.5f, 0.5f, 0);
        insuffBox.transform.position = transform.position + pos;
        insuffBox.SetActive(true);
        pInfo.SetActive(false);
        if(e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
            insuffBox.transform.GetChild(0).GetComponent<Text>().text = Constants_DC_AB.NOT_ENOUGH_POINTS;
            
        }
        if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
            insuffBox.transform.GetChild(0).GetComponent<Text>().text = Constants_DC_AB.MAX_LIMIT_REACHED;
        }
    }
    #endregion

    /// <summary>
    /// Recomputes the total for the last hovered group while the popup is visible, so the shown
    /// figure follows later bet changes.
    /// </summary>
    public static void RefreshInfoUI()
    {
        GameObject pInfo = GameDC_AB.totalPlayInfoRUI;
        if (pInfo != null && pInfo.activeSelf)
        {
            int winAmt = groupBetBtn.GetTotalWinAmt();
            int winRatio = 2;

            if (GameController.Instance.betPriceMap.ContainsKey(winRatio))
            {
                int ratio = GameController.Instance.betPriceMap[winRatio];
            }
            pInfo.transform.Find("WinTxt").GetComponent<Text>().text = winAmt.ToString();
        }
    }

    /// <summary>
    /// Uses the same key scheme as the undo loop. For example, a row "4" with seat "40" at 10 and
    /// seat "47" at 5 returns 15, and a group with no bets returns 0.
    /// </summary>
    public int GetTotalWinAmt()
    {
        int sum = 0;
        string seatKey = null;

        for (int i = 0; i < 10; i++)
        {
            seatKey = null;
            if (rowBtn)
            {
                seatKey = (i + (Convert.ToInt32(seatName) * 10)).ToString("D2");
            }
            else
            {
                seatKey = ((i*10) + Convert.ToInt32(seatName)).ToString("D2");
            }


            //Add bets from all Sequence which are related to this totalBet UI
            if (gameS.seatBetDict.ContainsKey(seatKey))
            {
                sum += gameS.seatBetDict[seatKey];
            }
        }
        return sum;
    }
}
