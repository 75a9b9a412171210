/*
 * Walks the front-end menus with the keyboard and checks which screen ends up on top after each
 * press. The tests cover the main menu rows, the exit dashboard, every extra, and the shop. Every
 * test depends on the shared singletons GameFSM, CheneyGame and Guide.IsTrialMode. Any test that
 * changes one of them puts it back in a finally block, and each test ends on a menu screen, so the
 * test after it starts from a known state.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CheneyStar.Tests
{
    [Collection("Game")]
    public class FrontendTests
    {
        readonly GameFixture game;

        public FrontendTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Moves the highlight down row times from where it currently sits, then confirms with Z;
        /// Select(0) only confirms.
        /// </summary>
        void Select(int row)
        {
            for (int i = 0; i < row; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Z);
        }

        [Fact]
        public void MainMenuRowsAndButtonsReachTheirScreensAndComeBack()
        {
            game.ToMainMenu();
            game.Press(Keys.S);
            Assert.IsType<HelpScreen>(game.Top);
            game.Press(Keys.Z);
            Select(1);
            Assert.IsType<TopScoreScreen>(game.Top);
            game.Press(Keys.X);
            Select(2);
            Assert.IsType<ExtrasMenuScreen1>(game.Top);
            game.Press(Keys.X);
            // X offers the full game only in trial mode, pushed over the menu.
            game.Press(Keys.A);
            Assert.IsType<BuyGameScreen>(game.Top);
            game.Press(Keys.X);
            Assert.IsType<MainMenuScreen>(game.Top);
            // X on the main menu goes back to the title screen; ToMainMenu then restores the
            // starting point.
            game.Press(Keys.X);
            Assert.IsType<TitleScreen>(game.Top);
            game.ToMainMenu();
        }

        /// <summary>
        /// ExitGame nulls the game's singleton and calls Game.Exit. Game.Exit only marks MonoGame's
        /// platform as exiting; Run's loop reads that mark and ends the process, but the harness
        /// steps frames with RunOneFrame, which never reads it. So the test asserts both effects,
        /// then gives the singleton back and leaves by NO, so the shared game carries on as before.
        /// </summary>
        [Fact]
        public void DashboardNoAndBackReturnToTheMenuAndYesExitsTheGame()
        {
            game.ToMainMenu();
            Select(3);
            Assert.IsType<ExitGameScreen>(game.Top);
            Select(1);
            Assert.IsType<MainMenuScreen>(game.Top);
            Select(3);
            game.Press(Keys.X);
            Assert.IsType<MainMenuScreen>(game.Top);

            Select(3);
            // Reads a private field of MonoGame's Game and platform by name; if those internals
            // change, this lookup breaks.
            object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Game);
            FieldInfo exiting = platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                // With the highlight left on the first row, Z takes YES, while the earlier
                // Select(1) took NO.
                game.Press(Keys.Z);
                Assert.Null(CheneyGame.Singleton());
                // The cast assumes _isExiting holds an int, with 1 meaning that an exit was
                // requested.
                Assert.Equal(1, (int)exiting.GetValue(platform));
            }
            finally
            {
                // Puts the singleton back and clears the exit mark even if an assert fails, so
                // later tests still have a game.
                typeof(CheneyGame).GetField("theGame", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, game.Game);
                exiting.SetValue(platform, 0);
            }
            Select(1);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void EveryExtraOpensItsScreenAndComesBackAsItsCodeSays()
        {
            GameSaveData data = GameFSM.Singleton.GameData.SaveData;
            // Trial mode is turned off so that every extra can open; the finally block sets it
            // back to trial, which the shop test expects.
            Guide.IsTrialMode = false;
            try
            {
                for (int i = 0; i < (int)GameSaveData.Unlock.UNLOCK_MAX; i++)
                    if (!data.IsUnlocked(i))
                        data.Unlocks[i] = true;
                game.ToMainMenu();
                Select(2);

                // Pushed screens pop back to their page; null rows leave the menu (below).
                Type[][] pages =
                {
                    new[] { typeof(InstructionScreen), typeof(CreditsScreen), null, null },
                    new[] { null, typeof(Comic01Screen), typeof(Comic02Screen), typeof(CardScreen_Harvester) },
                    new[] { typeof(CardScreen_Interceptor), typeof(CardScreen_Mite), typeof(CardScreen_Rover), typeof(CardScreen_CheneyStar) },
                    new[] { typeof(CardScreen_FENTARO01), typeof(IntelScreen_Upgrades), typeof(CardScreen_CaveIn) },
                };
                // page is the screen type that each opened extra must return to when X is pressed.
                foreach (Type[] rows in pages)
                {
                    Type page = game.Top.GetType();
                    foreach (Type screen in rows)
                    {
                        if (screen != null)
                        {
                            game.Press(Keys.Z);
                            Assert.IsType(screen, game.Top);
                            game.Press(Keys.X);
                            Assert.IsType(page, game.Top);
                        }
                        // Down is pressed after every row, null rows included, so after the last
                        // row the highlight rests on MORE EXTRAS; on the first page that is four
                        // presses.
                        game.Press(Keys.Down);
                    }
                    // MORE EXTRAS
                    game.Press(Keys.Z);
                }
                // Confirming MORE EXTRAS on the fourth and last page wraps back to the first page.
                Assert.IsType<ExtrasMenuScreen1>(game.Top);

                // Row 2 of the first page is one of the null rows: it opens FENTARO_Title instead
                // of pushing a screen.
                Select(2);
                Assert.IsType<FENTARO_Title>(game.Top);
                game.ToMainMenu();
                Select(2);
                // Row 3 of the first page starts a Nightmare game.
                Select(3);
                Assert.IsType<GameScreen>(game.Top);
                // Nightmare: the boss builds itself at once.
                game.RunUntil(() => GameFSM.Singleton.GameData.CheneyPieces == CheneyStar.PiecesForCompletion);
                // Enter followed by Select(1) leaves the game, and the test then waits for the
                // main menu.
                game.Press(Keys.Enter);
                Select(1);
                game.RunUntil(() => game.Top is MainMenuScreen);
                Select(2);
                // Opens the second page through MORE EXTRAS; its first row, a null row, leads to
                // the warning screen and then to the title screen.
                Select(4);
                Select(0);
                Assert.IsType<WarningScreen>(game.Top);
                game.Press(Keys.X);
                Assert.IsType<TitleScreen>(game.Top);
                game.ToMainMenu();
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void ShopUnlocksFreeItemsAndSellsPaidOnesOnlyForEnoughPointsOutsideTrial()
        {
            game.ToMainMenu();
            GameSaveData data = GameFSM.Singleton.GameData.SaveData;
            data.IsUnlocked((int)GameSaveData.Unlock.UNLOCK_MAX);
            // Locks exactly the three items used below and grants 30000 points, enough for the
            // 20000 item but not for the 60000 one.
            data.Unlocks[(int)GameSaveData.Unlock.UNLOCK_INSTRUCTIONS] = false;
            data.Unlocks[(int)GameSaveData.Unlock.UNLOCK_UCA] = false;
            data.Unlocks[(int)GameSaveData.Unlock.UNLOCK_COMIC_01] = false;
            data.TotalPoints = 30000;
            Select(2);

            // A free item unlocks and opens on the first A.
            game.Press(Keys.Z);
            Assert.IsType<InstructionScreen>(game.Top);
            Assert.True(data.Unlocks[(int)GameSaveData.Unlock.UNLOCK_INSTRUCTIONS]);
            game.Press(Keys.X);
            // Down four times reaches MORE EXTRAS on the first page, leaving the highlight on the
            // UCA row of the second page.
            Select(4);

            // Trial: enough points for the UCA warning (20000) only offer the full game.
            game.Press(Keys.Z);
            Assert.IsType<BuyGameScreen>(game.Top);
            game.Press(Keys.X);
            Assert.IsType<ExtrasMenuScreen2>(game.Top);

            Guide.IsTrialMode = false;
            try
            {
                game.Press(Keys.Z);
                Assert.IsType<BuyExtrasMenuScreen>(game.Top);
                // Declining in the buy screen spends nothing, so the points still read 30000.
                game.Press(Keys.X);
                Assert.Equal(30000, data.TotalPoints);
                game.Press(Keys.Z);
                game.Press(Keys.Up);
                // Up then Z confirms the purchase: 30000 minus 20000 leaves 10000, and the UCA
                // item is unlocked.
                game.Press(Keys.Z);
                Assert.IsType<ExtrasMenuScreen2>(game.Top);
                Assert.True(data.Unlocks[(int)GameSaveData.Unlock.UNLOCK_UCA]);
                Assert.Equal(10000, data.TotalPoints);

                // Comic 1 costs 60000: refused, nothing spent.
                Select(1);
                Assert.IsType<ExtrasMenuScreen2>(game.Top);
                Assert.False(data.Unlocks[(int)GameSaveData.Unlock.UNLOCK_COMIC_01]);
                Assert.Equal(10000, data.TotalPoints);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
            // Leaves the extras page back to the main menu after trial mode has been restored.
            game.Press(Keys.X);
            Assert.IsType<MainMenuScreen>(game.Top);
        }
    }
}
