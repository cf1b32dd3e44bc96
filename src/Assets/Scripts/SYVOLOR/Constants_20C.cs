/*
 * Status and ticket message strings for namespace SYVOLOR. Button_20C and GroupBtn_20C show
 * NOT_ENOUGH_POINTS or MAX_LIMIT_REACHED when a bet is refused. The first five fields are public
 * and the rest are internal to this assembly.
 */
namespace SYVOLOR
{
    public class Constants_20C
    {
        public static string PLACE_YOUR_CHIPS = "Place your chips";
        public static string NO_MORE_PLAY = "No More Play";
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
        public static string YOU_WIN = "YOU WIN";
        internal static string BET_ACCEPTED = "Your bet have been accepted";
        internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
        internal static string LAST_CHANCE = "Last chance";
        /// <summary>
        /// Ends with a space so a ticket id can be appended directly.
        /// </summary>
        internal static string TICKET_SAVED = "Ticket saved: ";
        internal static string TICKET_SAVED_FAILED = "Ticket not saved";
        internal static string TICKET_CLAIMED = "Ticket claimed";
        internal static string INVALID_CLAIM = "Invalid claim";
        internal static string ALL_TICKETS_CLAIMED = "All tickets claimed";
        internal static string TICKET_CANCELED = "Ticket canceled";
        internal static string TICKET_CANCEL_FAILED = "Ticket not canceled";
    }
}
