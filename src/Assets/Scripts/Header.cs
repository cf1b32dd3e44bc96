/*
 * Drives the top bar of the UI. It restyles the tabs, name area and balance area when the app
 * moves between the lobby and a game, shows the player's name and balance, and pops up short
 * transfer notices. Awake wires the key button to open the password panel through UIManager, and
 * the close button to send a close_game extension request through SFSConnect. SwitchState is the
 * main entry point and calls EnableGameTab, EnableExitContainerBg and EnablePasswordButton to set
 * each part for the chosen state. The transfer popup is hidden in Awake and again after each
 * notice by a timed DisableTransferPopup call.
 */
using UnityEngine.UI;
using UnityEngine;
using Sfs2X.Entities.Data;
using Aptitude;

public class Header : MonoBehaviour {
	[Header("Header Tabs")]

	public Button lobbyTab;

    [Space]
	public Button gameTab;
    public Text gameNameTxt;
    public Button closeGameBtn;

	public Sprite enableTabSprite;

	public Sprite disableTabSprite;

    [Space]
    public Button keyBtn;
    public Sprite enableKeySprite;
    public Sprite disableKeySprite;

    [Space]
    [Header("Exit Container")]
	public Image exitContainer;

	public Button exitBtn;

	public Button minBtn;

    [Space]

    public Image userNameBG;

	public Sprite usernameBGLobby;

	public Sprite usernameBGGame;

	public Text usernameTxt;

    [Space]

    public Image balanceBG;

	public Sprite balanceBGLobby;

	public Sprite balanceBGGame;

    public Text balLabelTxt;

    public Text balChipTxt;

	public Text amuseTxt;

    [Header("Transfer Points")]

    public GameObject transferPointsPopup;

    public Text transferTxt;

	public enum LobbyState {
		LOBBY,
		IN_GAME
	}

	private void Awake() {
        transferPointsPopup.SetActive(false);

        // RemoveAllListeners only drops listeners added from script, so this keeps a single
        // handler from this class; listeners set in the Inspector are persistent and stay
        // attached.
        keyBtn.onClick.RemoveAllListeners();

        keyBtn.onClick.AddListener( OnChangePasswordClicked );

        closeGameBtn.onClick.RemoveAllListeners();

        closeGameBtn.onClick.AddListener(CloseGame);
    }

    public void EnableCloseGameBtn(bool enable)
    {
        closeGameBtn.interactable = enable;
    }

	void OnChangePasswordClicked(){

        UIManager.Instance.EnablePanel(PanelType.Password, true);

	}

	/// <summary>
	/// Sets both the click state and the key sprite, so the button looks disabled whenever it can't
	/// be pressed; it has the same effect as EnablePasswordButton.
	/// </summary>
	public void EnableKeyButton(bool enable){

        if(enable){
			keyBtn.interactable = true;

			keyBtn.image.sprite = enableKeySprite;
		}else{
            keyBtn.interactable = false;

			keyBtn.image.sprite = disableKeySprite;
		}
	}

