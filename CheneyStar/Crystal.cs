/*
 * A crystal item thrown out of an asteroid. The constructor places it just outside the asteroid on
 * the side of the last hit, tilts that direction by a random angle about the asteroid's radial
 * axis, and launches it outward at a random speed. With a null asteroid it starts at the origin at
 * rest. Ship collisions from anything other than the player get no collision response.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;

namespace CheneyStar
{
    public class Crystal : OwnableGameActor
    {
        public bool PickedUp = false;

        public Crystal( Asteroid asteroid )
            : base( null )
        {
            AttachComponent( new gxSpriteComponent( this, "Objects/Crystal/crystal2" ) );
            AttachComponent( new gxSFXComponent( this, "CrystalPulse" ) );

            Controller = new CrystalController( this );

            if( asteroid != null )
            {
                // A random angle within ±0.9424779, used as radians by CreateFromAxisAngle. It
                // rotates the outward direction about the axis from the origin through the
                // asteroid's center.
                float fDegrees = asteroid.GameWorld.Random.RandomFloat( -0.9424779f, 0.9424779f );

                Vector3 v1 = gxTrig.SafeNormalize( asteroid.LastHitLocation - asteroid.Transform.Position );
                Matrix mtx = Matrix.CreateFromAxisAngle( gxTrig.SafeNormalize( asteroid.Transform.Position ), fDegrees );
                v1 = Vector3.TransformNormal( v1, mtx );

                // Starts 8 units past the asteroid's bounding sphere, so it begins outside it.
                Transform.Position = asteroid.Transform.Position + v1 * ( asteroid.Bounds.Radius + 8 );
                // Launch speed is picked uniformly between 200 and 900.
                Velocity = v1 * GameFSM.Singleton.GameWorld.Random.RandomFloat( 200, 900 );

                // The crystal initially faces back toward the asteroid.
                FaceDir = DestFaceDir = gxTrig.SafeNormalize( asteroid.Transform.Position - Transform.Position );

                Transform.Rotation = Quaternion.Identity;
            }
            else
            {
                Transform.Position = Vector3.Zero;
                Transform.Rotation = Quaternion.Identity;
                FaceDir = Vector3.Zero;
                DestFaceDir = Vector3.Zero;
            }

            Transform.UniScale = 16;

            Health = 100;
            Mass = 0.0001f;
            Faction = Faction.Nuetral;
            ActorType = ActorType.Item;
            Color = Color.Green;
            MaxVelocity = 200;
            MovementMode = EMovementMode.Projectile;
            IsTethered = true;

            IsCollidable = true;
            IsSolidCollider = false;

            BoundingSphere sphere = new BoundingSphere( Vector3.Zero, Transform.UniScale );
            Bounds = new gxBoundingBoxSphere( ref sphere );

            Thrust = 1.0f;
            Restitution = 1;
        }

        protected override void OnAddToWorld( gxWorld world )
        {
            Vector3 vScale = Transform.Scale;
            // Replaces the constructor's sphere with one whose radius is the largest scale
            // component when the crystal enters the world.
            BoundingSphere sphere = new BoundingSphere( Vector3.Zero, 1.0f * gxMathHelper.LargestComponent( ref vScale ) );
            Bounds = new gxBoundingBoxSphere( ref sphere );

            base.OnAddToWorld( world );
        }

        public override void Tick( float elapsedTime )
        {
            base.Tick( elapsedTime );
        }

        protected override void OnCollision( gxCollisionResults result )
        {
            // A collider whose User is not a GameActor gives null, and it still gets the base
            // handling.
            GameActor collider = result.CollisionInfo2.Collider.User as GameActor;
            // Collision responses with ships other than the player are skipped here; every other
            // collider gets the base handling.
            if( collider == null || collider.ActorType != ActorType.Ship || collider is PlayerShip )
            {
                base.OnCollision( result );
            }
        }
    }
}
