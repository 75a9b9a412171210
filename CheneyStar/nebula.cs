// ============================================================================================================
// ============================================================================================================
namespace CheneyStar
{
    // ============================================================================================================
    // ============================================================================================================
    public class Nebula : LanraZo.gxActor
    {
        // ============================================================================================================
        public Nebula(string starset, int iType)
        {
            // Argument 0 is the type number padded to two digits and argument 1 is the star set.
            // Starset "Blue" with type 3 gives Material/SpaceScene/Blue/nebula03.
            string strSpritePath = string.Format("Material/SpaceScene/{1:S}/nebula{0:D02}", iType, starset);
            // The sprite turns toward the camera in yaw and pitch.
            AttachComponent(new LanraZo.gxSpriteComponent(this, strSpritePath, LanraZo.gxSpriteAlignment.CameraFacingYawPitch, 1.0f));
        }
        // ============================================================================================================
        public override void Tick(float elapsedTime)
        {
            // Adds nothing to the base tick.
            base.Tick(elapsedTime);
        }
    }
}
