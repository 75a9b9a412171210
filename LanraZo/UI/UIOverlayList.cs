/*
 * Gives the lockable list of overlays a named type for screens.
 */
using Microsoft.Xna.Framework;

namespace LanraZo.UI
{
    public class UIOverlayList : gxLockableList<UIOverlay> { }
}
