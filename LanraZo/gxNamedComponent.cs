/*
 * A component that carries a name, which is empty rather than null by default.
 */
namespace LanraZo
{
    public class gxNamedComponent : gxComponent
    {
        public string Name = "";
    }
}
