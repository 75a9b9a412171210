/*
 * Warp-in state for the player ship. Start picks an arrival point on the world sphere, on the far
 * side from the closest Cheney star when there is one. It also picks a start point 2000 units back
 * along a random direction near the surface, and makes the ship hidden, untouchable and
 * invulnerable. Tick flies the ship straight in over two seconds, shows it with warp effects after
 * 0.25 seconds, and on arrival switches to tethered thrust and raises WarpComplete. Stop restores
 * normal play and snaps the ship to the arrival point.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using LanraZo;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace CheneyStar
{
    // ---------------------------------------------------------------------------------------------
    public class Player_WarpIn : GameAIState
    {
        public const float WarpInDistance = 2000.0f;

        public Vector3 startPos = Vector3.Zero;
        public Vector3 endPos = Vector3.Zero;
        public Vector3 direction = Vector3.Zero;
        public float moveDelta;
        /// <summary>
        /// Flight time in seconds; moveDelta is set to its inverse.
        /// </summary>
        public float timeLeft = 2.0f;

        public float warpEffectTimeLeft = 0.25f;
        gxSFXComponent sfx = null;

        /// <summary>
        /// Interpolation weight, from 1 at the start point down to 0 at the arrival point.
        /// </summary>
        public float val = 1.0f;
        public PlayerShip Player;

        public Player_WarpIn(PlayerShip player)
            : base(player)
        {
            Player = player;
            Player.IsVisible = false;
        }
        public override void Start(gxFSMState prevState)
        {
            // Pick a random facing direction
            Vector3 basePos = Player.GameWorld.Random.RandomVector3();
            // A zero vector cannot be normalised, so +Z is used instead.
            if (basePos == Vector3.Zero)
                basePos = Vector3.UnitZ;
            basePos.Normalize();
            // Project out
            basePos *= Player.GameWorld.Radius;
            Player.Transform.Position = basePos;

            {
                float dist = 0.0f;

                GameActor bestTarget = Player.GameWorld.FindClosest(basePos, GameHelper.IsCheneyStar, out dist);
                if (bestTarget != null)
                {
                    // The arrival point moves to the point on the sphere directly opposite the
                    // star, as seen from the world origin.
                    basePos = gxTrig.SafeNormalize(-bestTarget.Transform.Position) * Player.GameWorld.Radius;
                    Player.Transform.Position = basePos;
                }
            }
            endPos = Player.Transform.Position;

            // Rotates the X axis by a random angle about the radial direction and adds it to the
            // arrival point. Projecting that sum back onto the sphere gives a nearby point, and
            // the flight direction runs from the arrival point toward it.
            Matrix m = Matrix.CreateFromAxisAngle(gxTrig.SafeNormalize(basePos), Player.GameWorld.Random.RandomFloat() * MathHelper.TwoPi);
            Vector3 newOrig = m.Right + Player.Transform.Position;

            direction = Player.FaceDir = Player.DestFaceDir = gxTrig.SafeNormalize(gxTrig.SafeNormalize(newOrig) * GameFSM.Singleton.GameWorld.Radius - basePos);
            // The start point lies 2000 units back along the flight direction, so the ship flies
            // in along that direction and arrives at endPos.
            startPos = (endPos) + (-direction * WarpInDistance);

            // With timeLeft at 2, this is 0.5. So val falls from 1 to 0 in two seconds, covering
            // 2000 units at 1000 units per second.
            moveDelta = 1.0f / timeLeft;

            Player.Transform.Position = startPos;

            Player.MovementMode = GameActor.EMovementMode.User;
            Player.FacingMode = GameActor.EFacingMode.User;
            Player.IsTethered = false;
            Player.IsCollidable = false;
            Player.IsVisible = false;
            Player.IsGodMode = true;
            Player.DestFaceDir = direction;
            Player.MoveDir = Player.FaceDir = direction;
            Player.IsDead = false;
            Player.InterestPoint = endPos;

            GameFSM.Singleton.GameData.PlayerGodMode = true;
            Player.Camera.Mode = CameraComponent.ECameraMode.WarpInCamera;
            Player.ResetState();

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

            // InterestPoint was set to endPos in Start, so stopping mid-flight still leaves the
            // ship at the arrival point.
            Player.Transform.Position = Player.InterestPoint;

            GameFSM.Singleton.GameData.PlayerGodMode = false;

            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            if (val > 0.0f)
            {
                val -= fElapsed * moveDelta;
                val = Math.Max(0.0f, val);
                Vector3 pos = Vector3.Lerp(endPos, startPos, val);

                Player.Velocity = pos - Player.Transform.Position;
                Player.Transform.Position = pos;

                Player.SetFacingDirection(Player.FaceDir);

                // On the frame val reaches 0, the ship switches to tethered thrust movement; the
                // else branch takes over from the next tick.
                if (val <= 0.0f)
                {
                    Player.MovementMode = GameActor.EMovementMode.Thrust;
                    Player.IsTethered = true;
                }
            }
            else
            {
                Player.MovementMode = GameActor.EMovementMode.Thrust;
                Player.IsTethered = true;

                {
                    // Raised on every tick after arrival, not just once.
                    gxEvent ev = new gxParamListEvent("WarpComplete", Player);
                    gxEventSystem.Event(ev);
                }

                Player.Thrust = 1.0f;

                Player.UpdateTransformToFacing(fElapsed);
            }

            // Update base state
            base.Tick(fElapsed);

            // The ship stays hidden for the first 0.25 seconds. Then both warp effects spawn at
            // its current position and it becomes visible.
            if (warpEffectTimeLeft > 0.0f)
            {
                warpEffectTimeLeft -= fElapsed;
                if (warpEffectTimeLeft <= 0.0f)
                {

                    gxSFXActor.CreateSfxActor(Player.World, "Warp", Player.Transform.Position, 8.0f);
                    gxSFXActor.CreateSfxActor(Player.World, "WarpIn", Player.Transform.Position, 8.0f);
                    Player.IsVisible = true;
                    gxSound.PlayCue("SFX_Warp");
                }
            }
            return this;
        }

    }
}
