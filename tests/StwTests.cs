/*
 * These tests play STW1 rounds through the lobby against the shared World server. Open logs in,
 * opens the room and waits until the Blocker is inactive, which means betting is open. Each test
 * places chips on numbered seats or on the Even and Odd groups. Through the status text and the
 * alert popup it checks the in-play total, the payout against the server's last result, the seat
 * limit and the balance check.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class StwTests
    {
        /// <summary>
        /// Text of the alert popup, used where a group bet is refused.
        /// </summary>
        const string Alert = "Canvas/Popups/AlertPopup/AlertTxt";
        readonly World world;
        public StwTests(World world) { this.world = world; }

        static string Open(string user = "demo", string password = "demo123")
        {
            string g = Games.Open("STW1", "GameSTW", user, password);
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker"));
            return g;
        }

        [Fact]
        public void ARoundTakesTheBetsSpinsAndPaysTheWinner()
        {
            string g = Open();
            int before = world.Server.User("demo").balance;
            Assert.True(Player.Find(g + "TimerBar").GetComponent<UnityEngine.UI.Image>().fillAmount > 0);
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + "Seats/3");
            Assert.Equal("10", User.Text(g + "Seats/3/Bet/Amount"));
            Player.Click(g + "Double");
            Assert.Equal("20", User.Text(g + "Seats/3/Bet/Amount"));
            Player.Click(g + "Seats/3", true);
            // A click with the second argument true takes the seat back from 20 to 10.
            Assert.Equal("10", User.Text(g + "Seats/3/Bet/Amount"));
            Player.Click(g + "Clear");
            Assert.Equal("0", User.Text(g + "InPlay"));
            Player.Click(g + "Even");
            Player.Click(g + "Odd");
            // Even and Odd together cover all ten seats at 10 each, giving 100.
            Assert.Equal("100", User.Text(g + "InPlay"));

            User.WaitFor(() => world.Server.User("demo").balance == before - 100, 20);
            User.WaitFor(() => User.Active(g + "WinDialog"), 30);
            string lucky = world.Server.LastResult("STW1");
            Assert.Equal(lucky, User.Text(g + "Wheel/Result"));
            Assert.True(User.Active(g + "Wheel/Highlight/HighlightFrame"));
            // The winning seat pays 90 on the 100 bet, so the round costs 10.
            Assert.Equal("90", User.Text(g + "WinDialog/WinTxt"));
            Assert.Equal("YOU WIN", User.Text(g + "Status"));
            // By the time the win dialog shows, the server has already credited the win.
            Assert.Equal(before - 10, world.Server.User("demo").balance);
            Assert.Equal(lucky, User.Text(g + "ScoreCard/Result0/Number"));

            User.WaitFor(() => !User.Active(g + "Blocker"), 30);
            Assert.Equal((before - 10) + ".00", User.Text("Canvas/Header/Balance/BalanceTxt"));
            Assert.Equal("0", User.Text(g + "InPlay"));
            // Once the round resets, the seat's bet label is empty rather than "0".
            Assert.Equal("", User.Text(g + "Seats/3/Bet/Amount"));
            Assert.True(Games.Interactable(g + "Repeat"));
            Player.Click(g + "Repeat");
            Assert.Equal("100", User.Text(g + "InPlay"));
        }

        [Fact]
        public void ASeatOverItsLimitGivesTheLimitAlertAndEvenIgnoresTheOddSeats()
        {
            string g = Open();
            Player.Click(g + "BetChips/Chip500");
            for (int i = 0; i < 10; i++) Player.Click(g + "Seats/1");
            // Ten chips of 500 bring seat 1 to 5000, and the eleventh click is refused at that
            // limit.
            Assert.Equal("5000", User.Text(g + "Seats/1/Bet/Amount"));
            Player.Click(g + "Seats/1");
            Assert.Equal(Constants_STW.MAX_LIMIT_REACHED, User.Text(g + "Status"));
            Assert.Equal("5000", User.Text(g + "Seats/1/Bet/Amount"));
            // Even places 500 on seat 0 but leaves seat 1 at 5000 rather than failing the whole
            // group.
            Player.Click(g + "Even");
            Assert.Equal("500", User.Text(g + "Seats/0/Bet/Amount"));
            Assert.Equal("5000", User.Text(g + "Seats/1/Bet/Amount"));
        }

        [Fact]
        public void ABetOverTheBalanceGivesTheNotEnoughPointsAlert()
        {
            string g = Open("poor", "poor123");
            Player.Click(g + "BetChips/Chip50");
            Player.Click(g + "Seats/4");
            // For poor a single 50 chip is refused, with the message in the status and no bet on
            // the seat.
            Assert.Equal(Constants_STW.NOT_ENOUGH_POINTS, User.Text(g + "Status"));
            Assert.Equal("", User.Text(g + "Seats/4/Bet/Amount"));
            Player.Click(g + "Even");
            // A refused group bet shows the same message in the alert popup instead.
            Assert.Equal(Constants_STW.NOT_ENOUGH_POINTS, User.Text(Alert));
        }

        [Fact]
        public void TheInfoPanelShowsTheHistoryRulesAndReportFromTheWebApi()
        {
            string g = Open("carol", "carol123");
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + "Seats/7");
            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "InPlay") == "0", 40);
            Games.CheckInfoPanel(g, "carol", 5);
        }

        [Fact]
        public void TheInstructionPanelShowsWithAStatusAndHides()
        {
            string g = Open();
            Player.Click(g + "BetChips/Chip500");
            // The eleventh click of 500 passes the seat limit, which shows the instruction panel;
            // it hides itself by 3.5 seconds later.
            for (int i = 0; i < 11; i++) Player.Click(g + "Seats/2");
            Assert.True(User.Active(g + "Instruction"));
            Player.Wait(3.5f);
            Assert.False(User.Active(g + "Instruction"));
        }
    }
}
