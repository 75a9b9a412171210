/*
 * A keyframe that holds a time and a Vector2. Interpolate blends the time through gxUtils.Lerp and
 * the vector component by component through Vector2.Lerp.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public struct gxAnimKeyFrame_Vector2 : gxIInterpolatable<gxAnimKeyFrame_Vector2>
    {
        public float Time;
        public Vector2 Value;

        public float GetTime()
        {
            return Time;
        }

        public void Interpolate(gxAnimKeyFrame_Vector2 k2, float fVal, out gxAnimKeyFrame_Vector2 result)
        {
            result.Time = gxUtils.Lerp(Time, k2.Time, fVal);
            result.Value = Vector2.Lerp(Value, k2.Value, fVal);
        }
    }
}
