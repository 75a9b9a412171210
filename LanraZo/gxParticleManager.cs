/*
 * Actor that owns the particle manager component and forwards renderer registration to it.
 * Singleton lazily creates one shared instance on first call. The constructor is public, so other
 * instances can still be created, each with its own component.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxParticleManager : gxActor
    {
        static private gxParticleManager theSingleton = null;
        static public gxParticleManager Singleton()
        {
            if (theSingleton == null)
            {
                theSingleton = new gxParticleManager();
            }
            return theSingleton;
        }

        public gxParticleManager()
        {
            ParticleManagerComponent = new gxParticleManagerComponent(this);
            AttachComponent(ParticleManagerComponent);
        }

        gxParticleManagerComponent ParticleManagerComponent = null;
       
        public override void DetachComponent(gxActorComponent comp)
        {
            // A particle manager component is only detached from the scene, and only while the
            // actor is in the world; it is not passed to the base class. Other components go
            // through the base.
            if ((comp != null) && (comp is gxParticleManagerComponent))
            {
                if (InWorld)
                {
                    comp.DetachFromScene();
                }
            }
            else
            {
                base.DetachComponent(comp);
            }
        }

        ///////////////////////////////////////////////////////
        // particle renderer management

        public void AddRenderer(gxParticleRenderer renderer)
        {
            if (ParticleManagerComponent != null)
            {
                ParticleManagerComponent.AddRenderer(renderer);
            }
        }

        ///////////////////////////////////////////////////////
        public override void Tick(float time)
        {
            base.Tick(time);
        }
    }
}
