/*
 * A keyframe that holds a time and a rotation. Interpolate blends the time through gxUtils.Lerp
 * and the Quaternion with Slerp, which follows the arc between the two rotations.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public struct gxAnimKeyFrame_Quaternion : gxIInterpolatable<gxAnimKeyFrame_Quaternion>
    {
        public float Time;
        public Quaternion Value;

        public float GetTime()
        {
            return Time;
        }

        public void Interpolate(gxAnimKeyFrame_Quaternion k2, float fVal, out gxAnimKeyFrame_Quaternion result)
        {
            result.Time = gxUtils.Lerp(Time, k2.Time, fVal);
            result.Value = Quaternion.Slerp(Value, k2.Value, fVal);
        }
    }
}
