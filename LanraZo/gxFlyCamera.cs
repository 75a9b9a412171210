using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxFlyCamera : gxCamera
    {
        public Vector3 Position
        {
            get { return Transform.Position; }
            set { Transform.Position = value; }
        }
        public Quaternion Rotation
        {
            get { return Transform.Rotation; }
            set { Transform.Rotation = value; }
        }

        public gxFlyCamera()
        {

        }
        /// <summary>
        /// CreateLookAt returns a view matrix, so the stored rotation is the inverse of the view
        /// rotation, giving a world orientation.
        /// </summary>
        public void LookAt(Vector3 pos)
        {
            Transform.Rotation = Quaternion.Inverse(Quaternion.CreateFromRotationMatrix(Matrix.CreateLookAt(Transform.Position, pos, Vector3.Up)));
        }
        /// <summary>
        /// The offset is transformed by the transform matrix without its translation.
        /// </summary>
        public void MoveRelative(Vector3 pos)
        {
            Transform.Position += Vector3.TransformNormal(pos, Transform.Matrix);
        }

    }//EOC
}
