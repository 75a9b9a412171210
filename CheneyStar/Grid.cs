/*
 * Defines a static floor actor: a box model flattened to 1000 by 0.01 by 1000 at the origin, with
 * its maximum velocity set to zero.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    public class Grid : GameActor
    {
        public Grid()
            : base()
        {
            AttachComponent(new gxModelComponent(this, "Models/box"));

            Transform.Position = Vector3.Zero;
            Transform.Scale = new Vector3(1000, 0.01f, 1000);
            MaxVelocity = 0f;
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }
    }
}
