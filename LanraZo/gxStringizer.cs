/*
 * Turns XNA vectors into fixed-format text and parses ints and floats with the invariant culture,
 * swallowing parse failures. The one-argument parsers return 0 on any failure, so bad input and a
 * real zero look alike. The out overloads also give 0 on failure but report it by returning false.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public static class gxStringizer
    {
        #region Stringizers

        /// <summary>
        /// The format 00.0000 pads to at least two integer digits and four decimals, so 3.14159f
        /// becomes 03.1416. Because no culture is passed, the current culture's decimal separator
        /// is used, while the parsers below use the invariant one.
        /// </summary>
        public static string FromVector2(Vector2 v)
        {
            return String.Format("X:{0:00.0000}, Y:{1:00.0000}", v.X, v.Y);
        }

        public static string FromVector3(Vector3 v)
        {
            return String.Format("X:{0:00.0000}, Y:{1:00.0000}, Z:{2:00.0000}", v.X, v.Y, v.Z);
        }

        public static string FromVector4(Vector4 v)
        {
            // Z and W are separated only by a space.
            return String.Format("X:{0:00.0000}, Y:{1:00.0000}, Z:{2:00.0000} W:{3:00.0000}", v.X, v.Y, v.Z, v.W);
        }

        #endregion

        #region Parsers

        public static int ToInt(string str)
        {
            int i = 0;

            try
            {
                // Int32.Parse throws on null, on bad format and on values outside the int range,
                // such as "3000000000". Each of these cases returns 0.
                i = Int32.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            return i;
        }

        public static float ToFloat(string str)
        {
            float i = 0.0f;

            try
            {
                // The invariant culture allows thousands separators, so "1,5" parses as 15 rather
                // than 1.5.
                i = float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            return i;
        }

        public static bool ToInt(string str, out int i)
        {
            // i is assigned first because an out parameter must be set on every path, including
            // the false return.
            i = 0;
            try
            {
                i = Int32.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool ToFloat(string str, out float f)
        {
            f = 0.0f;
            try
            {
                f = float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
