// ============================================================================================================
// ============================================================================================================
using LanraZo.UI;


namespace CheneyStar
{
    // ============================================================================================================
    // ============================================================================================================
    public class HUD : UIGroup
    {
        /// <summary>
        /// Counts down how long the current message stays up. ShowMessage resets it to five
        /// seconds, and OnUpdate advances it only while the message is visible.
        /// </summary>
        public LanraZo.gxTimer MessageTimer = new LanraZo.gxTimer();
        public UIImage HUD_Top;
        public UIImage HUD_Bottom;
        public UIImage HUD_THREATLEVELTEXT;
        public HUDMeter HUD_THREATLEVELMETER;
        public HUDRadar HUD_Radar;
        public HUDBombMeter HUD_BOMBMETER;
        public HUDEnergyMeter HUD_ENERGYMETER;
        public HUDPlayerLives HUD_PLAYERLIVES;
        public HUDEnergyBonus HUD_ENERGYBONUS;
        public HUDPickup HUD_Pickup;
        public UIText HUD_Score;
        public UIText HUD_Bombs;
        public UIText HUD_PlayerLives;
        public UIText HUD_Chain;
        public UIText HUD_Message;
        public ComputerData HUD_HAX;
        // ============================================================================================================
        public HUD()
        {
            // Layout is 1280 pixels wide. The top banner sits at y 0 and the bottom banner at y
            // 464, each 256 tall, so the bottom banner ends at 720. The banners and the threat
            // label draw additively.
            HUD_Top = new UIImage("ui/textures/HUD2/banner_top", new Microsoft.Xna.Framework.Rectangle(0, 0, 1280, 256));
            HUD_Top.BlendMode = Microsoft.Xna.Framework.Graphics.SpriteBlendMode.Additive;
            
            HUD_Bottom = new UIImage("ui/textures/HUD2/banner_bot", new Microsoft.Xna.Framework.Rectangle(0, 464, 1280, 256));
            HUD_Bottom.BlendMode = Microsoft.Xna.Framework.Graphics.SpriteBlendMode.Additive;

            HUD_THREATLEVELTEXT = new UIImage("ui/textures/HUD2/blue_threat_label", new Microsoft.Xna.Framework.Rectangle(135, 570, 256, 128));
            HUD_THREATLEVELTEXT.BlendMode = Microsoft.Xna.Framework.Graphics.SpriteBlendMode.Additive;

            HUD_THREATLEVELMETER = new HUDMeter("ui/textures/HUD2/blue_big_tic_01", "ui/textures/HUD2/blue_big_tic_02");

            // Ten zeros match the ten-digit D010 format that OnUpdate writes, so the score keeps
            // the same width from the first frame.
            HUD_Score = new LanraZo.UI.UIText("0000000000", "ui/fonts/BMachine_12", new Microsoft.Xna.Framework.Rectangle(LanraZo.UI.UIComponent.ScreenSafeArea.X + 5, 83, 200, 200), UIText.Alignment.Left);

            HUD_PLAYERLIVES = new HUDPlayerLives();
            HUD_ENERGYBONUS = new HUDEnergyBonus();
            HUD_BOMBMETER = new HUDBombMeter();
            HUD_ENERGYMETER = new HUDEnergyMeter();
            HUD_Pickup = new HUDPickup();
            HUD_Radar = new HUDRadar();
            // Anchored 100 pixels left of the safe area's right edge and right-aligned. The text
            // starts as transparent white and hidden until ShowMessage is called.
            HUD_Message = new LanraZo.UI.UIText("", "ui/fonts/BMachine_8", new Microsoft.Xna.Framework.Rectangle(LanraZo.UI.UIComponent.ScreenSafeArea.X + LanraZo.UI.UIComponent.ScreenSafeArea.Width - 100, 83, 200, 300), UIText.Alignment.Right);
            HUD_Message.Color = new Microsoft.Xna.Framework.Color(255, 255, 255, 0);
            HUD_Message.Visible = false;
            // Placed 80 pixels in from the bottom-right corner of the safe area. It stays empty
            // until a chain count above one is reported.
            HUD_Chain = new LanraZo.UI.UIText("", "ui/fonts/FragileBombers_32", new Microsoft.Xna.Framework.Rectangle(LanraZo.UI.UIComponent.ScreenSafeArea.X + LanraZo.UI.UIComponent.ScreenSafeArea.Width - 80, LanraZo.UI.UIComponent.ScreenSafeArea.Y + LanraZo.UI.UIComponent.ScreenSafeArea.Height - 80, 100, 100));

            // Built from the game world's shared Random. Emission starts off, and OnUpdate copies
            // the Hax flag into it every frame.
            HUD_HAX = new ComputerData(GameFSM.Singleton.GameWorld.Random);
            HUD_HAX.bEmit = false;

            Attach(HUD_Top);
            Attach(HUD_Bottom);
            Attach(HUD_PLAYERLIVES);
            Attach(HUD_ENERGYBONUS);
            Attach(HUD_BOMBMETER);
            Attach(HUD_ENERGYMETER);
            Attach(HUD_Pickup);
            
            Attach(HUD_Score);
            Attach(HUD_Chain);
            Attach(HUD_Message);
            Attach(HUD_THREATLEVELTEXT);
            Attach(HUD_THREATLEVELMETER);
            Attach(HUD_HAX);

            Attach(HUD_Radar);
        }
        // ============================================================================================================
        ~HUD() { }
        // ============================================================================================================
        public override void OnAttached()
        {
            // Subscriptions are tied to attachment. Each event registered here has a matching
            // unregister in OnDetached, so a detached HUD stops reacting. A new event must be
            // added to both lists.
            LanraZo.gxEventSystem.RegisterEvent("AddChain", OnAddChain);
            LanraZo.gxEventSystem.RegisterEvent("ResetChain", OnResetChain);
            LanraZo.gxEventSystem.RegisterEvent("HarvesterDetected", OnHarvesterDetected);
            LanraZo.gxEventSystem.RegisterEvent("InterceptorDetected", OnInterceptorDetected);
            LanraZo.gxEventSystem.RegisterEvent("MitePodDetected", OnMitePodDetected);
            LanraZo.gxEventSystem.RegisterEvent("RoverDetected", OnRoverDetected);
            LanraZo.gxEventSystem.RegisterEvent("ExtraLife", OnExtraLife);
            LanraZo.gxEventSystem.RegisterEvent("BonusFound", OnBonusFound);
            LanraZo.gxEventSystem.RegisterEvent("EnergyFound", OnEnergyFound);
            base.OnAttached();
        }
        // ============================================================================================================
        public override void OnDetached()
        {
            // Must mirror OnAttached with the same names and handlers. Otherwise handlers stay
            // registered after the HUD is removed.
            LanraZo.gxEventSystem.UnregisterEvent("AddChain", OnAddChain);
            LanraZo.gxEventSystem.UnregisterEvent("ResetChain", OnResetChain);
            LanraZo.gxEventSystem.UnregisterEvent("HarvesterDetected", OnHarvesterDetected);
            LanraZo.gxEventSystem.UnregisterEvent("InterceptorDetected", OnInterceptorDetected);
            LanraZo.gxEventSystem.UnregisterEvent("MitePodDetected", OnMitePodDetected);
            LanraZo.gxEventSystem.UnregisterEvent("RoverDetected", OnRoverDetected);
            LanraZo.gxEventSystem.UnregisterEvent("ExtraLife", OnExtraLife);
            LanraZo.gxEventSystem.UnregisterEvent("BonusFound", OnBonusFound);
            LanraZo.gxEventSystem.UnregisterEvent("EnergyFound", OnEnergyFound);
            base.OnDetached();
        }
        // ============================================================================================================
        public void ShowMessage(string message)
        {
            // Each new message replaces the previous one and restarts the full five seconds. Its
            // target color is set back to opaque white, and the alert cue plays every time.
            HUD_Message.Text = message;
            HUD_Message.Visible = true;
            HUD_Message.DestColor = Microsoft.Xna.Framework.Color.White;
            MessageTimer.Reset(5.0f);
            LanraZo.gxSound.PlayCue("SFX_UI_Alert");
        }
        // ============================================================================================================
        public override void OnUpdate(float elapsedTime)
        {
            // The timer advances only while a message is shown. A hidden message leaves it
            // untouched until the next ShowMessage resets it.
            if (HUD_Message.Visible)
            {
                MessageTimer.Update(elapsedTime);
                // In the last second the target color becomes transparent white, and at expiry the
                // text is hidden. A message shown at t=0 turns transparent from t=4 and is hidden
                // at t=5.
                if (MessageTimer.TimeLeft < 1.0f)
                {
                    HUD_Message.DestColor = new Microsoft.Xna.Framework.Color(255, 255, 255, 0);
                }

                if (MessageTimer.Expired == true)
                {
                    HUD_Message.Visible = false;
                }
            }
            // Copied every frame, so the effect follows the Hax flag without needing an event.
            HUD_HAX.bEmit = GameFSM.Singleton.GameData.Hax;

            // Pads the score to ten digits with leading zeros, so 1234 becomes 0000001234.
            HUD_Score.Text = string.Format("{0:D010}", GameFSM.Singleton.GameData.Score);
            base.OnUpdate(elapsedTime);
        }
        // ============================================================================================================
        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            // Adds nothing to the base drawing.
            base.OnDraw(elapsedTime, context);
        }
        // ============================================================================================================
        // ============================================================================================================
        private void OnAddChain(LanraZo.gxEvent ev)
        {
            // A count of 3 shows "CHAIN x3". A count of 1 or less leaves whatever text is already
            // there.
            if (GameFSM.Singleton.GameData.ChainCounter > 1)
            {
                string strChain = string.Format("CHAIN x{0}", GameFSM.Singleton.GameData.ChainCounter);
                HUD_Chain.Text = strChain;
            }
        }
        // ============================================================================================================
        private void OnResetChain(LanraZo.gxEvent ev)
        {
            // An empty string blanks the chain display until the next AddChain with a count above
            // one.
            HUD_Chain.Text = "";
        }
        // ============================================================================================================
        private void OnHarvesterDetected(LanraZo.gxEvent ev)
        {
            // Each detection and pickup handler only forwards a fixed string to ShowMessage, which
            // restarts the timer and plays the alert.
            ShowMessage("Harvester Detected");
        }
        // ============================================================================================================
        private void OnInterceptorDetected(LanraZo.gxEvent ev)
        {
            ShowMessage("Interceptor Detected");
        }
        // ============================================================================================================
        private void OnMitePodDetected(LanraZo.gxEvent ev)
        {
            ShowMessage("MitePod Detected");
        }
        // ============================================================================================================
        private void OnBonusFound(LanraZo.gxEvent ev)
        {
            ShowMessage("Mystery Bonus!!!");
        }
        // ============================================================================================================
        private void OnEnergyFound(LanraZo.gxEvent ev)
        {
            ShowMessage("Energy Upgrade!");
        }
        // ============================================================================================================
        private void OnRoverDetected(LanraZo.gxEvent ev)
        {
            ShowMessage("Rover Detected");
        }
        // ============================================================================================================
        private void OnExtraLife(LanraZo.gxEvent ev)
        {
            ShowMessage("Extra Chance!!!");
        }
    }
}
