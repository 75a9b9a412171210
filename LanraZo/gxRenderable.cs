/*
 * gxRenderable is a base for drawable objects: it holds a phase, a factory for render instances
 * that returns null here, a no-op Draw, and the dispose pattern. gxGlobalEffect loads a shader
 * effect through the content manager, either at once or asynchronously. It caches the effect's
 * parameters by semantic and re-reads them whenever the asset tracker reports that the asset was
 * replaced. The static Begin and End forward to the virtual hooks of the most recently constructed
 * instance.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxRenderable : IDisposable
    {
        public gxPhase Phase;

        public gxRenderable()
        {
        }

        /// <summary>
        /// Subclasses override this to create their per-scene-instance proxy; the base creates
        /// none.
        /// </summary>
        public virtual gxRenderInstance CreateRenderInstance(gxSceneInstance sceneInstance)
        {
            return null;
        }

        public virtual void SetPhase(string szPhase)
        {
            // The phase is looked up by name through gxPhase.GetPhase.
            Phase = gxPhase.GetPhase(szPhase);
        }

        public virtual void Draw(gxView view, gxRenderInstance renderProxy)
        {
        }

        #region Disposal

        // Public implementation of Dispose pattern callable by consumers. 
        public void Dispose()
        {
            // Subclasses release their resources by overriding Dispose(bool); the base has none to
            // release.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(bool calledByUser)
        {
        }
        #endregion
    }

    public class gx3DSpriteBatch : gxRenderable
    {
        public gx3DSpriteBatch()
        {
        }
    }

    public class gxGlobalEffect
    {

        static public gxGlobalEffect Singleton = null;
        public Effect GlobalEffect = null;
        public gxAssetTracker Tracker = null;

        public gxGlobalEffect()
        {
            // Loads the default effect path synchronously.
            LoadContent("Shaders/GXGlobalEffect", false);
            Singleton = this;
        }

        public gxGlobalEffect(string szEffectName)
        {
            LoadContent(szEffectName, false);
            Singleton = this;
        }

        public gxGlobalEffect(string szEffectName, bool loadAsync)
        {
            LoadContent(szEffectName, loadAsync);
            Singleton = this;
        }
        
        /// <summary>
        /// In async mode, GlobalEffect and the cached parameters stay null until the content
        /// manager calls AssetLoaded. In sync mode, AssetLoaded runs right away, and the tracker is
        /// fetched afterwards.
        /// </summary>
        public void LoadContent(string szEffectName, bool loadAsync)
        {
            if (loadAsync)
            {
                Tracker = gxContentManager.GetSingleton().LoadAsync<Effect>(szEffectName, AssetLoaded);
            }
            else
            {
                GlobalEffect = gxContentManager.GetSingleton().Load<Effect>(szEffectName);
                AssetLoaded(GlobalEffect);
                Tracker = gxContentManager.GetSingleton().GetTracker(szEffectName);
            }

            // A tracker from either mode gets a change handler, so a replaced asset re-runs
            // AssetLoaded. Each call to LoadContent adds another subscription.
            if (Tracker != null)
            {
                Tracker.AssetChanged += new gxAssetChangedEvent(Tracker_AssetChanged);
            }
        }

        /// <summary>
        /// If the object passed in is not an Effect, GlobalEffect becomes null and the parameter
        /// fields keep their earlier values.
        /// </summary>
        public void AssetLoaded(object effect)
        {
            GlobalEffect = effect as Effect;
            if (GlobalEffect != null)
            {
                ViewMatrixParameter = GlobalEffect.Parameters.GetParameterBySemantic("View");
                WorldMatrixParameter = GlobalEffect.Parameters.GetParameterBySemantic("World");

                WorldViewMatrixParameter = GlobalEffect.Parameters.GetParameterBySemantic("WorldView");
                WorldViewProjectionMatrixParameter = GlobalEffect.Parameters.GetParameterBySemantic("WorldViewProj");
                Timer = GlobalEffect.Parameters.GetParameterBySemantic("Timer");

                InvViewMatrixParameter = GlobalEffect.Parameters.GetParameterBySemantic("IView");
                InvWorldMatrixParameter = GlobalEffect.Parameters.GetParameterBySemantic("IWorld");
            }
        }

        void Tracker_AssetChanged(object sender, gxAssetChangedEventArgs args)
        {
            AssetLoaded(args.NewReference);
        }

        /// <summary>
        /// These are filled only by AssetLoaded from the effect's semantics.
        /// </summary>
        EffectParameter WorldMatrixParameter = null;
        EffectParameter ViewMatrixParameter  = null;
        EffectParameter InvWorldMatrixParameter = null;
        EffectParameter InvViewMatrixParameter  = null;

        EffectParameter WorldViewMatrixParameter = null;
        EffectParameter WorldViewProjectionMatrixParameter = null;

        EffectParameter Timer = null;


        public virtual void OnBegin()
        {
        }

        public virtual void OnEnd()
        {
        }

        /// <summary>
        /// Begin and End do nothing until some instance has been constructed.
        /// </summary>
        static public void Begin()
        {
            if (Singleton != null)
                Singleton.OnBegin();
        }

        static public void End()
        {
            if (Singleton != null)
                Singleton.OnEnd();
        }
    }

}
