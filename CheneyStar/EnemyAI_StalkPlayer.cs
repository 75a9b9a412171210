/*
 * Drives an enemy that hunts the nearest player for a limited time and shoots at it. Start sets
 * the shooting range, a random first shot delay, and whether bullets are dodged as well as
 * asteroids. Each Tick first steers: dodging the closest threat, charging the player, or circling
 * it. It then counts down the shot timer and fires when close, ready and facing the player, with
 * ResetShotTimer spacing the shots into bursts. The stalk countdown, or the player's death or
 * absence, passes control to the actor's next AI.
 */
using System;
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class EnemyAI_StalkPlayer : GameAIState
    {
        public float ShootTimer;
        /// <summary>
        /// Overwritten in Start from the actor's ShootRange. It governs steering only, not the
        /// firing distance.
        /// </summary>
        public float ShootRangeSqr = 400 * 400;
        /// <summary>
        /// Seconds left before this state gives up; it is decremented on every Tick.
        /// </summary>
        public float StalkTimer;

        public GameActor GameActor = null;
        public PlayerShip ChaseTarget = null;
        public float ChaseTargetDist = 0f;

        public EnemyAI_StalkPlayer(GameActor gameActor, float stalkTimer)
            : base(gameActor)
        {
            StalkTimer = stalkTimer;
            GameActor = gameActor;
        }

        public override void Start(gxFSMState prevState)
        {
            base.Start(prevState);
            ShootRangeSqr = GameActor.ShootRange * GameActor.ShootRange;
            // The first delay is drawn between ShootRateMin and ShootRateMin plus
            // ShootRateVariance.
            ShootTimer = GameActor.GameWorld.Random.RandomFloat(GameActor.ShootRateMin, GameActor.ShootRateMin + GameActor.ShootRateVariance);
            avoidance = GameActor.AdvancedAI;
        }

        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);
        }

        /// <summary>
        /// Shots left in the current burst. At zero, the next call to ResetShotTimer starts a fresh
        /// burst.
        /// </summary>
        public int ShotCount = 0;

        public bool avoidance = false;


        /// <summary>
        /// Called after each shot. Shots within a burst are 0.25 s apart. Once the burst is used
        /// up, a longer random delay follows, and the next burst is either one shot or ShotMax,
        /// decided by coin flip. Example with ShotMax 3: the count goes 3, 2, 1, 0, giving three
        /// shots 0.25 s apart before the long pause.
        /// </summary>
        public void ResetShotTimer()
        {
            ShotCount--;
            ShootTimer = 0.25f;
            if (ShotCount <= 0)
            {
                ShootTimer = GameActor.GameWorld.Random.RandomFloat(GameActor.ShootRateMin, GameActor.ShootRateMin + GameActor.ShootRateVariance);
                if (GameActor.GameWorld.Random.FlipCoin())
                {
                    ShotCount = 1;
                }
                else
                {
                    ShotCount = GameActor.ShotMax;
                }
            }
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Vector3 vMyPosition = GameActor.Transform.Position;
            Vector3 vPlayerPosition = Vector3.Zero;
            Vector3 vAsteroidPosition = Vector3.Zero;

            float closestPlayerSquared = 0;
            float closestAsteroidSquared = 0;

            GameActor gaClosestPlayer = GameActor.GameWorld.FindClosest(vMyPosition, GameHelper.IsPlayer, out closestPlayerSquared);

            GameActor gaClosestAsteroid = null;
            // With avoidance on, bullets count as threats too, so the nearest bullet can take the
            // place of the nearest asteroid.
            if (avoidance)
            {
                gaClosestAsteroid = GameActor.GameWorld.FindClosest(vMyPosition, GameHelper.IsAsteroidOrBullet, out closestAsteroidSquared);
            }
            else
            {
                gaClosestAsteroid = GameActor.GameWorld.FindClosest(vMyPosition, GameHelper.IsAsteroid, out closestAsteroidSquared);
            }

            

            if (gaClosestPlayer != null)
            {
                ChaseTarget = gaClosestPlayer as PlayerShip;
                ChaseTargetDist = closestPlayerSquared;
                vPlayerPosition = gaClosestPlayer.Transform.Position;
            }
            else
            {
                ChaseTarget = null;
                ChaseTargetDist = 0;
            }

            float fAsteroidAvoidRadius = 0;

            if (gaClosestAsteroid != null)
            {
                vAsteroidPosition = gaClosestAsteroid.Transform.Position;

                // Only with avoidance on do non-neutral objects get the wider 12-radius berth;
                // otherwise every threat uses 4 radii.
                if (avoidance && gaClosestAsteroid.Faction != Faction.Nuetral)
                {
                    fAsteroidAvoidRadius = gaClosestAsteroid.Bounds.Radius * 12;
                }
                else
                {
                    fAsteroidAvoidRadius = gaClosestAsteroid.Bounds.Radius * 4;
                }
            }

            // Avoid mode triggers only inside the avoid radius, for bullets and asteroids alike.
            if (gaClosestAsteroid != null && closestAsteroidSquared < fAsteroidAvoidRadius * fAsteroidAvoidRadius) // we're in avoid mode...
            {

                // Against a non-neutral threat, the enemy strafes sideways around the player while
                // keeping its nose on it.
                if (gaClosestAsteroid.Faction != Faction.Nuetral)
                {
                    Vector3 vToTarget = gxTrig.SafeNormalize(vPlayerPosition - vMyPosition);
                    Vector3 vRefVector = gxTrig.SafeNormalize(vPlayerPosition);
                    Vector3 vSteering = gxTrig.SafeNormalize(Vector3.Cross(vToTarget, vRefVector));

                    GameActor.MoveDir = vSteering;
                    GameActor.DestFaceDir = vToTarget;
                }
                else
                {
                    Vector3 vToAsteroid = gxTrig.SafeNormalize(vAsteroidPosition - vMyPosition);
                    Vector3 vAsteroidRefVector = gxTrig.SafeNormalize(vAsteroidPosition);
                    Vector3 vAsteroidSteeringDir = gxTrig.SafeNormalize(Vector3.Cross(vToAsteroid, vAsteroidRefVector));
                    GameActor.MoveDir =
                        GameActor.DestFaceDir = vAsteroidSteeringDir;
                }

            }
            else
            {


                // 1.5 times the squared range is about 1.22 times the range itself. Once
                // ShootTimer has run out, a living enemy heads straight at the player, which also
                // turns it toward the target for the facing check below.
                if (closestPlayerSquared > ShootRangeSqr * 1.5f || ShootTimer <= 0) // player too far, or reloading.
                {
                    if (GameActor.IsDead) // death throes style, circle around the player
                    {
                        Vector3 vToTarget = gxTrig.SafeNormalize(vPlayerPosition - vMyPosition);
                        Vector3 vRefVector = gxTrig.SafeNormalize(vPlayerPosition);
                        Vector3 vSteering = gxTrig.SafeNormalize(Vector3.Cross(vToTarget, vRefVector));

                        GameActor.MoveDir =
                        GameActor.DestFaceDir = vSteering;
                    }
                    else
                    {
                        GameActor.MoveDir =
                        GameActor.DestFaceDir = gxTrig.SafeNormalize(vPlayerPosition - vMyPosition);
                    }

                }
                else
                {
                    // Inside range with the timer still running, the enemy circles the player.
                    Vector3 vToTarget = gxTrig.SafeNormalize(vPlayerPosition - vMyPosition);
                    Vector3 vRefVector = gxTrig.SafeNormalize(vPlayerPosition);
                    Vector3 vSteering = gxTrig.SafeNormalize(Vector3.Cross(vToTarget, vRefVector));

                    GameActor.MoveDir =
                    GameActor.DestFaceDir = vSteering;
                }
            }


            GameActor.Thrust = 1.0f;
            // The shot timer only counts down for actors that can shoot.
            if (GameActor.CanShoot)
            {
                ShootTimer -= fElapsed;

                if (ChaseTarget != null && !ChaseTarget.IsDead)
                {
                    Vector3 vToTarget = (ChaseTarget.Transform.Position - GameActor.Transform.Position);
                    // Firing distance is a fixed 400 units, separate from ShootRangeSqr.
                    if (vToTarget.LengthSquared() < 400 * 400)
                    {
                        if (ShootTimer <= 0)
                        {
                            // The enemy holds still while it is ready to fire, until it faces the
                            // player closely enough.
                            GameActor.Thrust = 0;
                            GameActor.Velocity = Vector3.Zero;

                            // A dot product above 0.9 means the facing is within about 26 degrees
                            // of the direction to the target.
                            if (Vector3.Dot(gxTrig.SafeNormalize(ChaseTarget.Transform.Position - GameActor.Transform.Position), GameActor.FaceDir) > 0.9f)
                            {
                                GameActor.GameWorld.AddToWorld(new Bullet(GameActor));
                                ResetShotTimer();
                            }
                        }
                    }
                }
            }

            StalkTimer -= fElapsed;
            if (StalkTimer <= 0 || ChaseTarget == null || ChaseTarget.IsDead) // lost interest.
            {
                return GameActor.FindNextAI(this);
            }

            return this;
        }

    }
}
