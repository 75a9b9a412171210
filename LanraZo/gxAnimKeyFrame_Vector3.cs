/*
 * A keyframe that holds a time and a Vector3. Interpolate blends the time through gxUtils.Lerp and
 * the vector component by component through Vector3.Lerp.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public struct gxAnimKeyFrame_Vector3 : gxIInterpolatable<gxAnimKeyFrame_Vector3>
    {
        public float Time;
        public Vector3 Value;

        public float GetTime()
        {
            return Time;
        }

        public void Interpolate(gxAnimKeyFrame_Vector3 k2, float fVal, out gxAnimKeyFrame_Vector3 result)
        {
            result.Time = gxUtils.Lerp(Time, k2.Time, fVal);
            result.Value = Vector3.Lerp(Value, k2.Value, fVal);
        }
    }
}
