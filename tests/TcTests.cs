/*
 * These tests play TC1 rounds through the lobby against the shared World server. Open logs in,
 * opens the room and waits until the Blocker is inactive, which means betting is open. Bets go on
 * single digits, two-digit doubles and three-digit triples, the triples grouped under one tab per
 * first digit. A three-digit server result is checked against the wheel's three rings and the
 * winning sprites; for "347" they are Singles/7, Doubles/47 and Triples/3xx/347.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class TcTests
    {
        readonly World world;
        public TcTests(World world) { this.world = world; }

        static string Open(string user = "demo", string password = "demo123")
        {
            string g = Games.Open("TC1", "GameTC", user, password);
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker"));
            return g;
        }

        /// <summary>
        /// Name of the Image sprite at that path; winning cells show "win".
        /// </summary>
        static string Sprite(string path) { return Player.Find(path).GetComponent<Image>().sprite.name; }

        [Fact]
        public void ARoundTakesSingleDoubleAndTripleBetsAndPaysTheThreeDigits()
        {
            string g = Open();
            int before = world.Server.User("demo").balance;
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + "Singles/3");
            Player.Click(g + "Doubles/45");
            Player.Click(g + "Triples/Tab7");
            // Tab7 shows the 7xx triples and hides the 0xx group.
            Assert.True(User.Active(g + "Triples/7xx/789"));
            Assert.False(User.Active(g + "Triples/0xx"));
            Player.Click(g + "Triples/7xx/789");
            Assert.Equal("10", User.Text(g + "Triples/7xx/789/Amount"));
            Player.Click(g + "TripleGroups/C9");
            // C9 covers 789, so its amount goes from 10 to 20.
            Assert.Equal("20", User.Text(g + "Triples/7xx/789/Amount"));
            Player.Click(g + "RandomLeft/Random5");
            Assert.Equal("170", User.Text(g + "InPlay"));
            Player.Click(g + "DoubleBets");
            // DoubleBets doubles everything in play, from 170 to 340.
            Assert.Equal("340", User.Text(g + "InPlay"));
            Player.Click(g + "Doubles/45", true);
            Player.Click(g + "Clear");
            Assert.Equal("0", User.Text(g + "InPlay"));

            for (int i = 0; i < 10; i++) Player.Click(g + "Singles/" + i);
            for (int i = 0; i < 10; i++) Player.Click(g + "DoubleGroups/R" + i);
            // Ten singles of 10 make 100, so the ten double groups add 1000, which is 100 for each
            // group.
            Assert.Equal("1100", User.Text(g + "InPlay"));

            User.WaitFor(() => world.Server.User("demo").balance == before - 1100, 20);
            User.WaitFor(() => User.Active(g + "WinDialog"), 30);
            string lucky = world.Server.LastResult("TC1");
            Assert.Equal(lucky.Substring(0, 1), User.Text(g + "Wheel/Highlight/Outer/Digit"));
            Assert.Equal(lucky.Substring(1, 1), User.Text(g + "Wheel/Highlight/Mid/Digit"));
            Assert.Equal(lucky.Substring(2, 1), User.Text(g + "Wheel/Highlight/Inner/Digit"));
            Assert.Equal("win", Sprite(g + "Singles/" + lucky.Substring(2, 1)));
            Assert.Equal("win", Sprite(g + "Doubles/" + lucky.Substring(1, 2)));
            Assert.Equal("win", Sprite(g + "Triples/" + lucky.Substring(0, 1) + "xx/" + lucky));
            // The result wins once in each of the three kinds, paying 990 on 1100, so the round
            // costs 110.
            Assert.Equal("990", User.Text(g + "WinDialog/WinTxt"));
            Assert.Equal("YOU WIN", User.Text(g + "Status"));
            Assert.Equal(lucky, User.Text(g + "ScoreCard/Result0/Number"));
            // The score card shows the whole result and its last two digits.
            Assert.Equal(lucky.Substring(1, 2), User.Text(g + "ScoreCard/Result0/LastTwo"));

            User.WaitFor(() => !User.Active(g + "Blocker"), 30);
            Assert.Equal((before - 110) + ".00", User.Text("Canvas/Header/Balance/BalanceTxt"));
            Assert.Equal("0", User.Text(g + "InPlay"));
            Assert.Equal("", User.Text(g + "Singles/3/Amount"));
            Player.Click(g + "Repeat");
            Assert.Equal("1100", User.Text(g + "InPlay"));
        }

        [Fact]
        public void TheTripleLimitAndTheBalanceGiveTheirAlerts()
        {
            string g = Open("poor", "poor123");
            Player.Click(g + "BetChips/Chip5");
            for (int i = 0; i < 4; i++) Player.Click(g + "Singles/1");
            // poor can afford four chips of 5 on single 1, and the fifth bet, on single 2, is
            // refused.
            Assert.Equal("20", User.Text(g + "Singles/1/Amount"));
            Player.Click(g + "Singles/2");
            Assert.Equal(Constants_TC.NOT_ENOUGH_POINTS, User.Text(g + "Status"));
            // The refusal shows both in the status and in the insufficient-points box.
            Assert.Equal(Constants_TC.NOT_ENOUGH_POINTS, User.Text(g + "InfoLayer/InsufficientBox/Text"));

            g = Open();
            Player.Click(g + "BetChips/Chip500");
            Player.Click(g + "Triples/Tab0");
            Player.Click(g + "Triples/0xx/012");
            Player.Click(g + "Triples/0xx/012");
            Player.Click(g + "Triples/0xx/012");
            // Two chips of 500 bring the triple to 1000, and the third click is refused with
            // MAX_LIMIT_REACHED.
            Assert.Equal("1000", User.Text(g + "Triples/0xx/012/Amount"));
            Assert.Equal(Constants_TC.MAX_LIMIT_REACHED, User.Text(g + "Status"));
        }

        [Fact]
        public void TheInfoPanelShowsThePayslipHistoryRulesAndReport()
        {
            string g = Open("carol", "carol123");
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + "Doubles/12");
            Player.Click(g + "Info");
            string info = g + "InfoPanel/";
            Player.Click(info + "paySlipBtn");
            User.WaitFor(() => User.Active(info + "paySlipPanel"));
            Assert.Equal("12", User.Text(info + "doublePaySlipCont/Viewport/Content/PaySlipItem(Clone)/seatTxt"));
            // The pay slip for the double bet on 12 lists seat 12 with a prize of 450.
            Assert.Equal("450", User.Text(info + "doublePaySlipCont/Viewport/Content/PaySlipItem(Clone)/prizeTxt"));
            Player.Click(info + "closeBtn");
            // The info panel is closed before waiting for the round to end, when the Blocker
            // clears and in play is back at 0.
            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "InPlay") == "0", 40);

            Games.CheckInfoPanel(g, "carol", 5);
        }
    }
}
