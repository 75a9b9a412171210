/*
 * Scenery actors for the space scene. Star and Sun each attach one camera-facing sprite whose
 * material path comes from a star-set folder and a type number. Planetiod stacks a planet model
 * and an atmosphere model on the same mesh, centred and scaled by the radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using LanraZo;

namespace CheneyStar
{
	public class Star : gxActor
	{
		public Star(string starset, int iType)
		{
			// The type is zero-padded to two digits: starset "A" with type 3 gives
			// "Material/SpaceScene/A/star03".
			string str = string.Format("Material/SpaceScene/{1:S}/star{0:D02}", iType, starset);
			AttachComponent(new gxSpriteComponent(this, str, gxSpriteAlignment.CameraFacingYawPitch, 1.0f, 200));
		}

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
		}
	}

	public class Planetiod : gxActor
	{
		public Planetiod(int i, float planetRadius)
		{
			// Plain concatenation: i of 2 gives "Material/planet02", but i of 12 gives
			// "Material/planet012".
			gxModelComponent model = new gxModelComponent(this, "Models/planet", "Material/planet0" + i);
			gxModelComponent atmosphere = new gxModelComponent(this, "Models/planet", "Material/atmosphere0" + i);
			AttachComponent(model);
			AttachComponent(atmosphere);
			Transform.Position = Vector3.Zero;
			Transform.UniScale = planetRadius;
		}

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
		}
	}

	public class Sun : gxActor
	{
		public Sun(string starset, int iType)
		{
			string str = string.Format("Material/SpaceScene/{1:S}/sun{0:D02}", iType, starset);
			AttachComponent(new gxSpriteComponent(this, str, gxSpriteAlignment.CameraFacingYawPitch, 1.0f));
		}

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
		}
	}
}
