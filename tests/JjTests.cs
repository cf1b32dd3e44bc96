/*
 * Plays the JJ1 game, twelve seats for J, Q and K in four suits, through its UI and checks it
 * against the server: seat and group bets, a paid round, the balance and seat-limit alerts,
 * undoing bets and the info panel. Seat names are a value digit (Values) then a suit digit
 * (Suits), and the drawn card is checked by sprite names rather than text. This game shows its
 * stake in InPlay and its messages in Status.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class JjTests
    {
        readonly World world;
        public JjTests(World world) { this.world = world; }
        static readonly string[] Values = { "J", "Q", "K" };
        static readonly string[] Suits = { "spade", "heart", "club", "diamond" };

        static string Open(string user = "demo", string password = "demo123")
        {
            string g = Games.Open("JJ1", "GameJJ", user, password);
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker"));
            return g;
        }

        /// <summary>
        /// In this game the chip object carries (Clone) in its name.
        /// </summary>
        static string Chip(string g, string seat) { return User.Text(g + "Seats/" + seat + "/ChipValue(Clone)/Value"); }

        [Fact]
        public void ARoundTakesCardAndGroupBetsSpinsToTheCardAndPays()
        {
            string g = Open();
            int before = world.Server.User("demo").balance;
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + "Seats/12");
            Assert.Equal("10", Chip(g, "12"));
            Player.Click(g + "Groups/Row0");
            Assert.Equal("10", Chip(g, "20"));
            // Row0 puts 10 on the three seats with second digit 0, including 20, and Column2 on
            // the four with first digit 2, making 20 twenty: 10 + 30 + 40 = 80.
            Player.Click(g + "Groups/Column2");
            Assert.Equal("20", Chip(g, "20"));
            Assert.Equal("80", User.Text(g + "InPlay"));
            Player.Click(g + "Double");
            Assert.Equal("160", User.Text(g + "InPlay"));
            // The second-button click takes one chip back: seat 12, doubled to 20, drops to 10.
            Player.Click(g + "Seats/12", true);
            Assert.Equal("10", Chip(g, "12"));
            Player.Click(g + "Clear");
            Assert.Equal("0", User.Text(g + "InPlay"));
            // Twelve seats at 10 stake 120.
            for (int v = 0; v < 3; v++)
                for (int s = 0; s < 4; s++) Player.Click(g + "Seats/" + v + s);
            Assert.Equal("120", User.Text(g + "InPlay"));

            User.WaitFor(() => world.Server.User("demo").balance == before - 120, 20);
            User.WaitFor(() => User.Active(g + "WinDialog"), 30);
            string lucky = world.Server.LastResult("JJ1");
            string value = "value_" + Values[lucky[0] - '0'], suit = Suits[lucky[1] - '0'];
            Assert.Equal(value, Player.Find(g + "Wheel/Card/Value").GetComponent<Image>().sprite.name);
            Assert.Equal(suit, Player.Find(g + "Wheel/Card/Suit").GetComponent<Image>().sprite.name);
            Assert.True(Player.Find(g + "Seats/" + lucky + "/Frame").GetComponent<Outline>().enabled);
            // The winning seat's 10 returns 110, so the balance ends 10 below before.
            Assert.Equal("110", User.Text(g + "WinDialog/WinTxt"));
            Assert.Equal("YOU WIN", User.Text(g + "Status"));
            Assert.Equal(value, Player.Find(g + "ScoreCard/Result0/Value").GetComponent<Image>().sprite.name);

            User.WaitFor(() => !User.Active(g + "Blocker"), 30);
            Assert.Equal((before - 10) + ".00", User.Text("Canvas/Header/Balance/BalanceTxt"));
            Assert.Equal("0", User.Text(g + "InPlay"));
            Player.Click(g + "Repeat");
            Assert.Equal("120", User.Text(g + "InPlay"));
        }

        [Fact]
        public void TheSeatCapAndTheBalanceGiveTheirAlerts()
        {
            string g = Open("poor", "poor123");
            Player.Click(g + "BetChips/Chip50");
            Player.Click(g + "Seats/01");
            Assert.Equal(Constants_JJ.NOT_ENOUGH_POINTS, User.Text(g + "Status"));

            // transfer_points is run for carol with 5000, and JJ1's single bet limit in the world
            // data is lowered to 5000 for this part only; finally puts back 10000 whatever the
            // asserts do, as later tests use the same data.
            world.Server.Execute("transfer_points", "carol", "5000");
            world.Data.games["JJ1"].single_bet_limit = 5000;
            try
            {
                g = Open("carol", world.Server.User("carol").password);
                Player.Click(g + "BetChips/Chip500");
                // Ten 500 chips reach the 5000 limit; the eleventh is refused with the max-limit
                // message.
                for (int i = 0; i < 11; i++) Player.Click(g + "Seats/01");
                Assert.Equal("5000", Chip(g, "01"));
                Assert.Equal(Constants_JJ.MAX_LIMIT_REACHED, User.Text(g + "Status"));
            }
            finally { world.Data.games["JJ1"].single_bet_limit = 10000; }

            // Undoing a seat's bets one by one undoes the group chip only where the group's chip was last.
            Player.Click(g + "BetChips/Chip10");
            // These clicks run in carol's game, which stays open after the limit is restored.
            Player.Click(g + "Seats/20");
            Player.Click(g + "Groups/Row0");
            Player.Click(g + "Groups/Row0");
            Player.Click(g + "Seats/20", true);
            Player.Click(g + "Seats/20");
            Player.Click(g + "Seats/20", true);
            Player.Click(g + "Groups/Row0", true);
            // Seat 00 is touched only by the two Row0 clicks, so ending at 10 shows that exactly
            // one row chip was taken back.
            User.WaitFor(() => Chip(g, "00") == "10");
        }

        [Fact]
        public void TheInfoPanelShowsTheHistoryRulesAndReport()
        {
            string g = Open("carol", "carol123");
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + "Seats/03");
            // Only the end of the round is awaited here, before the history is read for the 5 bet.
            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "InPlay") == "0", 40);
            Games.CheckInfoPanel(g, "carol", 5);
        }
    }
}
