/*
 * Provides numeric helpers: clamping and wrap-around into a range, mapping a float into 0..max-1,
 * picking the value with the smaller or larger magnitude, and color helpers that convert,
 * multiply, divide and step one color toward another.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;


namespace LanraZo
{
    static public class gxClamper
    {
        /// <summary>
        /// Argument order is value, max, min. Both tests compare the original value, and the min
        /// test runs last.
        /// </summary>
        static public T Clamp<T>(T value, T max, T min) where T : IComparable<T>
        {
            T result = value;
            if (value.CompareTo(max) > 0)
            {
                result = max;
            }
            if (value.CompareTo(min) < 0)
            {
                result = min;
            }
            return result;
        }

        /// <summary>
        /// Wraps by repeatedly shifting by the range width. With max 360 and min 0, a value of 370
        /// gives 10 and -30 gives 330. Values equal to max or min stay unchanged. Each loop pass
        /// moves by one width, so the time taken grows with the distance outside the range.
        /// </summary>
        static public int ClampWrap(int value, int max, int min)
        {
            int result = value;
            while (result > max)
            {
                result -= max - min;
            }
            while (result < min)
            {
                result += max - min;
            }
            return result;
        }

        static public uint ClampWrap(uint value, uint max, uint min)
        {
            uint result = value;
            while (result > max)
            {
                result -= max - min;
            }
            while (result < min)
            {
                result += max - min;
            }
            return result;
        }

        static public float ClampWrap(float value, float max, float min)
        {
            float result = value;
            while (result > max)
            {
                result -= max - min;
            }
            while (result < min)
            {
                result += max - min;
            }
            return result;
        }

        /// <summary>
        /// Negative values are wrapped from the top. With max 4, -1.5 is rounded to -2 and gives (4
        /// - 2) % 4 = 2. With -4, the result is (4 - 0) % 4 = 0. Positive values are truncated, so
        /// 5.7 gives 1.
        /// </summary>
        static public int ModulateValueInRange( float val, int max )
        {
            if ( val < 0.0f )
                return (max - (int)Math.Ceiling(-val) % max) % max;

            return (int)val % max;
        }

        /// <summary>
        /// On equal magnitudes, v2 is returned; AbsMax below does the same.
        /// </summary>
        static public float AbsMin(float v1, float v2)
        {
            if (Math.Abs(v1) < Math.Abs(v2))
            {
                return v1;
            }
            return v2;
        }

        static public float AbsMax(float v1, float v2)
        {
            if (Math.Abs(v1) > Math.Abs(v2))
            {
                return v1;
            }
            return v2;
        }

    }

    static public class gxColor
    {
        static public Vector4 ToVector4(Color c)
        {
            // Scales each byte channel to 0..1 by dividing by 255, giving the same scale as
            // Color.ToVector4.
            Vector4 vColor = new Vector4(c.R / 255.0f, c.G / 255.0f, c.B / 255.0f, c.A / 255.0f);
            return vColor;
        }

        static public Color Multiply(Color c1, Color c2)
        {
            return new Color(c1.ToVector4()*c2.ToVector4());
        }

        static public Color Divide(Color c1, Color c2)
        {
            return new Color(c1.ToVector4()/c2.ToVector4());
        }

        /// <summary>
        /// Steps src toward dst in RGBA space by delta. The check compares the squared distance
        /// with delta: a squared distance of 0.25 against a delta of 0.3 returns dst. Otherwise the
        /// result moves delta along the unit direction. A delta of zero or less, or equal colors,
        /// returns dst.
        /// </summary>
        static public Color Blend(Color src, Color dst, float delta)
        {
            if (delta > 0)
            {
                Vector4 vZero = Vector4.Zero;

                Vector4 vSrc = src.ToVector4();
                Vector4 vDst = dst.ToVector4();
                Vector4 vDir = vDst - vSrc;
                float fDist = vDir.LengthSquared();
                if (fDist > 0.0f)
                {
                    if ( fDist < delta )
                    {
                        return dst;
                    }

                    return new Color(vSrc + Vector4.Normalize(vDir)*delta);
                }
            }

            return dst;
        }
    }

}
