/*
 * Waiting state for the Cheney star while it is being assembled. Start attaches an electric-field
 * sound, marks the star non-operational and non-solid but still collidable, and pushes user
 * movement. Stop undoes each of these, popping the movement mode that Start pushed. Tick can
 * auto-complete pieces; once the star is complete it moves to the awake state while lives remain,
 * or to the taunt state otherwise.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using Microsoft.Xna.Framework.Graphics;
using LanraZo.UI;

namespace CheneyStar
{
    // ---------------------------------------------------------------------------------------------
    public class CheneyStarAI_Wait : GameAIState
    {
        public CheneyStar CheneyStar;
        public CheneyStarAI_Wait(CheneyStar cheneyStar) : base(cheneyStar)
        {
            CheneyStar = cheneyStar;
        }
        public float Timer = 0.0f;
        public gxSFXComponent ElectricFieldSfxComp = null;

        public override void Start(gxFSMState prevState)
        {
            ElectricFieldSfxComp = new gxSFXComponent(CheneyStar, "CheneyStar_Electric_Field");
            CheneyStar.AttachComponent(ElectricFieldSfxComp);

            CheneyStar.Operational = false;
            CheneyStar.IsSolidCollider = false;
            CheneyStar.IsCollidable = true;
            // The mode pushed here is popped in Stop, so each Start must be matched by one Stop to
            // keep the movement-mode stack balanced.
            CheneyStar.PushMoveMode(GameActor.EMovementMode.User);

            base.Start(prevState);
        }
        public override void Stop(gxFSMState nextState)
        {
            CheneyStar.PopMoveMode();
            CheneyStar.Operational = true;
            CheneyStar.IsSolidCollider = true;

            CheneyStar.DetachComponent(ElectricFieldSfxComp);
            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            if (GameFSM.Singleton.GameData.CheneyAutoComplete)
            {
                // Timer starts at zero, so the first piece completes on the first tick. After
                // that, one more piece completes every 0.125 seconds while CheneyAutoComplete
                // stays set.
                Timer -= fElapsed;

                if (Timer <= 0.0f)
                {
                    CheneyStar.CompletePiece();
                    Timer = 0.125f;
                }
            }

            if (CheneyStar.IsCompleted)
            {
                if (!GameFSM.Singleton.GameData.NoMoreLives())
                {
                 return new CheneyStarAI_Awake(CheneyStar);    
                }
                return new CheneyStarAI_Taunt(CheneyStar, CheneyStarAI_Taunt.TauntReason.KilledByMinion);
            }
            return this;
        }
    }
}
