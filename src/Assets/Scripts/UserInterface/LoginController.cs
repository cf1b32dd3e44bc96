/*
 * Runs the login form. It sends credentials through SFSConnect and reacts to the connection's
 * login success and error events, subscribing to them in Start and dropping them in OnDestroy. The
 * inputs start locked until UIManager.EnableLoginUI unlocks them. Tab moves focus down the form,
 * and Enter submits while connected. The remember-me toggle flips UIManager.rememberMe, which
 * decides what UIManager saves after a successful login.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Aptitude;

public class LoginController : MonoBehaviour
{
    public SignupController signupPanel;
    public InputField userNameField, passwordField;
    public Text errorTxt;

    public Toggle rememberToggle;
    public Button loginBtn, signUpBtn;
    public GameObject redLoader;

    EventSystem system;

    void Start()
    {
        SFSConnect.Instance.onLoginError += OnLoginError;
        SFSConnect.Instance.onLoginSuccess += OnLoginSuccess;
        EnableRedLoader(false);
        EnableSignupPanel(false);
        EnableInputFields(false);
        rememberToggle.onValueChanged.AddListener(delegate
        {
            RemeberToggle();
        });

        signUpBtn.onClick.RemoveAllListeners();
        signUpBtn.onClick.AddListener(() =>
        {
            EnableSignUpPanel(true);
        });

        loginBtn.onClick.AddListener(OnLoginBtnClicked);

        system = EventSystem.current;
        system.SetSelectedGameObject(userNameField.gameObject, new BaseEventData(system));
    }

    void OnDestroy()
    {
        // Skips unsubscribing when the connection singleton no longer exists.
        if (SFSConnect.Instance == null) return;
        SFSConnect.Instance.onLoginError -= OnLoginError;
        SFSConnect.Instance.onLoginSuccess -= OnLoginSuccess;
    }

    /// <summary>
    /// Flips UIManager.rememberMe and sets the toggle to the new value, which keeps the two in step
    /// as long as they start equal.
    /// </summary>
    public void RemeberToggle()
    {
        if (UIManager.Instance.rememberMe)
        {
            rememberToggle.isOn = false;
            UIManager.Instance.rememberMe = false;
        }
        else
        {
            rememberToggle.isOn = true;
            UIManager.Instance.rememberMe = true;
        }
    }

    /// <summary>
    /// The loader stays visible until OnLoginSuccess or OnLoginError hides it.
    /// </summary>
    public void OnLoginBtnClicked()
    {
        errorTxt.text = string.Empty;
        EnableRedLoader(true);
        SFSConnect.Instance.SendLoginRequest(userNameField.text, passwordField.text);
    }

    /// <summary>
    /// Calls the signup panel's own EnablePanel, whereas EnableSignupPanel below only sets its
    /// object active.
    /// </summary>
    public void EnableSignUpPanel(bool enable)
    {
        signupPanel.EnablePanel(enable);
    }

    public void EnableInputFields(bool enable)
    {
        userNameField.interactable = enable;
        passwordField.interactable = enable;
        loginBtn.interactable = enable;
        rememberToggle.interactable = enable;
        if (enable)
        {
            OnEnableUserField();
        }
    }

    void OnEnableUserField()
    {
        userNameField.Select();
        userNameField.ActivateInputField();
    }

    public void EnableSignupPanel(bool enable)
    {
        signupPanel.gameObject.SetActive(enable);
    }

    

    void EnableRedLoader(bool enable)
    {
        redLoader.SetActive(enable);
    }

    void Update()
    {
        // handle tab key events to navigate to the next selectable UI element
        if (Input.GetKeyDown(KeyCode.Tab) && system.currentSelectedGameObject)
        {
            // Focus moves to the selectable below the current one; when there is none, it wraps
            // back to the user name field.
            Selectable next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

            if (next != null)
            {
                var inputField = next.GetComponent<InputField>();

                if (inputField != null)
                    inputField.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret

                system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
            }
            else
            {
                UnityEngine.Debug.Log("next nagivation element not found");
                OnEnableUserField();
            }
        }

        // send trigger login when clciked enter or return or keypad enter button
        if (Input.GetKeyDown(KeyCode.KeypadEnter) ||
            Input.GetKeyDown(KeyCode.Return) ||
            Input.GetKeyDown("enter"))
        {
            // Enter submits only while connected, so it does nothing during connection failures.
            if (SFSConnect.IsConnected)
            {
                OnLoginBtnClicked();
            }
        }
    }

    void OnLoginSuccess()
    {
        // Saves before the fields are cleared, so the stored name and password are the typed ones;
        // the fields are cleared only when not remembering.
        UIManager.Instance.SaveUserDetails();
        if (!UIManager.Instance.rememberMe)
        {
            userNameField.text = string.Empty;
            passwordField.text = string.Empty;
        }
        UIManager.Instance.lobbyPanel.canShowBanner = true;
        EnableRedLoader(false);
    }

    /// <summary>
    /// Handles a login error
    /// </summary>
    /// <param name="msg">message.</param>
    void OnLoginError(string msg, string errorCode)
    {
        errorTxt.text = msg;


        EnableRedLoader(false);
        // The code must be numeric text. Besides errorTxt, 204 switches to the update panel and
        // 207 also shows the message in a popup; 206 and any other code only show it in errorTxt.
        switch (Convert.ToInt32(errorCode))
        {
            case 204: // update client version
                {
                    UIManager.Instance.ChangeState(LobbyState.UPDATE_PANEL);
                }
                break;
            case 206:
                break;
            case 207:
                {
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.MESSAGE, msg);
                }
                break;
        }
    }
}
