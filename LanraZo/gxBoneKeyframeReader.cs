/*
 * Rebuilds a gxBoneKeyframe from compiled content by reading the bone index, then the time, then
 * the transform. The read order must match the order the content was written in.
 */
using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace LanraZo
{
    /// <summary>
    /// Code used from XNA Help
    /// </summary>
    public class gxBoneKeyframeReader : ContentTypeReader<gxBoneKeyframe>
    {
        protected override gxBoneKeyframe Read(ContentReader input, gxBoneKeyframe existingInstance)
        {
            // existingInstance is ignored, so each call builds a new keyframe.
            int bone = input.ReadObject<int>();
            TimeSpan time = input.ReadObject<TimeSpan>();
            Matrix transform = input.ReadObject<Matrix>();
            return new gxBoneKeyframe(bone, time, transform);
        }
    }
}
