/*
 * A keyframe that holds a time and a float value. Interpolate blends both toward k2 by fVal
 * through gxUtils.Lerp and writes them into result.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public struct gxAnimKeyFrame_Float : gxIInterpolatable<gxAnimKeyFrame_Float>
    {
        public float Time;
        public float Value;

        public float GetTime()
        {
            return Time;
        }

        public void Interpolate(gxAnimKeyFrame_Float k2, float fVal, out gxAnimKeyFrame_Float result)
        {
            result.Time = gxUtils.Lerp(Time, k2.Time, fVal);
            result.Value = gxUtils.Lerp(Value, k2.Value, fVal);
        }
    }
}
