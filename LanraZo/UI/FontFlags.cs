/*
 * Two enums with the same bit values for horizontal alignment, vertical centring and shadow,
 * combinable with bitwise OR.
 */
namespace LanraZo.UI
{
    public enum BitmapFontFlags
    {
        Left = 1,
        Center = 2,
        Right = 4,
        VCenter = 8,
        Shadow = 4096
    }

    public enum FontFlags
    {
        Left = 1,
        Center = 2,
        Right = 4,
        VCenter = 8,
        Shadow = 4096
    }
}
