/*
 * Tests of the FENTARO mini-game on the shared game fixture; the "Game" collection keeps them on
 * that one game instance. The first buys the mini-game through the extras menus, plays every stage
 * while reading private fields of the game screen through reflection, and ends at the title
 * screen. The others check that a non-looping animation finishes and restarts, and the box sizes
 * behind shots, bodies and Cheney.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Stage = CheneyStar.FENTARO_Game.FENTAROStage;

namespace CheneyStar.Tests
{
    [Collection("Game")]
    public class FentaroTests
    {
        readonly GameFixture game;

        public FentaroTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Looks up a private instance field of FENTARO_Game by name, for reading or setting on the
        /// running screen.
        /// </summary>
        static FieldInfo Field(string name)
        {
            return typeof(FENTARO_Game).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        [Fact]
        public void BoughtFromExtrasTheMiniGamePlaysEveryStageUntilCheneyCatchesHerAndReturnsToTheTitle()
        {
            game.ToMainMenu();
            // The unlock is forced off so the mini-game has to be bought, and the added points pay
            // for it.
            GameSaveData data = GameFSM.Singleton.GameData.SaveData;
            data.IsUnlocked((int)GameSaveData.Unlock.UNLOCK_FENTARO);
            data.Unlocks[(int)GameSaveData.Unlock.UNLOCK_FENTARO] = false;
            data.TotalPoints += 140000;
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Z);
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            // Trial mode is off only for the purchase; the finally block turns it back on even if
            // an assertion fails.
            Guide.IsTrialMode = false;
            try
            {
                game.Press(Keys.Z);
                Assert.IsType<BuyExtrasMenuScreen>(game.Top);
                game.Press(Keys.Up);
                game.Press(Keys.Z);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
            game.Press(Keys.Z);
            Assert.IsType<FENTARO_Title>(game.Top);

            game.Press(Keys.Enter);
            game.RunUntil(() => game.Top is FENTARO_Game, 5);
            UIScreen fentaro = game.Top;
            // Its own time scale, raised from 1.5 so the minute of stages runs in seconds.
            Field("fSpeedFactor").SetValue(fentaro, 4.0f);
            // Records each stage once whenever it changes, in the order seen.
            List<Stage> seen = new List<Stage>();
            game.RunUntil(() =>
            {
                Stage stage = (Stage)Field("iCheneyStage").GetValue(fentaro);
                if (seen.Count == 0 || seen[seen.Count - 1] != stage)
                    seen.Add(stage);
                // Fire at the first wave; the invasion must reach her untouched to bring on NEARDEATH's end.
                if (stage <= Stage.PREWIN)
                    game.Press(Keys.Z);
                // The loop ends when the mini-game screen is no longer on top, within a limit of
                // 90.
                return game.Top != fentaro;
            }, 90);

            Assert.IsType<TitleScreen>(game.Top);
            // START and READY each last one update; every stage from the first wave on is seen in order.
            Assert.Equal(Enum.GetValues<Stage>().SkipWhile(s => s != Stage.GRINGOS), seen.SkipWhile(s => s != Stage.GRINGOS));
            // The score must be positive and shown padded to eight digits, so 1234 shows as
            // "00001234".
            int score = (int)Field("Score").GetValue(fentaro);
            Assert.True(score > 0);
            Assert.Equal(score.ToString("D08"), ((UIText)Field("ScoreText").GetValue(fentaro)).Text);

            // Returns to the main menu for the next test in the collection.
            game.ToMainMenu();
        }

        [Fact]
        public void HerHitAnimationStopsAtItsEndAndPlaysAgainWhenAskedAgain()
        {
            // One large draw step of 1000 ends this non-looping animation; asking for it again
            // must start it over.
            UIAnimationImage aralia = new UIAnimationImage(new Rectangle(200, 500, 256, 256));
            aralia.AddAnimation("Hit", "UI/Textures/FENTARO/Aralia_Hit", 19.0f, false);
            aralia.PlayAnim("Hit", false);
            aralia.OnDraw(1000, null);
            Assert.True(aralia.IsDonePlaying());
            aralia.PlayAnim("Hit", false);
            Assert.False(aralia.IsDonePlaying());
        }

        [Fact]
        public void ShotsAndBodiesHitOnlyWhereTheirBoxesOverlap()
        {
            // A jeep: 200 x 80 half size; a shot is a 48 x 48 box.
            FENTARO_Game.Actor jeep = new FENTARO_Game.Actor { Pos = new Vector2(600, 400), HalfDim = new Vector2(200, 80) };
            // The jeep's half width 200 plus the shot's half 24 gives 224, so x 824 hits and 825
            // misses; in y 80 plus 24 gives 104, so 504 hits and 505 misses.
            Assert.True(jeep.CollisionWithBullet(false, new Vector2(824, 400)));
            Assert.False(jeep.CollisionWithBullet(false, new Vector2(825, 400)));
            Assert.True(jeep.CollisionWithBullet(false, new Vector2(376, 504)));
            Assert.False(jeep.CollisionWithBullet(false, new Vector2(600, 505)));

            // Her box reaches 60 left, 58 right and 60 up and down of her position.
            Assert.True(jeep.CollisionWithAralia(new Vector2(860, 400)));
            Assert.False(jeep.CollisionWithAralia(new Vector2(861, 400)));
            Assert.True(jeep.CollisionWithAralia(new Vector2(342, 400)));
            Assert.False(jeep.CollisionWithAralia(new Vector2(341, 400)));
            Assert.False(jeep.CollisionWithAralia(new Vector2(600, 541)));

            // Cheney's box is 118 x 220 around his centre.
            Vector2 cheney = new Vector2(1000, 360);
            // A point 84 left and 134 above Cheney's position still hits; 85 left or 135 below
            // misses.
            Assert.True(FENTARO_Game.Actor.CollisionWithCheney(new Vector2(916, 226), cheney));
            Assert.False(FENTARO_Game.Actor.CollisionWithCheney(new Vector2(915, 360), cheney));
            Assert.False(FENTARO_Game.Actor.CollisionWithCheney(new Vector2(1000, 495), cheney));
        }
    }
}
