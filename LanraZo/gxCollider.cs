/*
 * Provides collision shapes with shared flags, a handler, a predicate and a user object. Update is
 * called with the owner's transform to bring the shape up to date. gxColliderPrimitive stores the
 * concrete Type handed up by its subclass. gxColliderSphere only moves its center to the
 * transform's position.
 */
using System;

using Microsoft.Xna.Framework;

namespace LanraZo
{
    public abstract class gxCollider
    {
        public bool Active = true;
        public bool Dirty = true;
        public bool Solid = true;
        public bool DetectedOnly = false;

        public uint CollisionFrame = uint.MaxValue;
        public gxColliderHandler CollisionHandler               = null;
        public gxColliderPredicate Predicate                    = null;
        public object User = null;

        public abstract void Update(gxTransform tranform);
    }

    public abstract class gxColliderPrimitive : gxCollider
    {
        /// <summary>
        /// Set by each subclass constructor to its own type, for example typeof(gxColliderSphere).
        /// </summary>
        public Type ColliderType;

        public gxColliderPrimitive(Type type)
        {
            ColliderType = type;
        }

    }

    public class gxColliderSphere : gxColliderPrimitive
    {
        public BoundingSphere BoundingSphere;

        public gxColliderSphere(BoundingSphere sphere) : base(typeof(gxColliderSphere))
        {
            BoundingSphere = sphere;
        }

        public gxColliderSphere(Vector3 origin, float radius)  : base(typeof(gxColliderSphere))
        {
            BoundingSphere = new BoundingSphere(origin, radius); 
        }

        /// <summary>
        /// Only the position is copied, so rotation and scale never change the radius.
        /// </summary>
        public override void Update(gxTransform tranform)
        {
            BoundingSphere.Center = tranform.Position;
        }
    }

}
