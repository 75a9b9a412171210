/*
 * Full-screen image shown on a black screen that lasts about three seconds. It fades in while more
 * than one second remains, then fades out over the final second. When the time runs out, or
 * earlier if select is pressed, it moves to one of four screens picked by a random roll.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class JohnnyDeathScreen : Screen
    {
        #region Constructors

        public JohnnyDeathScreen()
        {
            Color = Color.Black;
        }

        #endregion

        #region UIScreen Overrides

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            Image = new UIImage("UI/Textures/ui_johnnydeath", ScreenResolution);

            Attach(Image);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float fElapsed)
        {
            fTime -= fElapsed;
            // While more than one second remains, alpha grows with the time spent fading in. In
            // the last second alpha follows the time left; for example, 0.5 s left gives 127.
            if (fTime > 1.0f)
            {
                fFade += fElapsed;
                Image.Color.A = (byte)(MathHelper.Clamp(fFade, 0, 1) * 255);
            }
            else
            {
                Image.Color.A = (byte)(MathHelper.Clamp(fTime, 0, 1) * 255);
            }

            if (fTime <= 0 || SelectPressed)
            {
                // The roll is split by thresholds: below 25 goes to the first screen, 25–39 to the
                // warning screen, 40–54 to the intro screen, and anything else to the title
                // screen.
                int rnd = GameFSM.Singleton.GameWorld.Random.RollPercentChance();
                if (rnd < 25)
                {
                    UIScreenStack.Singleton.SetScreen(new FENTARO_Title());
                }
                else if (rnd < 40)
                {
                    UIScreenStack.Singleton.SetScreen(new WarningScreen());
                }
                else if (rnd < 55)
                {
                    UIScreenStack.Singleton.SetScreen(new IntroScreen());
                }
                else
                {
                    UIScreenStack.Singleton.SetScreen(new TitleScreen());
                }
            }


            base.OnUpdate(fElapsed);
        }

        #endregion


        #region Data Members
        UIImage Image;
        float fFade;
        gxRandom Rand = new gxRandom();
        float fTime = 3;
        #endregion
    }
}
