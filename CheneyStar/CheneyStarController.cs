/*
 * Drives the boss's AI. The state machine starts in the wait state, and effects play when a piece
 * is added or the boss is completed. Each tick while operational, it writes the normalised
 * distance to the chase target into the game data and queues the death state once no pieces
 * remain. Hits of at least 1000 remove a piece and may queue the pain state. The event handlers
 * registered in the constructor are removed again in Destroy.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    public class CheneyStarController : GameAIController
    {
        #region Constructors

        public CheneyStarController(CheneyStar cheneyStar) : base(cheneyStar)
        {
            CheneyStar = cheneyStar;

            // NextState is a request that the state machine picks up; the wait state is the first
            // state the boss runs.
            FSM.NextState = new CheneyStarAI_Wait(CheneyStar);

            gxEventSystem.RegisterEvent("CheneyAddPiece", OnCheneyAddPiece);
            gxEventSystem.RegisterEvent("CheneyCompleted", OnCheneyCompleted);

        }

        public override void Destroy()
        {
            gxEventSystem.UnregisterEvent("CheneyAddPiece", OnCheneyAddPiece);
            gxEventSystem.UnregisterEvent("CheneyCompleted", OnCheneyCompleted);

            base.Destroy();

        }

        #endregion

        #region Code

        public void OnCheneyAddPiece(gxEvent ev)
        {
            if (!CheneyStar.Operational)
            {
                gxSFXActor.CreateSfxActor(CheneyStar.World, "PieceExplosionExplosion2", CheneyStar.Transform.Position, 8);
                return;
            }
            gxSFXActor.CreateSfxActor(CheneyStar.World, "PieceExplosionExplosion2", CheneyStar.Transform.Position, 8);
        }

        public void OnCheneyCompleted(gxEvent ev)
        {
            gxSFXActor.CreateSfxActor(CheneyStar.World, "PieceExplosionExplosion2", CheneyStar.Transform.Position, 8);
            gxSFXActor.CreateSfxActor(CheneyStar.World, "PieceExplosionExplosion2", CheneyStar.Transform.Position, 8);
            gxSFXActor.CreateSfxActor(CheneyStar.World, "PieceExplosionExplosion2", CheneyStar.Transform.Position, 8);
            gxSFXActor.CreateSfxActor(CheneyStar.World, "CheneyStar_Electric_Ring", CheneyStar.Transform.Position, 8);
        }
        #endregion

        #region Overrides

        public override void Tick(float elapsedTime)
        {
            if (CheneyStar.Operational)
            {
                if (CheneyStar.ChaseTarget != null)
                {
                    float dist = (CheneyStar.Transform.Position - CheneyStar.ChaseTarget.Transform.Position).Length();
                    // The range is twice the world radius plus one. For example, with radius 1000
                    // and distance 1000 the result is 1000 / 2001 ≈ 0.5, clamped to 0..1.
                    float range = GameFSM.Singleton.GameWorld.Radius * 2;
                    range += 1; // avoid getting 0 from divide
                    GameFSM.Singleton.GameData.CheneyFarness = MathHelper.Clamp(dist / range, 0, 1);
                }

                // cheney is dead if no pieces attached
                if (CheneyStar.PiecesAttached == 0 && 
                        !CheneyStar.IsDead && 
                        !(FSM.NextState is CheneyStarAI_Death) && 
                        !(FSM.NextState is CheneyStarAI_Dead))
                {
                    // The checks above stop death from being queued again while the boss is marked
                    // dead or a death or dead state is already pending.
                    FSM.NextState = new CheneyStarAI_Death(CheneyStar);
                }
            }

            base.Tick(elapsedTime);
        }

        // Is called if the attacker's bullet collides with respond's actor
        // Damage Responses are only sent once per collision per sample, no matter how many result frames collide
        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            // Only hits of 1000 or more have any effect; smaller amounts are ignored. Each such
            // hit removes one piece.
            if (amt >= 1000)
            {
                CheneyStar.DestroyPiece();
                if (CheneyStar.Operational)
                {
                    // Pain is not queued while the boss is already in pain, biting, dead or dying,
                    // so those states are not interrupted.
                    if (!CheneyStar.InPain && !CheneyStar.Biting && !CheneyStar.IsDead && !CheneyStar.IsDying)
                    {
                        FSM.NextState = new CheneyStarAI_Pain(CheneyStar);
                    }
                    gxSFXActor.CreateSfxActor(GameActor.World, "Cheney_Explosion", damagePos, 8);
                }
                else
                {
                    // A boss that is no longer operational gets a different explosion at the hit
                    // point instead of the pain reaction.
                    gxSFXActor.CreateSfxActor(GameActor.World, "Lg_MetalExplosion", damagePos, 8);

                }
            }
        }

        public override bool OnCollision(gxCollisionResults result)
        {
            // The base collision response still runs, but its result is discarded and true is
            // returned every time.
            base.OnCollision(result);

            return true;
        }


        #endregion

        #region Data Members

        public CheneyStar CheneyStar;

        #endregion
    }
}
