using System.IO;
using Xunit;

namespace CheneyStar.Tests
{
    [Collection("Game")]
    public class BootTests
    {
        readonly GameFixture game;

        public BootTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void KeyboardGetsFromLaunchThroughTheIntroChainToTheMainMenu()
        {
            game.ToMainMenu();

            Assert.IsType<MainMenuScreen>(game.Top);
            // The storage screen loaded the save data, writing the sample table when none existed.
            Assert.True(File.Exists(Path.Combine(GameFixture.SaveRoot, "CheneyStar", "AllPlayers", "CheneyData.xml")));
            Assert.NotEmpty(GameFSM.Singleton.GameData.SaveData.HighScoreEntries);
        }
    }
}
