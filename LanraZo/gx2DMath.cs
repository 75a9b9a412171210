/*
 * Helpers that step a float or a rectangle's four fields toward a target, either by a fixed amount
 * or by a fraction of the distance left, plus a perpendicular for a 2D vector. Each rectangle
 * helper applies the matching float helper to X, Y, Width and Height independently.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public static class gx2DMath
    {
        /// <summary>
        /// Get the tangent of a normalized vector.
        /// tangent = (-normal.y, normal.x).
        /// </summary>
        /// <param name="v">The vector</param>
        /// <returns>Tangent vector</returns>
        public static Vector2 GetTangent(Vector2 v)
        {
            // Rotates the vector a quarter turn while keeping its length, e.g. (1, 0) gives (0, 1)
            // and (3, 4) gives (-4, 3).
            Vector2 res = new Vector2(-v.Y, v.X);
            return res;
        }

        /// <summary>
        /// Moves src toward dst by the fixed step delta, snapping to dst once the step would reach
        /// or pass it. E.g. src 0, dst 10, delta 3 gives 3, while src 9, dst 10, delta 3 gives 10.
        /// </summary>
        public static float BlendFloat(float src, float dst, float delta)
        {
            if (delta > 0.0f)
            {
                float distance = dst - src;
                if (Math.Abs(delta) < Math.Abs(distance))
                {
                    return src + delta * Math.Sign(distance);
                }
            }
            // A delta of zero or less also lands here, jumping straight to dst.
            return dst;
        }

        public static Rectangle BlendRectangle(Rectangle src, Rectangle dst, float delta)
        {
            if (delta > 0.0f)
            {
                Vector4 vsrc = new Vector4( src.X, src.Y, src.Width, src.Height );
                Vector4 vdst = new Vector4( dst.X, dst.Y, dst.Width, dst.Height );
                Vector4 vtmp = Vector4.Zero;
                vtmp.X = BlendFloat(vsrc.X, vdst.X, delta);
                vtmp.Y = BlendFloat(vsrc.Y, vdst.Y, delta);
                vtmp.Z = BlendFloat(vsrc.Z, vdst.Z, delta);
                vtmp.W = BlendFloat(vsrc.W, vdst.W, delta);
                // The casts truncate toward zero, so a blended 2.7 becomes 2 and -2.7 becomes -2.
                return new Rectangle((int)vtmp.X, (int)vtmp.Y, (int)vtmp.Z, (int)vtmp.W);
            }
            return dst;
        }

        /// <summary>
        /// Moves a fraction delta of the remaining distance, e.g. src 0, dst 10, delta 0.25 gives
        /// 2.5, and calling again from 2.5 gives 4.375. The snap compares that fraction with the
        /// absolute distance: from 9.9 the distance 0.1 is below 0.25, so 10 is returned.
        /// </summary>
        public static float BlendFloatEaseIn(float src, float dst, float delta)
        {
            if (delta > 0.0f)
            {
                float distance = dst - src;
                if (Math.Abs(delta) < Math.Abs(distance))
                {
                    return src + distance * delta;
                }
            }
            return dst;
        }

        /// <summary>
        /// The eased twin of BlendRectangle, blending each field with BlendFloatEaseIn and
        /// truncating the results to integers the same way.
        /// </summary>
        public static Rectangle BlendRectangleEaseIn(Rectangle src, Rectangle dst, float delta)
        {
            if (delta > 0.0f)
            {
                Vector4 vsrc = new Vector4(src.X, src.Y, src.Width, src.Height);
                Vector4 vdst = new Vector4(dst.X, dst.Y, dst.Width, dst.Height);
                Vector4 vtmp = Vector4.Zero;
                vtmp.X = BlendFloatEaseIn(vsrc.X, vdst.X, delta);
                vtmp.Y = BlendFloatEaseIn(vsrc.Y, vdst.Y, delta);
                vtmp.Z = BlendFloatEaseIn(vsrc.Z, vdst.Z, delta);
                vtmp.W = BlendFloatEaseIn(vsrc.W, vdst.W, delta);
                return new Rectangle((int)vtmp.X, (int)vtmp.Y, (int)vtmp.Z, (int)vtmp.W);
            }
            return dst;
        }
    }
}
