/*
 * Bundles a skinned model's animation clips, bind pose, inverse bind pose and bone parent list;
 * the constructor stores the four collections and getter-only properties hand them back, with no
 * checks.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    /// <summary>
    /// Animation data of a skinned model, as read by gxSkinningDataReader.
    /// </summary>
    public class gxSkinningData
    {
        IDictionary<string, gxAnimationClip> animationClipsValue;
        IList<Matrix> bindPoseValue;
        IList<Matrix> inverseBindPoseValue;
        IList<int> skeletonHierarchyValue;

        /// <summary>
        /// The collections are kept as given, not copied, so later changes to the caller's
        /// collections show through here, and null arguments are stored as they are.
        /// </summary>
        public gxSkinningData(IDictionary<string, gxAnimationClip> animationClips, IList<Matrix> bindPose,
            IList<Matrix> inverseBindPose, IList<int> skeletonHierarchy)
        {
            animationClipsValue = animationClips;
            bindPoseValue = bindPose;
            inverseBindPoseValue = inverseBindPose;
            skeletonHierarchyValue = skeletonHierarchy;
        }

        public IDictionary<string, gxAnimationClip> AnimationClips { get { return animationClipsValue; } }
        public IList<Matrix> BindPose { get { return bindPoseValue; } }
        public IList<Matrix> InverseBindPose { get { return inverseBindPoseValue; } }
        /// <summary>
        /// The parent bone index of each bone.
        /// </summary>
        public IList<int> SkeletonHierarchy { get { return skeletonHierarchyValue; } }
    }
}
