/*
 * Picks the component with the greatest or least absolute value from two, three or four floats and
 * returns it with its sign kept. The vector overloads fold pairwise through the two-float
 * versions.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public static class gxMathHelper
    {
        /// <summary>
        /// A tie in magnitude goes to f2, so LargestComponent(-3, 3) returns 3, while
        /// LargestComponent(-5, 2) returns -5.
        /// </summary>
        public static float LargestComponent(float f1, float f2)
        {
            if (Math.Abs(f1) > Math.Abs(f2))
            {
                return f1;
            }
            return f2;
        }

        public static float LargestComponent(ref Vector2 v)
        {
            return LargestComponent(v.X, v.Y);
        }

        public static float LargestComponent(ref Vector3 v)
        {
            return LargestComponent(LargestComponent(v.X, v.Y), v.Z);
        }

        public static float LargestComponent(ref Vector4 v)
        {
            return LargestComponent(LargestComponent(LargestComponent(v.X, v.Y), v.Z), v.W);
        }

        /// <summary>
        /// Ties also go to f2, so SmallestComponent(2, -2) returns -2. If either value is NaN, the
        /// comparison is false and f2 is returned.
        /// </summary>
        public static float SmallestComponent(float f1, float f2)
        {
            if (Math.Abs(f1) < Math.Abs(f2))
            {
                return f1;
            }
            return f2;
        }

        public static float SmallestComponent(ref Vector2 v)
        {
            return SmallestComponent(v.X, v.Y);
        }

        public static float SmallestComponent(ref Vector3 v)
        {
            return SmallestComponent(SmallestComponent(v.X, v.Y), v.Z);
        }

        public static float SmallestComponent(ref Vector4 v)
        {
            return SmallestComponent(SmallestComponent(SmallestComponent(v.X, v.Y), v.Z), v.W);
        }
    }
}
