using System.Collections.Generic;
using System.Linq;
using LanraZo;
using Microsoft.Xna.Framework;
using Xunit;

namespace CheneyStar.Tests
{
    /// <summary>
    /// Level files, level order, GameData and collision rules; in the game collection for its content root and sound bank.
    /// </summary>
    [Collection("Game")]
    public class GameRulesTests
    {
        public GameRulesTests(GameFixture game)
        {
        }

        [Fact]
        public void EveryLevelFileReadsItsOwnWorldAndKeepsDefaultsForWhatItOmits()
        {
            // A missing file reads as the defaults (Gemini VII) without an error, so each of the nine must name its own world.
            GameLevelData[] levels = Enumerable.Range(1, 9).Select(n => GameLevelData.CreateFromFile("Data/Levels/Level" + n)).ToArray();
            Assert.Equal(9, levels.Select(l => l.WorldName).Distinct().Count());
            Assert.All(levels, l => Assert.Contains(l.POI, new[] { "", "SpaceRock", "MiniSpaceRock", "SpaceStation", "Nebula" }));

            GameLevelData level = GameLevelData.CreateFromFile(@"Data\Levels\Level3");
            Assert.Equal("Dead Belt", level.WorldName);
            Assert.Equal(60, level.MaxAsteroids);
            Assert.False(level.PlanetCentered);
            Assert.Equal(6, level.POICount);
            Assert.Equal(150f, level.POIScaleMax);
            Assert.Equal("", level.DistancePOI);
            Assert.Equal(20, level.MaxSpaceRocks);

            // Levels come in a shuffled order, each of the nine once before the next shuffle.
            GameFSM.Singleton.LevelPlayList.Clear();
            Assert.Equal(Enumerable.Range(1, 9), Enumerable.Range(0, 9).Select(i => GameFSM.Singleton.GetNextLevel()).OrderBy(n => n));
        }

        [Fact]
        public void ChainsAddTenPerLinkForThreeSecondsLivesComeEveryTwentyThousandUpToFiveAndTheBombBankHoldsTwenty()
        {
            GameData data = new GameData();
            data.NewGame();
            data.AddChainPoints(100);
            data.AddChainPoints(100);
            data.AddChainPoints(100);
            Assert.Equal(330, data.Score);
            data.UpdateGameData(3.1f);
            data.AddChainPoints(100);
            Assert.Equal(430, data.Score);

            data.AddPoints(19569);
            Assert.Equal(3, data.NumLives);
            data.AddPoints(1);
            Assert.Equal(4, data.NumLives);
            // One life per award; the rest of a big award is spent by the next one, even at five lives.
            data.AddPoints(45000);
            data.AddPoints(0);
            Assert.Equal(5, data.NumLives);
            Assert.Equal(5000, data.ExtraLifeScore);

            Assert.False(data.AddBomb(-1));
            for (int i = 0; i < 20; i++)
                Assert.True(data.AddBomb(1));
            Assert.False(data.AddBomb(1));
            Assert.Equal(20, data.NumBombs);
        }

        [Fact]
        public void EveryHitReachesEachColliderWithItselfFirstAndOnlyForPairsThatTouch()
        {
            // The ship touches the near raider only; the far raider touches the near one only.
            CollisionSystemBrute system = new CollisionSystemBrute();
            Dictionary<gxCollider, string> names = new Dictionary<gxCollider, string>();
            List<string> hits = new List<string>();
            foreach ((string name, Faction faction, float x) in new[] { ("ship", Faction.Player01, 0f), ("near", Faction.Evil, 1.5f), ("far", Faction.Evil, 3f) })
            {
                gxColliderSphere collider = new gxColliderSphere(new Vector3(x, 0, 0), 1);
                collider.User = new GameActor { Faction = faction };
                collider.CollisionHandler = r => hits.Add(names[r.CollisionInfo1.Collider] + "-" + names[r.CollisionInfo2.Collider]);
                names[collider] = name;
                system.AddCollider(collider);
            }
            system.DetectCollision();

            // Ship and near raider meet in both faction orders, the raiders once in the evil pass.
            Assert.Equal(new[] { "far-near", "near-far", "near-ship", "near-ship", "ship-near", "ship-near" }, hits.OrderBy(h => h, System.StringComparer.Ordinal));
        }
    }
}
