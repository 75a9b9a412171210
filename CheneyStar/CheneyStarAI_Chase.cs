/*
 * Drives the star while it pursues the nearest player. Each Tick finds the closest player and
 * asteroid, picks a steering direction, eases MoveDir toward it and ramps Thrust, then counts down
 * timers that can either leave this state for an attack state or fire taunt events. A Retarget
 * timer refreshes TargetPos every two seconds, and an asteroid closer than its own radius
 * overrides the chase with a sideways dodge. Start must run before Tick so that ShootRangeSqr, the
 * ability timer and FirstTick are set. Touching a player queues a bite state, and touching an
 * asteroid zeroes its health.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    public class CheneyStarAI_Chase : GameAIState
    {
        /// <summary>
        /// Both fields hold the same actor passed to the constructor, one typed as CheneyStar for
        /// its own members and one as GameActor for the shared ones.
        /// </summary>
        public CheneyStar CheneyStar;
        public GameActor GameActor;
        /// <summary>
        /// Paces how often TargetPos is recomputed; it is reset to 2 seconds after each recompute.
        /// </summary>
        public gxTimer Retarget = new gxTimer();
        public Vector3 TargetPos = Vector3.Zero;
        /// <summary>
        /// Taunt timer, reset to 3 seconds by ResetTauntTimer, so a small taunt fires every 3
        /// seconds of play unless an ability roll resets it first.
        /// </summary>
        public gxTimer Timer = new gxTimer();
        public bool FirstTick = false;
        public bool BlockingAsteroid = false;
        public float ShootRangeSqr = 160000.0f;
        public float PulseTimer = 0.0f;
        public float StalkTimer = 3.00f;
        public float ChaseTargetDist = 0;

        public CheneyStarAI_Chase(CheneyStar cheneyStar) : base(cheneyStar)
        {
            this.GameActor = cheneyStar;
            this.CheneyStar = cheneyStar;
        }

        public void ResetTauntTimer()
        {
            Timer.Reset(3.0f);
        }

        public void ResetAbilityTimer()
        {
            ResetTauntTimer();
            // Gives 2 seconds plus 4 times the RandomInt(0, 1) result, so 6 seconds when that call
            // returns 1; ResetTauntTimer runs first so the taunt and ability countdowns restart
            // together.
            CheneyStar.AbilityTimer = 2.0f + CheneyStar.GameWorld.Random.RandomInt(0, 1)*4.0f;
        }

        public override void Start(gxFSMState prevState)
        {
            // Caches the squared range so it compares directly with the squared distances
            // FindClosest returns; the 160000 default is 400 squared.
            ShootRangeSqr = GameActor.ShootRange*GameActor.ShootRange;
            ResetAbilityTimer();
            CheneyStar.Thrust = 0;
            CheneyStar.Velocity = Vector3.Zero;
            // Makes the first Tick snap MoveDir to the computed direction instead of blending from
            // an old value.
            FirstTick = true;

            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            // Clears the target and all motion so the next state starts from rest with no chase
            // target.
            CheneyStar.ChaseTarget = null;
            CheneyStar.Thrust = 0;
            CheneyStar.Velocity = Vector3.Zero;

            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Vector3 pos = GameActor.Transform.Position;

            float targetDistSqr = 0;
            float asteroidDistSqr = 0;
            Vector3 dir = Vector3.UnitZ;

            // Both searches report squared distances through their out parameters.
            GameActor target = GameActor.GameWorld.FindClosest(pos, GameHelper.IsPlayer, out targetDistSqr);
            Asteroid asteroid = GameActor.GameWorld.FindClosest(pos, GameHelper.IsAsteroid, out asteroidDistSqr) as Asteroid;

            if (target != null) 
            {
                CheneyStar.ChaseTarget = target as PlayerShip;
                ChaseTargetDist = targetDistSqr;

                // While the nearest player is dead the star holds still and stays in this state,
                // skipping steering and all timers.
                if (target.IsDead)
                {
                    CheneyStar.Thrust = 0;
                    CheneyStar.Velocity = Vector3.Zero;
                    return this;
                }
            }
            else
            {
                // With no player found the star stops and keeps waiting in this state.
                CheneyStar.ChaseTarget = null;
                ChaseTargetDist = 0;
                CheneyStar.Thrust = 0;
                CheneyStar.Velocity = Vector3.Zero;
                return this;
            }

            float secureRadius = 0;

            // The asteroid's own bounding radius is the avoidance distance; with no asteroid it
            // stays 0 and the dodge below cannot trigger.
            if (asteroid != null) secureRadius = asteroid.Bounds.Radius;

            Retarget.Update(fElapsed);

            // Do some circle strafing

            if (Retarget.Expired && CheneyStar.ChaseTarget != null)
            {
                Vector3 targetDir = gxTrig.SafeNormalize(target.Transform.Position - pos);
                // The rotation angle in radians is 1000 divided by the world radius, so the point
                // moves about 1000 units along a sphere of that radius; with a radius of 5000 the
                // angle is 0.2.
                float angle = 1000.0f / ((target.World as GameWorld).Radius);

                Vector3 targetNorm = gxTrig.SafeNormalize(target.Transform.Position);
                Vector3 targetDirNorm = gxTrig.SafeNormalize(targetDir);

                // The axis is perpendicular to the player's position from the origin and to the
                // line from the star to the player, so rotating about it sweeps the player's
                // position along the sphere toward that line's direction, past the player as seen
                // from the star.
                Vector3 axis = Vector3.Cross(targetNorm, targetDirNorm);

                float fAngle = angle;
                Matrix rot = Matrix.CreateFromAxisAngle(axis, fAngle);
                TargetPos = Vector3.Transform(target.Transform.Position, rot);
                
                CheneyStar.RandomizeTurnSpeed();
                // TargetPos is passed by reference to TetherToOrigin, so the steering goal is
                // whatever point that call leaves.
                GameActor.TetherToOrigin(ref TargetPos);
                Retarget.Reset(2.0f);
            }

            // Comparing squared values avoids a square root: the dodge runs only while the star is
            // inside the nearest asteroid's radius.
            if (asteroid != null && asteroidDistSqr < secureRadius * secureRadius)
            {
                Vector3 vToAsteroid = gxTrig.SafeNormalize(asteroid.Transform.Position - pos);
                Vector3 assNormal = gxTrig.SafeNormalize(asteroid.Transform.Position);

                // Crossing the direction to the asteroid with the asteroid's outward normal gives
                // a tangent at right angles to both, so the star slides sideways around it instead
                // of into it.
                Vector3 left = gxTrig.SafeNormalize(Vector3.Cross(vToAsteroid, assNormal));

                dir = left;

                // Thrust rises by the elapsed time each tick and caps at 1, so from 0 it reaches
                // full in one second; when moving is off or play is not live it drops straight to
                // 0.
                if (GameFSM.Singleton.GameData.CheneyMoves && GameFSM.Singleton.GameData.GameInPlay)
                    CheneyStar.Thrust = Math.Min(CheneyStar.Thrust + fElapsed, 1.0f);
                else
                    CheneyStar.Thrust = 0;
            }
            else
            {
                Vector3 vToTarget = TargetPos - pos;

                if (CheneyStar.Velocity.LengthSquared() > 0.0f)
                {
                    Vector3 destTmp = gxTrig.SafeNormalize(vToTarget, GameFSM.Singleton.GameData.CameraUp);
                    Vector3 movDir = gxTrig.SafeNormalize(CheneyStar.Velocity);
                    // dot is 0 when already moving toward the target and grows to 2 when moving
                    // directly away, so the correction below scales with how far off course the
                    // velocity is.
                    float dot = 1.0f - Vector3.Dot(destTmp, movDir);

                    // Subtracting the scaled velocity from the vector to the target aims against
                    // the current drift; at dot 0 this is just the direction to the target.
                    dir = gxTrig.SafeNormalize(vToTarget - CheneyStar.Velocity*dot, GameFSM.Singleton.GameData.CameraUp);
                }
                else
                {
                    dir = gxTrig.SafeNormalize(vToTarget); 
                }

                dir = CheneyStar.FixupDestDirection(dir);

                if (GameFSM.Singleton.GameData.CheneyMoves && GameFSM.Singleton.GameData.GameInPlay)
                    CheneyStar.Thrust = Math.Min(CheneyStar.Thrust + fElapsed, 1.0f);
                else
                {
                    CheneyStar.Thrust *= 0.1f*fElapsed;
                    if (CheneyStar.Thrust < 0.0001f) CheneyStar.Thrust = 0;
                }
            }

            if (FirstTick)
            {
                CheneyStar.MoveDir = dir;
                FirstTick = false;
            }
            else
            {
                // Clamped blend factor: at 0.016 seconds per tick and TurnSpeed 5 the weight is
                // 0.08, moving MoveDir 8 percent of the way toward dir each tick; a long enough
                // frame clamps to 1 and snaps.
                float weight = Math.Max(0.0f, Math.Min(1.0f, fElapsed*CheneyStar.TurnSpeed));
                CheneyStar.MoveDir = gxTrig.SafeNormalize((CheneyStar.MoveDir*(1.0f-weight)) + dir*weight);
            }

            if (BlockingAsteroid)
            {
                CheneyStar.PulseTimer += fElapsed;

                if (PulseTimer > 2.0f)
                {
                    CheneyStar.PulseTimer = 0.0f;
                    return new CheneyStarAI_Pulse(CheneyStar);
                }

                BlockingAsteroid = false;
            }

            // Count down to the next solar ability
            if (GameFSM.Singleton.GameData.GameInPlay)
            {
                // The taunt and ability countdowns only advance while play is live, so pauses and
                // menus do not trigger attacks.
                Timer.Update(fElapsed);
                CheneyStar.AbilityTimer -= fElapsed;
            }

            // On expiry the timer is refilled first, then a forced AI mode or a difficulty roll
            // decides whether to return a new attack state.
            if (CheneyStar.AbilityTimer <= 0)
            {
                ResetAbilityTimer();

                switch (GameFSM.Singleton.GameData.CheneyAIMode) 
                {
                   case (int)CheneyAIMode.Midnight:
                    int rand = CheneyStar.GameWorld.Random.RollPercentChance();
                    // Thresholds of -1 make every non-negative roll skip all three attacks, so
                    // this mode only taunts, using the large taunt when the roll is under 40.
                    return AbilityCheck(rand, -1, -1, -1, 40); 
                   case (int)CheneyAIMode.Supernova:
                    return new CheneyStarAI_Blackhole(CheneyStar); 
                   case (int)CheneyAIMode.Hyper:
                    return new CheneyStarAI_Shotgun(CheneyStar); 
                   case (int)CheneyAIMode.Quantum:
                    return new CheneyStarAI_Pulse(CheneyStar); 
                }

                // AI modes not matched above fall through to the difficulty table.
                int check = CheneyStar.GameWorld.Random.RollPercentChance();

                // Thresholds are cumulative upper bounds: at difficulty 0 a roll of 25 is not
                // below 10 or 20 but is below 30, giving the pulse state; any difficulty other
                // than 0 or 1 uses the last row.
                switch (GameFSM.Singleton.GameData.Difficulty) 
                { 
                    //Err
                    case 0: return AbilityCheck(check, 10,20,30,60);
                    //Bad
                    case 1: return AbilityCheck(check, 15,30,40,70); 
                    default:
                    //Worse
                    return AbilityCheck(check, 20,40,50,80);
                }          
            }

            if (Timer.Expired)
            {
                //Taunts are every 3 seconds
                gxEventSystem.Event(new gxEvent("CheneyTauntSmall"));
                ResetTauntTimer();
            }

            return this;
        }

        /// <summary>
        /// Tests the roll against increasing thresholds in the order blackhole, shotgun, pulse, and
        /// the first one it is below wins; if none match, it sends a large or small taunt event and
        /// stays in this state.
        /// </summary>
        private GameAIState AbilityCheck(int check, int bhole, int shot, int roar, int taunt)
        {
                if (check < bhole) return new CheneyStarAI_Blackhole(CheneyStar);
                if (check < shot) return new CheneyStarAI_Shotgun(CheneyStar);
                if (check < roar) return new CheneyStarAI_Pulse(CheneyStar);

                if (check < taunt) gxEventSystem.Event(new gxEvent("CheneyTaunt"));
                else gxEventSystem.Event(new gxEvent("CheneyTauntSmall"));

                return this; 
        }

        public override bool OnCollision(gxCollisionResults result)
        {
            GameActor ga = result.CollisionInfo2.Collider.User as GameActor;

            if (ga is PlayerShip)
            {
                // The state change is queued through FSM.NextState, since this handler returns a
                // bool rather than a state; the player that was hit is passed to the bite state.
                FSM.NextState = new CheneyStarAI_Bite(CheneyStar, ga as PlayerShip);
            }
            else if (ga is Asteroid)
            {
                // Asteroids hit during the chase get zero health here instead of a direct Destroy
                // call.
                ga.Health = 0.0f;
            }
                
            return base.OnCollision(result);
        }
    }

    
}
