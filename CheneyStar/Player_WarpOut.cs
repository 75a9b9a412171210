/*
 * Flies the player ship straight along minus its facing direction for WarpOutDistance over
 * timeLeft seconds, with collision off and god mode on. At the 2.75 s mark it spawns warp effects,
 * hides the ship and plays a cue. When the move finishes, it restores thrust and tethering and
 * raises WarpOutComplete with the player, which GameState_EndLevel waits for. Stop restores the
 * normal movement, facing, tether, collision and damage flags.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

using LanraZo;

namespace CheneyStar
{
    public class Player_WarpOut : GameAIState
    {
        public PlayerShip Player;
        
        public const float WarpOutDistance = 6000.0f;

        public Vector3 startPos = Vector3.Zero;
        public Vector3 endPos = Vector3.Zero;
        public Vector3 direction = Vector3.Zero;
        public float moveDelta = 0.0f;

        public float timeLeft = 3.0f;

        public float warpEffectTimeLeft = 2.75f;
        gxSFXComponent sfx;

        public Player_WarpOut(PlayerShip player)
            : base(player)
        {
            Player = player;
            // Hidden from construction until Start shows it again.
            Player.IsVisible = false;
        }

        public override void Start(gxFSMState prevState)
        {
            startPos = Player.Transform.Position;
            direction = Player.DestFaceDir = Player.FaceDir;

            // The end point is behind the ship: startPos minus 6000 units along the facing.
            endPos = startPos + -direction * WarpOutDistance;
            
            // 6000 / 3.0 gives a speed of 2000 units per second.
            moveDelta = WarpOutDistance / timeLeft;
            Player.MovementMode = GameActor.EMovementMode.User;
            Player.IsTethered = false;
            Player.IsCollidable = false;
            Player.IsVisible = true;
            Player.IsGodMode = true;
            Player.MoveDir = Player.DestFaceDir = direction;
            Player.InterestPoint = endPos;

            Player.Camera.Mode = CameraComponent.ECameraMode.WarpOutCamera;
            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            if (sfx != null)
            {
                sfx.Stop();
            }
            Player.DetachComponent(sfx);

            Player.MovementMode = GameActor.EMovementMode.Thrust;
            Player.FacingMode = GameActor.EFacingMode.MovingDirFacing;
            Player.IsTethered = true;
            Player.IsCollidable = true;
            Player.IsGodMode = false;

            base.Stop(nextState);
        }

        public override gxFSMState Tick(float elapsedTime)
        {
            if (warpEffectTimeLeft > 0.0f)
            {
                warpEffectTimeLeft -= elapsedTime;

                if (warpEffectTimeLeft <= 0.0f)
                {
                    gxSFXActor.CreateSfxActor(Actor.World, "Warp", Actor.Transform.Position, 8.0f);

                    gxSFXActor.CreateSfxActor(Player.World, "WarpIn", Player.Transform.Position, 8.0f);

                    Player.IsVisible = false;

                    gxSound.PlayCue("SFX_Warp");
                }
            }

            if (timeLeft > 0.0f)
            {
                // The last step is clipped to the time left, so the total distance equals
                // WarpOutDistance. For example, 0.01 s left with a 0.016 s frame moves 2000 * 0.01
                // = 20 units.
                float fDeltaTime = System.Math.Min(elapsedTime, timeLeft);
                timeLeft -= fDeltaTime;

                Vector3 newPosition = Player.Transform.Position;

                Player.Velocity = -direction * moveDelta;

                newPosition += Player.Velocity * fDeltaTime;

                Player.Transform.Position = newPosition;

                if (timeLeft <= 0.0f)
                {
                    Player.MovementMode = GameActor.EMovementMode.Thrust;
                    Player.IsTethered = true;
                }

                // The factor is 0 for a full step, so velocity is zeroed. On a clipped last step
                // it is kept partly: for 0.01 of 0.016 s the factor is 0.375.
                Player.Velocity *= 1.0f - (fDeltaTime / elapsedTime);

                base.Tick(elapsedTime);

                // Only here, on the step that finishes the move, is WarpOutComplete raised, since
                // timeLeft stays at 0 afterwards.
                if (timeLeft <= 0.0f)
                {
                    Player.MovementMode = GameActor.EMovementMode.Thrust;
                    Player.IsTethered = true;
                    gxEventSystem.Event(new gxParamListEvent("WarpOutComplete", Player));
                }
            }

            Player.Thrust = 1.0f;
            Player.UpdateTransformToFacing(elapsedTime);
            // Runs on every call, even after the move ends. While moving, base.Tick has already
            // run once above.
            base.Tick(elapsedTime);
            return this;
        }
    }
}
