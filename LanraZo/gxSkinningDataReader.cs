using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
    /// <summary>
    /// Reads the fields in the exact order the content pipeline wrote them; reordering these reads
    /// corrupts the load.
    /// </summary>
    public class gxSkinningDataReader : ContentTypeReader<gxSkinningData>
    {
        /// <summary>
        /// existingInstance is ignored, and a new object is always returned.
        /// </summary>
        protected override gxSkinningData
            Read(ContentReader input, gxSkinningData existingInstance)
        {
            IDictionary<string, gxAnimationClip> animations;
            IList<Matrix> bindPose;
            IList<Matrix> boneTransforms;
            IList<int> parents;

            // Read the animations
            animations = input.ReadObject<IDictionary<string, gxAnimationClip>>();

            // Read the bind pose
            bindPose = input.ReadObject<IList<Matrix>>();

            // Read the inverse bind pose
            boneTransforms = input.ReadObject<IList<Matrix>>();

            // Read the skeleton heirarchy
            parents = input.ReadObject<IList<int>>();

            // Return the information we just read
            return new gxSkinningData(animations, bindPose, boneTransforms, parents);
        }
    }
}
