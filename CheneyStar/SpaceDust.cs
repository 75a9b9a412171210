/*
 * Provides a bare actor showing one space-dust texture as a sprite turned toward the camera in yaw
 * and pitch, with no behaviour of its own beyond the base tick.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    public class SpaceDust : gxActor
    {
        public SpaceDust()
        {
            string texture = string.Format("Material/SpaceScene/spacedust01");
            AttachComponent(new gxSpriteComponent(this, texture, gxSpriteAlignment.CameraFacingYawPitch, 1));
        }
        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }

    }
}
