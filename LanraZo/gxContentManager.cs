using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
    /// <summary>
    /// Holds the one shared content manager for the game, in the same way as
    /// gxGraphicsDeviceManager. Create sets it up and Release clears it, and GetSingleton returns
    /// null before Create or after Release. Every loaded name gets a gxAssetTracker.
    /// </summary>
    public class gxContentManager : ContentManager
    {
        static gxContentManager s_Inst = null;

        public delegate void AssetLoaded(object asset);

        Dictionary<string, gxAssetTracker> m_Trackers = new Dictionary<string, gxAssetTracker>(StringComparer.OrdinalIgnoreCase);

        private gxContentManager(IServiceProvider services, string rootDirectory)
            : base(services, rootDirectory)
        {
        }

        public static gxContentManager GetSingleton()
        {
            return s_Inst;
        }

        public static bool Create(IServiceProvider services, string rootDirectory)
        {
            // Only the first Create call takes effect, as for the device manager.
            if (s_Inst != null) return false;

            s_Inst = new gxContentManager(services, rootDirectory);
            return true;
        }

        public static void Release()
        {
            if (s_Inst == null) return;

            foreach (gxAssetTracker tracker in s_Inst.m_Trackers.Values)
                tracker.Status = gxAssetStatus.Disposed;
            s_Inst.Dispose();
            s_Inst = null;
        }

        public override T Load<T>(string assetName)
        {
            T asset = base.Load<T>(assetName);
            GetOrAddTracker(assetName).SetAsset(asset);
            return asset;
        }

        /// <summary>
        /// There is no background loader: the asset is loaded at once, the callback runs before
        /// this returns, and the tracker for the name is returned.
        /// </summary>
        public gxAssetTracker LoadAsync<T>(string assetName, AssetLoaded callback)
        {
            gxAssetTracker tracker = GetOrAddTracker(assetName);
            T asset = Load<T>(assetName);
            if (callback != null)
                callback(asset);
            return tracker;
        }

        /// <summary>
        /// Null for a name that has never been loaded.
        /// </summary>
        public gxAssetTracker GetTracker(string assetName)
        {
            gxAssetTracker tracker;
            if (assetName != null && m_Trackers.TryGetValue(assetName, out tracker))
                return tracker;
            return null;
        }

        gxAssetTracker GetOrAddTracker(string assetName)
        {
            gxAssetTracker tracker = GetTracker(assetName);
            if (tracker == null)
            {
                tracker = new gxAssetTracker(assetName);
                m_Trackers.Add(assetName, tracker);
            }
            return tracker;
        }
    }
}
