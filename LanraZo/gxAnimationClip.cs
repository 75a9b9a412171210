/*
 * Holds a fixed duration and keyframe list for an animation, and rebuilds one from compiled
 * content through a content pipeline reader.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
	public class gxAnimationClip
	{
		TimeSpan durationValue;
		IList<gxBoneKeyframe> keyframesValue;

		public gxAnimationClip( TimeSpan duration, IList<gxBoneKeyframe> keyframes ) { durationValue = duration; keyframesValue = keyframes; }

		public TimeSpan Duration { get { return durationValue; } }
		public IList<gxBoneKeyframe> Keyframes { get { return keyframesValue; } }
	}

	public class gxAnimationClipReader : ContentTypeReader<gxAnimationClip>
	{
		protected override gxAnimationClip Read( ContentReader input, gxAnimationClip existingInstance )
		{
			// The reads must follow the order in which the content was written: the duration
			// first, then the keyframe list.
			TimeSpan duration				= input.ReadObject<TimeSpan>();
			IList<gxBoneKeyframe> frames	= input.ReadObject<IList<gxBoneKeyframe>>();

			return new gxAnimationClip( duration, frames );
		}
	}
}
