using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxEffect
    {
        public Effect Effect;
        public gxAssetTracker Tracker;

        public gxEffect( )
        {
        }

        public gxEffect(string EffectName, bool loadAsync)
        {
            // Effect stays null until an async load completes; callers must check before use.
            LoadContent(EffectName, loadAsync);
        }

        public gxEffect(string EffectName)
        {
            LoadContent(EffectName, false);
        }

        public void LoadContent(string EffectName, bool loadAsync)
        {
            if (loadAsync)
                Tracker = gxContentManager.GetSingleton().LoadAsync<Effect>(EffectName, new gxContentManager.AssetLoaded(AssetLoaded));
            else
            {
                // Must clone the effect in the tool environment, because VS does not properly clone the effect when loaded
                // (it looks like its a bug in the importer in the content processing system)
                Effect = gxContentManager.GetSingleton().Load<Effect>(EffectName).Clone(gxGraphicsDeviceManager.GetGraphicsDevice());
                AssetLoaded(Effect);
                // The tracker is fetched after loading so reload notices for this asset reach this
                // instance.
                this.Tracker = gxContentManager.GetSingleton().GetTracker(EffectName);
            }
            
            if(Tracker != null)
                Tracker.AssetChanged += new gxAssetChangedEvent(Tracker_AssetChanged);
        }

        public void AssetLoaded(object effect)
        {
            // A reloaded asset that is not an Effect leaves Effect set to null.
            Effect = effect as Effect;
        }

        void Tracker_AssetChanged(object sender, gxAssetChangedEventArgs args)
        {
            // Picks up the reloaded asset in place, so holders of this gxEffect see the change.
            AssetLoaded(args.NewReference);
        }
    }
}
