using System.Linq;
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CheneyStar.Tests
{
    [Collection("Game")]
    public class PlayLevelTests
    {
        readonly GameFixture game;

        public PlayLevelTests(GameFixture game)
        {
            this.game = game;
        }

        GameFSM Fsm { get { return GameFSM.Singleton; } }

        [Fact]
        public void PlayFromTheMenuBombsTheBossDeadAndWarpsToTheNextLevel()
        {
            game.PlayFromMainMenu();
            GameData data = Fsm.GameData;
            Assert.IsType<GameScreen>(game.Top);
            Assert.Equal(0, data.Difficulty);

            // A kill scores once, even when a second hit destroys it again.
            int score = data.Score;
            GameActor wreck = new GameActor { Points = 100 };
            wreck.Destroy();
            wreck.Destroy();
            Assert.Equal(score + 100, data.Score);

            // The boss builds itself as in Nightmare mode, then stays put and only taunts (so it cannot end the
            // game first); the player banks bombs and launches them with B.
            CheneyStar boss = Fsm.GameWorld.Enemies.OfType<CheneyStar>().Single();
            data.CheneyAutoComplete = true;
            data.CheneyMoves = false;
            data.CheneyAIMode = (int)CheneyAIMode.Midnight;
            game.RunUntil(() => boss.Operational && !boss.IsGodMode);
            Assert.Equal(CheneyStar.PiecesForCompletion, data.CheneyPieces);
            game.RunUntil(() =>
            {
                data.PlayerGodMode = true;
                data.AddBomb(1);
                game.Press(Keys.X);
                return boss.IsDead;
            }, 60);
            Assert.Equal(0, data.CheneyPieces);

            // Boss death → EndPlay → EndLevel (warp out, PostProcessComponent's fade) → next level.
            game.RunUntil(() => Fsm.State is GameState_EndLevel, 30);
            Assert.True(data.Score >= boss.Points);
            game.RunUntil(() => Fsm.State is GameState_StartLevel, 30);
            Assert.Equal(1, data.Difficulty);
            Assert.NotSame(boss, Fsm.GameWorld.Enemies.OfType<CheneyStar>().Single());

            game.Surrender();
        }

        [Fact]
        public void AdvancedEnemiesChasePastAFarBulletAndDodgeOneNearThem()
        {
            game.PlayFromMainMenu();
            PlayerShip ship = (PlayerShip)Fsm.GameWorld.Player;
            // The bullet and the enemy are far out, where no asteroid is nearer than the bullet.
            Bullet bullet = new Bullet(ship);
            Fsm.GameWorld.AddToWorld(bullet);
            bullet.Transform.Position = ship.Transform.Position * 4;
            Vector3 away = Vector3.Normalize(new Vector3(1, 2, 3));
            GameActor enemy = new GameActor { AdvancedAI = true, ShootRange = 500, CanShoot = false, GameWorld = Fsm.GameWorld };
            foreach (GameAIState ai in new GameAIState[] { new EnemyAI_StalkPlayer(enemy, 9999), new EnemyAI_StalkPlayer2(enemy, 9999) })
            {
                ai.Start(null);
                enemy.Transform.Position = bullet.Transform.Position + away * bullet.Bounds.Radius * 20;
                ai.Tick(0.01f);
                Vector3 toShip = Vector3.Normalize(ship.Transform.Position - enemy.Transform.Position);
                Assert.True(Vector3.Distance(toShip, enemy.MoveDir) < 0.001f);

                enemy.Transform.Position = bullet.Transform.Position + away * bullet.Bounds.Radius * 2;
                ai.Tick(0.01f);
                toShip = Vector3.Normalize(ship.Transform.Position - enemy.Transform.Position);
                Assert.True(Vector3.Distance(toShip, enemy.MoveDir) > 0.5f);
            }
            bullet.Destroy();

            game.Surrender();
        }

        [Fact]
        public void InvasionCapsFollowLevelAndDifficultyCrystalsBankBombsAndTheBossTakesThirteenPieces()
        {
            game.PlayFromMainMenu();
            GameData data = Fsm.GameData;
            data.PlayerGodMode = true;

            // The first tick of play enters invasion level 0: Easy keeps the table row.
            Assert.Equal(0, data.InvasionLevel);
            Assert.Equal(6, data.MaxHarvesters);
            Assert.Equal(0, data.MaxInterceptors);
            // Level 9 on Easy, Normal, Hard, Impossible.
            int[] maxHarvesters = { 25, 27, 29, 31 }, maxEvents = { 1, 1, 2, 2 }, advancedAI = { 0, 30, 37, 45 };
            for (int difficulty = 0; difficulty < 4; difficulty++)
            {
                data.Difficulty = difficulty;
                data.InvasionLevel = 8;
                data.InvasionTimer = 0;
                game.Frames(1);
                Assert.Equal(9, data.InvasionLevel);
                Assert.Equal(maxHarvesters[difficulty], data.MaxHarvesters);
                Assert.Equal(5, data.MaxInterceptors);
                Assert.Equal(maxEvents[difficulty], data.MaxGameEvents);
                Assert.Equal(advancedAI[difficulty], data.HarvesterAdvancedAIChance);
            }

            // A crystal the ship flies over banks a bomb, and B launches it.
            PlayerShip ship = (PlayerShip)Fsm.GameWorld.Player;
            Crystal[] loose = Fsm.GameWorld.ActorList.OfType<Crystal>().ToArray();
            Fsm.GameWorld.ActorList.OfType<Asteroid>().First().ReleaseCrystal();
            Crystal crystal = Fsm.GameWorld.ActorList.OfType<Crystal>().Except(loose).Single();
            game.RunUntil(() =>
            {
                crystal.Transform.Position = ship.Transform.Position;
                game.Frames(1);
                return crystal.IsDestroyed;
            }, 1);
            Assert.Equal(1, data.NumBombs);
            // Checked on the update B takes it from the bank: launched during the world's tick,
            // the bomb waits in the add list, before anything near the ship can hit it.
            game.Hold(Keys.X);
            for (int i = 0; i < 6 && data.NumBombs == 1; i++)
                game.Step();
            game.Release(Keys.X);
            Assert.Equal(0, data.NumBombs);
            Assert.Single(Fsm.GameWorld.AddActorList.OfType<Bomb>());
            game.Frames(3);

            // Pieces past thirteen are not added, and completion is announced once.
            CheneyStar boss = Fsm.GameWorld.Enemies.OfType<CheneyStar>().Single();
            int completed = 0;
            gxEventHandler onCompleted = e => completed++;
            gxEventSystem.RegisterEvent("CheneyCompleted", onCompleted);
            for (int i = 0; i < 15; i++)
                boss.CompletePiece();
            gxEventSystem.UnregisterEvent("CheneyCompleted", onCompleted);
            Assert.Equal(CheneyStar.PiecesForCompletion, data.CheneyPieces);
            Assert.Equal(1, completed);

            game.Surrender();
        }
    }
}
