/*
 * Handles the player's death. Start hides the ship, turns off collision and tethering, hands
 * movement and facing to user mode, marks it dead, takes a life, spawns an explosion and raises
 * PlayerDeath. Stop reverses those flags, returning to thrust movement and moving-direction
 * facing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class Player_Explode : GameAIState
    {
        #region Variables
        public PlayerShip Player;
        public gxSFXActor Explosion;
        #endregion

        #region Constructor
        public Player_Explode(PlayerShip player) : base(player)
        {
            Player = player;
        }
        #endregion

        #region Start
        public override void Start(gxFSMState prevState)
        {
            Player.MovementMode = GameActor.EMovementMode.User;
            Player.FacingMode = GameActor.EFacingMode.User;
            Player.IsTethered = false;
            Player.IsCollidable = false;
            Player.IsVisible = false;

            // Set Dead
            Player.IsDead = true;
            GameFSM.Singleton.GameData.LoseLife();

            // Explosion
            Explosion = gxSFXActor.CreateSfxActor(Player.World, "BloodMetal2_Explosion", Player.Transform.Position, 8);

            gxEventSystem.Event(new gxParamEvent("PlayerDeath", Player));

            base.Start(prevState);
        }
        #endregion

        #region Stop
        public override void Stop(gxFSMState nextState)
        {
            // Stop does not reset IsDead; it only restores movement, facing, tether, collision and
            // visibility.
            Player.MovementMode = GameActor.EMovementMode.Thrust;
            Player.FacingMode = GameActor.EFacingMode.MovingDirFacing;
            Player.IsTethered = true;
            Player.IsCollidable = true;
            Player.IsVisible = true;

            base.Stop(nextState);
        }
        #endregion

        #region Tick
        public override gxFSMState Tick(float fElapsed)
        {
            // Once the explosion effect finishes, the camera switches to interest mode and the
            // explosion reference is cleared so this runs only once. The interest point is aimed
            // at CheneyStar on every tick.
            if (Explosion != null && Explosion.SFXComponent.IsFinished)
            {
                Player.Camera.Mode = CameraComponent.ECameraMode.InterestCamera;
                Explosion = null;
            }
            Player.SetInterestToCheneyStar();
            return null;
        }
        #endregion

        #region OnStartPlay
        protected void OnStartPlay(gxEvent e)
        {
        }
        #endregion
    }
}
