/*
 * Runs the idle AI state for an asteroid. Entering the state hands movement and facing to user
 * control, records the current position as the root and clears the think and shake timers. Leaving
 * the state gives control back to thrust movement that faces the travel direction. Each tick holds
 * thrust at zero, spins the asteroid slowly once ThinkTimer goes negative and tethers it while
 * ShakeTimer is not positive, then lets the base state choose what comes next.
 */
using LanraZo;

namespace CheneyStar
{
    public class AsteroidAI_Idle : GameAIState
    {
        public Asteroid Asteroid;

        /// <summary>
        /// The constructor does the same setup as Start, so the asteroid is already in its idle
        /// configuration before Start is ever called.
        /// </summary>
        public AsteroidAI_Idle( Asteroid asteroid ) : base( asteroid )
        {
            Asteroid = asteroid;

            Asteroid.ThinkTimer     = 0f;
            Asteroid.MovementMode   = GameActor.EMovementMode.User;
            Asteroid.FacingMode     = GameActor.EFacingMode.User;                            

            Asteroid.RootPosition   = Asteroid.Transform.Position;
            Asteroid.ShakeTimer     = 0f;
            Asteroid.ShakingTime    = 0f;
        }

        public override void Start( gxFSMState prevState )
        {
            Asteroid.ThinkTimer     = 0f;
            Asteroid.MovementMode   = GameActor.EMovementMode.User;
            Asteroid.FacingMode     = GameActor.EFacingMode.User;
            
            Asteroid.RootPosition   = Asteroid.Transform.Position;
            Asteroid.ShakeTimer     = 0f;
            Asteroid.ShakingTime    = 0f;

            base.Start( prevState );
        }

        public override void Stop( gxFSMState nextState )
        {
            Asteroid.MovementMode   = GameActor.EMovementMode.Thrust;
            Asteroid.FacingMode     = GameActor.EFacingMode.MovingDirFacing;
            
            base.Stop( nextState );
        }

        public override gxFSMState Tick( float fElapsed )
        {
            // Thrust is reset on every tick so the asteroid never drives itself while idle.
            Asteroid.Thrust = 0f;

            // ThinkTimer starts at zero, so the first tick with elapsed 0.016 drops it to -0.016.
            // The rotation below then begins at once, turning 0.0016 on each axis (0.1 per
            // second).
            Asteroid.ThinkTimer -= fElapsed;

            if ( Asteroid.ThinkTimer < 0f )
            {
                Asteroid.Transform.Rotate( 0.1f * fElapsed, 0.1f * fElapsed, 0.1f * fElapsed );
            }

            // Nothing in this state raises ShakeTimer above zero, so the asteroid is re-tethered
            // on every tick unless other code does so.
            if ( Asteroid.ShakeTimer <= 0f )
            {
                Asteroid.IsTethered = true;
            }

            return base.Tick( fElapsed );

        }
    }
}
