/*
 * Runs the animated space backdrop behind the front-end menus. It shows a rotating circular grid,
 * a face overlay, a skybox with two planets, streaming meteors, and a camera that glides toward
 * destination points. OnEnterScreen builds the overlay images, then either inherits the scene from
 * a previous FrontendScreen or builds a fresh one through SetupSpace. OnUpdate advances the
 * rotation angles, meteor spawning, camera and field of view, then ticks the shared GameWorld; the
 * draw overrides clear the viewport and render that world. OnExitScreen clears the world only when
 * leaving for a screen of another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    public class FrontendScreen : Screen
    {
        public const float DefaultCamLookSpeed = 1f;
        public const float DefaultCamPosSpeed = 1f;

        public UIImage CircleGrid;
        public UIImage Cheney;

        /// <summary>
        /// Only sets target colors; switching off sends both images toward fully transparent black.
        /// </summary>
        public void ShowFace(bool bOn)
        {
            if (bOn)
            {
                Cheney.DestColor = new Color(255, 255, 255, 64);
                CircleGrid.DestColor = new Color(128, 0, 0, 255);
                
            }
            else
            {
                Cheney.DestColor = new Color(0, 0, 0, 0);
                CircleGrid.DestColor = new Color(0, 0, 0, 0);
               
            }
        }

        public ComputerData ComputerData;
        
        // World Stuff.
        public List<Planet> PlanetList = new List<Planet>();
        

        // Camera movement stuff
        #region
        public Vector3 CurrPosition = new Vector3(0, 0, -1200f);
        /// <summary>
        /// The camera starts at (0, 0, -1200), looking at (0, 1200, 0).
        /// </summary>
        public Vector3 CurrLookAt = new Vector3(0, 1200, 0);

        public Vector3 DestPosition = new Vector3(0, 0, -1200f);
        public Vector3 DestLookAt = new Vector3(0, 1200, 0);

        public float CurrXFOV = 60.0f;
        public float DestXFOV = 60.0f;

        /// <summary>
        /// Multipliers on the 1000 units per second camera movement in OnUpdate.
        /// </summary>
        public float CamLookSpeed = DefaultCamLookSpeed;
        public float CamPosSpeed = DefaultCamPosSpeed;
        #endregion

        public float fVal = 0;
        public float fMeteorTimer = 0;
        public float fValue = 0;

        public FrontendScreen()
            : base()
        {
            Color = Color.Black;
        }

        public GameWorld GameWorld = null;


        public override void OnEnterScreen(UIScreen lastScreen)
        {
            GameWorld = GameFSM.Singleton.GameWorld;
            int iX = UIComponent.ScreenResolution.Width >> 1;
            // Images are centred horizontally and 50 pixels below the vertical centre. The grid is
            // drawn at 1.25 times the 800-pixel face, so 1000 by 1000.
            int iY = (UIComponent.ScreenResolution.Height >> 1)+50;
            int iWidth = 800;
            int iHeight = 800;

            CircleGrid = new UIImage("UI/Textures/Frontend/computer_circular_grid", new Rectangle(iX, iY, (int)(iWidth * 1.25f), (int)(iHeight * 1.25f)));
            CircleGrid.CenterOrigin();
            CircleGrid.BlendMode = SpriteBlendMode.Additive;
            // Both images start transparent black, with a visible DestColor set.
            CircleGrid.Color = new Color(0, 0, 0, 0);
            CircleGrid.DestColor = new Color(128, 0, 0, 255);

            Cheney = new UIImage("UI/Textures/ui_evil_cheney", new Rectangle(iX, iY, iWidth, iHeight));
            Cheney.CenterOrigin();
            Cheney.Color = new Color(0, 0, 0, 0);
            Cheney.DestColor = new Color(255, 255, 255, 64);

            ComputerData = new ComputerData(GameWorld.Random);
            // Copying the camera, planets, timers, image colors, sprites and star keeps the
            // backdrop continuous when one front-end screen replaces another.
            if (lastScreen is FrontendScreen)
            {
                FrontendScreen fs = lastScreen as FrontendScreen;
                this.View = fs.View;
                this.PlanetList = fs.PlanetList;
                this.CurrPosition = fs.CurrPosition;
                this.CurrLookAt = fs.CurrLookAt;
                this.DestPosition = fs.DestPosition;
                this.DestLookAt = fs.DestLookAt;
                this.fVal = fs.fVal;
                this.fMeteorTimer = fs.fMeteorTimer;
                this.CircleGrid.Color = fs.CircleGrid.Color;
                this.Cheney.Color = fs.Cheney.Color;
                this.ComputerData.sprites = fs.ComputerData.sprites;
                this.cheneyStar = fs.cheneyStar;
            }
            else
            {
                SetupSpace();
            }

            base.OnEnterScreen(lastScreen);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);

            // Only leaving the front end empties the world. Front-end to front-end transitions
            // keep the world for the next screen to inherit.
            if (!(nextScreen is FrontendScreen))
            {
                if (GameWorld != null)
                    GameWorld.Clear();
            }

            Children.Clear();
            GameWorld = null;
        }

        public void SetupSpace()
        {
            if (GameWorld == null)
            {
                return;
            }

            GameWorld.Clear();
            gxParticleManager pm = gxParticleManager.Singleton();

            GameWorld.AddToWorld(pm);

            View.FarPlane = 100000.0f;

            string strColor = "Blue";
            // strColor stays "Blue" for any value the switch does not cover.
            int iColorRand = GameWorld.Random.RandomInt(0, 3);
            switch (iColorRand)
            {
                case 0:
                    {
                        strColor = "Blue";
                    }
                    break;
                case 1:
                    {
                        strColor = "Red";
                    }
                    break;
                case 2:
                    {
                        strColor = "Dead";
                    }
                    break;
            }

            int iSkyboxSelect = GameWorld.Random.RandomInt(0, 6);
            int iPlanetOne = GameWorld.Random.RandomInt(0, 6);
            int iPlanetTwo = GameWorld.Random.RandomInt(0, 6);

            // A clash gets only one re-roll, so the new value can still match.
            if(iPlanetOne == iSkyboxSelect)
            {
                iPlanetOne = GameWorld.Random.RandomInt(0, 6);
            }

            if (iPlanetTwo == iSkyboxSelect || iPlanetTwo == iPlanetOne)
            {
                iPlanetTwo = GameWorld.Random.RandomInt(0, 6);
            }

            GameActor gaSkybox = new Skybox(0, iSkyboxSelect, "", strColor, 1500);
            GameWorld.AddToWorld(gaSkybox);

            // add the first planet
            Planet p1 = new Planet(iPlanetOne);
            p1.Transform.Position = Vector3.Zero;
            p1.Transform.UniScale = 1450;
            p1.Rotate = true;

            GameWorld.AddToWorld(p1);
            PlanetList.Add(p1);

            // add the second planet
            p1 = new Planet(iPlanetTwo);
            // The second, smaller planet sits off to one side and is also set to orbit.
            p1.Transform.Position = new Vector3(-2000, 0, 2000);
            p1.Transform.UniScale = 550;
            p1.Rotate = true;
            p1.Orbit = true;

            GameWorld.AddToWorld(p1);
            PlanetList.Add(p1);
        }

        public CheneyStar cheneyStar = null;

        public override void OnUpdate(float elapsedTime)
        {
            // fVal advances 0.025 radians per second and wraps at 2π.
            fVal += elapsedTime * 0.025f;
            if (fVal > MathHelper.TwoPi)
                fVal -= MathHelper.TwoPi;

            // The grid turns π × 0.0125 radians per second, one full turn every 160 seconds.
            fValue += ((float)elapsedTime * MathHelper.Pi * 0.025f * 0.5f);

            if (fValue > MathHelper.TwoPi)
                fValue -= MathHelper.TwoPi;

            CircleGrid.Rotation = fValue;

            fMeteorTimer -= elapsedTime;
            // Meteors spawn every 0.25 to 1 seconds while fewer than 50 exist.
            if (GameWorld != null && fMeteorTimer <= 0 && Meteor.Count < 50)
            {
                GameActor gaMeteor = new Meteor();
                GameWorld.AddToWorld(gaMeteor);
                fMeteorTimer = GameWorld.Random.RandomFloat(0.25f, 1.0f);
            }

            Vector3 deltaPos = DestPosition - CurrPosition;
            Vector3 deltaLook = DestLookAt - CurrLookAt;

            float fDistance = deltaPos.Length();
            float fLookDistance = deltaLook.Length();
            float fFOVDiff = DestXFOV - CurrXFOV;


            if (fDistance > 0)
            {
                // The step is capped at the remaining distance, so the camera never overshoots. At
                // 60 frames per second and speed 1, it moves about 16.7 units a frame.
                float fMove = System.Math.Min(Math.Abs(fDistance), 1000.0f * elapsedTime * CamPosSpeed);
                CurrPosition += (gxTrig.SafeNormalize(deltaPos) * fMove);
            }
            if (fLookDistance > 0)
            {
                float fLookMove = System.Math.Min(Math.Abs(fLookDistance), 1000.0f * elapsedTime * CamLookSpeed);
                CurrLookAt += (gxTrig.SafeNormalize(deltaLook) * fLookMove);
            }

            // Field of view only widens toward DestXFOV. The step is the difference times elapsed
            // time, capped at 20 degrees per second; for example, a 10-degree gap over 0.1 s moves
            // 1 degree.
            if (fFOVDiff > 0)
            {
                float fMove = System.Math.Min(Math.Abs(fFOVDiff * elapsedTime), 20 * elapsedTime);
                CurrXFOV += ((float)Math.Sign(fFOVDiff)) * fMove;
            }


            View.XFOV = MathHelper.ToRadians(CurrXFOV);
            View.ViewMatrix = Matrix.CreateLookAt(CurrPosition, CurrLookAt, Vector3.Up);

            // The camera's up and forward vectors are published to GameData from the inverse view
            // matrix.
            GameFSM.Singleton.GameData.CameraUp = View.InverseViewMatrix.Up;
            GameFSM.Singleton.GameData.CameraForward = View.InverseViewMatrix.Forward;

            if (GameWorld != null)
                GameWorld.Tick(elapsedTime);

            if (cheneyStar != null && AttachCheneyToCamera)
            {
                // Keeps the star 850 units straight ahead of the camera.
                cheneyStar.Transform.Position = CurrPosition + View.InverseViewMatrix.Forward * 850;
            }

            base.OnUpdate(elapsedTime);
        }

        public bool AttachCheneyToCamera = true;

        public override void OnBeginGameDraw(UIDrawContext context)
        {
            GraphicsDevice gd = gxGraphicsDeviceManager.GetGraphicsDevice();
            gd.Viewport = View.Viewport;
            // Clears to the screen's Color, which the constructor sets to black.
            gd.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, this.Color, 1, 0);

            base.OnBeginGameDraw(context);
        }

        public override void OnGameDraw(float elapsedTime, UIDrawContext context)
        {
            GraphicsDevice gd = gxGraphicsDeviceManager.GetGraphicsDevice();

            if (GameWorld != null)
            {
                GameWorld.Scene.SubmitScene(View);
                View.Render();
            }
        }

    }
}
