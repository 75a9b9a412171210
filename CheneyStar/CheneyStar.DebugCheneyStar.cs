/*
 * Draws a debug overlay of runtime counters and state text each frame: event registrations,
 * collision rejection counts, the game FSM state and invasion level, the AI state and orientation
 * vectors of the player and the Cheney actor, the view axes, and per-type actor counts. The
 * component learns which player, view and Cheney actor to describe only through four event-system
 * handlers. Initialize registers these handlers and Dispose removes them. LoadContent creates the
 * sprite batch and font, and runs again after every graphics device reset. Draw uses the sprite
 * batch without a null check, so LoadContent must have run first.
 */
#region Using Statements
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;
using LanraZo.UI;
#endregion

namespace CheneyStar
{
    /// <summary>
    /// Game component that holds the debug overlay's references. It is fed by events rather than by
    /// looking up the world itself.
    /// </summary>
    public class DebugCheneyStar : DrawableGameComponent
    {

        private bool bRegisteredMessages = false;

        private SpriteBatch spriteBatch;

        /// <summary>
        /// Kept only for the constructor's null check. Draw reads game state through
        /// GameFSM.Singleton instead.
        /// </summary>
        private CheneyGame cheneyGame;

        /// <summary>
        /// The Cheney actor currently reported on. It is set and cleared by the add and remove
        /// handlers, and is null until the first add event arrives.
        /// </summary>
        private CheneyStar cheneyStar;

        /// <summary>
        /// The player ship and its view arrive together from the RegisterPlayer event and are
        /// cleared together on UnregisterPlayer.
        /// </summary>
        private PlayerShip player;
        private SpriteFont spriteFont;

        private gxView view;

        public DebugCheneyStar(CheneyGame game) : base(game)
        {
            cheneyGame = game;
            if (game == null)
                throw new ArgumentNullException("game");
        }

        public override void Initialize()
        {
            base.Initialize();
            // After a device reset the sprite batch is rebuilt by GraphicsDevice_DeviceReset.
            // Without that, Draw would keep using a batch tied to the old device.
            GraphicsDevice.DeviceReset += new EventHandler<EventArgs>(GraphicsDevice_DeviceReset);

            // The event names are matched as strings, so they must be spelled exactly as the
            // senders spell them, including "CheneyRemovedToWorld".
            gxEventSystem.RegisterEvent("CheneyAddedToWorld", OnCheneyAddedToWorld);
            gxEventSystem.RegisterEvent("CheneyRemovedToWorld", OnCheneyRemovedToWorld);

            gxEventSystem.RegisterEvent("RegisterPlayer", OnRegisterPlayer);
            gxEventSystem.RegisterEvent("UnregisterPlayer", OnUnregisterPlayer);
        }
        /// <summary>
        /// Handlers are removed only on an explicit dispose. This keeps the event system from
        /// calling back into a disposed component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                gxEventSystem.UnregisterEvent("CheneyAddedToWorld", OnCheneyAddedToWorld);
                gxEventSystem.UnregisterEvent("CheneyRemovedToWorld", OnCheneyRemovedToWorld);

