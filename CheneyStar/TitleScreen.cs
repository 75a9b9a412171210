/*
 * Runs the title screen sequence. The boss model is placed in front of the camera with a frontend
 * controller. The camera moves back to a fixed pose. A voice line and an "I AM..." caption play,
 * then a construct event starts building the boss. When the boss reports completion, the title
 * group fades in and two more voice lines play. A 3-second timer and three once-only flags set the
 * order of these steps in OnUpdate. Start opens the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanraZo.UI;
using LanraZo;

namespace CheneyStar
{
    public class TitleScreen : FrontendScreen
    {
        /// <summary>
        /// Starts fully transparent; it is faded to white only once the boss is complete.
        /// </summary>
        private UIGroup titleGroup;  // contain all images so we could fade it
        gxRandom Rand = new gxRandom();

        ComputerText Iam;
        /// <summary>
        /// Fixed camera pose the sequence returns to: 1300 units behind the origin, looking up and
        /// forward at a point 1300 units above it.
        /// </summary>
        Vector3 k_CamPos = new Vector3(0, 0, -1300);
        Vector3 k_LookAt = new Vector3(0, 1300, 0);

        float fValue;
        float fValue2;
        float fValue3;

        public TitleScreen()
        {
            this.Color = Color.Black;
        }

        gxTimer timer;
        UIImage title2;
        /// <summary>
        /// Once-only flags that keep each step of the OnUpdate sequence from firing again.
        /// </summary>
        bool bSetIam = false, bSetCompleted = false, bSetConstruct = false;
        //---------------------------------------------------------------------
        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            CurrPosition = k_CamPos;
            CurrLookAt = k_LookAt;

            DestPosition = k_CamPos;
            DestLookAt = k_LookAt;


            titleGroup = new UIGroup();
            titleGroup.Color = new Color(Color.White, 0);
            Attach(titleGroup);

            HintText helpText = new HintText();
            helpText.AddHint(HintType.AButton, "Challenge Me");

            titleGroup.Attach(helpText);

            // title
            UIImage image = new UIImage("UI/Textures/ui_title_cheneystar3",
                new Rectangle(ScreenResolution.Width >> 1, ScreenResolution.Height >> 1, 1280, 320));
            image.BlendMode = SpriteBlendMode.Additive;
            image.CenterOrigin();
            image.Rectangle.Y -= 200;


            title2 = new UIImage("UI/Textures/ui_title_cheneystar2b",
                new Rectangle(ScreenResolution.Width >> 1, (ScreenResolution.Height >> 1) - 200, 1024, 343));
            title2.BlendMode = SpriteBlendMode.Additive;
            title2.Color = new Color(0, 0, 0, 0);
            title2.DestColor = new Color(255, 255, 255, 128);
            title2.CenterOrigin();

            titleGroup.Attach(image);

            UIGroup iamGroup = new UIGroup();
            iamGroup.Color = new Color(Color.White, 0);
            iamGroup.DestColor = Color.White;
            Iam = new ComputerText("", "UI/Fonts/Negative12_36",
                new Rectangle(ScreenResolution.Width >> 1, ScreenResolution.Height >> 1, 1024, 256),
                UIText.Alignment.Center, true);
            Iam.DrawSpriteCarat = true;
            Iam.DrawShadow = true;
            Iam.CaretString = " ";

            iamGroup.Attach(Iam);
            Attach(iamGroup);

            timer = new gxTimer();
            // The 3-second timer drives the intro: the caption step fires once under 2 seconds
            // remain, and the construct step fires when it expires.
            timer.Reset(3.0f);

            AttachCheneyToCamera = false;
            View.XFOV = MathHelper.ToRadians(60.0f);
            View.ViewMatrix = Matrix.CreateLookAt(CurrPosition, CurrLookAt, Vector3.Up);


            cheneyStar = new CheneyStar(GameMode.Normal);
            // The boss's default controller is destroyed and replaced after it is added to the
            // world, so the frontend controller drives it on this screen.
            cheneyStar.Controller.Destroy();
            GameWorld.AddToWorld(cheneyStar);

            cheneyStar.Controller = new CheneyStarController_Frontend(cheneyStar);
            // Computed from k_CamPos, before the branch below may raise the camera: 500 units
            // along the view direction and 20 units down.
            cheneyStar.Transform.Position = CurrPosition + View.InverseViewMatrix.Forward * 500 + View.InverseViewMatrix.Up * -20;

            cheneyStar.DisablePhasing = true;

            // Coming back from the main menu keeps the camera at the fixed pose and only silences
            // any voices still playing.
            if (lastScreen is MainMenuScreen)
            {
                gxEventSystem.Event(new gxEvent("ForceStopVoices"));
            }
            else
            {
                if (!(lastScreen is IntroScreen))
                    gxEventSystem.Event(new gxEvent("FadeIn"));

                // On other entries the camera starts 500 units higher, looking almost straight up.
                // The caption step later sets the fixed pose as its destination, which makes the
                // camera sweep down.
                CurrPosition.Y += 500;
                DestPosition = CurrPosition;
                DestLookAt = CurrPosition;
                DestLookAt.Z += 1;
                DestLookAt.Y += 1000;
                CurrLookAt = DestLookAt;
            }

            CamLookSpeed = 1;
            CamPosSpeed = 1;
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            cheneyStar.Destroy();
            GameWorld.RemoveFromWorld(cheneyStar);
            base.OnExitScreen(nextScreen);
        }
        public override void OnUpdate(float elapsedTime)
        {
            timer.Update(elapsedTime);

            // Checked first, so once the boss is complete the timer branches below no longer run.
            // Resetting the timer to 0 just marks it expired.
            if (cheneyStar.IsCompleted && !bSetCompleted)
            {
                bSetCompleted = true;
                Iam.SetText("");
                titleGroup.DestColor = Color.White;
                timer.Reset(0.0f);
                VoiceOfCheneyStar.CheneyLine line = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt, "VOICE_i_am_cheneystar2", "", 1.0f);

                gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", line));
                VoiceOfCheneyStar.CheneyLine line2 = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt, "CHENEY_LAUGH_01", "");
                gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", line2));
            }
            else if (!bSetConstruct && timer.Expired)
            {
                gxEventSystem.Event(new gxEvent("CheneyConstruct"));
                bSetConstruct = true;
            }
            else if (!timer.Expired && timer.TimeLeft < 2.0f && !bSetIam)
            {
                DestLookAt = k_LookAt;
                DestPosition = k_CamPos;

                gxGamePads.Singleton.ClearUsedControllers();

                VoiceOfCheneyStar.CheneyLine line = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt, "VOICE_i_am_cheneystar", "");

                gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", line));

                Iam.SetText("I AM...");

                bSetIam = true;
            }

            // Start opens the main menu at any point in the sequence and raises the
            // ChallengeCheney event.
            if (StartPressed)
            {
                UIScreenStack.Singleton.SetScreen(new MainMenuScreen());
                gxEventSystem.Event(new gxEvent("ChallengeCheney"));
            }

            base.OnUpdate(elapsedTime);
        }
    }
}
