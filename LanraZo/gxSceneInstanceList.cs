using System.Collections.Generic;

namespace LanraZo
{
    /// <summary>
    /// Named list type for scene instances; it adds no members.
    /// </summary>
    public class gxSceneInstanceList : List<gxSceneInstance>
    {
    }
}
