using Microsoft.Xna.Framework;

namespace LanraZo
{
    /// <summary>
    /// An actor's bounds as a sphere and the box around it. Both are fields so callers can pass
    /// them by ref and change them in place; the box is not recomputed when the sphere changes.
    /// </summary>
    public class gxBoundingBoxSphere
    {
        public BoundingSphere Sphere;
        public BoundingBox Box;

        public gxBoundingBoxSphere()
        {
        }

        public gxBoundingBoxSphere(ref BoundingSphere sphere)
        {
            Sphere = sphere;
            Box = BoundingBox.CreateFromSphere(sphere);
        }

        public float Radius
        {
            get { return Sphere.Radius; }
        }
    }
}
