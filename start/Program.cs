// The start: does what Unity's player and the scene files do for this project. It registers the
// scenes by the names and indexes the code loads, sets the player settings, and runs the player.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        /// <summary>Registers every scene and the player settings; the build index is the order here.</summary>
        public static void Setup()
        {
            Application.version = "1.0";
            Application.identifier = "com.aptitude.gaminglobby";
            Application.productName = "GamingLobby";
            if (Environment.GetEnvironmentVariable("TEMP") == null)
            {
                string temp = Path.Combine(Path.GetTempPath(), "GamingLobby");
                Directory.CreateDirectory(temp);
                Environment.SetEnvironmentVariable("TEMP", temp);
            }
            SceneManager.ClearRegistry();
            SceneManager.Register("Loader", LobbyScenes.Loader);
            SceneManager.Register("Lobby", LobbyScenes.Lobby);
            SceneManager.Register("GameTC", GameScenes.TC);
            SceneManager.Register("GameSTW", GameScenes.STW);
            SceneManager.Register("GameJJ", GameScenes.JJ);
            SceneManager.Register("GameDC_AB", GameScenes.AB);
            SceneManager.Register("GameSC", GameScenes.SC);
            SceneManager.Register("GameFC", GameScenes.FC);
            SceneManager.Register("Game20C", GameScenes.C20);
        }

        public static int Main(string[] args)
        {
            Setup();
            Player.Launch(0);
            Player.Run(Console.In, Console.Out);
            return 0;
        }
    }
}
