/*
 * Gives a List of gxRenderInstance a type of its own, adding no members.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxRenderInstanceList : List<gxRenderInstance>
    {
    }
}
