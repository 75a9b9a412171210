using System;
using System.Collections.Generic;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CheneyStar
{
	/// <summary>
	/// Play screen: renders one split-screen view per registered player and shows the HUD and level
	/// title text driven by game events.
	/// </summary>
	public class GameScreen : Screen
	{
		public UIViewport Viewport;
		public GameActor Actor;

		public gxOrbitCamera Camera;
		public List<RegisteredPlayer> PlayerList = new List<RegisteredPlayer>();

		public HUD HUD_Group;
		public UIGroup HUD_Group2;
		public ComputerText HUD_AREATEXT;
		public ComputerText HUD_AREASUBTEXT;
		public PulseText HUD_CENTERTEXT;

		public class RegisteredPlayer
		{
			public GameActor GameActor;
			public gxView View;
		
			public RegisteredPlayer(GameActor a, gxView v)
			{
				GameActor = a;
				View = v;
			}
		}
		public bool bExitScreen;
		public bool bQuit;
		public bool bNightmareMode;
		float fCycle1, fVal;
		Rectangle rcAreaText = new Rectangle(UIComponent.ScreenSafeArea.Right - 100, UIComponent.ScreenSafeArea.Bottom - 90, 400, 32);
		Rectangle rcCenteredAreaText = new Rectangle(UIComponent.ScreenSafeArea.X + (UIComponent.ScreenSafeArea.Width >> 1), UIComponent.ScreenSafeArea.Y + (UIComponent.ScreenSafeArea.Height >> 1) - 90, UIComponent.ScreenSafeArea.Width, 32);

		public GameScreen(bool bNightmare)
		{
			Color = Color.Black;
			bNightmareMode = bNightmare;
		}


		public override void OnEnterScreen(UIScreen lastScreen)
		{
			gxEventSystem.Event(new gxEvent("StartingGame"));
			gxEventSystem.Event(new gxEvent("ForceStopVoices"));
			// Both register and unregister events go to one handler, which tells them apart by
			// event name; every event registered here must be unregistered in OnExitScreen.
			gxEventSystem.RegisterEvent("RegisterPlayer", OnRegisterPlayer);
			gxEventSystem.RegisterEvent("UnregisterPlayer", OnRegisterPlayer);
			gxEventSystem.RegisterEvent("StartLevel", OnStartLevel);
			gxEventSystem.RegisterEvent("EndLevel", OnEndLevel);
			gxEventSystem.RegisterEvent("EndGame", OnEndGame);
			gxEventSystem.RegisterEvent("ShowLevelTitle", OnShowLevelTitle);
			gxEventSystem.RegisterEvent("HideLevelTitle", OnHideLevelTitle);

			HUD_Group = new HUD();
			Attach(HUD_Group);
			// The HUD starts fully transparent and fades in when a level starts.
			HUD_Group.Color.A = 0;
			
			// For displaying level title text
			HUD_Group2 = new UIGroup();
			HUD_AREATEXT = new ComputerText("", "ui/fonts/BMachine_18", rcAreaText, UIText.Alignment.Right, true);
			HUD_AREATEXT.DrawSpriteCarat = true;
			HUD_AREATEXT.CaretString = " ";
			HUD_Group2.Attach(HUD_AREATEXT);
			HUD_AREASUBTEXT = new ComputerText("", "ui/fonts/BMachine_12", 
				new Rectangle(UIComponent.ScreenSafeArea.Right - 100, UIComponent.ScreenSafeArea.Bottom - 32, 400, 32), UIText.Alignment.Right,true);
			HUD_AREASUBTEXT.DrawSpriteCarat = true;
			HUD_AREASUBTEXT.CaretString = " ";
			HUD_Group2.Attach(HUD_AREASUBTEXT);
			HUD_CENTERTEXT = new PulseText("", "ui/fonts/BMachine_18", rcCenteredAreaText, UIText.Alignment.Center, true);
			HUD_Group2.Attach(HUD_CENTERTEXT);
			Attach(HUD_Group2);

			base.OnEnterScreen(lastScreen);
		}


		public override void OnExitScreen(UIScreen nextScreen)
		{
			gxEventSystem.UnregisterEvent("RegisterPlayer", OnRegisterPlayer);
			gxEventSystem.UnregisterEvent("UnregisterPlayer", OnRegisterPlayer);
			gxEventSystem.UnregisterEvent("StartLevel", OnStartLevel);
			gxEventSystem.UnregisterEvent("EndLevel", OnEndLevel);
			gxEventSystem.UnregisterEvent("EndGame", OnEndGame);
			gxEventSystem.UnregisterEvent("ShowLevelTitle", OnShowLevelTitle);
			gxEventSystem.UnregisterEvent("HideLevelTitle", OnHideLevelTitle);

			base.OnExitScreen(nextScreen);
		}


		public override void OnUpdate(float elapsedTime)
		{
			// Leaving is deferred to the update loop: the EndGame handler only sets the flag.
			if (bExitScreen)
			{
				if (bQuit)
				{
					UIScreenStack.Singleton.SetScreen(new MainMenuScreen() );
				}
				else
				{
					UIScreenStack.Singleton.SetScreen(new GameOverScreen(this));
				}
				return;
			}

			// While an overlay such as the in-game menu is up, the rest of the update is skipped
			// so the menu cannot be opened twice.
			if (HasOverlay)
			{
				base.OnUpdate(elapsedTime);
				return;
			}

			fCycle1 += elapsedTime * MathHelper.TwoPi * 0.25f;
			fCycle1 = MathHelper.WrapAngle(fCycle1);
			double fVal2 = Math.Sin(fCycle1);

			fVal += elapsedTime * 0.25f; 
			if (fVal > 1.0f)
				fVal = 0.0f;

			if (LocalGamePad.StartPressed || Guide.IsVisible)
				Attach(new InGameMenu(this));
#if DEBUG
			else if (LocalGamePad.BackPressed)
				Attach(new DebugGameMenu(this));
#endif

			base.OnUpdate(elapsedTime);
		}


		public override void OnBeginGameDraw(UIDrawContext context)
		{
			GraphicsDevice graphicsDevice = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;

			graphicsDevice.Viewport = View.Viewport;

			base.OnBeginGameDraw(context);
		}


		public override void OnGameDraw(float elapsedTime, UIDrawContext context)
		{
			GraphicsDevice graphicsDevice = gxGraphicsDeviceManager.GetGraphicsDevice();

			// Each player's view sets the device viewport in turn, so the previous one is restored
			// after all have drawn.
			Viewport oldViewport = graphicsDevice.Viewport;


			foreach (RegisteredPlayer player in PlayerList)
			{
				graphicsDevice.Viewport = player.View.Viewport;
				GameFSM.Singleton.GameWorld.Scene.SubmitScene(player.View);
				player.View.Render();
			}

			graphicsDevice.Viewport = oldViewport;
		}


		public void OnRegisterPlayer(gxEvent e)
		{
			if (e is gxParamListEvent)
			{
				gxParamListEvent ple = e as gxParamListEvent;

				if (ple.EventName == "RegisterPlayer")
				{
					// At most four players are accepted; further registrations are ignored.
					if (ple.Parameters[0] is GameActor && ple.Parameters[1] is gxView && PlayerList.Count < 4)
					{
						PlayerList.Add(new RegisteredPlayer(ple.Parameters[0] as GameActor, ple.Parameters[1] as gxView));
					}
				}
				else
				{
					foreach (RegisteredPlayer player in PlayerList)
					{
						if (player.GameActor == (ple.Parameters[0] as GameActor))
						{
							// Breaking out right after Remove is required; continuing the foreach
							// over a changed list would throw.
							PlayerList.Remove(player);
							break;
						}
					}
				}

				// Layout is rebuilt from a 1280x720 frame: one player gets the whole frame, two
				// get side-by-side 640x720 halves, three or four get 640x360 quarters filled left
				// to right then downward.
				if (PlayerList.Count > 0)
				{
					int iViewWidth = 1280;
					int iViewHeight = 720;
					int iViewX = 0;
					int iViewY = 0;

					switch (PlayerList.Count)
					{
						case 2:
							iViewWidth >>= 1;
							break;
						case 3:
						case 4:
							iViewWidth >>= 1;
							iViewHeight >>= 1;
							break;
					}

					for (int i = 0; i < PlayerList.Count; i++)
					{
						Viewport vp = new Viewport();
						vp.X = iViewX;
						vp.Y = iViewY;
						vp.Width = iViewWidth;
						vp.Height = iViewHeight;
						// The depth range is kept from each view; only the rectangle is replaced.
						vp.MinDepth = PlayerList[i].View.Viewport.MinDepth;
						vp.MaxDepth = PlayerList[i].View.Viewport.MaxDepth;

						PlayerList[i].View.Viewport = vp;

						iViewX += iViewWidth;
						if (iViewX >= 1280)
						{
							iViewX = 0;
							iViewY += iViewHeight;
						}
					}
				}


			}
		}


		public void OnStartLevel(gxEvent e)
		{
			HUD_Group.DestColor = Color.White;

			if (bNightmareMode)
			{
				GameFSM.Singleton.GameData.CheneyAutoComplete = true;
			}
		}


		public void OnEndLevel(gxEvent e)
		{
			HUD_Group.DestColor = new Color(Color.White, 0);
		}


		public void OnEndGame(gxEvent e)
		{
			bExitScreen = true;
		}


		public void OnShowLevelTitle(gxEvent e)
		{
			if (e is gxParamListEvent)
			{
				gxParamListEvent ple = e as gxParamListEvent;

				// One string shows a centred title; two strings show a title and subtitle in the
				// lower right. Each clears the other layout's text.
				if (ple.Parameters.Count == 1 && ple.Parameters[0] is string)
				{
					HUD_CENTERTEXT.SetText(ple.Parameters[0] as string);
					HUD_AREATEXT.SetText("");
					HUD_AREASUBTEXT.SetText("");
					HUD_Group2.DestColor = Color.White;
					gxSound.PlayCue("SFX_ComputerText");
				}
				if (ple.Parameters.Count > 1 && ple.Parameters[0] is string && ple.Parameters[1] is string)
				{
					HUD_AREATEXT.SetText(ple.Parameters[0] as string);
					HUD_AREASUBTEXT.SetText(ple.Parameters[1] as string);
					HUD_CENTERTEXT.SetText("");
					HUD_Group2.DestColor = Color.White;
					gxSound.PlayCue("SFX_ComputerText");
				}
			}
		}


		public void OnHideLevelTitle(gxEvent e)
		{
			HUD_Group2.DestColor = new Color(Color.White, 0);
		}



	}
}
