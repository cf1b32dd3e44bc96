using System.IO;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class LobbyTests
    {
        readonly World world;
        public LobbyTests(World world) { this.world = world; }

        [Fact]
        public void StartChecksTheVersionAndOpensTheLobbyWithEnabledLogin()
        {
            User.StartGame();
            Assert.Equal("Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(User.Active("Canvas/FrontPanel/Login"));
            Assert.False(User.Active("Canvas/Header"));
        }

        [Fact]
        public void LogInShowsTheUsersGamesBalanceAndBulletin()
        {
            User.StartAndLogIn("alice", "alice123");
            User.WaitFor(() => User.Text("Canvas/Header/UserName/UserNameTxt") == "Welcome, ALICE");
            Assert.Equal("5000.00", User.Text("Canvas/Header/Balance/BalanceTxt"));
            Assert.True(User.Active("Canvas/FrontPanel/Lobby/Games/TC1"));
            Assert.True(User.Active("Canvas/FrontPanel/Lobby/Games/STW1"));
            Assert.False(User.Active("Canvas/FrontPanel/Lobby/Games/JJ1"));
            Assert.Equal(world.Data.bulletin, User.Text("Canvas/FrontPanel/Bulletin/Message"));
        }

        [Theory]
        [InlineData("demo", "wrong", "Incorrect pasword")]
        [InlineData("nobody", "x", "Invalid Username")]
        [InlineData("", "", "Empty username or password..")]
        public void LoginErrorsShowInTheLoginPanel(string name, string password, string message)
        {
            User.StartGame();
            User.LogIn(name, password);
            User.WaitFor(() => User.Text("Canvas/FrontPanel/Login/ErrorTxt") == message);
            Assert.False(User.Active("Canvas/FrontPanel/Lobby"));
        }
    }
}
