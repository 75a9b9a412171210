using System;

namespace LanraZo
{
    static public class gxUtils
    {
        static public void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// t 0 gives a, and 1 gives b; t is not clamped.
        /// </summary>
        static public float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        /// <summary>
        /// Bounds in the order min, max (gxClamper.Clamp takes them the other way round).
        /// </summary>
        static public T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }
    }
}
