/*
 * Builds a model-based actor from a model name, an optional material and an optional particle
 * effect, placed at the origin at unit scale. Each tick it applies a small rotation scaled by
 * elapsed time before the base actor tick.
 */
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    public class SpaceObject : gxActor
    {
        //---------------------------------------------------------------------
        public SpaceObject(string strObject, string strMat, string strParticle)
        {
            // A non-empty material name adds a second model component using that material, on top
            // of the plain model. An empty name attaches the plain model only.
            if (strMat.Length > 0)
            {
                this.AttachComponent(new gxModelComponent(this, "Models/" + strObject));
                this.AttachComponent(new gxModelComponent(this, "Models/" + strObject, strMat));
            }
            else
            {
                this.AttachComponent(new gxModelComponent(this, "Models/" + strObject));
            }

            if (strParticle.Length > 0)
            {
                AttachComponent(new gxSFXComponent(this, strParticle));
            }

            this.Transform.Position = Vector3.Zero;
            this.Transform.UniScale = 1.0f;
        }
        //---------------------------------------------------------------------
        public override void Tick(float elapsedTime)
        {
            // Turns at rates of 0.01, 0.01 and 0.1 per second on the three axes, so most of the
            // spin is about the third axis.
            Transform.PreRotate(0.01f * elapsedTime, 0.01f * elapsedTime, 0.1f * elapsedTime);
            base.Tick(elapsedTime);
        }

    }
}
