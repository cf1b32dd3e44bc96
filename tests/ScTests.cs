/*
 * These tests play SC1 rounds through the lobby against the shared World server. Open logs in,
 * opens the room through Games.Open and waits until the Blocker is inactive, which means betting
 * is open. Seats are named by two digits, and Seat maps them into the left or right seat group.
 * The server's last result gives the winning seat and, through Values, the card sprite the wheel
 * and score card must show.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class ScTests
    {
        readonly World world;
        public ScTests(World world) { this.world = world; }
        /// <summary>
        /// Indexed by the first digit of the server's result, so a result starting with '2' expects
        /// the sprite "value_Q".
        /// </summary>
        static readonly string[] Values = { "A", "K", "Q", "J" };

        static string Open(string user = "demo", string password = "demo123")
        {
            string g = Games.Open("SC1", "GameSC", user, password);
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker"));
            return g;
        }

        /// <summary>
        /// A first digit below '2' is a left seat: "12" gives "SeatsLeft/12", and "31" gives
        /// "SeatsRight/31".
        /// </summary>
        static string Seat(string seat) { return (seat[0] < '2' ? "SeatsLeft/" : "SeatsRight/") + seat; }
        /// <summary>
        /// Reads the label of the cloned chip placed on that seat.
        /// </summary>
        static string Chip(string g, string seat) { return User.Text(g + Seat(seat) + "/ChipValue(Clone)/Value"); }

        [Fact]
        public void ARoundTakesCardGroupAndRandomBetsAndPaysTheCard()
        {
            string g = Open();
            int before = world.Server.User("demo").balance;
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + Seat("31"));
            Assert.Equal("10", Chip(g, "31"));
            Player.Click(g + "Groups/Row1");
            // Row1 adds another 10 to seat 31, which it covers, so the chip reads 20.
            Assert.Equal("20", Chip(g, "31"));
            Player.Click(g + "Groups/Column0");
            Assert.Equal("90", User.Text(g + "Inplay"));
            // Random4 replaces the 90 already in play with four new bets of 10, so in play drops
            // to 40.
            Player.Click(g + "Random/Random4");
            Assert.Equal("40", User.Text(g + "Inplay"));
            Player.Click(g + "Double");
            Assert.Equal("80", User.Text(g + "Inplay"));
            Player.Click(g + Seat("31"), true);
            Player.Click(g + "Clear");
            Assert.Equal("0", User.Text(g + "Inplay"));
            for (int r = 0; r < 4; r++) Player.Click(g + "Groups/Row" + r);
            // Four rows of four seats at 10 each make 160.
            Assert.Equal("160", User.Text(g + "Inplay"));

            // The server takes the full 160 from the balance within 20 seconds.
            User.WaitFor(() => world.Server.User("demo").balance == before - 160, 20);
            User.WaitFor(() => User.Active(g + "WinDialog"), 30);
            string lucky = world.Server.LastResult("SC1");
            Assert.Equal("value_" + Values[lucky[0] - '0'], Player.Find(g + "Wheel/Card/Value").GetComponent<Image>().sprite.name);
            Assert.True(Player.Find(g + Seat(lucky) + "/Glow").GetComponent<Outline>().enabled);
            // With all sixteen seats covered, the winning seat pays 150.
            Assert.Equal("150", User.Text(g + "WinDialog/WinTxt"));
            Assert.Equal("YOU WIN", User.Text(g + "InstructionPanel/msgTxt"));
            Assert.Equal("value_" + Values[lucky[0] - '0'], Player.Find(g + "ScoreCard/Result0/Value").GetComponent<Image>().sprite.name);

            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0", 30);
            Assert.True(Games.Interactable(g + "Repeat"));
            // Repeat restores the previous round's 160 once the new round has reset in play to 0.
            Player.Click(g + "Repeat");
            Assert.Equal("160", User.Text(g + "Inplay"));
        }

        [Fact]
        public void ARowChecksAllFourSeatsAgainstTheCapAndLastChanceShows()
        {
            string g = Open("poor", "poor123");
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + "Random/Random4");
            // For poor, Random4 with Chip5 fits: 20 in play and no alert.
            Assert.Equal("20", User.Text(g + "Inplay"));
            Assert.False(User.Active("Canvas/Popups/AlertPopup"));
            Player.Click(g + "Clear");
            Player.Click(g + Seat("31"));
            Player.Click(g + "Groups/Row0");
            // Row0 adds nothing on top of the 5 on seat 31, so for this user the whole row is
            // refused.
            Assert.Equal("5", User.Text(g + "Inplay"));
            Player.Click(g + "Clear");

            // carol gets 5000 more so that twenty chips of 500 fit on seat 30, bringing it to
            // 10000.
            world.Server.Execute("transfer_points", "carol", "5000");
            g = Open("carol", world.Server.User("carol").password);
            Player.Click(g + "BetChips/Chip500");
            for (int i = 0; i < 20; i++) Player.Click(g + Seat("30"));
            Assert.Equal("10000", Chip(g, "30"));
            Player.Click(g + "Groups/Row0");
            // Row0 includes seat 30, so the row is refused with MAX_LIMIT_REACHED and seat 30
            // stays at 10000.
            Assert.Equal(SC1.Constants_SC.MAX_LIMIT_REACHED, User.Text(g + "InstructionPanel/msgTxt"));
            Assert.Equal("10000", Chip(g, "30"));
            User.WaitFor(() => User.Text(g + "InstructionPanel/msgTxt") == "Last chance", 45);
        }

        [Fact]
        public void TheInfoPanelShowsTheHistoryRulesAndReport()
        {
            string g = Open("carol", world.Server.User("carol").password);
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + Seat("22"));
            // The Blocker turning active marks betting closed; the next wait, for it to clear with
            // in play at 0, marks the round over.
            User.WaitFor(() => world.Server.User("carol").balance >= 0 && User.Active(g + "Blocker"), 30);
            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0", 40);
            Games.CheckInfoPanel(g, "carol", 5);
        }
    }
}
