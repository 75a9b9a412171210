/*
 * Decorative planet actor built from the shared planet model with one or two materials chosen by
 * constructor. Tick can spin it about its own Y axis, move its position around the world origin's
 * Y axis, or both, at the same rate.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    public class Planet : gxActor
    {
        public bool Rotate = false;
        public bool Orbit = false;

        public Planet()
        {
            // The default constructor uses the 00 planet and atmosphere materials.
            var sphereGeom0 = new gxModelComponent(this, "Models/planet",
                                                   "Material/planet00");
            var sphereGeom1 = new gxModelComponent(this, "Models/planet",
                                                   "Material/atmosphere00");

            AttachComponent(sphereGeom0);
            AttachComponent(sphereGeom1);
        }

        public Planet(int i)
        {
            // Material names are built by appending i after "0". For example, i = 3 gives
            // "Material/planet03", while i = 12 gives "Material/planet012".
            if (i >= 0)
            {
                var sphereGeom0 = new gxModelComponent(this, "Models/planet",
                                                       "Material/planet0" + i);
                var sphereGeom1 = new gxModelComponent(this, "Models/planet",
                                                       "Material/atmosphere0" +
                                                       i);

                AttachComponent(sphereGeom0);
                AttachComponent(sphereGeom1);
            }
            else if (i == -99) //grid version
            {
                var sphereGeom0 = new gxModelComponent(this, "Models/planet",
                                                       "Material/planetgrid");
                AttachComponent(sphereGeom0);
            }
        }

        public override void Tick(float elapsedTime)
        {
            // Turns 2π/200 per unit of elapsed time, so one full rotation takes 200 units.
            if (Rotate)
                Transform.PreRotate(0, MathHelper.TwoPi/200*
                                       elapsedTime, 0);

            // Really simple orbital movement.
            if (Orbit)
            {
                Matrix m =
                    Matrix.CreateRotationY(MathHelper.TwoPi/200*
                                           elapsedTime);
                // Rotating the position vector moves the planet in a circle around the world
                // origin at the same 200-unit period. Its distance from the origin is kept.
                Transform.Position = Vector3.Transform(Transform.Position, m);
            }

            base.Tick(elapsedTime);
        }
    }
}
