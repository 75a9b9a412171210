/*
 * Controller for the Cheney star in the doom stage. It starts the state machine in
 * DoomCheneyStarAI_Wait and turns lethal damage into the loss of one piece. When only one piece is
 * left, it makes the star invulnerable and switches to the retreat state.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using Microsoft.Xna.Framework.Graphics;
using LanraZo.UI;

namespace CheneyStar
{
    // ---------------------------------------------------------------------------------------------
    public class DoomCheneyStarController : GameAIController
    {
        public CheneyStar CheneyStar;
        public DoomCheneyStarController(CheneyStar cheneyStar) : base(cheneyStar)
        {
            CheneyStar = cheneyStar;
            FSM.NextState = new DoomCheneyStarAI_Wait(CheneyStar);
        }
        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            base.ApplyDamage(amt, ref damagePos, attacker);
            if (CheneyStar.Health <= 0.0f)
            {
                // Health is refilled to 5 after each lost piece, so every further piece takes 5
                // damage to break.
                CheneyStar.Health = 5.0f;
                CheneyStar.DestroyPiece();
                gxSFXActor.CreateSfxActor(GameActor.World, "Cheney_Explosion", damagePos, 8.0f);

                if (CheneyStar.PiecesAttached == 1)
                {
                    CheneyStar.IsGodMode = true;
                    FSM.NextState = new DoomCheneyStarAI_Retreat(CheneyStar);
                }
            }
        }
        public override bool OnCollision(gxCollisionResults result)
        {
            base.OnCollision(result);

            // Returns true whatever the base returns.
            return true;
        }
    }
}
