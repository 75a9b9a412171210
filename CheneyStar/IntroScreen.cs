// Game
using System.Text;
using LanraZo;
using LanraZo.UI;

// Xna 
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace CheneyStar
{
	public class IntroScreen : FrontendScreen
    {
        /// <summary>
        /// Starting camera position and look-at point; OnEnterScreen raises both afterwards.
        /// </summary>
        private Vector3 k_CamPos = new Vector3(0, 0, -1300.0f);
        private Vector3 k_LookAt = new Vector3(0,1300, 0);

        private gxRandom Rand = new gxRandom();

		private UIGroup titleGroup;
        private ComputerText Iam;
        /// <summary>
        /// Which intro line has been shown: 0 before the first, 1 after the first, and 2 after the
        /// second.
        /// </summary>
        private int iStage = 0;

        private gxTimer timer;
       

        public IntroScreen()
            : base()
        {
            Color = Color.Black;
		}

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            CurrPosition = k_CamPos;
            CurrLookAt = k_LookAt;

            DestPosition = k_CamPos;
            DestLookAt = k_LookAt;

            titleGroup = new UIGroup();
            // Both groups start fully transparent with a white target colour.
            titleGroup.Color = new Color(Color.White, 0);
            titleGroup.DestColor = Color.White;
            Attach(titleGroup);

            HintText hotKeys = new HintText();
            hotKeys.AddHint(HintType.YButton, "Exit");
            titleGroup.Attach(hotKeys);

            var group2 = new UIGroup();
            group2.Color = new Color(Color.White, 0);
            group2.DestColor = Color.White;

            // Text box centred on the screen, 1024 by 256, that shows the two intro lines.
            Iam = new ComputerText("", "UI/Fonts/Negative12_36", new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2, 1024, 256), UIText.Alignment.Center, true);
            Iam.DrawSpriteCarat = true;
            Iam.DrawShadow = true;
            Iam.CaretString = " ";
            group2.Attach(Iam);

            
            Attach(group2);

            timer = new gxTimer();
            timer.Reset(3.00f);
            View.XFOV = MathHelper.ToRadians(60);
            // The view matrix is built from the starting values, before the camera targets are
            // shifted below.
            View.ViewMatrix = Matrix.CreateLookAt(CurrPosition, CurrLookAt, Vector3.Up);

            
            gxEventSystem.Event(new gxEvent("FadeIn"));

            // From the starting values, the destination becomes position (0, 500, -1300) and
            // look-at (0, 1500, -1299). The current look-at jumps to that point at once.
            CurrPosition.Y += 500;

            DestPosition = CurrPosition;
            DestLookAt = CurrPosition;
            DestLookAt.Z += 1;
            DestLookAt.Y += 1000;

            CurrLookAt = DestLookAt;
            CamLookSpeed = 1.0f;
            CamPosSpeed = 1.0f;
        }
        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }
        public override void OnUpdate(float elapsedTime)
        {
            timer.Update(elapsedTime);

            

            // The extra button skips to the title screen at any stage.
            if (ExtraButton1Pressed)
            {
                UIScreenStack.Singleton.SetScreen(new TitleScreen());
            }
            else if (iStage == 0 && timer.Expired)
            {
                var _line = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt, "CHENEY_TAUNT_End_Humanity", "");
                var ev = new gxParamEvent("CheneyCustomLine", _line);
                gxEventSystem.Event(ev);

                Iam.SetText("Humanity will soon end ...");
                timer.Reset(3.00f);
                ++iStage;
            }
            else if (!GameFSM.Singleton.GameData.CheneyTalking && iStage == 1)
            {
                var _line = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt, "CHENEY_FTAUNT_Because_01", "");
                var ev = new gxParamEvent("CheneyCustomLine", _line);
                gxEventSystem.Event(ev);

                Iam.SetText("BECAUSE ...");
                timer.Reset(3.00f);
                ++iStage;
            }
            else if (!GameFSM.Singleton.GameData.CheneyTalking && iStage == 2)
            {
                UIScreenStack.Singleton.SetScreen(new TitleScreen());
            }


            // base.OnUpdate runs every frame, after any screen change has been requested.
            base.OnUpdate(elapsedTime);
		}
	}
}
