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
        /// CreateLookAt returns a view matrix, so the stored rotation is derived from the view
        /// transform rather than a world orientation.
        /// </summary>
        public void LookAt(Vector3 pos)
        {
            Transform.Rotation = Quaternion.CreateFromRotationMatrix(Matrix.CreateLookAt(Transform.Position, pos, Vector3.Up));
        }
        /// <summary>
        /// The offset is transformed by the full transform matrix, not only by its rotation.
        /// </summary>
        public void MoveRelative(Vector3 pos)
        {
            Transform.Position += Vector3.Transform(pos, Transform.Matrix);
        }

    }//EOC
}
