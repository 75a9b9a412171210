/*
 * Rover combat state that steers toward, around or away from things each tick and fires undirected
 * bullet bursts. Tick finds the nearest player and the nearest obstacle, then picks one steering
 * mode in priority order: dodge, close in, circle when near, or advance while matching the
 * target's thrust. ProcessShooting then counts down ShootTimer and fires a shot in a random
 * direction when it runs out, with ResetShotTimer arranging shots into bursts. The state never
 * leaves on its own, because Tick always returns itself.
 */
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    //--------------------------------
    public class RoverAI_StalkPlayer : GameAIState
    {
        // Timer to next shot.
        public float ShootTimer;
        /// <summary>
        /// Stored from the constructor.
        /// </summary>
        public float StalkTimer;
        public GameActor GameActor;
        /// <summary>
        /// The initial value is replaced in Start by the actor's ShootRange squared.
        /// </summary>
        public float ShootRangeSqr = 160000f; // 400^2

        public PlayerShip ChaseTarget;
        public float ChaseTargetDist;
        public int ShotCount;
        public bool avoidance;

        public RoverAI_StalkPlayer(GameActor gameActor, float stalkTimer)
            : base(gameActor)
        {
            StalkTimer = stalkTimer;
            GameActor = gameActor;
        }

        public override void Start(gxFSMState prevState)
        {
            base.Start(prevState);
            // Squaring once here lets Tick compare against the distances from FindClosest without
            // a square root. Those distances are compared with squared ranges throughout.
            ShootRangeSqr = GameActor.ShootRange * GameActor.ShootRange;
            // The first shot waits a random time from ShootRateMin to ShootRateMin +
            // ShootRateVariance.
            ShootTimer = GameActor.GameWorld.Random.RandomFloat(
                            GameActor.ShootRateMin,
                            GameActor.ShootRateMin +
                            GameActor.ShootRateVariance);
            // Advanced-AI actors also dodge bullets and other faction objects, with a wider safety
            // margin.
            avoidance = GameActor.AdvancedAI;
        }

        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);
        }

        public void ResetShotTimer()
        {
            // ShotCount starts at 0, so the first call drops it to -1 and immediately starts a new
            // cooldown. The very first shot is therefore always a single one.
            ShotCount--;
            ShootTimer = 0.25f; // quarter second in a burst
            // Within a burst, shots are 0.25 apart. When the burst is used up, a long random
            // cooldown follows and the next burst is 1 shot or ShotMax shots on a coin flip. For
            // example, with ShotMax 3 and tails, three shots 0.25 apart follow the cooldown.
            if (ShotCount <= 0)
            {
                ShootTimer = GameActor.GameWorld.Random.RandomFloat(
                          GameActor.ShootRateMin,
                          GameActor.ShootRateMin + GameActor.ShootRateVariance);
                if (GameActor.GameWorld.Random.FlipCoin()) //usually takes multiple shots, sometimes just one.
                    ShotCount = 1;
                else
                    ShotCount = GameActor.ShotMax;
            }
        }

        //--------------------------------
        public override gxFSMState Tick(float fElapsed)
        {
            Vector3 MyPos = GameActor.Transform.Position;
            Vector3 TargetPos = Vector3.Zero;
            Vector3 Temp = Vector3.Zero;
            float fDist = 0.0f;
            float fASTeroidDist = 0.0f;


            // Find closest opponent to target.
            GameActor closest =
                GameActor.GameWorld.FindClosest(MyPos, GameHelper.IsPlayer, out fDist);
            //Always avoid asteroids while stalking
            GameActor closestAsteroid = null;
            // With avoidance on, bullets count as obstacles too, and the nearest of either is
            // used.
            if (avoidance) closestAsteroid = GameActor.GameWorld.FindClosest(MyPos,
                                                                             GameHelper.IsAsteroidOrBullet, out fASTeroidDist);
            else closestAsteroid = GameActor.GameWorld.FindClosest(MyPos,
                                                                    GameHelper.IsAsteroid, out fASTeroidDist);

            if (closest != null)
            {
                ChaseTarget = closest as PlayerShip;
                ChaseTargetDist = fDist;
                TargetPos = closest.Transform.Position;
            }
            else
            {
                // With no player found, TargetPos stays at the origin, so the steering below heads
                // toward or circles the origin.
                ChaseTarget = null;
                ChaseTargetDist = 0.0f;
            }
            // Stays 0 when nothing is found, so the dodge test below cannot pass.
            float safeDist = 0.0f;

            if (closestAsteroid != null)
            {
                Temp = closestAsteroid.Transform.Position;
                if (avoidance && closestAsteroid.Faction != Faction.None) //Hunter, bullet, etc.
                {
                    // The margin is 8 radii for faction objects in advanced mode and 4 otherwise.
                    // For example, radius 20 gives 160 or 80, compared against squared distances
                    // of 25600 or 6400.
                    safeDist = closestAsteroid.Bounds.Radius * 8f;
                }
                else
                {
                    safeDist = closestAsteroid.Bounds.Radius * 4f;
                }
            }


            // In advanced mode, a faction object triggers the sidestep only within its safe
            // distance. With no asteroid found, safeDist is 0 and this test is false.
            if (closestAsteroid != null && fASTeroidDist < safeDist*safeDist)
            {
                //Sidestep to avoid asteroid
                {
                    // For a bullet or faction object, the rover keeps facing the target but
                    // thrusts sideways. The cross of the direction-to-target and the target's
                    // direction from the origin is perpendicular to both.
                    if (closestAsteroid.Faction != Faction.None)
                    {
                        var v1 = gxTrig.SafeNormalize(TargetPos - MyPos);
                        var v2 = gxTrig.SafeNormalize(TargetPos);
                        Vector3 cross = gxTrig.SafeNormalize(Vector3.Cross(v1, v2));

                        GameActor.MoveDir = cross;
                        GameActor.DestFaceDir = v1;
                        GameActor.Thrust = 1;
                    }
                    else
                    {
                        // For a plain asteroid, the rover both faces and moves perpendicular to
                        // the line toward it, sliding around it.
                        var v1 = gxTrig.SafeNormalize(Temp - MyPos);
                        var v2 = gxTrig.SafeNormalize(Temp);
                        Vector3 cross = gxTrig.SafeNormalize(Vector3.Cross(v1, v2));

                        GameActor.MoveDir = GameActor.DestFaceDir = cross;
                        GameActor.Thrust = 1;
                    }
                }
            }
            else if (fDist > ShootRangeSqr)
            {
                // When the target is dead, the rover circles its position instead of closing in,
                // still at full thrust.
                if (ChaseTarget != null && ChaseTarget.IsDead)
                {
                    var v1 = gxTrig.SafeNormalize(TargetPos - MyPos);
                    var v2 = gxTrig.SafeNormalize(TargetPos);
                    Vector3 cross = gxTrig.SafeNormalize(Vector3.Cross(v1, v2));
                    GameActor.MoveDir = GameActor.DestFaceDir = cross;
                }
                else
                {
                    // Outside the shoot range, move towards target.
                    GameActor.MoveDir = GameActor.DestFaceDir = gxTrig.
                                                                SafeNormalize(
                                                                    TargetPos -
                                                                    MyPos);
                }
                // Outside shoot range, the rover always runs at full thrust.
                GameActor.Thrust = 1;
            }
            else if (fDist < ShootRangeSqr*0.5f)
            {
                // Too close to target. Circle it at the target's thrust.
                var v1 = gxTrig.SafeNormalize(TargetPos - MyPos);
                // The inner band is half of ShootRangeSqr, which is about 0.707 of the range. With
                // ShootRange 400, that is distances below roughly 283.
                var v2 = gxTrig.SafeNormalize(TargetPos);
                Vector3 cross = gxTrig.SafeNormalize(Vector3.Cross(v1, v2));

                GameActor.MoveDir = cross;
                // The rover copies the target's thrust, stopping when there is no target.
                GameActor.Thrust = ChaseTarget != null ? ChaseTarget.Thrust : 0.0f;
                // The rover faces the target when a shot is due or it is nearly stopped. Otherwise
                // it faces along its orbit.
                GameActor.DestFaceDir = ShootTimer <= 0f || GameActor.Thrust <= 0.5f ? v1 : cross;
            }
            else
            {
                // This is the band between the close and far thresholds. A dead target is circled
                // while being faced, and a live one is approached.
                if (ChaseTarget != null && ChaseTarget.IsDead)
                {
                    var v1 = gxTrig.SafeNormalize(TargetPos - MyPos);
                    var v2 = gxTrig.SafeNormalize(TargetPos);
                    Vector3 cross = gxTrig.SafeNormalize(Vector3.Cross(v1, v2));
                    GameActor.MoveDir = cross;
                    GameActor.DestFaceDir = v1;
                    GameActor.Thrust = ChaseTarget != null ? ChaseTarget.Thrust : 0.0f;
                }
                else
                {
                    // Ok, we're in front (or behind, unlikely) our target.
                    // Keep moving towards target.
                    GameActor.MoveDir = GameActor.DestFaceDir = gxTrig.SafeNormalize(TargetPos - MyPos);
                }
                // Overrides any thrust set just above, so in this band thrust always mirrors the
                // target's, or is 0 without one.
                GameActor.Thrust = ChaseTarget != null ? ChaseTarget.Thrust : 0.0f;
            }

            // Runs after steering whatever branch was taken, so firing is independent of the
            // movement mode.
            ProcessShooting(fElapsed);

            return this;
        }

        public void ProcessShooting(float fElapsed)
        {
            // Actors that cannot shoot also leave ShootTimer frozen.
            if (!GameActor.CanShoot)
                return;

            // The timer keeps falling while there is no live target, so a shot can fire on the
            // first tick a live target appears.
            ShootTimer -= fElapsed;

            if (ChaseTarget != null && !ChaseTarget.IsDead)
            {
                if (ShootTimer <= 0f)
                {
                    // Fire a bullet in a random direction. Reset cooldown.
                    Vector3 v = gxTrig.SafeNormalize(
                        ChaseTarget.Transform.Position -
                        GameActor.Transform.Position);


                    // The actor's own directions are saved here and set to randomdir only while
                    // the bullet is built and added. They are restored afterwards, so the rover's
                    // steering for this tick is left as Tick set it.
                    Vector3 oldMove = GameActor.MoveDir;
                    Vector3 oldDest = GameActor.DestFaceDir;
                    Vector3 oldFace = GameActor.FaceDir;

                    // The bullet direction is random, so rover shots are not aimed at the chase
                    // target.
                    Vector3 randomdir = GameFSM.Singleton.GameWorld.Random.RandomNormal();
                    GameActor.MoveDir = randomdir;
                    GameActor.DestFaceDir = randomdir;
                    GameActor.FaceDir = randomdir;
                    //ROVER BULLETS DON'T AIM

                    Bullet pBullet = new Bullet(GameActor, 5);
                    pBullet.MoveDir = pBullet.FaceDir = pBullet.DestFaceDir = randomdir;
                    pBullet.SetFacingDirection(randomdir);
                    GameActor.GameWorld.AddToWorld(pBullet);

                    // This schedules either the next shot in the burst or a new cooldown.
                    ResetShotTimer();

                    GameActor.MoveDir = oldMove;
                    GameActor.DestFaceDir = oldDest;
                    GameActor.FaceDir = oldFace;
                }
            }
        }
    }
}
