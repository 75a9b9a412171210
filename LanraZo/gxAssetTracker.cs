namespace LanraZo
{
    /// <summary>
    /// One per asset name, handed out by gxContentManager. Holders subscribe to AssetChanged and
    /// receive the new object when the asset is loaded again under the same name.
    /// </summary>
    public class gxAssetTracker
    {
        public string AssetName;
        public object Asset;
        public gxAssetStatus Status = gxAssetStatus.Loading;

        public event gxAssetChangedEvent AssetChanged;

        public gxAssetTracker(string assetName)
        {
            AssetName = assetName;
        }

        /// <summary>
        /// Stores the loaded object and marks it active. Subscribers are told only when a
        /// different object replaces an earlier one, not on the first load.
        /// </summary>
        public void SetAsset(object asset)
        {
            object previous = Asset;
            Asset = asset;
            Status = gxAssetStatus.Active;
            if (previous != null && previous != asset && AssetChanged != null)
                AssetChanged(this, new gxAssetChangedEventArgs(asset));
        }
    }
}