                gxEventSystem.UnregisterEvent("RegisterPlayer", OnRegisterPlayer);
                gxEventSystem.UnregisterEvent("UnregisterPlayer", OnUnregisterPlayer);
            }
            base.Dispose(disposing);
        }
        private void GraphicsDevice_DeviceReset(object sender, EventArgs e)
        {
            // Unload comes before load so the old sprite batch reference is dropped before a new
            // one is created for the reset device.
            UnloadContent();
            LoadContent();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            if (!bRegisteredMessages)
            {
                bRegisteredMessages = true;
            }

            // The font comes from the shared content manager singleton, so repeated loads after
            // device resets go through that one manager.
            spriteFont = gxContentManager.GetSingleton().Load<SpriteFont>("UI/Fonts/Default");
        }

        protected override void UnloadContent()
        {
            spriteBatch = null;

            if (bRegisteredMessages)
            {
                bRegisteredMessages = false;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// Text is laid out in one column at x = 600, starting at the safe area top. Y then
        /// advances by 60, 60, 60, 90 and 80, whether or not a block was drawn, so each block keeps
        /// a fixed slot. For example, with a safe area Y of 30, the rows start at 30, 90, 150, 210,
        /// 300 and 380.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            Vector2 targetV = new Vector2(600, UIComponent.ScreenSafeArea.Y);

            // With no game FSM, only an empty Begin/End pair runs.
            if (GameFSM.Singleton != null)
            {
                string text = String.Format("Game Event Counter: {0}",
                    gxEventSystem.EventRegCount());

                spriteBatch.DrawString(spriteFont, text, targetV, Color.White);

                targetV.Y += 60;

                text = String.Format("Collision: Early:{0}, Pred:{1} Full:{2}",
                    CollisionSystemBrute.EarlyRejection,
                    CollisionSystemBrute.PredRejection,
                    CollisionSystemBrute.NumChecked);

                spriteBatch.DrawString(spriteFont, text, targetV, Color.White);

                targetV.Y += 60;

                text = String.Format("Game State: {0}, Invasion Level: {1} [{2}]",
                    GameFSM.Singleton.State.GetType().Name,
                    GameFSM.Singleton.GameData.InvasionLevel,
                    GameFSM.Singleton.GameData.InvasionTimer);

                spriteBatch.DrawString(spriteFont, text, targetV, Color.White);

                targetV.Y += 60;

                // The FSM state is checked for null before GetType is called on it. A player
                // without an AI controller shows nothing, but its slot is still reserved.
                if (player != null && player.Controller is GameAIController
                    && (player.Controller as GameAIController).FSM.State != null)
                {
                    text = String.Format
                        ("Player State: {0}, Velocity: {1}\n Forward: {2} \n Up: {3}",
                    (player.Controller as GameAIController).FSM.State.GetType().Name,
                    player.Velocity.Length(),
                    gxStringizer.FromVector3(player.Transform.Matrix.Forward),
                    gxStringizer.FromVector3(player.Transform.Matrix.Up));


                    spriteBatch.DrawString(spriteFont, text, targetV, Color.White);
                }
                targetV.Y += 90;

                if (cheneyStar != null && cheneyStar.Controller is GameAIController
                    && (cheneyStar.Controller as GameAIController).FSM.State != null)
                {
                    text = String.Format
                       ("Cheney State: {0}, Velocity: {1}\n FaceDir: {2} DestFaceDir: {3} \n Forward: {4} \n Up: {5}",
                    (cheneyStar.Controller as GameAIController).FSM.State.GetType().Name,
                    cheneyStar.Velocity.Length(),
                    gxStringizer.FromVector3(cheneyStar.FaceDir),
                    gxStringizer.FromVector3(cheneyStar.DestFaceDir),
                    gxStringizer.FromVector3(cheneyStar.Transform.Matrix.Forward),
                    gxStringizer.FromVector3(cheneyStar.Transform.Matrix.Up));


                    spriteBatch.DrawString(spriteFont, text, targetV, Color.White);
                }
                targetV.Y += 80;

                if (view != null)
                {
                    text = String.Format
                   ("View: Up: {0} \nForw: {1}  \nRight: {2}", gxStringizer.FromVector3(view.InverseViewMatrix.Up), gxStringizer.FromVector3(view.InverseViewMatrix.Forward), gxStringizer.FromVector3(view.InverseViewMatrix.Right));


                    spriteBatch.DrawString(spriteFont, text, targetV, Color.White);
                }
                // The actor counts go in a second column at the safe area's left edge, 200 pixels
                // below its top.
                targetV = new Vector2(UIComponent.ScreenSafeArea.X, UIComponent.ScreenSafeArea.Y + 200);
                if (view != null)
                {
                    // Reads the collision system as CheneyCollisionSystemBrute for its collider
                    // count, and reads static per-type counters such as Mite.NumMitesInWorld.
                    text = String.Format
                   ("Actors: {0} \nAsteroids: {1} \nHarvesters: {2} \nInterceptors: {3}\nMites: {4}  \nColliders {5}  \nParticles: {6} [{7}]", 
                   GameFSM.Singleton.GameWorld.ActorList.Count, Asteroid.NumAsteroidsInWorld, Harvester.NumHarvestersInWorld, Interceptor.NumInterceptorsInWorld, Mite.NumMitesInWorld, 
                   (gxCollisionComponent.CollisionSystem as CheneyCollisionSystemBrute).ColliderCount, 
                   gxParticleRenderer.ParticleRenderCount, gxParticleRenderer.ParticleRenderCallCount);

                    spriteBatch.DrawString(spriteFont, text, targetV, Color.White);
                }
            }

            spriteBatch.End();
        }


        /// <summary>
        /// The "as" cast means a parameter event carrying something other than a CheneyStar sets
        /// the tracked Cheney to null.
        /// </summary>
        protected void OnCheneyAddedToWorld(gxEvent e)
        {
            if( e is gxParamEvent)
            {
                cheneyStar = (e as gxParamEvent).Parameter as CheneyStar;
            }
        }

        protected void OnCheneyRemovedToWorld(gxEvent e)
        {
            // Only the Cheney being tracked is cleared. Removing any other actor leaves the
            // reference unchanged.
            if (e is gxParamEvent && (e as gxParamEvent).Parameter as CheneyStar == cheneyStar)
            {
                cheneyStar = null;
            }
        }
        public void OnRegisterPlayer(gxEvent e)
        {
            // Expects a parameter list with the PlayerShip at index 0 and its gxView at index 1.
            // Lists whose first entry is not a PlayerShip are ignored.
            if (e is gxParamListEvent && (e as gxParamListEvent).Parameters[0] is PlayerShip)
            {
                player = (e as gxParamListEvent).Parameters[0] as PlayerShip;
                view = (e as gxParamListEvent).Parameters[1] as gxView;
            }
        }

        public void OnUnregisterPlayer(gxEvent e)
        {
            // Clears both the player and the view, but only when the unregistered ship is the one
            // being tracked.
            if (e is gxParamListEvent && (e as gxParamListEvent).Parameters[0] as PlayerShip == player)
            {
                player = null;
                view = null;
            }
        }
    }

}
