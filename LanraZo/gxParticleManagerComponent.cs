/*
 * Component that gives every registered particle renderer a render instance under one shared scene
 * instance, and empties all renderers' particle buffers at the start of each tick, before the base
 * tick runs.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxParticleManagerSceneInstance : gxSceneInstance
    {
        public gxParticleManagerSceneInstance(gxParticleManagerComponent component)
            : base(component)
        {
        }
    }

    public class gxParticleManagerComponent : gxRenderableComponent
    {
        gxParticleManagerSceneInstance ParticleManagerSceneInstance;

        public gxParticleManagerComponent(gxParticleManager p)
            : base(p)
        {
            ParticleManagerSceneInstance = new gxParticleManagerSceneInstance(this);
        }

        public void AddRenderer(gxParticleRenderer renderer)
        {
            // A renderer that returns no render instance is not kept, so Tick never clears it.
            gxRenderInstance RenderInstance = renderer.CreateRenderInstance(ParticleManagerSceneInstance);
            if (RenderInstance != null)
            {
                RenderInstanceList.Add(RenderInstance);
            }
        }

        public override void Tick(float elapsedTime)
        {
            // The loop casts each entry to gxParticleRenderInstance, so the list must hold only
            // that type.
            foreach (gxParticleRenderInstance RenderInstance in RenderInstanceList)
            {
                RenderInstance.Renderer.ClearParticles();
            }

            base.Tick(elapsedTime);
        }
    }
}
