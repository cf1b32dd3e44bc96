/// <summary>
/// Holds a user name, a password and a remember-me flag, all filled in by the constructor.
/// </summary>
public class UserLoginDetails
{
    public string userName;
    public string passWord;
    public bool rememberMe;

    public UserLoginDetails(string userName, string passWord, bool rememberMe)
    {
        this.userName = userName;
        this.passWord = passWord;
        this.rememberMe = rememberMe;
    }
}
