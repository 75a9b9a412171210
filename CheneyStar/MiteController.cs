/*
 * Drives a single Mite. The mite starts in a stalking AI state, and its death is handled in Tick
 * as either a burn-up state or an immediate explosion. On collision with anything outside the Evil
 * faction and faction 0, it deals 1000 damage, destroys itself and raises an event if that killed
 * a player ship. Other collisions fall back to the base controller.
 */
using System;
using LanraZo;

namespace CheneyStar
{
    public class MiteController : GameAIController
    {
        public Mite Mite;


        //----------------------------------------------------------------------------------
        public MiteController(Mite mite) :
            base(mite)
        {
            Mite = mite;
            // Queues the stalking behaviour as the first AI state. The FSM picks it up on its next
            // update.
            FSM.NextState = new MiteAI_StalkPlayer(Mite);
        }

        //--------------------------------------------------------------------------------
        public override void Tick(float elapsedTime)
        {
            if (Mite.Health <= 0)
            {
                // A dead mite burns up only when the four-sided roll comes up 2, which is a 1-in-4
                // chance. Otherwise it explodes and is removed at once.
                if (Mite.GameWorld.Random.Roll4SidedDice() == 2)
                {
                    FSM.NextState = new EnemyAI_Burnup(Mite);
                }
                else
                {
                    gxSFXActor.CreateSfxActor(GameActor.World,
                                              "SmallMetalExplosion",
                                              GameActor.Transform.Position, 8.0f);
                    GameActor.Destroy();
                }
            }

            base.Tick(elapsedTime);
        }

        //--------------------------------
        public override bool OnCollision(gxCollisionResults result)
        {
            GameActor pOther = result.CollisionInfo2.Collider.User as GameActor;
            // Only mites (Evil) and actors with faction value 0 pass through without the suicide
            // hit. Every other faction takes the hit.
            if (pOther.Faction != Faction.Evil && pOther.Faction != 0)
            {
                if (Actor.World != null)
                {
                    gxSFXActor.CreateSfxActor(Actor.World, "SmallMetalExplosion",
                                              Actor.Transform.Position, 8.0f);
                }

                // Damage is applied before the mite destroys itself, so the IsDead check below
                // sees the result of this hit.
                pOther.ApplyDamage(1000, ref result.CollisionInfo2.CollisionPt, Mite);
                Mite.Destroy();

                // The event fires only when the victim is a PlayerShip and this hit left it dead.
                if (pOther is PlayerShip && pOther.IsDead)
                {
                    gxEventSystem.Event(new gxEvent("MiteHitPlayer"));
                }


                return true;
            }

            return base.OnCollision(result);
        }
    }
}
