/*
 * Registers a sprite that draws the given texture with the additive sprite material, turned toward
 * the camera by yaw and pitch, at the given scale.
 */
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
	/// <summary>
	/// Summary description for AdditiveSpriteComponent.
	/// </summary>
	public class AdditiveSpriteComponent : gxSpriteComponent
	{
		public gx3DSprite		Sprite		= null;
		public gxSpriteSceneInstance SpriteSceneInstance = null;

		public AdditiveSpriteComponent(gxActor a, string textureName, float scale)
			: base(a, "Material/DefaultAdditiveSprite", textureName, gxSpriteAlignment.CameraFacingYawPitch, scale, 500)
		{
			// Do Nothing.
		}
	}
}
