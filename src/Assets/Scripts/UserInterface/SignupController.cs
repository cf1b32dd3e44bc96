/*
 * Shows or hides its own GameObject; the sign-up Close button hides it.
 */
using UnityEngine;

public class SignupController : MonoBehaviour
{
    public void EnablePanel(bool enable)
    {
        gameObject.SetActive(enable);
    }
}
