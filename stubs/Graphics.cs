// Stand-in for XNA 3.1 Microsoft.Xna.Framework.Graphics members that MonoGame 3.8.3 lacks:
// SpriteBlendMode and SaveStateMode, SpriteBatch.Begin(SpriteBlendMode...), Effect and EffectPass
// Begin/End, Effect.CommitChanges, and a few 3.1 forms of effect, render-target, vertex-declaration
// and model-part members. Each forwards to the MonoGame equivalent.

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// XNA 3.1 sprite blending. None must stay 0 (a field left at its default means opaque).
    /// </summary>
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive,
    }

    public enum SaveStateMode
    {
        None,
        SaveState,
    }

    /// <summary>
    /// SpriteBatch.Begin overloads taking a SpriteBlendMode.
    /// </summary>
    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// Deferred batch with the given blending.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, ToBlendState(blendMode));
        }

        /// <summary>
        /// The save flag cannot be honoured: MonoGame's SpriteBatch leaves its own device states set
        /// after End.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            spriteBatch.Begin(sortMode, ToBlendState(blendMode));
        }

        /// <summary>
        /// AlphaBlend is 3.1's SourceAlpha/InverseSourceAlpha (non-premultiplied); Additive is
        /// SourceAlpha/One; None is opaque.
        /// </summary>
        internal static BlendState ToBlendState(SpriteBlendMode blendMode)
        {
            switch (blendMode)
            {
                case SpriteBlendMode.AlphaBlend:
                    return BlendState.NonPremultiplied;
                case SpriteBlendMode.Additive:
                    return BlendState.Additive;
                default:
                    return BlendState.Opaque;
            }
        }
    }

    /// <summary>
    /// XNA 3.1 effect rendering: Effect.Begin/End around EffectPass.Begin/End, and CommitChanges.
    /// </summary>
    public static class EffectExtensions
    {
        /// <summary>
        /// An effect between Begin and End, with the device states to restore at End (or null).
        /// </summary>
        private sealed class ActiveEffect
        {
            public Effect Effect;
            public BlendState BlendState;
            public DepthStencilState DepthStencilState;
            public RasterizerState RasterizerState;
        }

        private static readonly List<ActiveEffect> activeEffects = new List<ActiveEffect>();
        private static EffectPass activePass;
        private static Effect activePassEffect;

        public static void Begin(this Effect effect)
        {
            Begin(effect, SaveStateMode.None);
        }

        /// <summary>
        /// With SaveState the device blend, depth-stencil and rasterizer states are put back at End.
        /// </summary>
        public static void Begin(this Effect effect, SaveStateMode saveStateMode)
        {
            ActiveEffect active = new ActiveEffect();
            active.Effect = effect;
            if (saveStateMode == SaveStateMode.SaveState)
            {
                GraphicsDevice device = effect.GraphicsDevice;
                active.BlendState = device.BlendState;
                active.DepthStencilState = device.DepthStencilState;
                active.RasterizerState = device.RasterizerState;
            }
            activeEffects.Add(active);
        }

        public static void End(this Effect effect)
        {
            if (activePassEffect == effect)
            {
                activePass = null;
                activePassEffect = null;
            }

            for (int i = activeEffects.Count - 1; i >= 0; i--)
            {
                ActiveEffect active = activeEffects[i];
                if (active.Effect == effect)
                {
                    activeEffects.RemoveAt(i);
                    if (active.BlendState != null)
                    {
                        GraphicsDevice device = effect.GraphicsDevice;
                        device.BlendState = active.BlendState;
                        device.DepthStencilState = active.DepthStencilState;
                        device.RasterizerState = active.RasterizerState;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Applies the pass. For a built-in effect of a begun effect, applies that effect's
        /// CurrentTechnique.Passes[0] instead, since built-in effects choose their shader variant
        /// when applied.
        /// </summary>
        public static void Begin(this EffectPass pass)
        {
            activePass = pass;
            activePassEffect = FindOwner(pass);
            ResolvePass(activePassEffect, pass).Apply();
        }

        public static void End(this EffectPass pass)
        {
            if (activePass == pass)
            {
                activePass = null;
                activePassEffect = null;
            }
        }

        /// <summary>
        /// Sends parameters changed inside a pass: re-applies the pass begun for this effect. Outside
        /// a pass it does nothing (the next pass Begin sends them).
        /// </summary>
        public static void CommitChanges(this Effect effect)
        {
            if (activePass != null && activePassEffect == effect)
            {
                ResolvePass(effect, activePass).Apply();
            }
        }

        /// <summary>
        /// MonoGame clones need no device.
        /// </summary>
        public static Effect Clone(this Effect effect, GraphicsDevice device)
        {
            return effect.Clone();
        }

        /// <summary>
        /// The most recently begun effect that holds the pass, or null.
        /// </summary>
        private static Effect FindOwner(EffectPass pass)
        {
            for (int i = activeEffects.Count - 1; i >= 0; i--)
            {
                Effect effect = activeEffects[i].Effect;
                for (int t = 0; t < effect.Techniques.Count; t++)
                {
                    EffectPassCollection passes = effect.Techniques[t].Passes;
                    for (int p = 0; p < passes.Count; p++)
                    {
                        if (passes[p] == pass)
                        {
                            return effect;
                        }
                    }
                }
            }
            return null;
        }

        private static EffectPass ResolvePass(Effect owner, EffectPass pass)
        {
            if (owner is BasicEffect
                || owner is SkinnedEffect
                || owner is AlphaTestEffect
                || owner is DualTextureEffect
                || owner is EnvironmentMapEffect)
            {
                return owner.CurrentTechnique.Passes[0];
            }
            return pass;
        }
    }

    /// <summary>
    /// XNA 3.1 effect parameter and annotation lookups.
    /// </summary>
    public static class EffectParameterExtensions
    {
        /// <summary>
        /// First parameter whose semantic matches, ignoring case; null if none.
        /// </summary>
        public static EffectParameter GetParameterBySemantic(this EffectParameterCollection parameters, string semantic)
        {
            foreach (EffectParameter parameter in parameters)
            {
                if (string.Equals(parameter.Semantic, semantic, StringComparison.OrdinalIgnoreCase))
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Always null: MonoGame effects carry no annotation values.
        /// </summary>
        public static string GetValueString(this EffectAnnotation annotation)
        {
            return null;
        }
    }

    /// <summary>
    /// XNA 3.1 forms of render-target, vertex-declaration and model-part members.
    /// </summary>
    public static class GraphicsDeviceExtensions
    {
        private static readonly ConditionalWeakTable<GraphicsDevice, VertexDeclaration> vertexDeclarations =
            new ConditionalWeakTable<GraphicsDevice, VertexDeclaration>();

        /// <summary>
        /// Only target index 0 exists here; null binds the back buffer.
        /// </summary>
        public static void SetRenderTarget(this GraphicsDevice device, int renderTargetIndex, RenderTarget2D renderTarget)
        {
            CheckIndex(renderTargetIndex);
            device.SetRenderTarget(renderTarget);
        }

        public static void SetRenderTarget(this GraphicsDevice device, int renderTargetIndex, RenderTargetCube renderTarget, CubeMapFace faceType)
        {
            CheckIndex(renderTargetIndex);
            device.SetRenderTarget(renderTarget, faceType);
        }

        /// <summary>
        /// The target bound at that index, or null for the back buffer.
        /// </summary>
        public static Texture GetRenderTarget(this GraphicsDevice device, int renderTargetIndex)
        {
            RenderTargetBinding[] bindings = device.GetRenderTargets();
            if (renderTargetIndex < 0 || renderTargetIndex >= bindings.Length)
            {
                return null;
            }
            return bindings[renderTargetIndex].RenderTarget;
        }

        /// <summary>
        /// Draws with the declaration last stored in GraphicsDevice.VertexDeclaration; chosen only
        /// for vertex structs that are not IVertexType.
        /// </summary>
        public static void DrawUserPrimitives<T>(this GraphicsDevice device, PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
            device.DrawUserPrimitives(primitiveType, vertexData, vertexOffset, primitiveCount, device.VertexDeclaration);
        }

        private static void CheckIndex(int renderTargetIndex)
        {
            if (renderTargetIndex != 0)
            {
                throw new ArgumentOutOfRangeException("renderTargetIndex", "Only render target 0 is supported.");
            }
        }

        extension(GraphicsDevice device)
        {
            /// <summary>
            /// The vertex declaration for the next DrawUserPrimitives on this device.
            /// </summary>
            public VertexDeclaration VertexDeclaration
            {
                get
                {
                    VertexDeclaration declaration;
                    vertexDeclarations.TryGetValue(device, out declaration);
                    return declaration;
                }
                set
                {
                    if (value == null)
                    {
                        vertexDeclarations.Remove(device);
                    }
                    else
                    {
                        vertexDeclarations.AddOrUpdate(device, value);
                    }
                }
            }
        }

        extension(ModelMeshPart part)
        {
            public VertexDeclaration VertexDeclaration
            {
                get { return part.VertexBuffer.VertexDeclaration; }
            }

            /// <summary>
            /// MonoGame's VertexOffset.
            /// </summary>
            public int BaseVertex
            {
                get { return part.VertexOffset; }
            }
        }
    }
}
