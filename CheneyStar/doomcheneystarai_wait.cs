// ============================================================================================================
// ============================================================================================================
namespace CheneyStar
{
    using LanraZo;
    // ============================================================================================================
    // Initial State
    public class DoomCheneyStarAI_Wait : GameAIState
    {
        public CheneyStar CheneyStar;
        public LanraZo.gxSFXComponent ElectricFieldSfxComp;
        /// <summary>
        /// Starts at 0, so the first tick with auto-complete on completes a piece at once. It is
        /// then reset to 0.125 seconds, which gives about eight pieces per second.
        /// </summary>
        public float Timer = 0.0f;
        // ============================================================================================================
        public DoomCheneyStarAI_Wait(CheneyStar cheneyStar)
            : base(cheneyStar)
        {
            CheneyStar = cheneyStar;
        }
        // ============================================================================================================
        public override void Start(LanraZo.gxFSMState prevState)
        {
            // The sound component exists only for this state: it is created and attached here and
            // detached in Stop.
            ElectricFieldSfxComp = new LanraZo.gxSFXComponent(CheneyStar, "CheneyStar_Electric_Field");
            CheneyStar.AttachComponent(ElectricFieldSfxComp);
            
            // While waiting, the star is hidden and non-solid but still collidable. Stop restores
            // Operational, IsSolidCollider and IsVisible, and leaves Completed and IsCollidable as
            // set here.
            CheneyStar.Operational = false;
            CheneyStar.Completed = false;
            CheneyStar.IsSolidCollider = false;
            CheneyStar.IsCollidable = true;
            CheneyStar.IsVisible = false;

            // Sets the global flag that Tick checks every frame to decide whether to auto-complete
            // pieces.
            GameFSM.Singleton.GameData.CheneyAutoComplete = true;
            CheneyStar.FacingMode = GameActor.EFacingMode.CameraFacing;
            CheneyStar.MovementMode = GameActor.EMovementMode.User;
            base.Start(prevState);
        }
        // ============================================================================================================
        public override void Stop(LanraZo.gxFSMState nextState)
        {
            CheneyStar.Operational = true;
            CheneyStar.IsSolidCollider = true;
            CheneyStar.IsVisible = true;

            CheneyStar.DetachComponent(ElectricFieldSfxComp);

            base.Stop(nextState);
        }
        // ============================================================================================================
        public override LanraZo.gxFSMState Tick(float fElapsed)
        {
            // Pins the star every tick at z 1200, facing -Z with zero velocity, overriding any
            // other movement.
            CheneyStar.MoveDir = -Microsoft.Xna.Framework.Vector3.UnitZ;
            CheneyStar.Velocity = Microsoft.Xna.Framework.Vector3.Zero;
            CheneyStar.Transform.Position = new Microsoft.Xna.Framework.Vector3(0.0f, 0.0f, 1200.0f);

            if (GameFSM.Singleton.GameData.CheneyAutoComplete == true)
            {
                Timer -= fElapsed;
                if (Timer <= 0.0f)
                {
                    CheneyStar.CompletePiece();
                    Timer = 0.125f;
                }
            }

            // Once the star reports completion, the machine moves to the awake state. Returning
            // this keeps the wait state running.
            if (CheneyStar.IsCompleted == true)
            {
                return new DoomCheneyStarAI_Awake(CheneyStar);
            }
            return this;
        }
    }
}
