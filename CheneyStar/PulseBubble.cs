/*
 * Creates a stationary, untethered weapon sphere at its owner's position that grows by 6000 units
 * of radius per second. Its health of 0.1 is used up as seconds, and it destroys itself when that
 * runs out. On each tick the collision component, if there is one, gets a new sphere collider of
 * the current size. Hits on any actor except a CheneyStar are resolved as elastic collisions
 * against its very large mass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using LanraZo;

namespace CheneyStar
{
    public class PulseBubble : Weapon
    {
        public PulseBubble(GameActor owner)
            : base(owner)
        {
            Transform.Position = owner.Transform.Position;
            Transform.Rotation = owner.Transform.Rotation;
            Transform.UniScale = 1f;

            Velocity = owner.Velocity;
            FaceDir = owner.FaceDir;
            DestFaceDir = owner.FaceDir;
            Health = 0.1f;
            IsTethered = false;
            Mass = 1000000f;
            BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 1);
            Bounds = new gxBoundingBoxSphere(ref sphere);
            IsCollidable = true;
            IsSolidCollider = false;
            Faction = owner.Faction;
            ActorType = ActorType.Weapon;

            MaxVelocity = 0f;
            Drag = 0f;
            MovementMode = EMovementMode.Static;
        }

        public override void Tick(float elapsedTime)
        {
            // Health doubles as a lifetime of 0.1 seconds. At 6000 per second the radius grows
            // from 1 to roughly 601 before Destroy runs.
            Health -= elapsedTime;

            Bounds.Sphere.Radius += elapsedTime * 6000f;

            gxCollisionComponent cc = (FindComponentByType(typeof(gxCollisionComponent)) as gxCollisionComponent);
            if (cc != null)
            {
                // A new collider of the grown sphere is made on each tick, with User pointing back
                // at this bubble.
                cc.Collider = new gxColliderSphere(Bounds.Sphere);
                cc.Collider.User = this;
            }

            if (Health <= 0f)
            {
                // Destroy is called before base.Tick, which still runs on this final tick.
                Destroy();
            }

            base.Tick(elapsedTime);
        }

        protected override void OnCollision(gxCollisionResults result)
        {
            GameActor ga = (result.CollisionInfo2.Collider.User as GameActor);
            // A CheneyStar, or a collider whose User isn't a GameActor, is skipped entirely,
            // including the base handling.
            if ((ga != null) && ((ga is CheneyStar) == false))
            {
                GameActor.ElasticCollision(result);
                base.OnCollision(result);
            }
        }
    }
}
