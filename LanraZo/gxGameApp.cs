/*
 * Creates the graphics and content singletons and picks one input mode in the constructor. Each
 * Update then advances either the session or the bare gamepads, forces a garbage collection every
 * five seconds of game time, and counts frames. Update relies on exactly one of Session or
 * GamePads being set, which the constructor guarantees. Dispose lets the base game dispose first
 * and then releases both singletons.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace LanraZo
{
    /// <summary>
    /// Main Game/Application Class - handles all subsystem updating
    /// </summary>
    public class gxGameApp : Microsoft.Xna.Framework.Game
    {
        public gxGameApp(bool bUseSession)
        {
            gxGraphicsDeviceManager.Create(this);
            gxGraphicsDeviceManager.GetSingleton().PreferredBackBufferWidth = 1280;
            gxGraphicsDeviceManager.GetSingleton().PreferredBackBufferHeight = 720;
            // The preferred size alone is not relied on: the handler below writes the same 1280 by
            // 720 into the presentation parameters each time the device is prepared.
            gxGraphicsDeviceManager.GetSingleton().PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(OnPreparingDevice);

            gxContentManager.Create(Services, "Content");
            // Assigning the singleton to Content makes the base game's content property use the
            // same manager.
            Content = gxContentManager.GetSingleton();

            gxPhase.DefaultPhase = gxPhase.GetPhase("");
            StorageManager = new gxStorageManager();

            if (bUseSession)
                Session = new gxSession();
            else
                GamePads = new gxGamePads( new gxKeyboardSettings() );
        }

        protected virtual void OnPreparingDevice(object sender, PreparingDeviceSettingsEventArgs args)
        {
            args.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = 1280;
            args.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = 720;
            args.GraphicsDeviceInformation.PresentationParameters.DepthStencilFormat = DepthFormat.Depth24;
            // PreserveContents keeps a render target's contents when another target is set,
            // instead of letting them be discarded.
            args.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;
        }

        protected override void Initialize()
        {
            GlobalEffect = new gxGlobalEffect();

            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            gxGraphicsDeviceManager.Release();
            gxContentManager.Release();
        }

        protected override void Update(GameTime gameTime)
        {
            if (Session != null)
                Session.Update();
            else
                GamePads.Update();

            base.Update( gameTime );

            // Elapsed seconds build up on a five second timer; at 60 updates per second, about 300
            // frames pass between forced collections.
            GCTimer.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            if (GCTimer.Expired)
            {
                System.GC.Collect();
                GCTimer.Reset();
            }

            FrameCounter++;
        }

        gxGlobalEffect GlobalEffect;
        gxStorageManager StorageManager;
        gxSession Session;
        gxGamePads GamePads;

        public static int FrameCounter = 0;
        gxTimer GCTimer = new gxTimer(5.0f);
    }
}
