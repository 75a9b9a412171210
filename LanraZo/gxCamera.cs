/*
 * A camera whose view matrix is its transform's matrix, unless a subclass overrides GetViewMatrix.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxCamera
    {
        public gxTransform Transform = new gxTransform();

        public virtual Matrix GetViewMatrix()
        {
            return Transform.Matrix;
        }
    }
}
