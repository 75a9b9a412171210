using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using LanraZo;
using LanraZo.UI;

using System.Reflection;

namespace CheneyStar
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class CheneyGame : gxGameApp
    {
        UIDrawContext uiDrawContext;
        SpriteBatch spriteBatch;
        gxSFXFactory SFXFactory;

        /// <summary>
        /// Returns null before the constructor runs and after ExitGame.
        /// </summary>
        public static CheneyGame Singleton()
        {
            return theGame;
        }

        /// <summary>
        /// Passes false to the base constructor.
        /// </summary>
        public CheneyGame()
            : base(false)
        {
            SFXFactory = new gxSFXFactory();
            this.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
            this.Components.Add(new PostProcessComponent(this));
            this.Components.Add(new UIRenderComponent(this));
            this.Components.Add(new VoiceOfCheneyStar(this));
#if DEBUG
            this.Components.Add(new DebugCheneyStar(this));
#endif

            // Set last so Singleton only exposes the instance once its components are added.
            theGame = this;
        }

        public void ExitGame()
        {
            theGame = null;
            base.Exit();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Registers this assembly with FactoryHelper, presumably so it can find game types by
            // reflection.
            Assembly assembly = Assembly.GetExecutingAssembly();
            FactoryHelper.ApplicationAssembly = assembly;

            CheneyCollisionSystemBrute cstem = new CheneyCollisionSystemBrute();
            // Game-wide collision handler and predicate are installed before the system is handed
            // to the collision component, so they are in place for the first collision pass.
            cstem.GlobalCollisionHandler += GameActor.OnGameActorCollision;
            cstem.GlobalCollisionPredicateHandler += GameActor.OnGameActorCollisionPred;
            gxCollisionComponent.InstallCollisionSystem(cstem);

            List<string> wwbNames = new List<string>();

            wwbNames.Add(base.Content.RootDirectory + @"\Audio\CheneyStar.xwb");
            wwbNames.Add(base.Content.RootDirectory + @"\Audio\Streaming.xwb");
            
            // Audio must be initialized before base.Initialize, which initializes the components
            // added in the constructor, some of which may play sound.
            gxSound.Initialize(base.Content.RootDirectory + @"\Audio\CheneyStar.xgs", wwbNames, base.Content.RootDirectory + @"\Audio\CheneyStar.xsb");
                        
            base.Initialize();

            // Game data is initialized after base.Initialize, once every component is ready.
            GameFSM.Singleton.GameData.Init();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            uiDrawContext = new UIDrawContext(UIDrawContext.CalledFromType.Main, spriteBatch);
            UIComponent.ScreenResolution = new Rectangle(0, 0, gxGraphicsDeviceManager.GetGraphicsDevice().PresentationParameters.BackBufferWidth,
                gxGraphicsDeviceManager.GetGraphicsDevice().PresentationParameters.BackBufferHeight);

            gxSingleton<gxSFXFactory>.Singleton.LoadTokenData(@"data\sfx\particles");

            // Safe area is a fixed 1024x576 rectangle inset 128,72, which centers it in a 1280x720
            // frame. ScreenCenter is relative to the safe area: (512, 288).
            UIComponent.ScreenSafeArea = new Rectangle(128, 72, 1024, 576);
            UIComponent.ScreenCenter = new Point(UIComponent.ScreenSafeArea.Width >> 1, UIComponent.ScreenSafeArea.Height >> 1);


            // The first screen shown is the storage screen.
            UIScreenStack.Singleton.Push(new StorageScreen());
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            gxSound.Update();

            // Both FSMs receive the same elapsed seconds, taken from one GameTime snapshot.
            GameFSM.Singleton.Tick((float)gameTime.ElapsedGameTime.TotalSeconds);
            UIScreenStack.Singleton.Tick((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Per-frame particle counters are reset before anything draws.
            gxParticleRenderer.ParticleRenderCount = 0;
            gxParticleRenderer.ParticleRenderCallCount = 0;
            UIScreenStack.Singleton.Draw((float)gameTime.ElapsedGameTime.TotalSeconds, uiDrawContext);

            base.Draw(gameTime);
        }

        static CheneyGame theGame = null;
    }
}
