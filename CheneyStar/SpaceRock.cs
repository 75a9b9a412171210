/*
 * Defines a bare actor that shows the asteroid model at the origin at unit scale.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    public class SpaceRock : gxActor
    {
        public SpaceRock()
            : base()
        {
            AttachComponent(new gxModelComponent(this, "Objects/Asteroid/asteroid03"));

            Transform.Position = Vector3.Zero;
            Transform.UniScale = 1.0f;
        }
    }
}
