/*
 * An abstract test that subclasses implement to decide whether a pair of colliders may collide.
 */
namespace LanraZo
{
    public abstract class gxColliderPredicate
    {
        protected gxColliderPredicate()
        {
        }

        public abstract bool IsColliderable(gxCollider c1, gxCollider c2);
    }
}
