/*
 * Runs CheneyStar's doom-mode movement and attack. Start resets its health, timers and velocity
 * and places it at (0, 0, 1200). Each Tick looks up the nearest player and holds still when there
 * is none or that player is dead. Otherwise it wanders between random waypoints picked every 2
 * seconds, steering MoveDir toward the current one, moving at MaxVelocity and clamping its
 * position to the arena. While fewer than three DoomWeapon instances are counted, AbilityTimer
 * counts down and fires a 16-bullet ring when it runs out: 5 seconds after Start, then every
 * second.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class DoomCheneyStarAI_Chase : GameAIState
    {
        #region Variables
        public CheneyStar CheneyStar;
        public PlayerShip ChaseTarget;
        public GameActor GameActor;

        public gxTimer Retarget = new gxTimer();
        public Vector3 TargetPos = Vector3.Zero;

        public gxTimer Timer = new gxTimer();
        public bool BlockingAsteroid = false;

        /// <summary>
        /// Squared ShootRange, recomputed in Start from the actor's ShootRange.
        /// </summary>
        public float ShootRangeSqr = 160000;
        public float PulseTimer = 0;
        public float StalkTimer = 3f;
        public float ChaseTargetDist = 0;
        #endregion

        #region Constructor
        public DoomCheneyStarAI_Chase(CheneyStar cheneyStar) : base(cheneyStar)
        {
            StalkTimer = 3f;
            GameActor = cheneyStar;
            CheneyStar = cheneyStar;
        }
        #endregion

        #region Timer
        public void ResetTauntTimer()
        {
            Timer.Reset(3.0f);
        }
        #endregion

        #region AbilityTimer
        public void ResetAbilityTimer()
        {
            CheneyStar.AbilityTimer = 1.0f;
        }
        #endregion

        #region Start
        public override void Start(gxFSMState prevState)
        {
            ShootRangeSqr = GameActor.ShootRange * GameActor.ShootRange;
            CheneyStar.AbilityTimer = 5.0f;
            CheneyStar.MovementMode = GameActor.EMovementMode.User;

            CheneyStar.Thrust = 0;
            CheneyStar.Velocity = Vector3.Zero;
            CheneyStar.Health = 5.0f;
            base.Start(prevState);

            // Assigned after base.Start, so these are the heading, velocity and spawn point in
            // place whatever base.Start sets.
            CheneyStar.MoveDir = -Vector3.UnitZ;
            CheneyStar.Velocity = Vector3.Zero;
            CheneyStar.Transform.Position = new Vector3(0f, 0f, 1200f);
        }
        #endregion

        #region Stop
        public override void Stop(gxFSMState nextState)
        {
            CheneyStar.Thrust = 0;
            CheneyStar.Velocity = Vector3.Zero;

            base.Stop(nextState);
        }
        #endregion

        #region Tick
        public override gxFSMState Tick(float fElapsed)
        {
            Vector3 vPos = GameActor.Transform.Position;

            // Check if there is a player in the world
            float fDist = 0;

            Vector3 vDir = Vector3.UnitZ;
            GameActor actor = GameActor.GameWorld.FindClosest(vPos, GameHelper.IsPlayer, out fDist);
            if (actor != null)
            {
                ChaseTarget = actor as PlayerShip;
                ChaseTargetDist = fDist;
                // A dead nearest player stops CheneyStar in place and skips movement and firing
                // for this tick.
                if (actor.IsDead)
                {
                    CheneyStar.Thrust = 0;
                    CheneyStar.Velocity = Vector3.Zero;
                    actor = null;
                    return this;
                }
            }
            else
            {
                ChaseTarget = null;
                ChaseTargetDist = 0;
                CheneyStar.Thrust = 0;
                CheneyStar.Velocity = Vector3.Zero;

                return this;
            }

            Retarget.Update(fElapsed);
            if (Retarget.Expired)
            {
                if (ChaseTarget != null)
                {
                    // Waypoints lie in X -900..900 and Z 0..800 with Y fixed at 0, inside the
                    // arena clamp below, which allows Z up to 1200.
                    TargetPos = new Vector3(CheneyStar.GameWorld.Random.RandomFloat(-900.0f, 900.0f), CheneyStar.GameWorld.Random.RandomFloat(0f, 0f), CheneyStar.GameWorld.Random.RandomFloat(0.0f, 800.0f));
                    Retarget.Reset(2.0f);
                }
            }


            Vector3 vToTgt = TargetPos - vPos;
            // Standing exactly on the waypoint would give a zero direction. In that case vDir
            // stays +Z and the retarget timer is reset with zero duration so a new waypoint is
            // picked.
            if(vToTgt.LengthSquared() > 0)
            {
                vDir = gxTrig.SafeNormalize(vToTgt);
            }
            else
            {
                Retarget.Reset(0);
            }


            CheneyStar.Thrust = 1.0f;

            // Blends the heading toward vDir by fTurn, clamped to 0..1; for example, TurnSpeed 2
            // and a 0.02 s tick move it 4% of the way.
            float fTurn = (float)Math.Max(0.0f, Math.Min(1.0f, fElapsed * CheneyStar.TurnSpeed));
            CheneyStar.MoveDir = gxTrig.SafeNormalize((CheneyStar.MoveDir * (1f - fTurn)) + (vDir * fTurn));
            CheneyStar.Velocity = CheneyStar.MoveDir * (CheneyStar.MaxVelocity * CheneyStar.Thrust);

            // Position is integrated here directly; with MaxVelocity 300 and a 0.02 s tick,
            // CheneyStar moves 6 units.
            CheneyStar.Transform.Position += CheneyStar.Velocity * fElapsed;

            // Clamp to arena.
            CheneyStar.Transform.Position = new Vector3(
                MathHelper.Clamp(CheneyStar.Transform.Position.X, -900f, 900f),
                MathHelper.Clamp(CheneyStar.Transform.Position.Y, 0f, 0f),
                MathHelper.Clamp(CheneyStar.Transform.Position.Z, 0f, 1200f));

            if (DoomWeapon.NumWeapons < 3)
            {
                CheneyStar.AbilityTimer -= fElapsed;
                if (CheneyStar.AbilityTimer <= 0)
                {
                    FireShotgun(16, 0, false);
                    ResetAbilityTimer();
                }
            }

            return base.Tick(fElapsed);
        }
        #endregion

 #region OnCollision
        public override bool OnCollision(gxCollisionResults result)
        {
            return base.OnCollision(result);
        }
        #endregion

        #region FireShotgun
        /// <summary>
        /// Spawns iShotCount bullets evenly around the Y axis, starting fOffset radians from
        /// FaceDir; 16 shots are 2π/16 = 22.5° apart. Only the first bullet passes false as the
        /// third DoomBullet argument. The shot sound plays even when iShotCount is 0, and the
        /// CheneyShotgun event fires only when voice is true.
        /// </summary>
        public void FireShotgun(int iShotCount, float fOffset, bool voice)
        {
            for (int i = iShotCount, j = 0; j < i; j++)
            {
                float angle = MathHelper.TwoPi * (1.0f / i) * j + fOffset;

                Matrix mat = Matrix.CreateFromAxisAngle(Vector3.UnitY, angle);
                Vector3 dir = Vector3.Transform(CheneyStar.FaceDir, mat);

                DoomBullet d = new DoomBullet(CheneyStar, 2, j != 0);
                d.MoveDir = d.FaceDir = d.DestFaceDir = dir;
                d.SetFacingDirection(dir);
                CheneyStar.GameWorld.AddToWorld(d);
            }

            if (voice)
            {
                gxEventSystem.Event(new gxEvent("CheneyShotgun"));
            }

            gxSound.PlayCue("SFX_Cheney_Shot_01");
        }
        #endregion
    }
}
