/*
 * Controller for an interceptor. It starts the ship in the warp-in state, destroys it with a large
 * explosion once its health reaches zero, and plays a small explosion for hits it survives.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class InterceptorController : GameAIController
    {
        public Interceptor Interceptor;

        public InterceptorController(Interceptor interceptor) : base(interceptor)
        {
            Interceptor = interceptor;

            FSM.NextState = new EnemyAI_WarpIn(Interceptor);
        }

        public override void Tick(float elapsedTime)
        {
            if (Interceptor.Health <= 0.0f) 
            {
                gxSFXActor.CreateSfxActor(GameActor.World, "MetalExplosion", GameActor.Transform.Position, 8.0f);
                Interceptor.Destroy();
            }

            base.Tick(elapsedTime);
        }

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            base.ApplyDamage(amt, ref damagePos, attacker);

            // Checked after the base applies damage, so the killing hit gets no small explosion,
            // only the larger one from Tick.
            if (GameActor.Health > 0.0f) gxSFXActor.CreateSfxActor(GameActor.World, "SmallMetalExplosion", GameActor.Transform.Position, 8.0f);
        }
    }
}
