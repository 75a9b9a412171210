/*
 * Drives the frontend CheneyStar. After a "CheneyConstruct" event, Tick completes a piece after
 * one second and then every quarter second until the star is complete. On completion it removes
 * the electric field sound and raises "CheneyComplete" once. After that it raises a taunt event
 * each time the taunt timer expires while Cheney is not talking. The three handlers registered in
 * the constructor are unregistered in Destroy, and the two lists must stay matched.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using LanraZo;

namespace CheneyStar
{
	public class CheneyStarController_Frontend : gxController
	{
		public CheneyStar CheneyStar;

		public gxRandom Rand = new gxRandom();
		private gxSFXComponent ElectricFieldSfxComp;

		public float Timer = 1.0f;
		public bool Build = false;
		/// <summary>
		/// Starts true, so taunt timing does not begin until the first "CheneyVoiceFinished" event.
		/// </summary>
		public bool Talking = true;
		public gxTimer TauntTimer = new gxTimer(10.0f);
		public bool bOpeningTaunt = false;

		public CheneyStarController_Frontend(CheneyStar cheneyStar)
			: base(cheneyStar)
		{
			CheneyStar = cheneyStar;
			CheneyStar.MovementMode = GameActor.EMovementMode.User;
			CheneyStar.FacingMode = GameActor.EFacingMode.CameraFacing;
			CheneyStar.IsTethered = false;
			CheneyStar.DestFaceDir = CheneyStar.FaceDir = Vector3.Up;

			ElectricFieldSfxComp = new gxSFXComponent(CheneyStar, "CheneyStar_Electric_Field");
			CheneyStar.AttachComponent(ElectricFieldSfxComp);

			gxEventSystem.RegisterEvent("CheneyConstruct", OnCheneyConstruct);
			gxEventSystem.RegisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
			gxEventSystem.RegisterEvent("CheneyAddPiece", OnCheneyAddPiece);
		}

		public override void Destroy()
		{
			gxEventSystem.UnregisterEvent("CheneyConstruct", OnCheneyConstruct);
			gxEventSystem.UnregisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
			gxEventSystem.UnregisterEvent("CheneyAddPiece", OnCheneyAddPiece);
			base.Destroy();
		}

		public void OnCheneyConstruct(gxEvent ev)
		{
			Build = true;
		}


		public void OnCheneyVoiceFinished(gxEvent ev)
		{
			Talking = false;
		}

		public void OnCheneyAddPiece(gxEvent ev)
		{
			if (!CheneyStar.Operational)
			{
				gxSFXActor.CreateSfxActor(CheneyStar.World, "PieceExplosionExplosion", CheneyStar.Transform.Position, 8);
			}
		}

		public override void Tick(float fElapsed)
		{
			if (!CheneyStar.IsCompleted)
			{
				if (Build)
				{
					Timer -= fElapsed;
					if (Timer <= 0.0f)
					{
						CheneyStar.CompletePiece();
						Timer = 0.25f;
					}
				}
			}
			else
			{
				// The sound component doubles as a one-shot flag: setting it to null stops
				// "CheneyComplete" from being raised again.
				if (ElectricFieldSfxComp != null)
				{
					CheneyStar.DetachComponent(ElectricFieldSfxComp);
					ElectricFieldSfxComp = null;
					gxEventSystem.Event(new gxEvent("CheneyComplete"));
				}
				else if (!Talking)
				{
					TauntTimer.Update(fElapsed);
					if (TauntTimer.Expired)
					{
						// Set back to true so the next countdown waits for this taunt's voice to
						// finish.
						Talking = true;
						TauntTimer.Reset();
						if (bOpeningTaunt)
						{
							// The first taunt is always the opening one. Later ones raise
							// "CheneyTaunt" on a roll under 20 and the frontend taunt otherwise.
							if (Rand.RollPercentChance() < 20.0f)
								gxEventSystem.Event(new gxEvent("CheneyTaunt"));
							else
								gxEventSystem.Event(new gxEvent("CheneyTauntFrontend"));
						}
						else
						{
							bOpeningTaunt = true;
							gxEventSystem.Event(new gxEvent("CheneyTauntOpening"));
						}
					}
				}
			}
			base.Tick(fElapsed);
		}
	}
}
