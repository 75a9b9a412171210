/*
 * Hides a player ship while it is in this state. On entry the camera switches to planet mode and
 * the ship's model component, if there is one, is made invisible. On leaving, the model is shown
 * again. Stop touches only the model, so the camera keeps planet mode until something else changes
 * it.
 */
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    public class Player_Hidden : GameAIState
    {
        public PlayerShip Player;
        public Player_Hidden(PlayerShip player)
            : base(player)
        {
            Player = player;
        }

        public override void Start(gxFSMState prevState)
        {
            Player.Camera.Mode = CameraComponent.ECameraMode.PlanetCamera;

            gxModelComponent m = (Player.FindComponentByType(typeof(gxModelComponent)) as gxModelComponent);
            if (m != null)
                m.Visible = false;

            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            gxModelComponent m = (Player.FindComponentByType(typeof(gxModelComponent)) as gxModelComponent);
            if (m != null)
                m.Visible = true;

            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            return base.Tick(fElapsed);
        }
    }
}
