/*
 * These types hold the outcome of one collision test: whether a collision happened and, for each
 * side, the collider and its contact point.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxCollisionInfo
    {
        public gxCollider Collider;
        public Vector3 CollisionPt;
    }

    public class gxCollisionResults
    {
        public bool WasCollision = false;

        public gxCollisionInfo CollisionInfo1 = new gxCollisionInfo();
        public gxCollisionInfo CollisionInfo2 = new gxCollisionInfo();
    }
}
