/*
 * Drives the shared game by key presses to check save data. Pausing, resuming and surrendering
 * leave the lifetime points and the high score table as they were. Losing the last life leads
 * through game over and the buy offer to the table, with the new score entered. Save writes the
 * file only while trial mode is off, and a later load reads it back. A file that cannot be read
 * loads the sample table.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CheneyStar.Tests
{
    /// <summary>
    /// The collection shares the one GameFixture with the other game tests, and xUnit runs tests of
    /// one collection one after another.
    /// </summary>
    [Collection("Game")]
    public class ScoreTests
    {
        readonly GameFixture game;

        public ScoreTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartPausesTheLevelResumeAndBResumeAndSurrenderKeepsNoScore()
        {
            game.ToMainMenu();
            GameSaveData data = GameFSM.Singleton.GameData.SaveData;
            int points = data.TotalPoints;
            // Holds the entries as they stand now, so an entry the game adds or moves shows up in
            // the final comparison.
            GameSaveData.HighScoreEntry[] table = data.HighScoreEntries.ToArray();
            game.Press(Keys.Z);
            game.RunUntil(() => GameFSM.Singleton.State is GameState_Play, 30);
            // A nonzero score, so the checks at the end show that surrender dropped it.
            GameFSM.Singleton.GameData.Score = 50000;

            // Enter pauses; A (Z) resumes, and after a second pause B (X) resumes too.
            game.Press(Keys.Enter);
            Assert.True(GameFSM.Singleton.Paused);
            game.Press(Keys.Z);
            Assert.False(GameFSM.Singleton.Paused);
            game.Press(Keys.Enter);
            game.Press(Keys.X);
            Assert.False(GameFSM.Singleton.Paused);

            // From the pause menu, Down then A picks SURRENDER.
            game.Press(Keys.Enter);
            game.Press(Keys.Down);
            game.Press(Keys.Z);
            game.RunUntil(() => game.Top is MainMenuScreen);
            Assert.Equal(points, data.TotalPoints);
            Assert.Equal(table, data.HighScoreEntries);
        }

        [Fact]
        public void LastLifeLostLeadsThroughGameOverToTheTableWithTheNewScore()
        {
            game.ToMainMenu();
            GameData gameData = GameFSM.Singleton.GameData;
            int points = gameData.SaveData.TotalPoints;
            game.Press(Keys.Z);
            game.RunUntil(() => GameFSM.Singleton.State is GameState_Play, 30);
            // With one life left, a single kill ends the game, and the known score lets the test
            // find its entry.
            gameData.NumLives = 1;
            gameData.Score = 654321;
            GameActor ship = ((GameScreen)game.Top).PlayerList[0].GameActor;
            Vector3 at = ship.Transform.Position;
            // The damage is far above what the ship can take, so one hit destroys it.
            ship.ApplyDamage(99999, ref at, null);

            game.RunUntil(() => game.Top is GameOverScreen, 30);
            Assert.IsType<GameState_EndGame>(GameFSM.Singleton.State);
            // A continues once the taunt has played.
            game.RunUntil(() => { game.Press(Keys.Z); return !(game.Top is GameOverScreen); });
            // iLastScore indexes the entry this game just added.
            GameSaveData.HighScoreEntry entry = gameData.SaveData.HighScoreEntries[gameData.SaveData.iLastScore];
            Assert.Equal("Player", entry.PlayerName);
            Assert.Equal(654321, entry.Score);
            Assert.Equal(points + 654321, gameData.SaveData.TotalPoints);

            // Trial: the table offers the full game once, after a game only. With nobody signed
            // in, A meets the marketplace's refusal, asks for a sign-in and closes.
            Assert.IsType<BuyGameScreen>(game.Top);
            game.Press(Keys.Z);
            TopScoreScreen table = Assert.IsType<TopScoreScreen>(game.Top);
            Assert.Equal("Player", table.Lines[gameData.SaveData.iLastScore].Name.Text);
            game.Press(Keys.Z);
            game.Press(Keys.Down);
            game.Press(Keys.Z);
            // Gives the refusal and the sign-in prompt time to come and go, leaving the table on
            // top.
            game.Frames(10);
            table = Assert.IsType<TopScoreScreen>(game.Top);
            Assert.Equal("Player", table.Lines[gameData.SaveData.iLastScore].Name.Text);
            // B leaves the table for the main menu.
            game.Press(Keys.X);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void SaveWritesTheFileOnlyOutsideTrialAndANewLoadReadsItBack()
        {
            game.ToMainMenu();
            GameData gameData = GameFSM.Singleton.GameData;
            // The fixture made SaveRoot the storage root, so the save file lands under this temp
            // folder.
            string file = Path.Combine(GameFixture.SaveRoot, "CheneyStar", "AllPlayers", "CheneyData.xml");
            string before = File.ReadAllText(file);
            gameData.SaveData.AddScoreEntry("Saved", 0, 900000, 0);
            int points = gameData.SaveData.TotalPoints;
            // Trial mode is on here, so the file must stay byte for byte as it was.
            gameData.SaveGameSaveData();
            Assert.Equal(before, File.ReadAllText(file));

            // Trial mode is off only for this one save, and the finally block turns it back on
            // even if the save throws.
            Guide.IsTrialMode = false;
            try
            {
                gameData.SaveGameSaveData();
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
            // The load replaces the data held in memory, so these checks read what the save wrote.
            gameData.LoadGameSaveData();
            Assert.Equal(10, gameData.SaveData.HighScoreEntries.Count);
            Assert.Equal("Saved", gameData.SaveData.HighScoreEntries[0].PlayerName);
            Assert.Equal(points, gameData.SaveData.TotalPoints);

            // A score below the table still counts towards the extras' points.
            Assert.Equal(GameSaveData.m_MaxHighScores, gameData.SaveData.AddScoreEntry("Low", 0, 1, 0));
            Assert.Equal(points + 1, gameData.SaveData.TotalPoints);

            // An unreadable file gives the sample table.
            File.WriteAllText(file, "not xml");
            gameData.LoadGameSaveData();
            Assert.Equal("Johnny Death", gameData.SaveData.HighScoreEntries[0].PlayerName);
        }
    }
}
