/*
 * Controller for a mite pod. The pod's state machine starts in EnemyAI_WarpIn. Contact with a
 * non-item actor of another faction deals that actor 1000 damage. The pod explodes and is
 * destroyed on the first tick after its health reaches zero, and each hit it survives spawns a
 * small metal explosion.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using LanraZo.UI;

using Microsoft.Xna.Framework.Graphics;


namespace CheneyStar
{
    public class MitePodController : GameAIController
    {
        public MitePod MitePod;
        public MitePodController(MitePod mitePod)
            : base(mitePod)
        {
            MitePod = mitePod;
            FSM.NextState = new EnemyAI_WarpIn(MitePod);
        }

        public override void Tick(float elapsedTime)
        {
            // Death is handled here rather than in ApplyDamage, so a killing hit shows the large
            // explosion and not the small one.
            if (MitePod.Health <= 0)
            {
                gxSFXActor.CreateSfxActor(GameActor.World, "Lg_MetalExplosion", GameActor.Transform.Position, 8.0f);
                MitePod.Destroy();
            }

            base.Tick(elapsedTime);
        }

        public override bool OnCollision(gxCollisionResults result)
        {
            GameActor thatActor = result.CollisionInfo2.Collider.User as GameActor;
            if (thatActor.Faction == MitePod.Faction || thatActor.ActorType == ActorType.Item)
            {
                return true;
            }

            thatActor.ApplyDamage(1000, ref result.CollisionInfo2.CollisionPt, MitePod);

            return true;
        }

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            base.ApplyDamage(amt, ref damagePos, attacker);

            if (GameActor.Health > 0)
            {
                gxSFXActor.CreateSfxActor(GameActor.World, "SmallMetalExplosion", GameActor.Transform.Position, 8.0f);
            }
        }
    }
}