	public void SwitchState(LobbyState lobbyState) {
		switch (lobbyState) {
			case LobbyState.LOBBY:

				EnableGameTab(false, string.Empty);

				EnableExitContainerBg(true);

				// The lobby tab is the current view here, so it is made non-clickable and its
				// label is drawn white; IN_GAME reverses both and greys the label.
				lobbyTab.interactable = false;

				lobbyTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 255); 

				amuseTxt.gameObject.SetActive(true);

                keyBtn.interactable = true;

                userNameBG.enabled = true;

                userNameBG.sprite = usernameBGLobby;

				balanceBG.sprite = balanceBGLobby;

				usernameTxt.color = new Color32(255, 255, 255, 255);

				balLabelTxt.color = new Color32(255, 255, 255, 255);

                // Chip text is black on the lobby balance background and white on the game one.
                balChipTxt.color = new Color32(0, 0, 0, 255);

				usernameTxt.alignment = TextAnchor.MiddleLeft;

				amuseTxt.color = new Color32(255, 255, 255, 255);

                balChipTxt.gameObject.GetComponent<Shadow>().effectColor = new Color32(255, 255, 255, 168);

				break;
			case LobbyState.IN_GAME:

				// The tab label is whatever UIManager.Instance.gameName holds at this moment, so
				// the name should be set before switching to IN_GAME.
				EnableGameTab(true, UIManager.Instance.gameName);

				EnableExitContainerBg(false);

                userNameBG.sprite = usernameBGGame;

                balanceBG.sprite = balanceBGGame;
				
				lobbyTab.interactable = true;

				lobbyTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(128, 128, 128, 255); 

                gameNameTxt.text = UIManager.Instance.gameName;

                // Inside a game the key button is disabled and shows its disabled sprite.
                EnablePasswordButton(false);

                amuseTxt.gameObject.SetActive(true);

                userNameBG.enabled = true;

                balanceBG.sprite = balanceBGGame;

                usernameTxt.color = new Color32(255, 255, 255, 255);

                balLabelTxt.color = new Color32(255, 255, 255, 255);

                balChipTxt.color = new Color32(255, 255, 255, 255);

                usernameTxt.alignment = TextAnchor.MiddleLeft;

				amuseTxt.color = new Color32(255, 255, 255, 255);

                balChipTxt.gameObject.GetComponent<Shadow>().effectColor = new Color32(255, 255, 255, 168);

				break;
		}
	}

	public void EnablePasswordButton(bool enable){

		if(enable){
			keyBtn.image.sprite = enableKeySprite;
		}else{
            keyBtn.image.sprite = disableKeySprite;
		}

        keyBtn.interactable = enable;
	}

	internal void UpdateBalance(int balance){

        // Format "F" uses the culture's default number of decimal digits, so with two digits a
        // balance of 1500 shows as 1500.00.
        balChipTxt.text = balance.ToString("F");
    }

	internal void UpdateUserName(string uName){

        usernameTxt.text = "Welcome, "+ uName;
    }

    void EnableExitContainerBg(bool enable) {
		exitContainer.enabled = enable;
	}

	/// <summary>
	/// Showing the game tab also swaps the lobby tab to its disabled sprite, and hiding it restores
	/// the enabled sprite; gameName is ignored when disabling.
	/// </summary>
	public void EnableGameTab(bool enable, string gameName) {
		if (enable) {
			gameTab.gameObject.SetActive(true);
			lobbyTab.GetComponent <Image>().sprite = disableTabSprite;
            gameNameTxt.text = gameName;
		} else {
			lobbyTab.GetComponent<Image> ().sprite = enableTabSprite;
			gameTab.gameObject.SetActive(false);
		}
	}

    public void CloseGame()
    {
        SFSObject data = new SFSObject();
        // The same command name is sent as the request name and in the payload's cmd field.
        data.PutUtfString("cmd", "close_game");
        Aptitude.SFSConnect.Instance.SendExtensionRequest("close_game", data);
    }

    /// <summary>
    /// Shows the amount as a credit notice; UpdateAdjustpoints is the matching debit notice.
    /// </summary>
    internal void UpdateTransferpoints(int data)
    {
        transferPointsPopup.SetActive(true);
        transferTxt.text = "Rs." + data +" has been transferred to your balance.";
        // Invoke finds the method by its name string, so renaming DisableTransferPopup breaks the
        // auto-hide without a compile error. Earlier pending calls are not cancelled, so a second
        // notice can close 3 seconds after the first one.
        Invoke("DisableTransferPopup", 3);
    }

    internal void UpdateAdjustpoints(int data)
    {
        transferPointsPopup.SetActive(true);
        transferTxt.text = "Rs." + data + " has been deducted from your balance.";
        Invoke("DisableTransferPopup", 3);
    }

    void DisableTransferPopup(){
        transferPointsPopup.SetActive(false);

    }
}
