/*
 * Gives an actor a sphere collider built from the actor's bounding sphere and keeps it registered
 * with one shared collision system. Attaching adds the collider and detaching removes it. Placing
 * the actor in the scene marks the collider dirty and updates it from the actor's transform. Each
 * of these steps skips the collider while no system is installed.
 */
namespace LanraZo
{
    public class gxCollisionComponent : gxActorComponent
    {
        /// <summary>
        /// This field is shared by every component. A component that attaches while it is null is
        /// never added later, because only OnAttached registers the collider.
        /// </summary>
        public static gxCollisionSystem CollisionSystem;
        public gxCollider Collider;

        public static void InstallCollisionSystem(gxCollisionSystem system)
        {
            CollisionSystem = system;
        }

        public gxCollisionComponent(gxActor a) : base(a)
        {
            Collider = new gxColliderSphere(a.Bounds.Sphere);
        }        

        public override void OnAttached()
        {
            if (CollisionSystem != null)
            {
                CollisionSystem.AddCollider(Collider);
            }
            base.OnAttached();            
        }

        public override void OnDetached()
        {
            if (CollisionSystem != null)
            {
                CollisionSystem.RemoveCollider(Collider);
            }            
            base.OnDetached();
        }

        public override void AttachToScene()
        {
            if (CollisionSystem != null)
            {
                Collider.Dirty = true;
                Collider.Update(Actor.Transform);
            }
            base.AttachToScene();
        }
    }
}
