/*
 * Opens each debug tool with Escape, either from a level or from the main menu, and checks what
 * that tool changes. The cheat menu sets the bomb count and unpauses the game. The particle
 * browser shows a template's name and spawns that template. The stats overlay's private player and
 * boss fields are read by reflection before and after leaving a level.
 */
using System.Linq;
using System.Reflection;
using LanraZo;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CheneyStar.Tests
{
    /// <summary>
    /// The debug tools joined in debug builds (the tests build Debug): cheat menu, particle browser
    /// and stats overlay.
    /// </summary>
    [Collection("Game")]
    public class DebugToolsTests
    {
        readonly GameFixture game;

        public DebugToolsTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void BackInALevelOpensTheCheatMenuWhoseStickPicksFullBombs()
        {
            game.PlayFromMainMenu();
            // This precondition makes the later check of 20 bombs prove that the cheat took
            // effect.
            Assert.NotEqual(20, GameFSM.Singleton.GameData.NumBombs);

            game.Press(Keys.Escape);
            Assert.Single(game.Top.Children.OfType<DebugGameMenu>());
            Assert.True(GameFSM.Singleton.Paused);
            // Stick down six rows, up one: row 5, FULL BOMBS.
            for (int i = 0; i < 6; i++)
                game.Press(Keys.K);
            game.Press(Keys.I);
            game.Press(Keys.Z);

            Assert.Equal(20, GameFSM.Singleton.GameData.NumBombs);
            Assert.Empty(game.Top.Children.OfType<DebugGameMenu>());
            Assert.False(GameFSM.Singleton.Paused);
            // Leaves the level, so the shared game is back out of play for the next test.
            game.Surrender();
        }

        [Fact]
        public void BackOnTheMainMenuOpensTheParticleBrowserWhichSpawnsTheSelectedTemplate()
        {
            game.ToMainMenu();
            game.Press(Keys.Escape);
            DebugSFXScreen screen = Assert.IsType<DebugSFXScreen>(game.Top);

            game.Press(Keys.Right);
            game.Press(Keys.Z);
            int key;
            // Index 1 is the template reached by one press of Right; its key is used to check both
            // the HUD text and the spawned actor.
            Assert.True(gxSFXFactory.Singleton.GetSFXKeyByIndex(1, out key));
            Assert.Equal(gxSFXFactory.Singleton.SFXNames[key], screen.HUD_SFX.Text);
            Assert.Contains(GameFSM.Singleton.GameWorld.ActorList.OfType<gxSFXActor>(),
                a => a.SFXComponent.SFXList.Count > 0 && a.SFXComponent.SFXList[0].ID == key);

            // Enter closes the browser and goes straight back to the main menu.
            game.Press(Keys.Enter);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void StatsOverlayFollowsThePlayerAndBossInALevelAndDropsThePlayerOnLeaving()
        {
            // Single() fails if the overlay component is missing or was added twice.
            DebugCheneyStar overlay = game.Game.Components.OfType<DebugCheneyStar>().Single();
            // Looks up the fields by their private names, so renaming them makes GetField return
            // null and the test fails.
            FieldInfo player = typeof(DebugCheneyStar).GetField("player", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo boss = typeof(DebugCheneyStar).GetField("cheneyStar", BindingFlags.Instance | BindingFlags.NonPublic);

            game.PlayFromMainMenu();
            // Frames draw every block of the overlay: state, player, boss, view and counts.
            game.Frames(30);
            Assert.NotNull(player.GetValue(overlay));
            Assert.NotNull(boss.GetValue(overlay));

            game.Surrender();
            // Only the player is checked after leaving the level, because only the player
            // reference is expected to be cleared.
            Assert.Null(player.GetValue(overlay));
        }
    }
}
