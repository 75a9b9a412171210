/*
 * A small enemy ship that scales its speed by difficulty, spins about its radial axis each tick,
 * and keeps a static count of live mites. While in the world it listens for the MiteHitPlayer,
 * PlayerDeath and CheneyDying events. Any of them destroys it, after either queuing a burn-up AI
 * state or spawning an explosion effect. It also holds a reference on an optional GameEventToken
 * for as long as it is in the world.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;

namespace CheneyStar
{
    public class Mite : GameActor
    {
        public GameEventToken GameEvent;

		/// <summary>
		/// Incremented in InitState and decremented in OnDestroy. Calling InitState twice on one
		/// mite counts it twice.
		/// </summary>
		public static int NumMitesInWorld = 0;

        public Mite(GameEventToken e)
        {
            AttachComponent(new gxSpriteComponent(this, "Material/mite", gxSpriteAlignment.CameraFacingYawPitch, 1.0f));

            Controller = new MiteController( this );

            Transform.UniScale = 50;
            Health = 1;
            Mass = 0.0001f;
            Faction = Faction.Evil;
            // Worth 150 points.
            Points = 100 + 50;
            Color = Color.Orange;
            Pickups = false;

            // Radius 25, half of the uniform scale of 50.
            BoundingSphere sphere = new BoundingSphere( Vector3.Zero, 50 * 0.5f );
            Bounds = new gxBoundingBoxSphere( ref sphere );
            IsCollidable = true;
            IsNotCollidableWithSameType = true;
            IsNotCollidableWithSameFaction = true;

            GameEvent = e;

            // InitState sets several values again that were assigned above, such as Health and
            // Faction.
            InitState();
        }

        public void InitState()
        {
            float speedScale = GameFSM.Singleton.GameData.SpeedScale;

            IsCollidable = true;
            MovementMode = EMovementMode.Thrust;
            FacingMode = EFacingMode.User;
            IsTethered = true;
            Drag = 30;
            Restitution = 1;
            Health = 1;
            TurnSpeed   = 16;
            ShootRange = 0;
            ShootRateMin = 0;
            ShootRateVariance = 0;

            SetFacingDirection( FaceDir );
            Faction = Faction.Evil;
            ActorType = ActorType.Ship;

            NumMitesInWorld++;

            // Acceleration and max velocity by difficulty: 0 gives 400/500, 1 gives 450/500, 2
            // gives 550/600, and any other value 600/650, each times SpeedScale. Example:
            // difficulty 2 with SpeedScale 1.2 gives 660 and 720.
            switch( GameFSM.Singleton.GameData.Difficulty )
            {
            case 0:
                Acceleration = 400 * speedScale;
                MaxVelocity  = 500 * speedScale;
                break;

            case 1:
                Acceleration = 450 * speedScale;
                MaxVelocity  = 500 * speedScale;
                break;

            case 2:
                Acceleration = 550 * speedScale;
                MaxVelocity = 600 * speedScale;
                break;

            default:
                Acceleration = 600 * speedScale;
                MaxVelocity = 650 * speedScale;
                break;
            }
        }

        protected override void OnDestroy()
        {
			NumMitesInWorld--;

            base.OnDestroy();
        }

        protected override void OnAddToWorld( gxWorld world )
        {
            if (GameEvent != null)
            {
                // Matched by the decrement and unregistration in OnRemoveFromWorld, so the token's
                // count and the event handlers last only while the mite is in the world.
                GameEvent.RefCount++;
            }

            gxEventSystem.RegisterEvent( "MiteHitPlayer", OnMiteHitPlayer );
            gxEventSystem.RegisterEvent( "PlayerDeath", OnMiteHitPlayer );
            gxEventSystem.RegisterEvent( "CheneyDying", OnMiteHitPlayer );
            base.OnAddToWorld( world );
        }

        protected override void OnRemoveFromWorld( gxWorld world )
        {
            if (GameEvent != null)
            {
                GameEvent.RefCount--;
            }

            gxEventSystem.UnregisterEvent( "MiteHitPlayer", OnMiteHitPlayer );
            gxEventSystem.UnregisterEvent( "PlayerDeath", OnMiteHitPlayer );
            gxEventSystem.UnregisterEvent( "CheneyDying", OnMiteHitPlayer );
 
            base.OnRemoveFromWorld( world );
        }

		public override void Tick(float elapsedTime)
		{
            base.Tick( elapsedTime );

            // Spins at -6π radians per second, three turns a second. The axis runs through the
            // mite's own position, so the rotation turns it in place without moving it.
            Matrix rot = Matrix.CreateFromAxisAngle( NormalizedPos, ( float )Math.PI * elapsedTime * -6.0f );
            Transform.Matrix = Transform.Matrix * rot;
		}

        protected void OnMiteHitPlayer( gxEvent e )
        {
            if( World != null )
            {
                // On a roll of 2 the AI is switched to the burn-up state. Any other roll spawns an
                // explosion effect.
                if( GameWorld.Random.Roll4SidedDice() == 2 )
                {
                    ( Controller as GameAIController ).FSM.NextState = new EnemyAI_Burnup( this );
                }
                else
                {
                    gxSFXActor.CreateSfxActor( World, "MetalExplosion2", Transform.Position, 8 );
                }
            }
            // The check avoids destroying a mite twice when several of the three events arrive.
            if( !IsDestroyed )
            {
                Destroy();
            }
        }
    }
}
