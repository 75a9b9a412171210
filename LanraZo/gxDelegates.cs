/*
 * Declares the callback signatures shared across the namespace: storage-device notifications,
 * per-component and per-renderable functions that return a gxResults status, event and
 * asset-change handlers, a parameterless factory, a flags-change callback, and collider predicate
 * and result handlers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace LanraZo
{
    #region Delegates

    public delegate void OnStorageDeviceNotifications(StorageDevice storageDevice);
    public delegate gxResults gxComponentFunction(gxComponent component);
    public delegate gxResults gxSceneFunction(gxRenderable renderable);
    public delegate void gxEventHandler(gxEvent e);
    public delegate void gxAssetChangedEvent(object sender, gxAssetChangedEventArgs args);
    public delegate object gxCreationFunction();
    /// <summary>
    /// Receives the new flags first, then the previous ones.
    /// </summary>
    public delegate object gxFlagsChanged(UInt32 uNewFlags, UInt32 uPrevFlags);
    public delegate bool gxColliderPredicateHandler(gxCollider c1, gxCollider c2);
    public delegate void gxColliderHandler(gxCollisionResults result);
    #endregion
}
