/*
 * A keyframe that holds a time and a Matrix. Interpolate blends the time through gxUtils.Lerp and
 * the matrix element by element through Matrix.Lerp.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public struct gxAnimKeyFrame_Matrix : gxIInterpolatable<gxAnimKeyFrame_Matrix>
    {
        public float Time;
        public Matrix Value;

        public float GetTime()
        {
            return Time;
        }

        public void Interpolate(gxAnimKeyFrame_Matrix k2, float fVal, out gxAnimKeyFrame_Matrix result)
        {
            result.Time = gxUtils.Lerp(Time, k2.Time, fVal);
            result.Value = Matrix.Lerp(Value, k2.Value, fVal);
        }
    }
}
