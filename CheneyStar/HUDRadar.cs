/*
 * Draws a radar of actor positions as coloured points in a small viewport at the top centre of the
 * screen. Tick runs only while a player exists, and fills a fixed array of 100 point vertices with
 * the colour and world position of each game actor, skipping weapons. OnDraw pauses the HUD sprite
 * batch, swaps in a radar viewport and an orthographic projection, and draws the points with its
 * own shader effect. It then restores the projection, the viewport and the sprite batch, so later
 * HUD drawing is unaffected.
 */
#region Using Statements
using System;
using System.Linq;



using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LanraZo;
using LanraZo.UI;

#endregion

namespace CheneyStar
{
    public struct HUDRadarVertex
    {
        public Vector3 Position;
        public Color Color;
        public float PointSize;

        /// <summary>
        /// The byte offsets follow the field order: the position takes 12 bytes from offset 0, the
        /// packed color 4 bytes from 12, and the point size 4 bytes from 16.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(16, VertexElementFormat.Single, VertexElementUsage.PointSize, 0)
        };

        /// <summary>
        /// Adds up to 20 bytes: 12 for the Vector3, 4 for the packed Color and 4 for the float. It
        /// must match the element offsets above.
        /// </summary>
        public static readonly int VertexSize = 4 * 5;
    }

    public class HUDRadar : UIComponent
    {
        Effect Effect;

        /// <summary>
        /// Fixed capacity of 100. Actors beyond that are not shown on the radar.
        /// </summary>
        HUDRadarVertex[] Vert = new HUDRadarVertex[100];
        /// <summary>
        /// Number of valid entries in Vert for the current frame. It is reset at the start of every
        /// Tick.
        /// </summary>
        int iCount = 0;

        public HUDRadar()
            : base()
        {
        }

        ~HUDRadar()
        {
        }

        public override void OnAttached()
        {
            Effect = gxContentManager.GetSingleton().Load<Effect>("Shaders/SpriteBatchTrackingHud2");

            // Point size is set once here, because Tick rewrites only the colour and position.
            for (int i = 0; i < Vert.Length; ++i)
                Vert[i].PointSize = 5.0f;

            base.OnAttached();
        }

        public override void OnDetached()
        {
            base.OnDetached();
        }

        public override void Tick(float elapsedTime)
        {
            // Resetting the count first means no player, or no actors, leaves nothing to draw.
            iCount = 0;
            if (GameFSM.Singleton.GameWorld.Player != null)
            {
                foreach (gxActor getActor in GameFSM.Singleton.GameWorld.ActorList)
                {
                    if (getActor is Weapon)
                        continue;

                    if (getActor is GameActor)
                    {
                        GameActor pActor = getActor as GameActor;

                        Vert[iCount].Color = pActor.Color;
                        Vert[iCount].Position = pActor.Transform.Position;
                        ++iCount;

                        // protect against overflow for now (pretend this case is temporary)
                        if (iCount >= Vert.GetLength(0))
                            break;
                    }

                }
            }

            base.Tick(elapsedTime);
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            if (iCount > 0)
            {
                // The sprite batch is ended so the raw point draw does not mix with its queued
                // sprites. It is begun again at the end of this block.
                context.SpriteBatch.End();

                Viewport savedViewport = Effect.GraphicsDevice.Viewport;

                Viewport v = savedViewport;
                var safeArea = ScreenSafeArea;
                // A 200 by 100 viewport, centred horizontally and placed 10 pixels below the safe
                // area top. For example, a safe area at X 64 that is 1152 wide gives X = 64 + 576
                // - 100 = 540.
                v.X = safeArea.X + (safeArea.Width >> 1) - 100;
                v.Y = safeArea.Y + (10);
                v.Width = 200;
                v.Height = (100);

                Effect.GraphicsDevice.Viewport = v;

                Matrix savedProj = gxGlobalEffect.Singleton.GlobalEffect.Parameters["ProjectionMatrix"].GetValueMatrix();

                // Maps a 4000 by 4000 unit area around the view onto the small radar viewport.
                // Depth runs from 0 to 10000.
                Matrix proj = Matrix.CreateOrthographic(4000, 4000, 0, 10000.0f);


                // The shared global projection is changed too, and is put back to savedProj after
                // the draw.
                gxGlobalEffect.Singleton.GlobalEffect.Parameters["ProjectionMatrix"].SetValue(proj);
                // MonoGame shares no parameters between effects, so the radar effect gets its own copy.
                Effect.Parameters["ProjectionMatrix"].SetValue(proj);

                Effect.Parameters["Alpha"].SetValue(DrawColor.Current.A / 255.0f);

                Effect.GraphicsDevice.VertexDeclaration = new VertexDeclaration(HUDRadarVertex.VertexElements);


                Effect.Begin(SaveStateMode.SaveState);
                Effect.CurrentTechnique.Passes[0].Begin();

                Effect.GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList,
                                      Vert, 0,
                                      iCount);

                Effect.CurrentTechnique.Passes[0].End();
                Effect.End();


                gxGlobalEffect.Singleton.GlobalEffect.Parameters["ProjectionMatrix"].SetValue(savedProj);

                Effect.GraphicsDevice.Viewport = savedViewport;

                // The batch is restarted with the HUD's own blend mode, so the components drawn
                // after the radar render as before.
                context.SpriteBatch.Begin(context.BlendMode, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            }

            base.OnDraw(elapsedTime, context);
        }
    }
}
