/*
 * Player state that resets the ship to thrust movement, the planet camera and tethering on entry.
 * It subscribes to CheneyVoiceFinished for as long as it is active, and Stop unsubscribes it. Tick
 * simply defers to the base state.
 */
using Microsoft.Xna.Framework;

using LanraZo;

namespace CheneyStar
{
    public class Player_WaitForStart : GameAIState
    {
        public PlayerShip Player;

        public Player_WaitForStart(PlayerShip player)
            : base(player)
        {
            Player = player;
        }

        public override void Start(gxFSMState prevState)
        {
            // The reset runs first, so the flags set after it are not overwritten by it.
            Player.ResetState();
            Player.MovementMode = GameActor.EMovementMode.Thrust;
            Player.Camera.Mode = CameraComponent.ECameraMode.PlanetCamera;
            Player.IsTethered = true;

            base.Start(prevState);

            gxEventSystem.RegisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
        }

        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);

            gxEventSystem.UnregisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            return base.Tick(fElapsed);
        }

        protected void OnCheneyVoiceFinished(gxEvent ev)
        {
        }
    }
}
