/*
 * Builds a stack of sixteen camera-facing sprites for a CheneyStar and animates it frame by frame.
 * OnAttached loads the sprites, wraps each in a CheneyRenderInstance whose list position doubles
 * as its CheneyPieces value, and registers handlers with gxEventSystem; OnDetached disposes the
 * sprites and unregisters the handlers. The handlers set flags, toggle Visible on fixed entries
 * and swap the face texture. Tick turns that state into each entry's fade, scale, alpha and
 * offset. CheneySceneInstance, shared by all entries, works out the on-screen roll they are drawn
 * with.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
	/// <summary>
	/// Sprites and RenderInstanceList are kept in the same order, and every handler and Tick
	/// addresses entries by those fixed positions, 0 to 15.
	/// </summary>
	public class CheneyComponent : gxRenderableComponent
	{
		/// <summary>
		/// Base sprite size; Tick draws a sprite up to three times this (1200) while its fParam is
		/// 0 and settles it at 400 when fParam is 1.
		/// </summary>
		private const float CheneyScale = 400.0f;
		/// <summary>
		/// Rate per second for the mouth: fTalking ramps from 0 to 1 in about 0.67 s, and while
		/// talking the two phases run at 1.5 and 0.51 cycles per second.
		/// </summary>
		private const float CheneyMouthSpeed = 1.5f;
		
		public bool bShowInside;        // Are we rendering the inside of Cheney's mouth? (blackhole effect)
		public bool bTalking;           // Cheney's voice playing?
		public bool bDying;             // Are we playing the death sequence?
		public bool bMouthOpen;         // Is cheney shooting his mouth?
		/// <summary>
		/// When true, Tick keeps full 255 alpha even when the phasing conditions on GameData hold.
		/// </summary>
		public bool bDisablePhasing;

		/// <summary>
		/// Target that HeartColor is blended toward in Tick; only the heart entry takes HeartColor.
		/// </summary>
		protected Color destHeartColor = Color.White;
		protected Color HeartColor = Color.White;

		/// <summary>
		/// fTalking is mouth openness from 0 to 1 and scales the mouth's downward offset; fTalking2
		/// and fTalking3 are phase angles in radians, wrapped to -π..π while talking and decayed
		/// toward 0 while the mouth is held open.
		/// </summary>
		public float fTalking;
		public float fTalking2;
		public float fTalking3;

		/// <summary>
		/// Heart spin angle in radians, wrapped to -π..π; CheneySceneInstance.PreDraw copies it
		/// into ZHeartRotation.
		/// </summary>
		public float HeartRot;
		
		public List<gx3DSprite> Sprites;
		public CheneySceneInstance SpriteSceneInstance;

		public CheneyComponent(CheneyStar a) : base(a)
		{
		}

		public override void OnAttached()
		{
			// Order matters: entry 0 base, 1 heart, 2 to 13 the twelve pieces, 14 face, 15 mouth,
			// matching the fixed indices used by the handlers and Tick.
			Sprites = new List<gx3DSprite>();
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Base", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Heart", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece01", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece02", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece03", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece04", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece05", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece06", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece07", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece08", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece09", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece10", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece11", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Piece12", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Face", 1));
			Sprites.Add(new gx3DSprite("Material/Sprites/Cheney_Mouth", 1));

			// One scene instance is shared by every render instance, so the rotation it computes
			// applies to all sixteen.
			SpriteSceneInstance = new CheneySceneInstance(this);
			SpriteSceneInstance.Alignment = gxSpriteAlignment.CameraFacingYawPitch;

			SceneInstance = SpriteSceneInstance;

			// hook up the command code for each sprite.
			int i = 0;
			CheneyRenderInstance instance;

			// Each sprite's position i is cast to CheneyPieces; only entries 0 and 1 start
			// visible, and the rest wait for piece events.
			foreach ( gx3DSprite v in Sprites )
			{
				instance = new CheneyRenderInstance(v, SpriteSceneInstance, (CheneyPieces)i);
				v.Scale = CheneyScale;

				this.RenderInstanceList.Add(instance);

				switch (i)
				{
					case 0: // base should start off visible.
						instance.Visible = true;
						break;
					case 1: // and heart
						instance.Visible = true;
						break;
				}

				i++;
			}

			// Each event name maps to one handler, and OnDetached unregisters the same twelve
			// names.
			gxEventSystem.RegisterEvent("CheneyAddPiece", new gxEventHandler(OnCheneyAddPiece));
			gxEventSystem.RegisterEvent("CheneyRemovePiece", new gxEventHandler(OnCheneyRemovePiece));
			gxEventSystem.RegisterEvent("CheneyVoiceStarted", new gxEventHandler(OnCheneyVoiceStarted));
			gxEventSystem.RegisterEvent("CheneyVoiceFinished", new gxEventHandler(OnCheneyVoiceFinished));
			gxEventSystem.RegisterEvent("CheneyBlackholeStart", new gxEventHandler(OnCheneyBlackholeStart));
			gxEventSystem.RegisterEvent("CheneyBlackholeEnd", new gxEventHandler(OnCheneyBlackholeEnd));
			gxEventSystem.RegisterEvent("CheneyShotgunStart", new gxEventHandler(OnCheneyShotgunStart));
			gxEventSystem.RegisterEvent("CheneyShotgunEnd", new gxEventHandler(OnCheneyShotgunEnd));
			gxEventSystem.RegisterEvent("CheneyMouthOpenStart", new gxEventHandler(OnCheneyMouthOpenStart));
			gxEventSystem.RegisterEvent("CheneyMouthOpenEnd", new gxEventHandler(OnCheneyMouthOpenEnd));
			gxEventSystem.RegisterEvent("CheneyDying", new gxEventHandler(OnCheneyDying));
			gxEventSystem.RegisterEvent("CheneyDyingCompleted", new gxEventHandler(OnCheneyDyingCompleted));

			base.OnAttached();
		}

		public override void OnDetached()
		{
			foreach (gx3DSprite v in this.Sprites)
			{
				v.Dispose();
			}

			// A new delegate over the same instance method compares equal in .NET to the one
			// passed at registration.
			gxEventSystem.UnregisterEvent("CheneyAddPiece", new gxEventHandler(OnCheneyAddPiece));
			gxEventSystem.UnregisterEvent("CheneyRemovePiece", new gxEventHandler(OnCheneyRemovePiece));
			gxEventSystem.UnregisterEvent("CheneyVoiceStarted", new gxEventHandler(OnCheneyVoiceStarted));
			gxEventSystem.UnregisterEvent("CheneyVoiceFinished", new gxEventHandler(OnCheneyVoiceFinished));
			gxEventSystem.UnregisterEvent("CheneyBlackholeStart", new gxEventHandler(OnCheneyBlackholeStart));
			gxEventSystem.UnregisterEvent("CheneyBlackholeEnd", new gxEventHandler(OnCheneyBlackholeEnd));
			gxEventSystem.UnregisterEvent("CheneyShotgunStart", new gxEventHandler(OnCheneyShotgunStart));
			gxEventSystem.UnregisterEvent("CheneyShotgunEnd", new gxEventHandler(OnCheneyShotgunEnd));
			gxEventSystem.UnregisterEvent("CheneyMouthOpenStart", new gxEventHandler(OnCheneyMouthOpenStart));
			gxEventSystem.UnregisterEvent("CheneyMouthOpenEnd", new gxEventHandler(OnCheneyMouthOpenEnd));
			gxEventSystem.UnregisterEvent("CheneyDying", new gxEventHandler(OnCheneyDying));
			gxEventSystem.UnregisterEvent("CheneyDyingCompleted", new gxEventHandler(OnCheneyDyingCompleted));

			base.OnDetached();
		}

		/// <summary>
		/// Shows face and mouth (entries 14 and 15) for the death sequence whatever the number of
		/// attached pieces.
		/// </summary>
		protected void OnCheneyDying(gxEvent e)
		{
			bDying = true;
			(this.RenderInstanceList[15] as CheneyRenderInstance).Visible = true;
			(this.RenderInstanceList[14] as CheneyRenderInstance).Visible = true;
		}

		protected void OnCheneyDyingCompleted(gxEvent e)
		{
			bDying = false;
			(this.RenderInstanceList[15] as CheneyRenderInstance).Visible = false;
			(this.RenderInstanceList[14] as CheneyRenderInstance).Visible = false;
		}

		public void OnCheneyVoiceStarted(gxEvent ev)
		{
			bTalking = true;
		}

		public void OnCheneyVoiceFinished(gxEvent ev)
		{
			bTalking = false;
		}

		/// <summary>
		/// bShowInside makes Tick fade out entries 14 and 15 even though their Visible stays true.
		/// </summary>
		public void OnCheneyBlackholeStart(gxEvent ev)
		{
			bShowInside = true;
		}

		public void OnCheneyBlackholeEnd(gxEvent ev)
		{
			bShowInside = false;
		}
		
		/// <summary>
		/// Shares bShowInside with the blackhole events, so ending either effect clears it for
		/// both.
		/// </summary>
		public void OnCheneyShotgunStart(gxEvent ev)
		{
			bShowInside = true;
		}

		public void OnCheneyShotgunEnd(gxEvent ev)
		{
			bShowInside = false;
		}

		/// <summary>
		/// bMouthOpen outranks bTalking in Tick and holds the mouth fully open instead of
		/// oscillating.
		/// </summary>
		public void OnCheneyMouthOpenStart(gxEvent ev)
		{
			bMouthOpen = true;
		}

		public void OnCheneyMouthOpenEnd(gxEvent ev)
		{
			bMouthOpen = false;
		}

		/// <summary>
		/// Called when a cheney piece has been added to the inventory.
		/// </summary>
		public void OnCheneyAddPiece(gxEvent ev)
		{
			// Reads the new attached count from the event's CheneyStar parameter; events that are
			// not gxParamEvent are ignored.
			if (ev is gxParamEvent)
			{
				gxParamEvent pe = ev as gxParamEvent;
				CheneyStar cheney = pe.Parameter as CheneyStar;

				// A count n from 1 to 12 reveals entry n+1, e.g. a count of 5 shows entry 6; 13
				// sets the undamaged face texture and shows face and mouth; other counts change
				// nothing.
				switch (cheney.PiecesAttached)
				{
					case 1:
						(this.RenderInstanceList[2] as CheneyRenderInstance).Visible = true;
						break;
					case 2:
						(this.RenderInstanceList[3] as CheneyRenderInstance).Visible = true;
						break;
					case 3:
						(this.RenderInstanceList[4] as CheneyRenderInstance).Visible = true;
						break;
					case 4:
						(this.RenderInstanceList[5] as CheneyRenderInstance).Visible = true;
						break;
					case 5:
						(this.RenderInstanceList[6] as CheneyRenderInstance).Visible = true;
						break;
					case 6:
						(this.RenderInstanceList[7] as CheneyRenderInstance).Visible = true;
						break;
					case 7:
						(this.RenderInstanceList[8] as CheneyRenderInstance).Visible = true;
						break;
					case 8:
						(this.RenderInstanceList[9] as CheneyRenderInstance).Visible = true;
						break;
					case 9:
						(this.RenderInstanceList[10] as CheneyRenderInstance).Visible = true;
						break;
					case 10:
						(this.RenderInstanceList[11] as CheneyRenderInstance).Visible = true;
						break;
					case 11:
						(this.RenderInstanceList[12] as CheneyRenderInstance).Visible = true;
						break;
					case 12:
						(this.RenderInstanceList[13] as CheneyRenderInstance).Visible = true;
						break;
					case 13:
						// show the face.
						Sprites[14].Material.SetTexture("Textures/Sprites/Cheney/Cheney_Face");
						(this.RenderInstanceList[14] as CheneyRenderInstance).Visible = true;
						(this.RenderInstanceList[15] as CheneyRenderInstance).Visible = true;
						break;
				}
			}
		}

		public void OnCheneyRemovePiece(gxEvent ev)
		{
			if (ev is gxParamEvent)
			{
				gxParamEvent pe = ev as gxParamEvent;
				CheneyStar cheney = pe.Parameter as CheneyStar;

				// A completed CheneyStar loses pieces in a different order with face damage, while
				// an incomplete one just undoes OnCheneyAddPiece.
				if (cheney.IsCompleted == true)
				{
					// we should only be hiding pieces at this point.
					switch (cheney.PiecesAttached)
					{
						case 0:
							(this.RenderInstanceList[0] as CheneyRenderInstance).Visible = false;
							(this.RenderInstanceList[1] as CheneyRenderInstance).Visible = false;
							(this.RenderInstanceList[15] as CheneyRenderInstance).Visible = true;
							(this.RenderInstanceList[14] as CheneyRenderInstance).Visible = true;
							break;
						case 1:
							(this.RenderInstanceList[3] as CheneyRenderInstance).Visible = false;
							this.Sprites[14].Material.SetTexture("Textures/Sprites/Cheney/Cheney_Face_Dam6");
							break;
						case 2:
							(this.RenderInstanceList[2] as CheneyRenderInstance).Visible = false;
							break;
						case 3:
							(this.RenderInstanceList[11] as CheneyRenderInstance).Visible = false;
							this.Sprites[14].Material.SetTexture("Textures/Sprites/Cheney/Cheney_Face_Dam5");
							break;
						case 4:
							(this.RenderInstanceList[10] as CheneyRenderInstance).Visible = false;
							break;
						case 5:
							(this.RenderInstanceList[9] as CheneyRenderInstance).Visible = false;
							this.Sprites[14].Material.SetTexture("Textures/Sprites/Cheney/Cheney_Face_Dam4");
							break;
						case 6:
							(this.RenderInstanceList[8] as CheneyRenderInstance).Visible = false;
							break;
						case 7:
							(this.RenderInstanceList[7] as CheneyRenderInstance).Visible = false;
							this.Sprites[14].Material.SetTexture("Textures/Sprites/Cheney/Cheney_Face_Dam3");
							break;
						case 8:
							(this.RenderInstanceList[6] as CheneyRenderInstance).Visible = false;
							break;
						case 9:
							(this.RenderInstanceList[4] as CheneyRenderInstance).Visible = false;
							this.Sprites[14].Material.SetTexture("Textures/Sprites/Cheney/Cheney_Face_Dam2");
							break;
						case 10:
							(this.RenderInstanceList[5] as CheneyRenderInstance).Visible = false;
							break;
						case 11:
							(this.RenderInstanceList[12] as CheneyRenderInstance).Visible = false;
							this.Sprites[14].Material.SetTexture("Textures/Sprites/Cheney/Cheney_Face_Dam1");
							break;
						case 12:
							(this.RenderInstanceList[13] as CheneyRenderInstance).Visible = false;
							break;
					}
				}
				else
				{
					// Mirror of OnCheneyAddPiece: a count of n hides entry n+2, the entry that
					// count n+1 revealed, e.g. dropping to 3 hides entry 5; dropping to 12 hides
					// face and mouth.
					switch (cheney.PiecesAttached)
					{
						case 0:
							(this.RenderInstanceList[2] as CheneyRenderInstance).Visible = false;
							break;
						case 1:
							(this.RenderInstanceList[3] as CheneyRenderInstance).Visible = false;
							break;
						case 2:
							(this.RenderInstanceList[4] as CheneyRenderInstance).Visible = false;
							break;
						case 3:
							(this.RenderInstanceList[5] as CheneyRenderInstance).Visible = false;
							break;
						case 4:
							(this.RenderInstanceList[6] as CheneyRenderInstance).Visible = false;
							break;
						case 5:
							(this.RenderInstanceList[7] as CheneyRenderInstance).Visible = false;
							break;
						case 6:
							(this.RenderInstanceList[8] as CheneyRenderInstance).Visible = false;
							break;
						case 7:
							(this.RenderInstanceList[9] as CheneyRenderInstance).Visible = false;
							break;
						case 8:
							(this.RenderInstanceList[10] as CheneyRenderInstance).Visible = false;
							break;
						case 9:
							(this.RenderInstanceList[11] as CheneyRenderInstance).Visible = false;
							break;
						case 10:
							(this.RenderInstanceList[12] as CheneyRenderInstance).Visible = false;
							break;
						case 11:
							(this.RenderInstanceList[13] as CheneyRenderInstance).Visible = false;
							break;
						case 12:
							// hide the face.
							(this.RenderInstanceList[14] as CheneyRenderInstance).Visible = false;
							(this.RenderInstanceList[15] as CheneyRenderInstance).Visible = false;
							break;
					}
				}
			}
		}

		public override void Tick(float elapsedTime)
		{
			// A quarter turn per second: 2π × 0.25 × elapsedTime, then wrapped to stay within
			// -π..π.
			HeartRot += (float)Math.PI * 2 * elapsedTime * 0.25f;
			HeartRot = MathHelper.WrapAngle(HeartRot);

			// A held-open mouth takes priority over talking.
			if (bMouthOpen)
			{
				fTalking = (float)Math.Min(fTalking + elapsedTime * CheneyComponent.CheneyMouthSpeed, 1.0f);
				// Exponential decay of both phases toward 0, where cos gives 1, so the mouth
				// offset settles at its 15-unit maximum.
				fTalking2 += -fTalking2 * elapsedTime * CheneyComponent.CheneyMouthSpeed;
				fTalking3 += -fTalking3 * elapsedTime * CheneyComponent.CheneyMouthSpeed;
			}
			else if ( bTalking == true )
			{
				fTalking = (float)Math.Min(fTalking + elapsedTime * CheneyComponent.CheneyMouthSpeed, 1.0f);
				// Two phases at different rates (1.5 and 0.51 cycles per second) make the combined
				// movement irregular.
				fTalking2 += (float)Math.PI * 2 * elapsedTime * CheneyComponent.CheneyMouthSpeed;
				fTalking2 = MathHelper.WrapAngle(fTalking2);
				fTalking3 += (float)Math.PI * 2 * elapsedTime * CheneyComponent.CheneyMouthSpeed * 0.34f;
				fTalking3 = MathHelper.WrapAngle(fTalking3);
			}
			else if ( fTalking > 0.0f )
			{
				// Closes at the same rate; this can step slightly below 0, which the 0.001 check
				// in the loop treats as closed.
				fTalking -= elapsedTime * CheneyComponent.CheneyMouthSpeed;
			}

			if (HeartColor != destHeartColor)
			{
				// gxColor.Blend is given elapsedTime as its factor each frame until the two colors
				// match.
				HeartColor = gxColor.Blend(HeartColor, destHeartColor, elapsedTime);
			}

			// i follows RenderInstanceList order, the same 0 to 15 indices used above; fOpacity is
			// 64 rather than 255 (about a quarter of full alpha) when phasing is allowed, GameData
			// reports no pieces and CheneyLives is false.
			int i = 0;
			
			//this tells is if the cheney sprite should be immaterial.
			float fOpacity = ((bDisablePhasing == false) && (GameFSM.Singleton.GameData.CheneyPieces == 0) && (GameFSM.Singleton.GameData.CheneyLives == false)) ? 64.0f : 255.0f;


			float x;
			float y1;

			foreach(CheneyRenderInstance v in this.RenderInstanceList)
			{
				// set the fOpacity/parameter.
				// if we're rendering pieces 15/16, and the blackhole effect is on...
				if ( ((i == 14) || (i == 15)) && (bShowInside == true) )
				{
					// fade these out.
					v.fParam = (float)Math.Max(v.fParam - elapsedTime * 4.0f, 0.0f);
				}
				else if (v.Visible == true)
				{
					// The fade rate is 4 per second, so a full fade in or out takes 0.25 s.
					v.fParam = (float)Math.Min(v.fParam + elapsedTime * 4.0f, 1.0f);
				}
				else
				{
					v.fParam = (float)Math.Max(v.fParam - elapsedTime * 4.0f, 0.0f);
				}

				if (i == 15)
				{
					// Openness only counts above 0.001, so the small negative overshoot from
					// closing is ignored.
					if (fTalking > 0.001f)
					{
						x = ((float)(Math.Cos(fTalking2) * 0.5f) + 0.5f);
						y1 = ((float)(Math.Cos(fTalking3) * 0.5f) + 0.5f);
						// Drops the mouth along -CameraUp by fTalking × (10x + 5y1), with x and y1
						// in 0..1; fully open with both phases at 0 this is 15 units.
						v.vOffset = -GameFSM.Singleton.GameData.CameraUp * ((fTalking * x * 10.0f) + ((fTalking * y1 * 5.0f)));
						// Every entry is also shifted along -CameraForward by 0.5 per index, so
						// entry 15 lies 7.5 units from entry 0 and the layers keep a fixed order.
						v.vOffset += GameFSM.Singleton.GameData.CameraForward * -(0.5f * i);
					}
					else
					{
						v.vOffset = GameFSM.Singleton.GameData.CameraForward * -(0.5f * i);
					}
				}
				else if(i == (int)CheneyPieces.Heart)
				{
					// Color is a struct, so this copies HeartColor and the alpha set below leaves
					// HeartColor unchanged.
					v.Color = HeartColor;
					v.vOffset = GameFSM.Singleton.GameData.CameraForward * -(0.5f * i);
				}
				else
				{
					v.vOffset = GameFSM.Singleton.GameData.CameraForward * -(0.5f * i);
				}

				// Scale is 400 × (3 − 2 × fParam): 1200 when hidden, 800 halfway and 400 when
				// fully shown, so entries shrink into place as they fade in.
				v.Sprite.Scale = ((1.0f - v.fParam) * CheneyScale * 2.0f) + CheneyScale;
				// Alpha reaches fOpacity at fParam 1, e.g. 0.5 × 64 gives 32 while phased.
				v.Color.A = (byte)(v.fParam * fOpacity);

				i++;
			}

			base.Tick(elapsedTime);
		}
	}

	/// <summary>
	/// Shared by all sixteen render instances; PreDraw turns the world forward direction into a
	/// roll angle on screen.
	/// </summary>
	public class CheneySceneInstance : gxSceneInstance
	{
		public CheneyComponent CheneyComponent;
		
		// sprite storage registers
		public gxSpriteAlignment Alignment;
		/// <summary>
		/// ZRotation is in radians from 0 to 2π; ZHeartRotation mirrors CheneyComponent.HeartRot.
		/// </summary>
		public float ZRotation;
		public float ZHeartRotation;
		public Matrix UVMatrix = Matrix.Identity;
		public Color Color = Color.White;

		public CheneySceneInstance(CheneyComponent component) :
			base(component)
		{
			this.CheneyComponent = component;
		}

		public override void PreDraw(gxView view)
		{
			base.PreDraw(view);

			Matrix mView = view.ViewMatrix;
			Matrix mOrthographic = Matrix.CreateOrthographic(1.0f, 1.0f, 0.0f, 1.0f);
			// The orthographic matrix scales x and y equally, which the normalize below cancels,
			// so the angle depends on the view's rotation.
			Matrix mComposite = mView * mOrthographic;

			// project forward onto the viewing plane.
			Vector3 vForward = WorldMatrix.Forward;
			Vector3 vScreen = Vector3.TransformNormal(vForward, mComposite);
			// Z is dropped so that only the on-screen direction counts.
			vScreen.Z = 0;
			vScreen = gxTrig.SafeNormalize(vScreen);

			// determine rotation against our up.
			float fDot = Vector3.Dot(vScreen, Vector3.Up);
			// Acos gives 0..π between the screen direction and up, e.g. up gives 0 and straight
			// left gives π/2.
			ZRotation = (float)Math.Acos(fDot);
			ZHeartRotation = CheneyComponent.HeartRot;

			// mirror the angle on the left side.
			if (Vector3.Dot(vScreen, Vector3.Left) < 0)
			{
				// Directions with a negative dot against Left (pointing right) take 2π minus the
				// angle, so straight right gives 3π/2 rather than π/2 and the whole circle is
				// covered.
				ZRotation = MathHelper.TwoPi - ZRotation;
			}
		}
	}
}
