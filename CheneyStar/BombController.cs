using System;
using System.Linq;
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    /// <summary>
    /// Steers a homing bomb toward the closest CheneyStar actor and destroys it on impact, when its
    /// target is gone, or two seconds after it loses the ability to home.
    /// </summary>
    public class BombController : GameController
    {
        public float fRetarget;                    // time until re-acquire the movement target.
        public float
            fFizzleTimer;        // How long before I fizzle if I cant home in.

        public Bomb Bomb;
        private GameActor cheney;

        //----------------------------------------------------------------------------------
        public BombController(Bomb bomb) : base(bomb)
        {
            Bomb = bomb;
            Bomb.Thrust = 0;
        }

        //--------------------------------------------------------------------------------
        public override void Tick(float fElapsed)
        {
            // Thrust is zero from construction until the first tick, so the bomb sits still until
            // the controller runs.
            Bomb.Thrust = 1;
            Vector3 MyPos = Bomb.Transform.Position;

            // The target is looked up once and then kept; later ticks never switch to a nearer
            // CheneyStar.
            if (cheney == null)
            {
                float fDist = 0;
                cheney = Bomb.GameWorld.FindClosest(MyPos, GameHelper.IsCheneyStar, out fDist);
            }

            if (Bomb.HomingDelay > 0f) //allow ship to fly forward for a bit before it starts turning back.
            {
                Bomb.HomingDelay -= fElapsed;
            }
            else if (cheney != null && !GameFSM.Singleton.GameData.CheneyDead && !Bomb.Owner.IsDead)
            {
                {
                    Vector3 NextPos = cheney.Transform.Position - Bomb.Transform.Position;
                    Bomb.DestFaceDir = gxTrig.SafeNormalize(NextPos);

                    Bomb.FixupDestFacingDirection();

                    //Just move towards the facing direction.
                    // Rotate current facing direction towards destFacing direction.
                    float fStepSizeTowardDestFaceDir =
                        Math.Max(0, Math.Min(1, fElapsed*Bomb.TurnSpeed));

                    //Now get the between direction.
                    Bomb.FaceDir = gxTrig.SafeNormalize(Bomb.FaceDir*(1 - fStepSizeTowardDestFaceDir) +
                                                        Bomb.DestFaceDir*fStepSizeTowardDestFaceDir);

                    // Thrust direction should be facing direction.
                    Bomb.MoveDir = Bomb.FaceDir;
                }
            }
            else
            {
                // Counts only while homing is off, either because the target or owner is dead or
                // no target was found. A bomb still in its HomingDelay never counts.
                fFizzleTimer += fElapsed;
                if (fFizzleTimer > 2f)
                {
                    if (Actor.World != null)
                    {
                        gxSFXActor.CreateSfxActor(Actor.World, "BombImpact",
                                                  Actor.Transform.Position, 8.0f);
                    }
                    Bomb.Destroy();
                }
            }

            //if the target is destroyed we destroy the bmob too!
            if (cheney == null || cheney.IsDestroyed)
            {
                Bomb.Destroy();
            }


            base.Tick(fElapsed);
        }


        //--------------------------------
        public override bool OnCollision(gxCollisionResults result)
        {
            // Ignore our own side or the items we wanna get either.
            GameActor pOther = result.CollisionInfo2.Collider.User as GameActor;
            // Owner, same faction and items are passed through, and the contact still counts as
            // handled.
            if (pOther == Bomb.Owner || pOther.Faction == Bomb.Faction ||
                pOther.ActorType == ActorType.Item)
            {
                return true; // Don't worry about this item we're not hot for it.
            }

            if (Actor.World != null)
            {
                gxSFXActor.CreateSfxActor(Actor.World, "BombImpact",
                                          Actor.Transform.Position, 8.0f);
            }
            // Damage of 1000 is meant to kill anything the bomb touches outright.
            pOther.ApplyDamage(1000, ref result.CollisionInfo2.CollisionPt, Bomb);
            Bomb.Destroy();


            return true;
        }
    }
}
