/*
 * Wraps an XNA Model and splits it into one gxRenderable per mesh part. Content is loaded
 * synchronously or asynchronously through the gxContentManager singleton. AssetLoaded builds the
 * pieces, and when the asset tracker reports a change, the old pieces are disposed and rebuilt
 * from the new asset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    public class gxModel
    {
        /// <summary>
        /// Stays null until an asynchronous load calls AssetLoaded.
        /// </summary>
        public Model Model;
        public gxAssetTracker Tracker;
        public List<gxRenderable> Renderables = new List<gxRenderable>();
        /// <summary>
        /// When empty, BasicEffect parts get gxBasicModelPiece; otherwise every part becomes a
        /// gxModelPiece built with this value.
        /// </summary>
        public string MaterialOverride;

        public gxModel(string ModelName, bool loadAsync, string materialOverride)
        {
            MaterialOverride = materialOverride;
            // MaterialOverride is set first because the synchronous path calls AssetLoaded inside
            // LoadContent, and AssetLoaded reads it.
            LoadContent(ModelName, loadAsync);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool calledByUser)
        {
            // With calledByUser false nothing is released.
            if(calledByUser)
            {
                foreach(gxRenderable r in Renderables)
                    r.Dispose();
            }
        }

        public void LoadContent(string ModelName, bool loadAsync)
        {
            if(loadAsync)
                Tracker = gxContentManager.GetSingleton().LoadAsync<Model>(ModelName, AssetLoaded);
            else 
            {
                Model = gxContentManager.GetSingleton().Load<Model>(ModelName);
                AssetLoaded(Model);
                // The tracker is fetched after loading and may be null, so the check below guards
                // the subscription.
                Tracker = gxContentManager.GetSingleton().GetTracker(ModelName);
            }

            if(Tracker != null)
                Tracker.AssetChanged += Tracker_AssetChanged;
        }

        /// <summary>
        /// Affects only renderables that are gxModelPiece or derive from it.
        /// </summary>
        public void SetMaterial(gxMaterial material)
        {
            foreach(gxRenderable r in Renderables)
            {
                if(r is gxModelPiece)
                    (r as gxModelPiece).Material = material;
            }
        }

        /// <summary>
        /// Appends pieces without clearing the list, so callers that rebuild must clear it first,
        /// as Tracker_AssetChanged does.
        /// </summary>
        public void AssetLoaded(object model)
        {

            Model = model as Model;

            if(model == null)
                return;

            foreach(ModelMesh mesh in Model.Meshes)
            {
                foreach(ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // One piece is added for every mesh part, chosen by the part's own effect.
                    Effect effect = meshPart.Effect;
                    if(string.IsNullOrEmpty(MaterialOverride) && effect is BasicEffect)
                        Renderables.Add(new gxBasicModelPiece(Model, mesh, meshPart));
                    else
                        Renderables.Add(new gxModelPiece(Model, mesh, meshPart, MaterialOverride));
                }
            }
        }

        /// <summary>
        /// Disposes and drops the old pieces before rebuilding, so the list never mixes pieces from
        /// two versions of the asset.
        /// </summary>
        private void Tracker_AssetChanged(object sender, gxAssetChangedEventArgs args)
        {
            foreach(gxRenderable r in Renderables)
                r.Dispose();
            Renderables.Clear();
            AssetLoaded(args.NewReference);
        }
    }


    /// <summary>
    /// Adds nothing of its own, passing the component straight to gxSceneInstance.
    /// </summary>
    public class gxModelSceneInstance : gxSceneInstance
    {
        public gxModelSceneInstance(gxModelComponent component)
            : base(component)
        {

        }

    }
}
