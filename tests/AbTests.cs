/*
 * Drives the AB1 game through its UI as a logged-in player and checks it against the server:
 * placing and multiplying bets, a paid round, balance and limit alerts, and the info panel. Each
 * test opens the game through Open, which also waits for a betting window, then clicks paths under
 * the returned scene root g and reads their texts back. Round results come from
 * world.Server.LastResult, so the win checks hold for whatever number is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs the tests of the "world" collection one at a time and hands the constructor that
    /// collection's World, so changes such as balances carry over to later tests.
    /// </summary>
    [Collection("world")]
    public class AbTests
    {
        readonly World world;
        public AbTests(World world) { this.world = world; }

        static string Open(string user = "demo", string password = "demo123")
        {
            string g = Games.Open("AB1", "GameDC_AB", user, password);
            // Betting has to be open with at least nine seconds on the timer, so the clicks that
            // follow all land in one round.
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker"));
            return g;
        }

        [Fact]
        public void ARoundTakesAndarBaharAndDoubleBetsAndPaysTheSplit()
        {
            world.Server.Execute("transfer_points", "demo", "2000");
            string g = Open();
            int before = world.Server.User("demo").balance;
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + "Andar/A3");
            Player.Click(g + "Bahar/B5");
            Player.Click(g + "Doubles/37");
            Assert.Equal("10", User.Text(g + "Doubles/37/Amount"));
            // The row group R3 covers double 37 among others, raising its 10 to 20.
            Player.Click(g + "Groups/R3");
            Assert.Equal("20", User.Text(g + "Doubles/37/Amount"));
            Player.Click(g + "Random/Random5");
            Assert.Equal("70", User.Text(g + "Inplay"));
            // Double multiplies everything in play, 70 to 140; Triple then takes 140 to 420.
            Player.Click(g + "Double");
            Assert.Equal("140", User.Text(g + "Inplay"));
            Player.Click(g + "Triple");
            Assert.Equal("420", User.Text(g + "Inplay"));
            Player.Click(g + "Doubles/37", true);
            Player.Click(g + "Clear");
            Assert.Equal("0", User.Text(g + "Inplay"));
            // Ten Andar and ten Bahar bets of 10 make 200; the ten row groups make the other 1000,
            // which fits each row putting 10 on ten doubles.
            for (int i = 0; i < 10; i++)
            {
                Player.Click(g + "Andar/A" + i);
                Player.Click(g + "Bahar/B" + i);
                Player.Click(g + "Groups/R" + i);
            }
            Assert.Equal("1200", User.Text(g + "Inplay"));

            User.WaitFor(() => world.Server.User("demo").balance == before - 1200, 20);
            User.WaitFor(() => User.Active(g + "WinDialog"), 30);
            // lucky has two digits: the first is the outer wheel digit and the winning Bahar, the
            // second the inner digit and the winning Andar, and the whole is the winning double.
            string lucky = world.Server.LastResult("AB1");
            Assert.Equal(lucky.Substring(0, 1), User.Text(g + "Wheel/Highlight/Outer/Digit"));
            Assert.Equal(lucky.Substring(1, 1), User.Text(g + "Wheel/Highlight/Inner/Digit"));
            Assert.Equal("Win", Player.Find(g + "Doubles/" + lucky).GetComponent<Animator>().state);
            Assert.Equal("Win", Player.Find(g + "Andar/A" + lucky[1]).GetComponent<Animator>().state);
            var boxes = new System.Collections.Generic.List<string>();
            foreach (Transform box in Player.Find(g + "InfoLayer").transform)
                if (box.gameObject.activeSelf && box.Find("NumberTxt") != null) boxes.Add(box.Find("NumberTxt").GetComponent<Text>().text);
            Assert.Contains("A" + lucky[1], boxes);
            Assert.Contains("B" + lucky[0], boxes);
            Assert.Contains(lucky, boxes);
            // With 10 on every bet, 1080 is Andar 90 plus Bahar 90 plus the double's 900, so Andar
            // and Bahar pay nine times the stake and a double ninety times.
            Assert.Equal("1080", User.Text(g + "WinDialog/WinTxt"));
            Assert.Equal("90", User.Text(g + "WinDialog/WinAndarTxt"));
            Assert.Equal("90", User.Text(g + "WinDialog/WinBaharTxt"));
            Assert.Equal("900", User.Text(g + "WinDialog/WinDoubleTxt"));
            Assert.Equal(lucky, User.Text(g + "ScoreCard/Result0/Number"));

            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0");
            // 1200 staked less 1080 won leaves the balance 120 below before, shown with two
            // decimals once the next round is open.
            Assert.Equal((before - 120) + ".00", User.Text("Canvas/Header/Balance/BalanceTxt"));
            // Repeat puts back the last round's bets, 1200 again.
            Player.Click(g + "Repeat");
            Assert.Equal("1200", User.Text(g + "Inplay"));
        }

        [Fact]
        public void ABetOverTheBalanceOrTheLimitGivesItsAlert()
        {
            // poor cannot cover a 50 chip, so that first bet is refused with the alert in
            // StatusMsg.
            string g = Open("poor", "poor123");
            Player.Click(g + "BetChips/Chip50");
            Player.Click(g + "Andar/A1");
            Assert.Equal(Constants_DC_AB.NOT_ENOUGH_POINTS, User.Text(g + "StatusMsg"));
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + "Andar/A1");
            // Triple is refused as well: the 10 bet stays as it was.
            Player.Click(g + "Triple");
            Assert.Equal("10", User.Text(g + "Inplay"));
            Player.Click(g + "Clear");

            g = Open("carol", world.Server.User("carol").password);
            Player.Click(g + "BetChips/Chip500");
            // Ten 500 chips reach 5000 on double 55; the eleventh leaves the amount there and
            // shows the limit alert.
            for (int i = 0; i < 11; i++) Player.Click(g + "Doubles/55");
            Assert.Equal("5000", User.Text(g + "Doubles/55/Amount"));
            Assert.Equal(Constants_DC_AB.MAX_LIMIT_REACHED, User.Text(g + "StatusMsg"));
        }

        [Fact]
        public void TheInfoPanelShowsThePayslipHistoryRulesAndReport()
        {
            string g = Open("carol", world.Server.User("carol").password);
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + "Doubles/64");
            Player.Click(g + "Info");
            Player.Click(g + "InfoPanel/paySlipBtn");
            // A 5 stake on double 64 shows a prize of 450 on the pay slip, the same ninety times
            // as in the round test.
            User.WaitFor(() => User.Text(g + "InfoPanel/doublePaySlipCont/Viewport/Content/PaySlipItem(Clone)/prizeTxt") == "450");
            Player.Click(g + "InfoPanel/closeBtn");
            // The round has to close (blocker shown) and the next one open before the history and
            // report hold this bet; 5 is the stake CheckInfoPanel looks for in the history.
            User.WaitFor(() => User.Active(g + "Blocker"), 30);
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0");
            Games.CheckInfoPanel(g, "carol", 5);
            Assert.Contains("AB", User.Text(g + "InfoPanel/gameHistoryCont/Viewport/Content/0H/gameIDTxt"));
        }
    }
}
