/*
 * Status-message strings for namespace SC1. The first five are public, while BET_ACCEPTED,
 * BET_NOT_ACCEPTED and LAST_CHANCE are internal to this assembly.
 */
namespace SC1
{
    public class Constants_SC
    {
        public static string PLACE_YOUR_CHIPS = "Place your chips";
        public static string NO_MORE_PLAY = "No More Play";
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
        public static string YOU_WIN = "YOU WIN";
        internal static string BET_ACCEPTED = "Your bet have been accepted";
        internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
        internal static string LAST_CHANCE = "Last chance";
    }
}
