/*
 * Provides pairwise collision tests chosen by collider type. Each detector records the two types
 * it expects and answers overlap, containment and contact queries. The sphere pair detector casts
 * both colliders to spheres. Its Detect fills each sphere's contact point along the line joining
 * the centres and sets WasCollision.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LanraZo
{
    #region Collider Detectors
    public abstract class gxColliderDetector
    {
        /// <summary>
        /// The collider types this detector expects as its first and second argument.
        /// </summary>
        public Type type1;
        public Type type2;

        public gxColliderDetector(Type t1, Type t2) { type1 = t1; type2 = t2; }

        public abstract bool Intersects(gxCollider collider1, gxCollider collider2);
        
        public abstract ContainmentType Contains(gxCollider collider1, gxCollider collider2);
        
        public abstract bool Detect(ref gxCollisionResults Results);
    };

    public class gxSphereSphereDetector : gxColliderDetector
    {
        public gxSphereSphereDetector() : base(typeof(gxColliderSphere), typeof(gxColliderSphere)) { }

        public override bool Intersects(gxCollider collider1, gxCollider collider2)
        {
            // Both casts assume sphere colliders; any other type becomes null here.
            gxColliderSphere col1 = collider1 as gxColliderSphere;
            gxColliderSphere col2 = collider2 as gxColliderSphere;

            if (col1.BoundingSphere.Intersects(col2.BoundingSphere))
                return true;

            return false;
        }

        public override ContainmentType Contains(gxCollider collider1, gxCollider collider2)
        {
            gxColliderSphere col1 = collider1 as gxColliderSphere;
            gxColliderSphere col2 = collider2 as gxColliderSphere;

            return col1.BoundingSphere.Contains(col2.BoundingSphere);
        }

        public override bool Detect(ref gxCollisionResults Results)
        {
            gxColliderSphere col1 = Results.CollisionInfo1.Collider as gxColliderSphere;
            gxColliderSphere col2 = Results.CollisionInfo2.Collider as gxColliderSphere;

            Vector3 c = col2.BoundingSphere.Center - col1.BoundingSphere.Center;
            // The squared distance is compared with the squared radius sum, so a square root is
            // taken only when there is a hit.
            float cLength = Vector3.Dot(c,c);
            float radSum = col1.BoundingSphere.Radius + col2.BoundingSphere.Radius;
            float radSumSquared = radSum*radSum;

            // Coincident centres give no direction to push along. Spheres that only touch, at a
            // distance exactly equal to the radius sum, count as no collision.
            if(cLength == 0.0f || cLength >= radSumSquared)
            {
                Results.WasCollision = false;
                return false;
            }

            c /= (float)(Math.Sqrt(cLength));
            // Example: centres (0,0,0) and (3,0,0) with radii 2 and 2 give 9 < 16, so c becomes
            // (1,0,0). Point one is then (2,0,0) and point two is (1,0,0), each on its own
            // sphere's surface.
            Results.CollisionInfo1.CollisionPt = col1.BoundingSphere.Center + c * col1.BoundingSphere.Radius;
            Results.CollisionInfo2.CollisionPt = col2.BoundingSphere.Center - c * col2.BoundingSphere.Radius;
            Results.WasCollision = true;
            return true;
        }
    };
    #endregion
}
