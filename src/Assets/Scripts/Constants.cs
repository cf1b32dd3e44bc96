/*
 * Holds the fixed messages shown for slow or failed connections, refused access and each
 * password-change outcome. The Loader scene writes out the UNABLE_TO_CONNECT_SERVER text itself
 * instead of reading this field, so changing one leaves the other as it was.
 */
using UnityEngine;

public class Constants {
    public static string SLOW_CONNECTION = "Your internet connection is slow";
    public static string SLOW_CONNECTION_1 = "Slow internet connection, your bet has not been saved";
    public static string PASSWORD_CHANGED_INVALID = "Invalid current password";
    public static string PASSWORD_CHANGED_MSG = "Password changed successfully";
    public static string PASSWORD_CHANGED_EMPTY = "Password fields cannot be empty";
    public static string PASSWORD_CHANGED_CONF_INVALID = "New password and confirm password do not match";
    public static string NOT_AUTHORIZED = "You are not authorized to play this game";
    public static string UNABLE_TO_CONNECT_SERVER = "Unable to connect server...";
}
