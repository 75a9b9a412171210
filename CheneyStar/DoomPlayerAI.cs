/*
 * Player states for the doom stage. DoomPlayer_User strafes the ship on a flat plane under the
 * left stick, always faces +Z, and fires bullets with A and bombs with B. DoomPlayer_Explode takes
 * a life, raises a PlayerDeath event and steers the wreck toward a fixed point while spawning
 * small explosions, then hands over to DoomPlayer_WaitForStart.
 */
using System;
using Microsoft.Xna.Framework;
using LanraZo;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    // ---------------------------------------------------------------------------------------------
    public class DoomPlayer_User : GameAIState
    {
        /// <summary>
        /// Seconds left until the next auto-fire shot while A is held.
        /// </summary>
        public float FireTimer = 0.0f;

        public PlayerShip Player;

        public gxView View;
        public PlayerIndex playerIndex;

        public DoomPlayer_User(PlayerShip player, gxView view)
            : base(player)
        {
            View = view;
            Player = player;
        }

        public override void Start(gxFSMState prevState)
        {
            Player.FacingMode = GameActor.EFacingMode.User;
            Player.MovementMode = GameActor.EMovementMode.User;
            Player.Camera.Mode = CameraComponent.ECameraMode.DoomCamera;
            Player.Transform.Position = new Vector3(0, 0, -400);
            Player.IsDead = false;

            base.Start(prevState);
        }
        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);
        }
        // ---------------------------------------------------------------------
        public override gxFSMState Tick(float fElapsed)
        {
            // Stick movement runs before the base tick and button handling runs after it, so the
            // base tick works with this frame's position and thrust.
            UpdateSticks(fElapsed);
            var ret = base.Tick(fElapsed);
            UpdateButtons(fElapsed);
            return ret;
        }
        public void UpdateSticks(float fElapsed)
        {
            // Either axis past the 0.25 dead zone enables movement, and then both axes are
            // applied, including the smaller one.
            if (Math.Abs(Player.GamePad.LeftThumbStickX) > 0.25f || Math.Abs(Player.GamePad.LeftThumbStickY) > 0.25f)
            {
                // Stick X moves along negative X and stick Y along positive Z, at up to 800 units
                // per second. For example, a full right push held for 0.5 seconds changes X by
                // -400.
                Player.Transform.Position += Player.GamePad.LeftThumbStickX * -Vector3.UnitX * 800.0f * fElapsed;
                Player.Transform.Position += Player.GamePad.LeftThumbStickY * Vector3.UnitZ * 800.0f * fElapsed;

                // Keeps the ship inside a box from -1200 to 1200 on X and -400 to 300 on Z, with Y
                // pinned to 0.
                Player.Transform.Position = new Vector3(MathHelper.Clamp(Player.Transform.Position.X, -1200.0f, 1200.0f),
                    MathHelper.Clamp(Player.Transform.Position.Y, 0.0f, 0.0f),
                    MathHelper.Clamp(Player.Transform.Position.Z, -400.0f, 300.0f));

                // For the main ships
                Player.Thrust = 1.0f;
                return;
            }
            Player.Thrust = 0.0f;
        }
        // ---------------------------------------------------------------------
        public void UpdateButtons(float fElapsed)
        {
            // A press fires at once and arms a 0.1 second repeat, so holding A auto-fires ten
            // bullets per second.
            if (Player.GamePad.APressed)
            {
                Player.GameWorld.AddToWorld(new DoomBullet(Player));
                FireTimer = 0.1f;
            }
            else if (Player.GamePad.AHeld)
            {
                FireTimer -= fElapsed;
                if (FireTimer <= 0.0f)
                {
                    Player.GameWorld.AddToWorld(new DoomBullet(Player));
                    FireTimer = 0.1f;
                }
            }

            // B launches a bomb only on frames where A was not pressed, and only when
            // GameData.AddBomb(-1) returns true.
            if (Player.GamePad.APressed)
            {
                Player.GameWorld.AddToWorld(new DoomBullet(Player));
            }
            else if (Player.GamePad.BPressed)
            {
                if (GameFSM.Singleton.GameData.AddBomb(-1))
                {
                    Player.GameWorld.AddToWorld(new Bomb(Player));
                }
            }

            // Facing is forced to +Z every frame, and the rotation is rebuilt from it with +Y as
            // up.
            Player.DestFaceDir = Player.FaceDir = Player.MoveDir = Vector3.UnitZ;
            Matrix m = Matrix.CreateWorld(Vector3.Zero, Player.FaceDir, Vector3.UnitY);
            Player.Transform.Rotation = Quaternion.CreateFromRotationMatrix(m);
        }

    }
    // ---------------------------------------------------------------------------------------------
    public class DoomPlayer_Explode : GameAIState
    {
        public PlayerShip Player;

        public gxSFXActor Explosion = null;
        public gxSFXComponent sfx = null;
        public float ExplodeTimer = 0.0f;

        public DoomPlayer_Explode(PlayerShip player)
            : base(player)
        {
            Player = player;
        }

        public override void Start(gxFSMState prevState)
        {
            Player.MovementMode = GameActor.EMovementMode.User;
            Player.FacingMode = GameActor.EFacingMode.User;
            Player.IsTethered = false;
            Player.IsCollidable = false;
            Player.IsVisible = true;
            Player.IsDead = true;

            {
                GameFSM.Singleton.GameData.LoseLife();
            }

            sfx = new gxSFXComponent(Player, "Burnup");
            Player.AttachComponent(sfx);
            // The first mini explosion comes after a random 0.5 to 1 seconds, and each later one
            // after a new random delay in the same range.
            ExplodeTimer = Player.GameWorld.Random.RandomFloat(0.5f, 1.0f);

            {
                gxEvent ev = new gxParamEvent("PlayerDeath", Player);
                gxEventSystem.Event(ev);
            }

            base.Start(prevState);
        }
        public override void Stop(gxFSMState nextState)
        {
            if (sfx != null)
            {
                Player.DetachComponent(sfx);
                sfx = null;
            }

            Player.MovementMode = GameActor.EMovementMode.Thrust;
            Player.FacingMode = GameActor.EFacingMode.MovingDirFacing;
            Player.IsTethered = false;
            Player.IsCollidable = true;
            Player.IsVisible = true;

            base.Stop(nextState);
        }
        public override gxFSMState Tick(float fElapsed)
        {
            ExplodeTimer -= fElapsed;
            if (ExplodeTimer <= 0.0f)
            {
                ExplodeTimer = Player.GameWorld.Random.RandomFloat(0.5f, 1.0f);
                gxSFXActor.CreateSfxActor(Player.World, "MiniExplosion", Player.Transform.Position, 8.0f);
            }

            if (Explosion != null && Explosion.SFXComponent.IsFinished)
            {
                Explosion = null;
            }

            {
                // The wreck heads for (0, 0, -1200) until it is within 100 units of it (10000 is
                // 100 squared), then moves to DoomPlayer_WaitForStart.
                Vector3 delta = new Vector3(0, 0, -1200.0f) - Player.Transform.Position;
                if (delta.LengthSquared() > 10000.0f)
                {
                    Player.MoveDir = gxTrig.SafeNormalize(delta);
                }
                else
                {
                    return new DoomPlayer_WaitForStart(Player);
                }
            }
            Player.Thrust = 0.1f;

            // Velocity is set directly to a tenth of MaxVelocity and integrated here. With a
            // MaxVelocity of 1000, the wreck moves 100 units per second.
            Player.Velocity = Player.MoveDir * (Player.MaxVelocity * Player.Thrust);
            Player.Transform.Position += Player.Velocity * fElapsed;

            return null;
        }
    }
}
