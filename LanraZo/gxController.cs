/*
 * The base for per-actor behavior. It holds the controlled actor and has empty Tick and Destroy
 * hooks for subclasses to override.
 */
namespace LanraZo
{
    public class gxController
    {
        public gxActor Actor;

        public gxController(gxActor actor)
        {
            Actor = actor;
        }

        public virtual void Destroy()
        {
        }
        
        public virtual void Tick(float time)
        {
        }
    }
}
