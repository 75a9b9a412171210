/*
 * Runs two bonus stages in a row on the shared game. Each stage starts by winning a level while
 * the bonus pickup is held. The first stage is won by damaging the boss on every frame its AI
 * chases, and the second is lost by steering the ship into the boss. Every ShowLevelTitle event is
 * recorded while the test runs, so the titles shown can be checked in order at the end. Afterwards
 * the test leaves play and returns to the main menu for the tests that follow.
 */
using System.Collections.Generic;
using System.Linq;
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CheneyStar.Tests
{
    [Collection("Game")]
    public class BonusStageTests
    {
        readonly GameFixture game;

        public BonusStageTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Reads the singleton on each use instead of keeping it, so it always gives the state
        /// machine that is current.
        /// </summary>
        GameFSM Fsm { get { return GameFSM.Singleton; } }

        /// <summary>
        /// First() throws if no CheneyStar is among the enemies, so this is only valid while a
        /// stage with the boss is loaded.
        /// </summary>
        CheneyStar Boss { get { return Fsm.GameWorld.Enemies.OfType<CheneyStar>().First(); } }

        /// <summary>
        /// In a level in play, picks up the Mystery Bonus and wins the level as the boss's death
        /// does; the level's end leads to the bonus stage.
        /// </summary>
        void WinALevelWithTheBonusPickedUp()
        {
            game.RunUntil(() => Fsm.State is GameState_Play, 30);
            // Added before the death event, so the level's end sees the bonus pickup already held.
            Fsm.GameData.AddPickup(UpgradeType.Bonus);
            gxEventSystem.Event(new gxEvent("CheneyDeath"));
            game.RunUntil(() => Fsm.State is DoomState_StartLevel, 30);
            // Waits through both start states, so the boss exists and play is running before
            // callers read Boss.
            game.RunUntil(() => Fsm.State is DoomState_StartPlay, 30);
        }

        [Fact]
        public void TheBonusStageIsWonByBeatingTheBossOrLostByTouchingItThenTheNextLevelStarts()
        {
            List<string> titles = new List<string>();
            // The cast expects each ShowLevelTitle event to be a gxParamListEvent whose first
            // parameter is the title string.
            gxEventHandler onTitle = e => titles.Add((string)((gxParamListEvent)e).Parameters[0]);
            gxEventSystem.RegisterEvent("ShowLevelTitle", onTitle);
            try
            {
                game.ToMainMenu();
                game.Press(Keys.Z);

                // Win: shots take the boss down to its last piece, it retreats, the turret bonus is paid.
                WinALevelWithTheBonusPickedUp();
                // The score taken before the stage, so the payout can be checked as an exact
                // difference.
                int score = Fsm.GameData.Score;
                Vector3 hit = Boss.Transform.Position;
                game.RunUntil(() =>
                {
                    // Deals 1 damage per frame, but only while the boss controller's state machine
                    // is in Chase.
                    if (Boss.GameController is DoomCheneyStarController c && c.FSM.State is DoomCheneyStarAI_Chase)
                        Boss.ApplyDamage(1, ref hit, Fsm.GameWorld.Player);
                    return Fsm.State is DoomState_EndLevel;
                }, 40);
                Assert.Equal(DoomState_EndPlay.Reason.Victory, ((DoomState_EndLevel)Fsm.State).EndReason);
                Assert.Equal(0, DoomWeapon.NumWeapons);
                Assert.True(Fsm.GameData.BonusModePoints > 0 && Fsm.GameData.BonusModePoints % 500 == 0);
                // The payout is added exactly once: for example, a score of 12000 with 1500 bonus
                // points must read 13500.
                Assert.Equal(score + Fsm.GameData.BonusModePoints, Fsm.GameData.Score);
                // Built from the amount actually paid, so the final title check does not depend on
                // a fixed number.
                string paid = "Bonus " + Fsm.GameData.BonusModePoints + " Points";
                game.RunUntil(() => Fsm.State is GameState_StartLevel, 20);

                // Death: the ship steered into the boss explodes, costs a life and ends the stage.
                WinALevelWithTheBonusPickedUp();
                int lives = Fsm.GameData.NumLives;
                score = Fsm.GameData.Score;
                game.RunUntil(() =>
                {
                    float dx = Boss.Transform.Position.X - Fsm.GameWorld.Player.Transform.Position.X;
                    game.Press(Keys.I);
                    // Presses J when the boss lies at a greater X than the ship, and L otherwise,
                    // so the ship closes in on it.
                    game.Press(dx > 0 ? Keys.J : Keys.L);
                    return Fsm.State is DoomState_EndLevel;
                }, 60);
                Assert.Equal(DoomState_EndPlay.Reason.Death, ((DoomState_EndLevel)Fsm.State).EndReason);
                Assert.Equal(lives - 1, Fsm.GameData.NumLives);
                Assert.Equal(score, Fsm.GameData.Score);
                game.RunUntil(() => Fsm.State is GameState_StartLevel, 20);

                // Where keeps the order in which titles were raised and drops the titles that are
                // not bonus titles.
                Assert.Equal(new[] { "Bonus Encounter", paid, "Bonus Encounter", "No Bonus" },
                    titles.Where(t => t.StartsWith("Bonus") || t == "No Bonus"));
            }
            finally
            {
                // Uses the same delegate instance that was registered, so the handler is really
                // removed even if an assert failed.
                gxEventSystem.UnregisterEvent("ShowLevelTitle", onTitle);
            }

            // Leaves the level by these keys and waits for the main menu, so the next test starts
            // from a known screen.
            game.Press(Keys.Enter);
            game.Press(Keys.Down);
            game.Press(Keys.Z);
            game.RunUntil(() => game.Top is MainMenuScreen, 10);
        }
    }
}
