/*
 * Draws one straight beam piece as a pair of renderer particles, one at StartPos and one at
 * EndPos, sharing a direction-and-scale vector. An outside beam object moves the two end points
 * and ends the segment by setting KillBeam. Clone copies the template's shared emitter, type, pool
 * and renderer, and Start must run before Submit so that DirScale is filled in.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    /// <summary>
    /// A single segment of a beam trail.
    /// </summary>
    public class gxBeamSegment : gxParticleSystem
    {
        // Start and end points of beam, managed by an external beam
        public Vector3 StartPos;
        public Vector3 EndPos;
        /// <summary>
        /// Built in Start from the emitter's direction (XYZ) and the type's largest scale (W), then
        /// passed unchanged to both end points on every Submit.
        /// </summary>
        public Vector4 DirScale;

        // signals the beam to kill the beamsegment
        public bool KillBeam = false;

        public gxBeamSegment() : base()
        {
        }

        /// <summary>
        /// Only KillBeam counts here; live base particles are ignored. The base Update calls this
        /// same virtual method, so its finish-and-reset check also follows KillBeam.
        /// </summary>
        public override bool IsFinished()
        {
            return KillBeam;
        }

        public override gxSFX Clone()
        {
            gxBeamSegment newBeam = new gxBeamSegment();
            
            newBeam.Random = Random;
            newBeam.Pool = Pool;
            newBeam.Emitter = Emitter;
            newBeam.Affectors = Affectors;
            newBeam.Type = Type;
            newBeam.Renderer = Renderer;
            // End points start at the origin. KillBeam is not copied, so a clone always begins
            // alive.
            newBeam.StartPos = Vector3.Zero;
            newBeam.EndPos = Vector3.Zero;
            newBeam.particlesAttachedToActor = particlesAttachedToActor;

            return newBeam;
        }

        /// <summary>
        /// Emitter and Type must already be set, since both are read here before the base start.
        /// </summary>
        public override void Start()
        {
            DirScale = new Vector4(Emitter.Direction, Type.maxScale);
            base.Start();
        }

        public override void Stop()
        {
            base.Stop();
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void BeginSubmit(gxView view)
        {
            base.BeginSubmit(view);
        }

        public override void EndSubmit()
        {
            base.EndSubmit();
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
        }

        public override void Submit(gxView view)
        {
            if (Renderer != null)
            {
                // submit each end of beam trail
                Renderer.SubmitParticle(
                                            StartPos,
                                            Type.startColorMax,
                                            new Vector4(0, 0, 0, 0),
                                            0,
                                            DirScale);
            
                // Both ends pass rotation 0 and differ only in color and the X of the third
                // argument: 0 marks the start point and 1 marks the end point.
                Renderer.SubmitParticle(
                                            EndPos,
                                            Type.endColorMax,
                                            new Vector4(1, 0, 0, 0),
                                            0,
                                            DirScale);
            }
        }
    }
}
