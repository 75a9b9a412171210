/*
 * Title screen for the bonus minigame. On entry it builds a layered animated background, a
 * blinking prompt and a hint bar, and starts the minigame music. OnUpdate is a two-phase state
 * machine keyed on bDone: it first waits for input, then lets DoneTimer run out before switching
 * screens. OnExitScreen stops the music it started, so leaving by either route silences it.
 */
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    public class FENTARO_Title : ExtrasScreen
    {
        /// <summary>
        /// Title screen of the bonus minigame; Start or Select launches FENTARO_Game after a 3 second
        /// delay.
        /// </summary>
        UIBlinkText text;
        /// <summary>
        /// Holds the music cue started on entry so OnExitScreen can stop it.
        /// </summary>
        Cue Music;
        /// <summary>
        /// Runs only after bDone is set. Its 3-unit countdown is the pause between the confirm
        /// press and the game starting.
        /// </summary>
        gxTimer DoneTimer = new gxTimer(3f);
        /// <summary>
        /// Once true, further button presses are ignored and only the countdown runs.
        /// </summary>
        bool bDone = false;

        public FENTARO_Title() { }

        //------------------------------------------
        public override void OnEnterScreen(UIScreen lastScreen)
        {
            // Raises ForceStopVoices before anything else so other voice audio does not carry over
            // onto this screen.
            gxEventSystem.Event(new gxEvent("ForceStopVoices"));
            // Create a background pan for the intro movie
            base.OnEnterScreen(lastScreen);


            // The first layer is larger than the screen and offset, so its wobble between the two
            // rectangles moves it without exposing the edges.
            UIWobbleImage newBG = new UIWobbleImage("UI\\Textures\\FENTARO\\ui_fentaro_title", new Rectangle(
                LanraZo.UI.UIComponent.ScreenResolution.X - 150,
                LanraZo.UI.UIComponent.ScreenResolution.Y - 70,
                LanraZo.UI.UIComponent.ScreenResolution.Width + 150,
                LanraZo.UI.UIComponent.ScreenResolution.Height + 150), new Rectangle(
                LanraZo.UI.UIComponent.ScreenResolution.X,
                LanraZo.UI.UIComponent.ScreenResolution.Y - 70,
                LanraZo.UI.UIComponent.ScreenResolution.Width + 150,
                LanraZo.UI.UIComponent.ScreenResolution.Height + 150));

            UIWobbleImage newBG2 = new UIWobbleImage("UI\\Textures\\FENTARO\\ui_fentaro_title2", LanraZo.UI.UIComponent.ScreenResolution,
                new Rectangle(
                LanraZo.UI.UIComponent.ScreenResolution.X,
                LanraZo.UI.UIComponent.ScreenResolution.Y,
                LanraZo.UI.UIComponent.ScreenResolution.Width + 130,
                LanraZo.UI.UIComponent.ScreenResolution.Height + 130));

            UIImage newVolcanoImage = new UIImage("UI\\Textures\\FENTARO\\ui_fentaro_title3", LanraZo.UI.UIComponent.ScreenResolution);

            // Each layer starts at black or fully transparent and has DestColor white, fading the
            // title in from darkness.
            newBG.Color = Color.Black;
            newBG.DestColor = Color.White;
            newBG.WobbleRate = 0.25f;
            this.Attach(newBG);

            newBG2.Color = new Color(0, 0, 0, 0);
            newBG2.DestColor = Color.White;
            newBG2.WobbleRate = 0.5f;
            this.Attach(newBG2);

            newVolcanoImage.Color = new Color(0, 0, 0, 0);
            newVolcanoImage.DestColor = Color.White;

            this.Attach(newVolcanoImage);

            // The prompt is placed at fixed pixel coordinates rather than relative to
            // ScreenResolution.
            text = new UIBlinkText("PRESS START", "UI\\Fonts\\FreeK_24", new Rectangle(820, 450, 500, 500));
            text.DrawShadow = true;
            Attach(text);

            var hi = new HintText();
            // The same button is labelled Exit when this screen was opened from the extras menu
            // and Skip otherwise. Either way it leads to TitleScreen in OnUpdate.
            if (FromExtrasMenu)
                hi.AddHint(HintType.YButton, "Exit");
            else
                hi.AddHint(HintType.YButton, "Skip");
            Attach(hi);

            Music = gxSound.Play("MUSIC_FENTARO_01");
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            // Stops the cue only if it still exists and is playing, then drops the reference.
            if (Music != null && !Music.IsDisposed && !Music.IsStopped)
            {
                Music.Stop(AudioStopOptions.Immediate);
                Music = null;
            }
            base.OnExitScreen(nextScreen);
        }

        //------------------------------------------
        public override void OnUpdate(float elapsedTime)
        {
            if (!bDone)
            {
                if (SelectPressed || StartPressed)
                {
                    // Multiplying BlinkTime by 0.125 makes the prompt blink eight times faster as
                    // confirmation feedback during the wait.
                    text.BlinkTime *= 0.125f;
                    gxSound.PlayCue("SFX_FENTARO_Papi");
                    bDone = true;
                }
                else if (ExtraButton1Pressed)
                {
                    // Leaves straight to the main title screen, with no countdown.
                    UIScreenStack.Singleton.SetScreen(new TitleScreen());
                }
            }
            else
            {
                // Checked only after a confirm press. When the timer expires the minigame replaces
                // this screen.
                DoneTimer.Update(elapsedTime);
                if (DoneTimer.Expired)
                {
                    UIScreenStack.Singleton.SetScreen(new FENTARO_Game());
                }
            }

            base.OnUpdate(elapsedTime);
        }
    }
}
