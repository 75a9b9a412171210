/*
 * An AI state for a harvester that carries a crystal. On entry it installs new steering: toward
 * the closest Cheney star, and away from asteroids within 600. Each tick it also sets an explicit
 * move direction, in priority order: sidestep the player ship when inside its radius, sidestep an
 * asteroid within twice its radius, otherwise head for the Cheney star. Once the harvester no
 * longer has a crystal, control passes through FindNextAI.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;

namespace CheneyStar
{
    public class HavesterAI_ReturnCrystal : GameAIState
    {
        public Harvester Harvester;

        public HavesterAI_ReturnCrystal( Harvester harvester ) : base( harvester )
        {
            Harvester = harvester;
        }

        public override void Start( gxFSMState prevState )
        {
            // A fresh GameSteering replaces any steering set by a previous state.
            Harvester.GameController.GameSteering = new GameSteering( Harvester.GameWorld );
            Harvester.GameController.GameSteering.SteerList.Add(
                new SteeringBehaviorTowards( false, GameHelper.IsCheneyStar, 0.75f, 0f, 1000000.0f ) );
            Harvester.GameController.GameSteering.SteerList.Add(
                new SteeringBehaviorAway( true, GameHelper.IsAsteroid, 0.25f, 0f, 600.0f ) );

            base.Start( prevState );
        }

        public override gxFSMState Tick( float fElapsed )
        {
            if( !Harvester.HasCrystal )
            {
                // Leaves this state as soon as the crystal is gone.
                return Harvester.FindNextAI( this );
            }

            // FindClosest fills these with squared distances, which are compared below against
            // squared radii.
            float fRadSqCheneyStar = 0, fRadSqPlayerShip = 0, fRadSqAsteroid = 0;

            GameActor cheneyStar = Harvester.GameWorld.FindClosest( Harvester.Transform.Position,
                gameActor => GameHelper.IsCheneyStar(gameActor),
                out fRadSqCheneyStar );

            GameActor playerShip = Harvester.GameWorld.FindClosest( Harvester.Transform.Position,
                gameActor => GameHelper.IsPlayer(gameActor),
                out fRadSqPlayerShip );

            GameActor asteroid = Harvester.GameWorld.FindClosest( Harvester.Transform.Position,
                gameActor => GameHelper.IsAsteroid(gameActor),
                out fRadSqAsteroid );

            // Outside play the crystal is destroyed and cleared. This tick still steers, and the
            // next tick's HasCrystal check decides whether the state ends.
            if( Harvester.HasCrystal && !GameFSM.Singleton.GameData.GameInPlay )
            {
                Harvester.Crystal.Destroy();
                Harvester.Crystal = null;
            }

            // Inside the player's bounding radius (factor 1 on the squared radius).
            if( playerShip != null &&
                fRadSqPlayerShip < playerShip.Bounds.Radius * playerShip.Bounds.Radius * 1 )
            {
                Vector3 toTarget = gxTrig.SafeNormalize( playerShip.Transform.Position - Harvester.Transform.Position );
                Vector3 pullUp = gxTrig.SafeNormalize( playerShip.Transform.Position );
                // The cross product of the direction to the obstacle and its outward normal is a
                // tangent to the surface, so the harvester slides around the ship instead of into
                // it.
                Vector3 moveDir = gxTrig.SafeNormalize( Vector3.Cross( toTarget, pullUp ) );
                Harvester.MoveDir = Harvester.DestFaceDir = moveDir;
            }
            else if( asteroid != null &&
                     fRadSqAsteroid < asteroid.Bounds.Radius * asteroid.Bounds.Radius * 4 )
            {
                // Reached when within twice the asteroid's radius, since the factor 4 applies to
                // the squared radius. The same tangent sidestep follows.
                Vector3 toTarget = gxTrig.SafeNormalize( asteroid.Transform.Position - Harvester.Transform.Position );
                Vector3 pullUp = gxTrig.SafeNormalize( asteroid.Transform.Position );
                Vector3 moveDir = gxTrig.SafeNormalize( Vector3.Cross( toTarget, pullUp ) );
                Harvester.MoveDir = Harvester.DestFaceDir = moveDir;
            }
            else if( cheneyStar != null )
            {
                Vector3 toTarget = gxTrig.SafeNormalize( cheneyStar.Transform.Position - Harvester.Transform.Position );
                Vector3 vel = gxTrig.SafeNormalize( Harvester.Velocity );

                // A dot product above 0.9 means the velocity already points within about 26
                // degrees of the star, so the harvester aims straight at it.
                if( Vector3.Dot( toTarget, vel ) > 0.9f )
                {
                    Harvester.MoveDir = Harvester.DestFaceDir = toTarget;
                }
                else
                {
                    // Otherwise it aims at the star's offset minus the current velocity, which
                    // steers against the sideways drift. Example: star 100 ahead on X and velocity
                    // 50 along Y gives direction (100, -50) normalized.
                    Harvester.MoveDir = Harvester.DestFaceDir = gxTrig.SafeNormalize(
                        cheneyStar.Transform.Position - Harvester.Transform.Position - Harvester.Velocity
                        );
                }
            }

            // Thrust is set to 0.25 on every tick that keeps the state.
            Harvester.Thrust = 0.25f;


            // Returning itself keeps the state active.
            return this;
        }
    }
}
