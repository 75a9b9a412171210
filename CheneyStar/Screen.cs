/*
 * A screen base that reads the local pad and draws in two passes, plus an SFX debug screen built
 * on it. The direction properties combine d-pad presses with left-stick deflection. Draw picks the
 * UI pass or the game pass from the context: the UI pass draws the screen and then its children,
 * and the game pass wraps OnGameDraw in a clear, a sprite batch begin and an end. The SFX screen
 * steps an index through the SFX factory, plays the chosen sound at the origin next to an
 * asteroid, and moves a camera along Z with the stick.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using gxMediaManager = LanraZo.gxContentManager;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class Screen : UIScreen
    {
        gxGamePad gamepad;

        public Screen()
        {
            Color = Color.Black;
            this.Clear = false;
        }

        public gxGamePad LocalGamePad
        {
            // Returns pad 0 of the shared pad list, looked up on every access.
            get { return gxGamePads.Singleton[0]; }
        }

        public bool UpPressed
        {
            get
            {
                // The stick counts only while LeftThumbStickPressed is set, with a deflection of
                // 0.01 or more toward the direction. The other three directions follow the same
                // rule.
                if (LocalGamePad.UpPressed ||
                    (LocalGamePad.ThumbSticks.Left.Amount.Y >= 0.01f && LocalGamePad.LeftThumbStickPressed))
                    return true;
                return false;
            }
        }

        public bool DownPressed
        {
            get
            {
                if (LocalGamePad.DownPressed ||
                    (LocalGamePad.ThumbSticks.Left.Amount.Y <= -0.01f && LocalGamePad.LeftThumbStickPressed))
                    return true;
                return false;
            }
        }

        public bool LeftPressed
        {
            get
            {
                if (LocalGamePad.LeftPressed ||
                    (LocalGamePad.ThumbSticks.Left.Amount.X <= -0.01f && LocalGamePad.LeftThumbStickPressed))
                    return true;
                return false;
            }
        }

        public bool RightPressed
        {
            get
            {
                if (LocalGamePad.RightPressed ||
                    (LocalGamePad.ThumbSticks.Left.Amount.X >= 0.01f && LocalGamePad.LeftThumbStickPressed))
                    return true;
                return false;
            }
        }

        public bool StartPressed
        {
            get
            {
                // A also counts as Start here, so StartPressed and SelectPressed are both true on
                // an A press.
                if (LocalGamePad.APressed || LocalGamePad.StartPressed)
                    return true;
                return false;
            }
        }
        public bool SelectPressed
        {
            get
            {
                if (LocalGamePad.APressed)
                    return true;
                return false;
            }
        }

        public bool BackPressed
        {
            get
            {
                if (LocalGamePad.BPressed)
                    return true;
                return false;
            }
        }
        public bool ExtraButton1Pressed
        {
            get
            {
                if (LocalGamePad.YPressed)
                    return true;
                return false;
            }
        }

        public bool ExtraButton2Pressed
        {
            get
            {
                if (LocalGamePad.XPressed)
                    return true;
                return false;
            }
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            base.OnUpdate(elapsedTime);
        }

        public virtual void OnBeginGameDraw(UIDrawContext context)
        {
            GraphicsDevice g = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;
            // Clears colour to the screen's Color and depth to 1, with stencil 0, before the game
            // pass draws.
            g.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, this.Color, 1f, 0);

            // The Begin here and the End in OnEndGameDraw bracket OnGameDraw, and overrides must
            // keep that pair.
            context.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
        }

        public virtual void OnEndGameDraw(UIDrawContext context)
        {
            context.SpriteBatch.End();
        }
        public virtual void OnGameDraw(float elapsedTime, UIDrawContext context)
        { }

        public override void Draw(float elapsedTime, UIDrawContext context)
        {
            // Each pass draws only when Visible. In the UI pass the screen draws before its
            // children, and the game pass draws no children.
            if (context.CalledFrom == UIDrawContext.CalledFromType.UI)
            {
                if (Visible)
                {
                    this.OnBeginDraw(context);
                    this.OnDraw(elapsedTime, context);

                    foreach (UIComponent child in Children)
                        child.Draw(elapsedTime, context);

                    this.OnEndDraw(context);
                }
            }
            else
            {
                if (Visible)
                {
                    this.OnBeginGameDraw(context);
                    this.OnGameDraw(elapsedTime, context);
                    this.OnEndGameDraw(context);
                }
            }
        }
    }

    public class DebugSFXScreen : Screen
    {
        public UIViewport Viewport;
        public UIText HUD_SFX;
        public UIText HUD_CAMERA;
        /// <summary>
        /// Index into the SFX factory. The left and right handling clamps it to 0 through
        /// SFXDictionary.Count - 1.
        /// </summary>
        public int iSFX;

        /// <summary>
        /// Camera distance along Z, held between 100 and 1000.
        /// </summary>
        public float fY = 100f;

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            Color = Color.Black;
            HUD_SFX = new UIText("Foobar", "ui/fonts/Negative12_18", new Rectangle(640, 50, 200, 200), UIText.Alignment.Center);
            HUD_CAMERA = new UIText("Foobar", "ui/fonts/Negative12_18", new Rectangle(640, 80, 200, 200), UIText.Alignment.Center);

            Viewport = new UIViewport();
                                    
            this.Attach(HUD_SFX);
            this.Attach(HUD_CAMERA);

            // The world is emptied and the particle manager added back before the base enter runs
            // and the asteroid is placed at the origin at scale 20.
            GameFSM.Singleton.GameWorld.Clear();
            GameFSM.Singleton.GameWorld.AddToWorld(gxParticleManager.Singleton());

            base.OnEnterScreen(lastScreen);

            int key = 0;
            // HUD_SFX shows the index here and the sound's name after each left or right step. It
            // changes only when the key lookup succeeds.
            if (gxSFXFactory.Singleton.GetSFXKeyByIndex(iSFX, out key))
            {
                HUD_SFX.Text = iSFX.ToString();
            }

            gxTrashActor trashAsteroid = new gxTrashActor();
            trashAsteroid.AttachComponent(new gxModelComponent(trashAsteroid, "Objects/Asteroid/asteroid01"));
            trashAsteroid.Transform.Position = Vector3.Zero;
            trashAsteroid.Transform.UniScale = 20;
            
            GameFSM.Singleton.GameWorld.AddToWorld(trashAsteroid);
            
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            GameFSM.Singleton.GameWorld.Clear();
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            // One input branch runs per update, in this order: Start goes to the main menu, A
            // plays, left and right step, then the stick moves the camera. The world ticks on
            // every update whatever was pressed.
            if (LocalGamePad.StartPressed)
            {
                UIScreenStack.Singleton.SetScreen(new MainMenuScreen());
            }
            else if (LocalGamePad.APressed)
            {
                int key = 0;
                if (gxSFXFactory.Singleton.GetSFXKeyByIndex(iSFX, out key))
                {
                    // As on entry, the world is cleared and the particle manager re-added before
                    // each play.
                    GameFSM.Singleton.GameWorld.Clear();
                    GameFSM.Singleton.GameWorld.AddToWorld(gxParticleManager.Singleton());

                    gxSFXActor.CreateSfxActor(GameFSM.Singleton.GameWorld, key, Vector3.Zero, 8.0f);
                }
            }
            else if (LocalGamePad.LeftPressed)
            {
                if (--iSFX < 0) iSFX = 0;
                
                int key = 0;
                if (gxSFXFactory.Singleton.GetSFXKeyByIndex(iSFX, out key))
                {
                    HUD_SFX.Text = gxSFXFactory.Singleton.SFXNames[key];
                }
            }
            else if (LocalGamePad.RightPressed)
            {
                // The index is clamped rather than wrapped at both ends.
                if (++iSFX >= gxSFXFactory.Singleton.SFXDictionary.Count)
                    iSFX = gxSFXFactory.Singleton.SFXDictionary.Count - 1;

                int key = 0;
                if (gxSFXFactory.Singleton.GetSFXKeyByIndex(iSFX, out key))
                {
                    HUD_SFX.Text = gxSFXFactory.Singleton.SFXNames[key];
                }
            }
            else if( LocalGamePad.ThumbSticks.Left.Amount.Y > 0.5f )
            {
                // The camera moves at 300 units per second, so one update of 1/60 s moves it 5
                // units.
                fY += elapsedTime * 300;
                if (fY > 1000) fY = 1000;
                HUD_CAMERA.Text = "CAMZ " + fY.ToString();
            }
            else if (LocalGamePad.ThumbSticks.Left.Amount.Y < -0.5f)
            {
                fY -= elapsedTime * 300;
                if (fY < 100) fY = 100;
                HUD_CAMERA.Text = "CAMZ " + fY.ToString();
            }
         
            GameFSM.Singleton.GameWorld.Tick(elapsedTime);
            base.OnUpdate(elapsedTime);
        }

        public override void OnBeginGameDraw(UIDrawContext context)
        {
            GraphicsDevice g = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;
            g.Viewport = View.Viewport;

            base.OnBeginGameDraw(context);
        }

        public override void OnGameDraw(float elapsedTime, UIDrawContext context)
        {
            GraphicsDevice g = gxGraphicsDeviceManager.GetGraphicsDevice();
            Viewport currView = g.Viewport;

            // Looks from (0, 0, fY) at the origin with Y up, so fY is the camera's distance from
            // the asteroid.
            Viewport.View.ViewMatrix = Matrix.CreateLookAt(new Vector3(0, 0, fY), Vector3.Zero, Vector3.Up);

            // The device viewport is switched to View's for the render, then restored so that
            // later drawing keeps the earlier viewport.
            g.Viewport = View.Viewport;
            GameFSM.Singleton.GameWorld.Scene.SubmitScene(Viewport.View);
            Viewport.View.Render();
            g.Viewport = currView;
        }

    }


}
