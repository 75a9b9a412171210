/*
 * A gxSpriteComponent preset that draws a texture with the "Material/DefaultSprite" material,
 * camera-facing yaw and pitch alignment, a caller-chosen scale and a fixed final argument of 500.
 */
#region Using Statements

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LanraZo;
#endregion

namespace CheneyStar
{
    public class SpriteComponent : gxSpriteComponent
    {
        public gx3DSprite Sprite;
        public gxSpriteSceneInstance SpriteSceneInstance;

        public SpriteComponent(gxActor a, string textureName, float scale = 1.0f)
             : base(a, "Material/DefaultSprite", textureName, gxSpriteAlignment.CameraFacingYawPitch, scale, 500)
        {
        }

    }
}
