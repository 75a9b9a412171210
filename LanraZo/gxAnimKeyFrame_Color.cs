/*
 * A keyframe that holds a time and a Color. Interpolate blends both toward k2 by fVal: the time
 * through gxUtils.Lerp and the color channel by channel through Color.Lerp.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public struct gxAnimKeyFrame_Color : gxIInterpolatable<gxAnimKeyFrame_Color>
    {
        public float Time;
        public Color Value;

        public float GetTime()
        {
            return Time;
        }

        public void Interpolate(gxAnimKeyFrame_Color k2, float fVal, out gxAnimKeyFrame_Color result)
        {
            result.Time = gxUtils.Lerp(Time, k2.Time, fVal);
            result.Value = Color.Lerp(Value, k2.Value, fVal);
        }
    }
}
