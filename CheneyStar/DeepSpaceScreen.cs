/*
 * Renders a deep-space backdrop on the shared GameWorld. Entering the screen grabs the world from
 * GameFSM, and SetupSpace clears it, zeroes the GameData spawn maximums and adds a skybox built
 * from the current level data plus a star field at the origin. Each update rebuilds the view
 * matrix from CurrPosition and CurrLookAt before ticking the world. Drawing clears to the screen
 * Color and renders the world's scene through View.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class DeepSpaceScreen : Screen
    {
        public UIViewport Viewport;
        public GameWorld GameWorld;
        public float fVal;

        public float fMeteorTimer;

        /// <summary>
        /// The camera sits 1000 units down negative Z looking at the origin; OnUpdate feeds these
        /// into the view matrix each frame.
        /// </summary>
        public Vector3 CurrPosition = new Vector3(0f, 0f, -1000);
        public Vector3 CurrLookAt = new Vector3(0, 0, 0);

        public Vector3 DestPosition = new Vector3(0, 0, -1000);
        public Vector3 DestLookAt = new Vector3(0, 0, 0);

        public DeepSpaceScreen()
        {
            Color = Color.Black;
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            GameWorld = GameFSM.Singleton.GameWorld;
            SetupSpace();


            base.OnEnterScreen(lastScreen);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);

            // The world is kept when moving to another DeepSpaceScreen and cleared otherwise;
            // children and the world reference are dropped either way.
            if (!(nextScreen is DeepSpaceScreen) && GameWorld != null)
            {
                GameWorld.Clear();
            }
            Children.Clear();

            GameWorld = null;
        }

        public void SetupSpace()
        {
            // Needs the GameWorld assigned in OnEnterScreen; without it nothing is set up.
            if(GameWorld == null)
                return;

            GameWorld.Clear();
            View.FarPlane = 100000f;
            GameFSM.Singleton.GameData.MaxAsteroids = 0;
            GameFSM.Singleton.GameData.MaxHarvesters = 0;
            GameFSM.Singleton.GameData.MaxInterceptors = 0;
            GameFSM.Singleton.GameData.MaxSpaceRocks = 0;


            GameActor Skyobject = new Skybox(
                GameFSM.Singleton.LevelData.SkyMode, 
                GameFSM.Singleton.LevelData.DistantPlanetID, 
                GameFSM.Singleton.LevelData.DistancePOI, 
                GameFSM.Singleton.LevelData.StarSet, 
                GameFSM.Singleton.LevelData.DistantPlanetRadius);

            GameWorld.AddToWorld(Skyobject);

            StarField starfield = new StarField();
            starfield.Transform.Position = Vector3.Zero;
            GameWorld.AddToWorld(starfield);
            
        }

        public override void OnUpdate(float elapsedTime)
        {
            // fVal advances 0.25 radians per second and wraps at 2π, so it cycles about every 25.1
            // seconds.
            fVal += elapsedTime * 0.25f;
            if (fVal > 2 * (float)Math.PI)
                fVal -= 2 * (float)Math.PI;

            View.ViewMatrix = Matrix.CreateLookAt(CurrPosition, CurrLookAt, Vector3.Up);

            if (GameWorld != null)
            {
                GameWorld.Tick(elapsedTime);
            }

            base.OnUpdate(elapsedTime);
        }

        public override void OnBeginGameDraw(UIDrawContext context)
        {
            GraphicsDevice device = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;

            device.Viewport = View.Viewport;
            // Clears color, and depth to 1 (the far value), within View's viewport before the game
            // scene draws.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color, 1f, 0);

            base.OnBeginGameDraw(context);
        }

        public override void OnGameDraw(float elapsedTime, UIDrawContext context)
        {
            GraphicsDevice device = gxGraphicsDeviceManager.GetGraphicsDevice();
            if (GameWorld != null)
            {
                GameWorld.Scene.SubmitScene(View);
                View.Render();
            }
        }
    }
}
