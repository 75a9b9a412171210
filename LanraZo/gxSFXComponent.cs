/*
 * Component that attaches a set of effects to an actor. The factory clones every effect registered
 * under a template key, and each clone is bound to the actor's transform and started at
 * construction. Each tick rebinds and updates every effect unless all are finished or TickSystem
 * is off. Submit wraps each effect's submission in BeginSubmit and EndSubmit, and detaching
 * destroys the effects. gxBeamComponent also copies its Source and Target into every beam segment
 * before each tick.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanraZo
{	
    public class gxSFXComponent : gxRenderableComponent
    {
        public List<gxSFX> SFXList = null;
        /// <summary>
        /// When false, Tick stops updating the effects, while Submit still submits them.
        /// </summary>
        public bool TickSystem = true;

        public gxSFXComponent(gxActor a, string SFXTemplate)
            : base(a)
        {
            // The template name is reduced to its string hash code, which has to equal the key the
            // factory stored the template under; an unknown key yields an empty list.
            gxSingleton<gxSFXFactory>.Singleton.CreateSFXs(SFXTemplate.GetHashCode(), out this.SFXList);
            
            InitSFX();
        }

        public gxSFXComponent(gxActor a, int SFXTemplateKey)
            : base(a)
        {
            gxSingleton<gxSFXFactory>.Singleton.CreateSFXs(SFXTemplateKey, out this.SFXList);

            InitSFX();
        }
               
        public void InitSFX()
        {
            if (SFXList != null)
            {
                foreach (gxSFX SFX in this.SFXList)
                {
                    SFX.Transform = this.Actor.Transform;
                    SFX.Start();
                }
            }
        }

        public virtual void Stop()
        {
            if (SFXList != null)
            {
                foreach (gxSFX SFX in this.SFXList)
                {
                    SFX.Stop();
                }
            }
        }
        //////////////////////////////////////////////////////
        // PS status getter
        public bool IsFinishing
        {
            get
            {
                if (SFXList != null)
                    foreach (gxSFX SFX in this.SFXList)
                    {
                        if (SFX.IsFinishing())
                            return true;
                    }
                return false;
            }
        }

        public bool IsFinished
        {
            get
            {
                // True when every effect is finished, so a null or empty list also counts as
                // finished.
                if (SFXList != null)
                    foreach (gxSFX SFX in this.SFXList)
                    {
                        if (!SFX.IsFinished())
                            return false;
                    }
                return true;
            }
        }

        public bool IsRunning
        {
            get
            {
                if (SFXList != null)
                    foreach (gxSFX SFX in this.SFXList)
                    {
                        if (SFX.Running)
                            return true;
                    }
                return false;
            }
        }

        public void PauseEmitter(bool bPaused)
        {
            if (SFXList != null)
            {
                foreach (gxSFX SFX in this.SFXList)
                {
                    // Only particle systems have an emitter to pause; other effect types are left
                    // running.
                    if (SFX is gxParticleSystem)
                    {
                        (SFX as gxParticleSystem).Emitter.Paused = bPaused;
                    }
                }
            }
        }

        ////////////////////////////////////////////////////
        public override void OnAttached()
        {
            base.OnAttached();
        }

        public override void OnDetached()
        {
            if (SFXList != null)
            {
                foreach (gxSFX SFX in this.SFXList)
                {
                    // Destroy lets pooled beam clones return to their free list for reuse.
                    SFX.Destroy();
                }
            }
            base.OnDetached();
        }

        public override void Tick(float elapsedTime)
        {
            if (this.SFXList != null)
            {
                // Once every effect is finished, none of them are updated any more.
                if (this.IsFinished)
                {
                    base.Tick(elapsedTime);
                }
                else
                {
                    if (TickSystem)
                    {
                            foreach (gxSFX SFX in this.SFXList)
                            {
                                // The transform is rebound every tick so the effects follow the
                                // actor's current transform object.
                                SFX.Transform = this.Actor.Transform;
                                SFX.Update(elapsedTime);
                            }
                    }
                }
            }
            base.Tick(elapsedTime);
        }

        public override void Submit(gxView view)
        {
            if (this.SFXList != null)
            {
                foreach (gxSFX SFX in SFXList)
                {
                    // Each effect gets the full Begin, Submit, End sequence before the next effect
                    // starts.
                    SFX.BeginSubmit(view);
                    SFX.Submit(view);
                    SFX.EndSubmit();
                }
            }

            base.Submit(view);
        }
    }

    public class gxBeamComponent : gxSFXComponent
    {
        public Vector3 Source = Vector3.Zero;
        public Vector3 Target = Vector3.Zero;

        /// <summary>
        /// Filled once in the constructors from the cloned effects, so only segments present at
        /// creation follow Source and Target.
        /// </summary>
        private List<gxBeamSegment> beams = new List<gxBeamSegment>();

        public gxBeamComponent(gxActor a, string SFXTemplate)
            : base(a, SFXTemplate)
        {   
            if (this.SFXList != null)
            { 
                foreach (gxSFX SFX in this.SFXList)
                {
                    if (SFX is gxBeamSegment)
                    {
                        beams.Add(SFX as gxBeamSegment);
                    }
                }
            }
        }

        public gxBeamComponent(gxActor a, int SFXTemplateKey)
            : base(a, SFXTemplateKey)
        {
            if (this.SFXList != null)
            {
                foreach (gxSFX SFX in this.SFXList)
                {
                    if (SFX is gxBeamSegment)
                    {
                        beams.Add(SFX as gxBeamSegment);
                    }
                }
            }
        }

        public override void Tick(float elapsedTime)
        {
                // Endpoints are pushed before the base tick so segment updates use this frame's
                // Source and Target; both default to the origin.
                foreach (gxBeamSegment beam in this.beams)
                {
                    beam.StartPos = this.Source;
                    beam.EndPos = this.Target;
                }
            base.Tick(elapsedTime);
        }
    }
}
