using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public static class gxTrig
    {
        /// <summary>
        /// Rounded float values of π/2 and π/4. The float result of Math.Asin(±1) equals ±PIOver2
        /// exactly, which the equality tests in QuaternionToEulerAngleVector3 depend on.
        /// </summary>
        public const float PIOver2 = 1.5707964f;
        public const float PIOver4 = 0.7853982f;

        /// <summary>
        /// Sets the pitch, yaw and roll from a surface normal vector
        /// In this set of angles, θx = pitch, θy = yaw, θz = roll
        /// </summary>
        /// <param name="v3">The normal vector as a Vector3</param>
        /// <param name="pitch">Receives the x angle in radians</param>
        /// <param name="yaw">Receives the y angle in radians</param>
        /// <param name="roll">Receives the z angle in radians</param>
        public static void GetPitchYawRoll(ref Vector3 v3, out float pitch, out float yaw, out float roll)
        {
            // A zero vector cannot be normalized, so all three angles come back as 0.
            if (v3.LengthSquared() > 0)
            {
                Vector3 normVect = Vector3.Normalize(v3);
                
                // Asin keeps pitch and roll within [-π/2, π/2].
                pitch = (float)Math.Asin(normVect.Y);
                roll = (float)Math.Asin(normVect.Z);
                // Facing (0,0,-1) gives yaw 0, and facing (-1,0,0) gives Atan2(1,0) = π/2.
                yaw = (float)Math.Atan2(-normVect.X,-normVect.Z);
                // When the normal points downward, yaw is mirrored, so 0.5 becomes 2π - 0.5 ≈
                // 5.78.
                if (normVect.Y < 0)
                    yaw = 6.2831855f - yaw;
            }
            else
                pitch = yaw = roll = 0;
        }

        public static float GetYaw(Vector3 v3)
        {
            return GetYaw(ref v3);
        }

        /// <summary>
        /// Applies the same yaw rule as GetPitchYawRoll, and a zero vector returns 0.
        /// </summary>
        public static float GetYaw(ref Vector3 v3) 
        {
            if (v3.LengthSquared() > 0)
            {
                Vector3 normVect = Vector3.Normalize(v3);
                float yaw = (float)Math.Atan2(-normVect.X, -normVect.Z);
                if (normVect.Y < 0)
                    yaw = (6.2831855f - yaw);
                return yaw;
            }
            return 0;
        }

        public static Quaternion CreateQuaternionFromNormal(ref Vector3 normal)
        {
            float pitch;
            float yaw;
            float roll;

            GetPitchYawRoll(ref normal, out pitch, out yaw, out roll);

            // With XNA row vectors, pitch is applied first, then yaw, then roll.
            return Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationX(pitch) * Matrix.CreateRotationY(yaw) * Matrix.CreateRotationZ(roll));
        }

        public static Matrix Vector3ToMatrix(Vector3 Rotation)
        {
            // CreateFromYawPitchRoll takes yaw first, so Y is passed before X.
            return Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z);
        }

        /// <summary>
        /// Computes a vector containing a Euler angle's X and Y angles where Z is ignored and considered 0.
        /// </summary>
        /// <param name="from">Position of our "view"</param>
        /// <param name="location">Where we want to look at</param>
        /// <returns>The Vector3 which should be interpreted as Pitch (X) and Yaw (Y)</returns>
        public static Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            Vector3 angle = new Vector3();
            Vector3 v3 = location - from;
            if (v3.LengthSquared() > 0)
            {
                Vector3 normVect = Vector3.Normalize(v3);

                angle.X = (float)Math.Asin(normVect.Y);
                // Unlike GetYaw, no mirroring is done when Y is negative, and Z stays 0.
                angle.Y = (float)Math.Atan2(-normVect.X, -normVect.Z);
                return angle;
            }

            // Coincident points return Vector3.UnitZ, not a zero angle vector.
            return Vector3.UnitZ;
        }

        public static Vector3 QuaternionToEulerAngleVector3(Quaternion rotation)
        {
            Vector3 v = new Vector3();
            // XNA Forward is (0,0,-1), so an identity rotation gives pitch 0 and yaw 0.
            Vector3 dir = Vector3.Transform(Vector3.Forward, rotation);
            Vector3 up = Vector3.Transform(Vector3.Up, rotation);

            v = AngleTo(new Vector3(), dir);
            // This matches only when the direction is exactly straight up. Yaw cannot be read from
            // the direction then, so it is taken from the up vector and roll is set to 0.
            if (v.X == PIOver2)
            {
                v.Y = (float)Math.Atan2(up.X, up.Z);
                v.Z = 0;
            }
            else if (v.X == -PIOver2)
            {
                v.Y = (float)Math.Atan2(-up.X, -up.Z);
                v.Z = 0;
            }
            else
            {
                // Undoing yaw and then pitch reverses the order they were applied in, which leaves
                // only roll in the up vector.
                up = Vector3.Transform(up, Matrix.CreateRotationY(-v.Y));
                up = Vector3.Transform(up, Matrix.CreateRotationX(-v.X));

                // An unrolled up of (0,1,0) gives Atan2(0,1) = 0.
                v.Z = (float)Math.Atan2(-up.X, up.Y);
            }

            return v;
        }

        public static Vector3 MatrixToEulerAngleVector3(Matrix Rotation)
        {
            Vector3 scale, translation;
            Quaternion quat;

            // Decompose the matrix down into the applicable type
            Rotation.Decompose(out scale, out quat, out translation);
            Vector3 v = QuaternionToEulerAngleVector3(quat);
            return v;                
        }

        public static Vector3 QuaternionToEuler(ref Quaternion rotation)
        {
            return new Vector3()
            {
                X = (float)Math.Atan2(2f * (rotation.W * rotation.Y + rotation.X * rotation.Z), 1d - 2d * (Math.Pow(rotation.Y, 2d) + Math.Pow(rotation.X, 2d))),
                Y = (float)Math.Asin(2f * (rotation.W * rotation.X - rotation.Z * rotation.Y)),
                Z = (float)Math.Atan2(2f * (rotation.W * rotation.Z + rotation.Y * rotation.X), 1d - 2d * (Math.Pow(rotation.X, 2d) + Math.Pow(rotation.Z, 2d)))
            };            
        }

        public static Vector3 GetNormal(Vector3 v1, Vector3 v2, Vector3 v3)
        {
            Vector3 edge1 = new Vector3();
            Vector3 edge2 = new Vector3();

            // compute the two edges between the verticies - order specifies clockwise or counter-clockwise
            edge1 = v2 - v1;
            edge2 = v3 - v1;

            // compute the normal vector to the surface
            Vector3 cross = Vector3.Cross(edge1, edge2);
            // Collinear or repeated vertices give a zero cross product, and the result is then
            // +UnitZ.
            if (cross.LengthSquared() > 0)
            {
                cross.Normalize();
                // The cross product is negated, so (0,0,0), (1,0,0), (0,1,0) yields (0,0,-1).
                return -cross;
            }
            
            return Vector3.UnitZ;
        }

        public static Vector2 SafeNormalize(Vector2 v)
        {
            if (v.LengthSquared() > 0)
                return Vector2.Normalize(v);
            else
                return Vector2.UnitX;
        }

        public static Vector3 SafeNormalize(this Vector3 v)
        {
            if (v.LengthSquared() > 0)
                return Vector3.Normalize(v);
            else
                return Vector3.UnitZ;
        }

        /// <summary>
        /// The default is returned as given, without being normalized.
        /// </summary>
        public static Vector3 SafeNormalize(Vector3 v, Vector3 defaultVector)
        {
            if (v.LengthSquared() > 0)
                return Vector3.Normalize(v);
            else
                return defaultVector;
        }

        public static void ComputeTangentBasis(Vector3 P1, Vector3 P2, Vector3 P3,
                                               Vector2 UV1, Vector2 UV2, Vector2 UV3,
                                               out Vector3 tangent, out Vector3 bitangent)
        {
            // Each position edge is paired with the UV edge of the same vertices (P3 with UV3, P2
            // with UV2).
            Vector3 vDir0 = P3 - P1;
            Vector3 vDir1 = P2 - P1;
            
            vDir0 = SafeNormalize(vDir0);
            vDir1 = SafeNormalize(vDir1);

            Vector2 vTM01 = UV3 - UV1;
            Vector2 vTM02 = UV2 - UV1;

            // Only UV directions are used, since their lengths are normalized away.
            vTM01 = SafeNormalize(vTM01);
            vTM02 = SafeNormalize(vTM02);

            Vector3 vT;
            Vector3 vB;
            
            // This is the determinant of the 2x2 UV edge matrix. Near zero means the UV edges are
            // parallel or collapsed, so fixed X and Y axes are used.
            float div = vTM01.X*vTM02.Y - vTM01.Y*vTM02.X;
            if (Math.Abs(div) < 1e-06f)
            {
                vT = Vector3.UnitX;
                vB = Vector3.UnitY;
            }
            else
            {
                div = 1.0f/div;
                vT = Vector3.Zero;
                // These lines invert the UV matrix to express the position edges along U (tangent)
                // and V (bitangent).
                vT.X = (vTM02.Y*vDir0.X - vTM01.Y*vDir1.X)*div;
                vT.Y = (vTM02.Y*vDir0.Y - vTM01.Y*vDir1.Y)*div;
                vT.Z = (vTM02.Y*vDir0.Z - vTM01.Y*vDir1.Z)* div;

                vB = Vector3.Zero;
                vB.X = (-vTM02.X*vDir0.X + vTM01.X*vDir1.X)*div;
                vB.Y = (-vTM02.X*vDir0.Y + vTM01.X*vDir1.Y)*div;
                vB.Z = (-vTM02.X * vDir0.Z + vTM01.X * vDir1.Z) * div;

                // Renormalize the T and B as the UV map assignments can skew the tangent space.
                // This prevents the tangent space normal mapping from skewing awry.
                vT = SafeNormalize(vT);
                vB = SafeNormalize(vB);
            }

            
            // Calculate the cross product of the 2 vectors and
            // determine whether or not to flip the binormal.
            bitangent = Vector3.Cross(GetNormal(P1, P2, P3), vT);

            // The binormal B is perpendicular to the face's normal
            float Sign = (Vector3.Dot(bitangent, vB) < 0.0f) ? -1.0f : 1.0f;
            bitangent = bitangent * Sign;

            tangent = new Vector3(vT.X, vT.Y, vT.Z);
        }

        public static Vector3 RotateVector(Vector3 v, Vector3 axis, float amt)
        {
            Quaternion q;

            // amt is in radians. A non-unit axis gives a non-unit quaternion, which also scales v.
            q = Quaternion.CreateFromAxisAngle(axis, amt);
            return Vector3.Transform(v, q);
        }
    }
}
