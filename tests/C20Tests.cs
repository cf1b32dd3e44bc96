/*
 * Plays the SYVOLOR game, a grid of twenty card seats, through its UI and checks it against the
 * server: the clock, seat, group and random bets, a round's win display, the balance alert and the
 * info panel. Seat names are two digits, a value index from 0 to 4 and then a digit from 0 to 3,
 * and Values turns the first digit of a result into its card label. Each test opens the game with
 * Open, which waits for betting to be open with time left, and reads the drawn result from
 * world.Server.LastResult.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class C20Tests
    {
        readonly World world;
        public C20Tests(World world) { this.world = world; }
        static readonly string[] Values = { "A", "K", "Q", "J", "10" };

        static string Open(string user = "demo", string password = "demo123")
        {
            string g = Games.Open("SYVOLOR", "Game20C", user, password);
            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker"));
            return g;
        }

        /// <summary>
        /// Reads the chip label a seat shows; in this game the chip object has (Clone) in its name.
        /// </summary>
        static string Chip(string g, string seat) { return User.Text(g + "Seats/" + seat + "/ChipValue(Clone)/Value"); }

        [Fact]
        public void ARoundTakesCardGroupAndRandomBetsHighlightsTheCardAndThrowsCoins()
        {
            world.Server.Execute("transfer_points", "demo", "2000");
            string g = Open();
            int before = world.Server.User("demo").balance;
            // The clock is 12-hour with seconds and AM or PM; the date must match the test
            // machine's own date.
            Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d [AP]M$"), User.Text(g + "CurrentTime"));
            Assert.Equal(DateTime.Now.ToString("dd-MM-yyyy"), User.Text(g + "CurrentDate"));
            Player.Click(g + "BetChips/Chip10");
            Player.Click(g + "Seats/23");
            Assert.Equal("10", Chip(g, "23"));
            Player.Click(g + "Groups/Row3");
            Assert.Equal("20", Chip(g, "23"));
            // The 100 fits Row3 putting 10 on the five seats whose second digit is 3, which
            // include 23, and Column1 on the four whose first digit is 1: 10 + 50 + 40.
            Player.Click(g + "Groups/Column1");
            Assert.Equal("100", User.Text(g + "Inplay"));
            Player.Click(g + "Double");
            Assert.Equal("200", User.Text(g + "Inplay"));
            Player.Click(g + "Seats/23", true);
            Player.Click(g + "Clear");
            Assert.Equal("0", User.Text(g + "Inplay"));
            // Random4 with a 10 chip adds four bets, 40 in play.
            Player.Click(g + "Random/Random4");
            Assert.Equal("40", User.Text(g + "Inplay"));
            Player.Click(g + "Clear");
            Player.Click(g + "BetChips/Chip50");
            // Fifty on all twenty seats stakes 1000, so exactly one bet wins whatever is drawn.
            for (int v = 0; v < 5; v++)
                for (int s = 0; s < 4; s++) Player.Click(g + "Seats/" + v + s);
            Assert.Equal("1000", User.Text(g + "Inplay"));

            User.WaitFor(() => world.Server.User("demo").balance == before - 1000, 20);
            User.WaitFor(() => User.Active(g + "WinDialog"), 30);
            string lucky = world.Server.LastResult("SYVOLOR");
            Assert.Equal(Values[lucky[0] - '0'], User.Text(g + "Wheel/Card/Value"));
            Assert.True(User.Active(g + "Seats/" + lucky + "/Glow"));
            // The one 50 bet on the winning seat returns 950, nineteen times the stake.
            Assert.Equal("950", User.Text(g + "WinDialog/WinTxt"));
            Assert.Equal("YOU WIN", User.Text(g + "InstructionPanel/msgTxt"));
            Assert.True(Player.Find(g + "Wheel/coinPS").GetComponent<ParticleSystem>().isPlaying);
            Assert.True(User.Active(g + "Wheel/Highlight/HighLightBG"));
            Assert.Equal(Values[lucky[0] - '0'], User.Text(g + "ScoreCard/Result0/Card/Value"));

            Games.WaitForBetting(g + "Timer", () => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0");
            Assert.False(User.Active(g + "Seats/" + lucky + "/Glow"));
            // Once the next round is open the glow is gone, and Repeat restores the 1000.
            Player.Click(g + "Repeat");
            Assert.Equal("1000", User.Text(g + "Inplay"));
            Player.Click(g + "Clear");
            // The wheel highlight has to go away and come back; with no bets placed its background
            // then stays hidden.
            User.WaitFor(() => !User.Active(g + "Wheel/Highlight"), 40);
            User.WaitFor(() => User.Active(g + "Wheel/Highlight"), 20);
            Assert.False(User.Active(g + "Wheel/Highlight/HighLightBG"));
        }

        [Fact]
        public void ABetOverTheBalanceGivesTheNotEnoughPointsAlert()
        {
            string g = Open("poor", "poor123");
            Player.Click(g + "BetChips/Chip5");
            // Four random 5 bets fit poor's balance, and no alert popup opens.
            Player.Click(g + "Random/Random4");
            Assert.Equal("20", User.Text(g + "Inplay"));
            Assert.False(User.Active("Canvas/Popups/AlertPopup"));
            Player.Click(g + "Clear");
            Player.Click(g + "BetChips/Chip50");
            // A single 50 on seat 00 gets the not-enough message in the instruction panel instead.
            Player.Click(g + "Seats/00");
            Assert.Equal(Constants_20C_Texts.NotEnough, User.Text(g + "InstructionPanel/msgTxt"));
        }

        [Fact]
        public void TheInfoPanelShowsTheHistoryRulesAndReport()
        {
            string g = Open("carol", world.Server.User("carol").password);
            Player.Click(g + "BetChips/Chip5");
            Player.Click(g + "Seats/41");
            // Waiting for the blocker to show and then clear makes sure the round with the 5 bet
            // is played before the info panel is read.
            User.WaitFor(() => User.Active(g + "Blocker"), 30);
            User.WaitFor(() => !User.Active(g + "Blocker") && User.Text(g + "Inplay") == "0", 40);
            Games.CheckInfoPanel(g, "carol", 5);
        }
    }

    /// <summary>
    /// Gives the game's not-enough-points text a short name for the asserts.
    /// </summary>
    static class Constants_20C_Texts
    {
        public static readonly string NotEnough = SYVOLOR.Constants_20C.NOT_ENOUGH_POINTS;
    }
}
