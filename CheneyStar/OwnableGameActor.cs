/*
 * Keeps a reference to the actor that owns this one, clears it on Destroy, and if no owner is set,
 * takes the other collider's GameActor as owner on collision.
 */
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    /// <summary>
    /// A GameActor that remembers the actor that owns it.
    /// </summary>
    public class OwnableGameActor : GameActor
    {
        public GameActor Owner;

        public OwnableGameActor(GameActor owner)
        {
            Owner = owner;
        }

        public override void Destroy()
        {
            Owner = null;
            base.Destroy();
        }

        protected override void OnCollision(gxCollisionResults result)
        {
            if (Owner == null)
            {
                Owner = result.CollisionInfo2.Collider.User as GameActor;
            }

            base.OnCollision(result);
        }
    }
}
