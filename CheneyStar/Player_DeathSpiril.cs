/*
 * Plays the player ship's death spiral as an AI state. Start switches the camera to interest mode,
 * frees the ship from tether and collision, removes a shield upgrade, and computes a point near
 * the ship and a point beyond the star. Tick spins the ship and slides it from the first point to
 * the second. It leaves for Player_User once the star is dead, or for Player_Explode when health
 * runs out. Stop restores projectile movement, tether and collision.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    ///////////////////////////////////////////////////////////////////////////
    // Player_DeathSpiril

    public class Player_DeathSpiril : GameAIState
    {
        public PlayerShip Player;
        public CheneyStar Cheney;
        public Vector3 Curr;
        public Vector3 Dest;
        /// <summary>
        /// Falls from 1 to 0 at 0.5 per second, so the slide takes two seconds. At Blend 0.5 the
        /// ship sits midway between Curr and Dest.
        /// </summary>
        public float Blend = 1f;

        public Player_DeathSpiril(PlayerShip player, CheneyStar cheney)
            : base(player)
        {
            Cheney = cheney;
            Player = player;
        }

        public override void Start(gxFSMState prevState)
        {
            Player.Camera.Mode = CameraComponent.ECameraMode.InterestCamera;
            Player.MovementMode = GameActor.EMovementMode.User;
            Player.FacingMode = GameActor.EFacingMode.User;
            Player.IsTethered = false;
            Player.IsCollidable = false;
            if (GameFSM.Singleton.GameData.UpgradeType == UpgradeType.Shield)
            {
                GameFSM.Singleton.GameData.UpgradeType = UpgradeType.None; // our ship is dying, lose our shield!
            }

            Vector3 FarSide = Vector3.Normalize(Cheney.Transform.Position);
            // Dest lies 150 beyond Radius on the star's side, lowered 60 along CameraUp. Curr lies
            // 50 beyond Radius on the ship's side.
            Dest = FarSide * ((Cheney.GameWorld.Radius + 150f)) + GameFSM.Singleton.GameData.CameraUp * -60f;
            Vector3 NearSide = Vector3.Normalize(Player.Transform.Position);
            Curr = NearSide * (Player.GameWorld.Radius + 50f);

            Player.Velocity = Vector3.Zero;
            Player.Thrust = 0f;

            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            Player.MovementMode = GameActor.EMovementMode.Projectile;
            Player.FacingMode = GameActor.EFacingMode.MovingDirFacing;
            Player.IsTethered = true;
            Player.IsCollidable = true;

            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Player.Transform.PreRotate(MathHelper.Pi * fElapsed * 4, MathHelper.Pi * fElapsed * 4, MathHelper.Pi * fElapsed * 1f);
            if (Blend > 0)
            {
                Blend = Math.Max(Blend - fElapsed * 0.5f, 0f);
            }
            Player.Transform.Position = Vector3.Lerp(Dest, Curr, Blend);

            // The star's death is checked first, so it takes priority over the ship's own death in
            // the same tick.
            if (Cheney.IsDead)
            {
                return new Player_User(Player, (Player.Controller as PlayerController).View);
            }

            if (Player.Health <= 0f)
            {
                gxEventSystem.Event(new gxParamEvent("PlayerBite", Player));
                return new Player_Explode(Player);
            }

            Player.SetInterestToCheneyStar();

            return base.Tick(fElapsed);
        }

        protected void OnStartPlay(gxEvent e)
        {
        }
    }
}
