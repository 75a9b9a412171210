/*
 * HUD strip image drawn through a custom shader driven by the player ship's heading. Each update
 * turns the ship's facing into two angles, scales them to −1..1 and shifts the active axis by 1.
 * The result is stored in FValue and shown as text: the vertical strip uses the Y component and
 * the horizontal strip the X. Draw restarts the sprite batch in immediate mode, passes FValue to
 * the shader and picks technique 0 for vertical strips or 1 for horizontal ones.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class TrackingHUD : UIImage
    {
        public TrackingHUD() : base() { }
        public TrackingHUD(string name, Rectangle rc, bool bVertical, GameWorld world)
            : base(rc)
        {
            SetTexture(name);
            World = world;
            IsVertical = bVertical;

            effect = gxContentManager.GetSingleton().Load<Effect>("Shaders/SpriteBatchTrackingHud");
            Viewport vp = gxGraphicsDeviceManager.GetGraphicsDevice().Viewport;
            Vector2 ViewportSize = new Vector2(vp.Width, vp.Height);
            // The viewport size is only set here at construction, so the shader keeps this size if
            // the viewport changes later.
            effect.Parameters["ViewportSize"].SetValue(ViewportSize);

            Text = new UIText("", "ui/fonts/BMachine_8", rc, UIText.Alignment.Left);
            Attach(Text);
        }
        ~TrackingHUD() { }


        #region Overrides

        public override void OnUpdate(float elapsedTime)
        {
            float vpitch;
            PlayerShip player = GameFSM.Singleton.GameWorld.Player as PlayerShip;
            // Without a player ship, FValue keeps its last value, so the text and shader keep
            // showing the previous heading.
            if (player != null)
            {
                Vector3 npc_dir = player.FaceDir;
                // Pitch and yaw are taken from the way the ship faces.
                gxTrig.GetPitchYawRoll(ref npc_dir, out FValue.X, out FValue.Y, out vpitch);
                // Angles are wrapped to −π..π and then divided by π to give −1..1. For example,
                // π/2 becomes 0.5, and after the +1 shift 1.5, so the active axis spans 0..2 while
                // the other is held at 0.
                FValue.X = MathHelper.WrapAngle(FValue.X);
                FValue.Y = MathHelper.WrapAngle(FValue.Y);

                FValue /= MathHelper.Pi;

                if (IsVertical)
                {
                    FValue.X = 0.0f;
                    FValue.Y += 1.0f;
                }
                else
                {
                    FValue.X += 1.0f;
                    FValue.Y = 0.0f;
                }
            }

            if (IsVertical)
            {
                // The F format with no precision uses the culture's default number of decimal
                // digits.
                Text.Text = string.Format("{0:F}", FValue.Y);
            }
            else
            {
                Text.Text = string.Format("{0:F}", FValue.X);
            }


            base.OnUpdate(elapsedTime);
        }

        public override void OnBeginDraw(UIDrawContext context)
        {
            base.OnBeginDraw(context);
        }

        public override void OnEndDraw(UIDrawContext context)
        {
            base.OnEndDraw(context);
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            // blend color
            if (blendColor && DestColor != Color)
            {
                Color = gxColor.Blend(Color, DestColor, elapsedTime);

                DrawColor.Pop();
                DrawColor.Push(Color);
            }

            if (blendRect && DestRectangle != Rectangle)
            {
                // The rectangle eases toward its destination at four times the elapsed time per
                // frame.
                Rectangle = gx2DMath.BlendRectangleEaseIn(Rectangle, DestRectangle, elapsedTime * 4f);
            }

            if ( Texture != null)
            {

                // The shared batch is ended and restarted in Immediate mode so each Draw goes out
                // at once while the effect pass is active; SaveState restores device state when
                // that batch ends.
                context.SpriteBatch.End();
                context.SpriteBatch.Begin(BlendMode,  SpriteSortMode.Immediate, SaveStateMode.SaveState);

                // Only the first effect parameter receives FValue, so this depends on the shader's
                // parameter order.
                effect.Parameters[0].SetValue(FValue);
                effect.Begin();

                // Technique 0 draws vertical strips and technique 1 horizontal ones, each using
                // its first pass.
                if (IsVertical)
                {
                    effect.Techniques[0].Passes[0].Begin();
                    context.SpriteBatch.Draw(Texture, Rectangle, null, DrawColor.Current, Rotation, Origin, SpriteEffects, 0);
                    effect.Techniques[0].Passes[0].End();
                }
                else
                {
                    effect.Techniques[1].Passes[0].Begin();
                    context.SpriteBatch.Draw(Texture, Rectangle, null, DrawColor.Current, Rotation, Origin, SpriteEffects, 0);
                    effect.Techniques[1].Passes[0].End();
                }



                // The batch is ended before effect.End so the batched draw is flushed while the
                // effect is still active; Begin with no arguments then hands the other UI a fresh
                // default batch.
                context.SpriteBatch.End();
                effect.End();
                context.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            }
        }

        #endregion

        #region Data Members

        private UIText Text;
        private Effect effect;
        private Vector2 FValue = Vector2.Zero;
        private bool IsVertical;
        private  GameWorld World;

        #endregion
    }
}
