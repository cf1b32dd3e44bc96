using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Opening a game from the lobby and following its rounds, as a user does.</summary>
    public static class Games
    {
        /// <summary>Logs in, clicks the game's icon, and waits for its scene under the game container.</summary>
        public static string Open(string room, string scene, string user = "demo", string password = "demo123")
        {
            User.StartAndLogIn(user, password);
            Player.Click("Canvas/FrontPanel/Lobby/Games/" + room);
            // Callers get the path with a trailing "/" and append children to it. The wait uses
            // the bare path because that is what Find matches.
            string root = "Canvas/GameContainer/" + scene + "/";
            User.WaitFor(() => Player.Find("Canvas/GameContainer/" + scene) != null);
            return root;
        }

        /// <summary>Seconds left on the game's timer text ("mm:ss" or "ss").</summary>
        public static int Seconds(string timerPath)
        {
            // A missing text counts as empty, so the result is -1. -1 never meets a seconds
            // threshold, so waits keep polling.
            string t = User.Text(timerPath) ?? "";
            string[] p = t.Split(':');
            // "01:05" gives 65, "7" gives 7, and anything else gives -1.
            return p.Length == 2 && int.TryParse(p[0], out int m) && int.TryParse(p[1], out int s) ? m * 60 + s : int.TryParse(t, out int x) ? x : -1;
        }

        /// <summary>Waits until a round's betting is open with at least this many seconds left.</summary>
        public static void WaitForBetting(string timerPath, Func<bool> open, int seconds = 9)
        {
            // A default of 9 seconds leaves time for the clicks that follow to land in the same
            // round.
            User.WaitFor(() => open() && Seconds(timerPath) >= seconds, 40);
        }

        public static bool Interactable(string path) { return Player.Find(path).GetComponent<Button>().interactable; }

        static Text Row(string list, string field)
        {
            GameObject content = Player.Find(list + "/Viewport/Content");
            foreach (Transform row in content.transform)
                if (row.gameObject && row.Find(field) != null) return row.Find(field).GetComponent<Text>();
            return null;
        }

        /// <summary>Opens the info panel after a played round: the history lists it, the rules show,
        /// and the report for a date range shows what the web API answers for the user.</summary>
        public static void CheckInfoPanel(string g, string user, int played)
        {
            string info = g + "InfoPanel/";
            Player.Click(g + "Info");
            Player.Click(info + "historyBtn");
            // The newest history row's played amount must equal the chips bet.
            User.WaitFor(() => Row(info + "gameHistoryCont", "playTxt")?.text == played.ToString());
            RectTransform content = Player.Find(info + "gameHistoryCont/Viewport/Content").GetComponent<RectTransform>();
            // Each history row adds 60 to the content height, so 3 rows give 180.
            Assert.Equal(60f * content.transform.Cast<Transform>().Count(row => row.gameObject && row.Find("playTxt") != null), content.sizeDelta.y);
            Player.Click(info + "rulesBtn");
            Assert.True(User.Active(info + "rulesPanel/Text"));
            Assert.False(User.Active(info + "historyPanel"));
            Player.Click(info + "reportBtn");
            // Moves the start date back a day so that the range is not a single day.
            Player.Click(info + "reportCalender0/PreviousDay");
            Player.Click(info + "reportViewBtn");
            string from = User.Text(info + "reportCalender0/Date"), to = User.Text(info + "reportCalender1/Date");
            string answer = new System.Net.Http.HttpClient().GetStringAsync("http://127.0.0.1/SS/SS_API/api/playerGames.php?username=" + user + "&fromDate=" + from + "&toDate=" + to).Result;
            // The API's integer total is formatted with "F", so 5 becomes "5.00".
            string expected = ((int)SFSLitJson.JsonMapper.ToObject(answer)["playedChips"]).ToString("F");
            User.WaitFor(() => Row(info + "reportCont", "betTxt")?.text == expected);
        }
    }
}
