/*
 * Drives a doom-mode bullet each tick. Health serves as remaining lifetime and drains by elapsed
 * seconds: the bullet shrinks over its last 0.125 of it and is destroyed at zero. Its facing
 * blends toward DestFaceDir, which homing bullets re-aim at the nearest player once HomingDelay
 * has run out. Collisions damage any actor not friendly to the bullet.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    #region DoomDoomBulletController
    public class DoomBulletController : GameController
    {
        #region Variables
        private GameActor target;
        public gxSFXComponent SfxComp = null;
        public DoomBulletBase Bullet;
        /// <summary>
        /// UniScale captured while more than 0.125 Health remains, used as the starting size of the
        /// final shrink.
        /// </summary>
        public float scale = 1f;
        #endregion

        #region Constructor
        public DoomBulletController(DoomBulletBase bullet) : base(bullet)
        {
            Bullet = bullet;
        }
        #endregion

        #region Tick
        public override void Tick(float elapsedTime)
        {
            Vector3 vPos = Bullet.Transform.Position;
            Bullet.Thrust = 1.0f;
            Bullet.Health -= elapsedTime;

            if (Bullet.Health <= 0f)
            {
                // With a sound component the bullet is destroyed only once the sound reports
                // finished, so it can linger past zero Health; the shrink below holds it at scale
                // 0 meanwhile.
                if (SfxComp != null)
                {
                    if(SfxComp.IsRunning)
                        SfxComp.Stop();

                    if(SfxComp.IsFinished)
                        Bullet.Destroy();
                }
                else
                {
                    Bullet.Destroy();
                }
            }

            if (Bullet.Health <= 0.125f)
            {
                // Linear shrink: with scale 2, Health 0.125 gives 0.125 × 2 × 8 = 2, Health 0.0625
                // gives 1, and Health 0 or below gives 0.
                Bullet.Transform.UniScale = Math.Max(Bullet.Health * scale * 8.0f, 0f);
            }
            else
            {
                scale = Bullet.Transform.UniScale;
            }

            if (Bullet.HomingDelay > 0)
            {
                Bullet.HomingDelay -= elapsedTime;
            }
            else
            {
                // The target is looked up once and kept until it is destroyed, so a homing bullet
                // does not switch to a closer player later.
                if (target == null)
                {
                    if (Bullet.Homing)
                    {
                        float fDist = 0;
                        target = Bullet.GameWorld.FindClosest(vPos, GameHelper.IsPlayer, out fDist);
                    }
                }
            }

            if (target != null)
            {
                Vector3 vToTgt = target.Transform.Position - Bullet.Transform.Position;
                Bullet.DestFaceDir = gxTrig.SafeNormalize(vToTgt);
                // fTurn is the fraction of the way toward DestFaceDir covered this tick, clamped
                // to 0..1; with TurnSpeed 3 and a 0.016 s tick it is 0.048.
                float fTurn = (float)Math.Max(0.0f, Math.Min(1.0f, elapsedTime * Bullet.TurnSpeed));
                Bullet.FaceDir = gxTrig.SafeNormalize((Bullet.FaceDir * (1f - fTurn)) + (Bullet.DestFaceDir * fTurn));
                Bullet.MoveDir = Bullet.FaceDir;
                if (target.IsDestroyed)
                    target = null;
            }
            else
            {

                float fTurn = (float)Math.Max(0.0f, Math.Min(1.0f, elapsedTime * Bullet.TurnSpeed));
                Bullet.FaceDir = gxTrig.SafeNormalize((Bullet.FaceDir * (1f - fTurn)) + (Bullet.DestFaceDir * fTurn));
                Bullet.MoveDir = Bullet.FaceDir;
            }

            base.Tick(elapsedTime);
        }
        #endregion

        #region OnCollision
        public override bool OnCollision(gxCollisionResults result)
        {
            GameActor actor = result.CollisionInfo2.Collider.User as GameActor;
            // Ignores its owner, same-faction actors, items and actors owned by the bullet's
            // owner, while still reporting the collision as handled.
            if (actor == Bullet.Owner || 
                actor.Faction == Bullet.Faction || 
                actor.ActorType == ActorType.Item ||
                (actor is OwnableGameActor && (actor as OwnableGameActor).Owner == Bullet.Owner))
                return true; // Do nothing

            actor.ApplyDamage(Bullet.Damage, ref result.CollisionInfo2.CollisionPt, Bullet);

            // Bullets that do not die on collision play the impact effect and carry on, so they
            // can damage further actors.
            if (Bullet.DieOnCollision)
            {
                Bullet.PlayImpactEffect();
                Bullet.Destroy();
            }
            else
            {
                Bullet.PlayImpactEffect();
            }
            
            return true;
        }
        #endregion
    }
    #endregion
}
