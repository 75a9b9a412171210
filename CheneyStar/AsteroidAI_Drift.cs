/*
 * Drift state for an asteroid. Start puts the asteroid into projectile movement, tethered, at full
 * thrust and with velocity capped at 500. Tick bleeds the thrust away and then hands over to
 * AsteroidAI_Idle. Stop returns the asteroid to thrust movement and records where the drift ended
 * in LastHitLocation.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using Microsoft.Xna.Framework.Graphics;
using LanraZo.UI;

namespace CheneyStar
{
    // ---------------------------------------------------------------------------------------------
    public class AsteroidAI_Drift : GameAIState
    {
        public Asteroid Asteroid;

        public AsteroidAI_Drift(Asteroid asteroid)
            : base(asteroid)
        {
            Asteroid = asteroid;
        }
        public override void Start(gxFSMState prevState)
        {
            Asteroid.MovementMode = GameActor.EMovementMode.Projectile;
            Asteroid.FacingMode = GameActor.EFacingMode.MovingDirFacing;
            Asteroid.Thrust = 1.0f;
            Asteroid.IsTethered = true;

            Asteroid.MaxVelocity = 500.0f;

            base.Start(prevState);
        }
        public override void Stop(gxFSMState nextState)
        {
            Asteroid.MovementMode = GameActor.EMovementMode.Thrust;
            Asteroid.FacingMode = GameActor.EFacingMode.MovingDirFacing;

            Asteroid.LastHitLocation = Asteroid.Transform.Position;
            base.Stop(nextState);
        }

        public override gxFSMState Tick(float elapsedTime)
        {
            if (Asteroid.Thrust > 0.0f)
            {
                // Thrust falls by 0.25 per second, so a drift that starts at 1.0 lasts four
                // seconds. The base tick still runs on the frame that takes thrust to zero or
                // below.
                Asteroid.Thrust = Asteroid.Thrust - elapsedTime * 0.25f;
                base.Tick(elapsedTime);
            }

            if (Asteroid.Thrust <= 0.0f)
            {
                return new AsteroidAI_Idle(Asteroid);
            }
            return this;
        }
    }
}
