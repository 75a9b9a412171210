/*
 * Stores one animation keyframe as a fixed triple of bone index, time and transform matrix; the
 * constructor sets all three and the properties only read them back.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    /// <summary>
    /// Holds a keyframe.
    /// Code used from XNA Help
    /// </summary>
    public class gxBoneKeyframe
    {
        int boneValue;
        TimeSpan timeValue;
        Matrix transformValue;

        /// <summary>
        /// Values are kept as given, with no range check on bone or time.
        /// </summary>
        public gxBoneKeyframe(int bone, TimeSpan time, Matrix transform)
        {
            boneValue = bone;
            timeValue = time;
            transformValue = transform;
        }

        public int Bone
        {
            get { return boneValue; }
        }

        public TimeSpan Time
        {
            get { return timeValue; }
        }

        public Matrix Transform
        {
            get { return transformValue; }
        }
    }
}
