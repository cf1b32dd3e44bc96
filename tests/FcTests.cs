/*
 * Plays the FC1 game, one seat for each of 52 cards, through its UI and checks it against the
 * server: seat and random bets, a round covering every card, the centre card display and the info
 * panel. Seat names are a suit digit followed by a value index from 0 to 12, so 312 is suit 3 at
 * index 12, and Values maps that index to A through K. Results are read from
 * world.Server.LastResult after the win dialog shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class FcTests
    {
        readonly World world;
        public FcTests(World world) { this.world = world; }
        static readonly string[] Values = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

        static string Open(string user = "demo", string password = "demo123")
        {
            string g = Games.Open("FC1", "GameFC", user, password);
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker"));
            return g;
        }

        /// <summary>
        /// Unlike the other games' tests, the chip here is found as ChipValue without (Clone).
        /// </summary>
        static string Chip(string g, string seat) { return User.Text(g + "Seats/" + seat + "/ChipValue/Value"); }

        [Fact]
        public void ARoundTakesBetsOnAllCardsAndShowsTheWinningCard()
        {
            string g = Open();
            int before = world.Server.User("demo").balance;
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + "Seats/312");
            Assert.Equal("10", Chip(g, "312"));
            Player.Click(g + "Random/Random5");
            Assert.Equal("50", User.Text(g + "Inplay"));
            Player.Click(g + "Double");
            Assert.Equal("100", User.Text(g + "Inplay"));
            Player.Click(g + "Clear");
            Assert.Equal("0", User.Text(g + "Inplay"));
            Player.Click(g + "BetChips/Chip1");
            // One 1 chip on each of the 52 seats; the second-button click on 312 takes one off and
            // the plain click puts it back, so 52 stays (53 if nothing had been taken off).
            for (int s = 0; s < 4; s++)
                for (int v = 0; v < 13; v++) Player.Click(g + "Seats/" + s + v);
            Player.Click(g + "Seats/312", true);
            Player.Click(g + "Seats/312");
            Assert.Equal("52", User.Text(g + "Inplay"));

            User.WaitFor(() => world.Server.User("demo").balance == before - 52, 20);
            User.WaitFor(() => User.Active(g + "WinDialog"), 30);
            string lucky = world.Server.LastResult("FC1");
            // The value index is everything after the suit digit, so a two-digit index such as 12
            // parses whole.
            Assert.Equal(Values[int.Parse(lucky.Substring(1))], User.Text(g + "Wheel/Card/Value"));
            Assert.Equal("seat_win", Player.Find(g + "Seats/" + lucky).GetComponent<Image>().sprite.name);
            // Only one seat wins, and its 1 chip returns 50.
            Assert.Equal("50", User.Text(g + "WinDialog/WinTxt"));
            Assert.Equal("YOU WIN", User.Text(g + "InstructionPanel/msgTxt"));
            Assert.Equal(Values[int.Parse(lucky.Substring(1))], User.Text(g + "ScoreCard/Result0/Card/Value"));
            Assert.Contains("FC", User.Text(g + "RoomID"));

            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0", 30);
            // Once the blocker clears and nothing is in play, Repeat must be clickable, and it
            // replays the 52.
            Assert.True(Games.Interactable(g + "Repeat"));
            Player.Click(g + "Repeat");
            Assert.Equal("52", User.Text(g + "Inplay"));
        }

        [Fact]
        public void TheCentreShowsJackQueenAndKingFromTheirTwoDigitIndex()
        {
            string g = Open();
            // UpdateWinNumber is called on the wheel controller directly, outside a round: 312
            // gives K with the diamond suit sprite, and 110 gives index 10, J.
            var wheel = Player.Find(g + "Wheel").GetComponent<FC1.WheelController_FC>();
            wheel.UpdateWinNumber("312");
            Assert.Equal("K", User.Text(g + "Wheel/Card/Value"));
            Assert.Equal("diamond", Player.Find(g + "Wheel/Card/Suit").GetComponent<Image>().sprite.name);
            wheel.UpdateWinNumber("110");
            Assert.Equal("J", User.Text(g + "Wheel/Card/Value"));
        }

        [Fact]
        public void TheInfoPanelShowsTheHistoryRulesAndReport()
        {
            string g = Open("carol", world.Server.User("carol").password);
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + "Seats/25");
            // The blocker must show and then clear so the 5 bet's round is played before the info
            // panel is read.
            User.WaitFor(() => User.Active(g + "Blocker"), 30);
            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0", 40);
            Games.CheckInfoPanel(g, "carol", 5);
        }
    }
}
