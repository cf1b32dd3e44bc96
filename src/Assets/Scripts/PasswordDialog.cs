/*
 * Runs the change-password dialog. OnEnable clears the three fields and focuses the current
 * password, Update lets Tab move focus and Enter submit, and OnChange checks the input before
 * sending a password_change extension request. Start caches the EventSystem that Update uses to
 * move focus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sfs2X.Entities.Data;
using Aptitude;

public class PasswordDialog : MonoBehaviour
{


    public InputField curPassword;
    public InputField newPassword;
    public InputField confirmPassword;

    [Space]
    public Button changeButton;
    public Button cancelButton;

    EventSystem system;

    void Start()
    {

        changeButton.onClick.AddListener(OnChange);

        cancelButton.onClick.AddListener(OnCancel);

        system = EventSystem.current;

        system.SetSelectedGameObject(changeButton.gameObject, new BaseEventData(system));
    }

    public void OnCancel()
    {

        gameObject.SetActive(false);
    }

    public void OnChange()
    {
        string newPass = newPassword.text;
        string curPass = curPassword.text;
        string confPass = confirmPassword.text;

        // Each field must hold at least one non-whitespace character, so input such as "  " fails
        // and shows the empty-field alert.
        if (newPass == string.Empty || newPass.Trim().Length == 0
            || curPass == string.Empty || curPass.Trim().Length == 0
            || confPass == string.Empty || confPass.Trim().Length == 0)
        {

            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_EMPTY);
            return;

        }

        // Equals is an ordinal, case-sensitive comparison, so "Abc" and "abc" count as a mismatch.
        if (!newPass.Equals(confPass))
        {

            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_CONF_INVALID);
            return;

        }

        // Only the new and current passwords are sent, because the confirmation is checked here
        // alone; OnChange does not close the dialog.
        SFSObject data = new SFSObject();
        data.PutText("new_password", newPass);
        data.PutText("cur_password", curPass);
        data.PutUtfString("cmd", "password_change");
        Aptitude.SFSConnect.Instance.SendExtensionRequest("password_change", data);

    }

    void OnEnable()
    {
        newPassword.text = string.Empty;
        curPassword.text = string.Empty;
        confirmPassword.text = string.Empty;

        curPassword.Select();
        curPassword.ActivateInputField();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (system.currentSelectedGameObject)
            {
                // Tab follows each Selectable's downward navigation, and focus wraps to the
                // current-password field when nothing lies below.
                Selectable next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                if (next == null)
                {
                    next = curPassword;
                }
                if (next != null)
                {
                    InputField inputfield = next.GetComponent<InputField>();
                    if (inputfield != null)
                        inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret
                    system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
                }
            }
        }

        // Update runs only while the dialog is active, so Enter submits only while it is shown;
        // each press reruns the checks and can send another request.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) ||Input.GetKeyDown("enter"))
        {
            OnChange();
        }
    }
}
