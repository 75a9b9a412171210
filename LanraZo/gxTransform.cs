/*
 * Holds position, rotation and scale, and builds the world matrix and its inverse from them only
 * when needed. Every setter or mutator stores its component and marks all cached values dirty.
 * Matrix and InvMatrix rebuild only when their own dirty bit is set, so several edits in a row
 * cost a single rebuild. A separate transform-dirty bit is set on every change and is cleared only
 * through IsTransformDirty, so callers can poll for changes. Assigning Matrix works the other way,
 * decomposing the matrix back into components.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace LanraZo
{
    #region gxTransform
    public class gxTransform
    {
        /// <summary>
        /// The matrix bit, the inverse bit and the transform bit are independent; Dirty_All is
        /// their combination.
        /// </summary>
        private const uint Dirty_All = 0x10000000 | 0x00000002 | 0x00000001;
        private const uint Dirty_Matrix = 0x00000001;
        private const uint Dirty_InvMatrix = 0x00000002;
        private const uint Dirty_Transform = 0x10000000;

        private Matrix m_matrix = Matrix.Identity;
        private Matrix m_matrixInverse = Matrix.Identity;
        private Quaternion m_quaternion = Quaternion.Identity;
        private Vector3 m_position = Vector3.Zero;
        private Vector3 m_vScale = Vector3.One;

        /// <summary>
        /// Starting fully dirty makes the first read of Matrix build it from the identity
        /// components.
        /// </summary>
        private uint m_dirtyFlags = Dirty_All;

        public gxTransform() { }
        ~gxTransform() { }

        public Quaternion Rotation
        {
            get { return m_quaternion; }
            set { m_quaternion = value; m_dirtyFlags |= Dirty_All; }
        }

        public Vector3 Position
        {
            get { return m_position; }
            set { m_position = value; m_dirtyFlags |= Dirty_All; }
        }
        public Vector3 Scale
        {
            get { return m_vScale; }
            set { m_vScale = value; m_dirtyFlags |= Dirty_All; }
        }

        public Matrix Matrix
        {
            get { if ((m_dirtyFlags & Dirty_Matrix) != 0)
                  {
                      UpdateMatrix();
                  }
                  return m_matrix;
            }
            set
            {
                // A matrix that cannot be decomposed, such as one with a zero scale, is ignored and
                // leaves the transform unchanged.
                Vector3 scale, position;
                Quaternion rotation;
                // Decompose fails, for example, on a zero scale. The assignment is then dropped
                // and the stored components stay as they were.
                if (value.Decompose(out scale, out rotation, out position))
                {
                    m_vScale = scale;
                    m_quaternion = rotation;
                    m_position = position;
                    m_dirtyFlags |= Dirty_All;
                    // Every bit is set first and then the matrix bit is cleared, because the
                    // supplied matrix is already current. The inverse and transform bits stay set.
                    m_dirtyFlags &= ~Dirty_Matrix;
                    m_matrix = value;
                }
            }
        }

        public Matrix InvMatrix
        {
            get { if ((m_dirtyFlags & Dirty_InvMatrix) != 0)
                  {
                      UpdateMatrixInverse();
                  }
                  return m_matrixInverse;
            }
        }
        
        public float UniScale
        {
            // Only the X component is returned: a scale of (2,3,4) reads as 2.
            get { return m_vScale.X; }
            set { Scale = new Vector3(value, value, value); }
        }

        public bool IsTransformDirty
        {
            // Clearing here touches only the transform bit; the cached matrices keep their own
            // dirty state.
            set { if (value) m_dirtyFlags |= Dirty_Transform; else m_dirtyFlags &= ~Dirty_Transform; }
            get { if ((m_dirtyFlags & Dirty_Transform) == 0) return false; return true; }
        }

        public void UpdateMatrix()
        {
            if ((m_dirtyFlags & Dirty_Matrix) != 0)
            {
                // With XNA row vectors, points are scaled, then rotated, then translated. For a
                // scale of 2, no rotation and a position of (1,0,0), the point (1,0,0) becomes
                // (2,0,0) and then (3,0,0).
                m_matrix = Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(Rotation) * Matrix.CreateTranslation(Position);
                m_dirtyFlags &= ~Dirty_Matrix;
            }
        }
        public void UpdateMatrixInverse()
        {
            if ((m_dirtyFlags & Dirty_InvMatrix) != 0)
            {
                // Reading this.Matrix rebuilds the forward matrix first if it is stale, so the
                // inverse never uses an outdated matrix.
                m_matrixInverse = Microsoft.Xna.Framework.Matrix.Invert(this.Matrix);
                m_dirtyFlags &= ~Dirty_InvMatrix;
            }
        }

        public gxTransform PreTransform(gxTransform lhs)
        {
            // TransformPoint runs before any field changes, so lhs.Position is mapped through this
            // transform's old matrix. Rotation and scale then combine as this times lhs, and
            // scales multiply per component.
            m_position = TransformPoint(lhs.Position);
            m_quaternion = Quaternion.Multiply(m_quaternion, lhs.Rotation);
            m_vScale *= lhs.Scale;
            m_dirtyFlags |= Dirty_All;
            return this;
        }
        public gxTransform PostTransform(gxTransform lhs)
        {
            // The order here is the mirror of PreTransform: this position is mapped through lhs's
            // matrix, and lhs's rotation goes first in the product.
            m_position = lhs.TransformPoint(this.Position);
            m_quaternion = Quaternion.Multiply(lhs.Rotation, m_quaternion);
            m_vScale *= lhs.Scale;
            m_dirtyFlags |= Dirty_All;
            return this;
        }
        public Vector3 TransformPoint(Vector3 vIn)
        {
            return Vector3.Transform(vIn, this.Matrix);
        }
        public Vector3 InverseTransformPoint(Vector3 vIn)
        {
            return Vector3.Transform(vIn, this.InvMatrix);
        }

        public void Translate(Vector3 v)
        {
            m_position += v;
            m_dirtyFlags |= Dirty_All;
        }

        public void Rotate(Quaternion rot)
        {
            // The new rotation is multiplied after the current one; PreRotate places it before
            // instead.
            m_quaternion = Quaternion.Multiply(m_quaternion, rot);
            m_dirtyFlags |= Dirty_All;
        }
        public void Rotate(float fPitch, float fYaw, float fRoll)
        {
            // The Euler angles are combined as X, then Y, then Z rotation matrices, and the result
            // is converted to a quaternion before it is applied.
            Quaternion rot = Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationX(fPitch) * Matrix.CreateRotationY(fYaw) * Matrix.CreateRotationZ(fRoll));
            Rotate(rot);
        }
        public void Rotate(Vector3 euler)
        {
            Rotate(euler.X, euler.Y, euler.Z);
        }

        public void PreRotate(Quaternion rot)
        {
            m_quaternion = Quaternion.Multiply(rot, m_quaternion);
            m_dirtyFlags |= Dirty_All;
        }
        public void PreRotate(float fPitch, float fYaw, float fRoll)
        {
            Quaternion rot = Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationX(fPitch) * Matrix.CreateRotationY(fYaw) * Matrix.CreateRotationZ(fRoll));
            PreRotate(rot);
        }
        public void PreRotate(Vector3 euler)
        {
            PreRotate(euler.X, euler.Y, euler.Z);
        }

        public void Identity()
        {
            // The property setters are used rather than the fields, so each reset also marks every
            // cached value dirty.
            this.Position = Vector3.Zero;
            this.Rotation = Quaternion.Identity;
            this.Scale = Vector3.One;
        }
    };
    #endregion

}
