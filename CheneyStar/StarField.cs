/*
 * Background actor that attaches the Starfield effect component and keeps itself still, with no
 * tether and user-controlled movement and facing; its overrides just forward to the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class StarField : GameActor 
    {
        public StarField()
        {
            AttachComponent(new gxSFXComponent(this, "Starfield"));

            IsTethered = false;
            MovementMode = GameActor.EMovementMode.User;
            FacingMode = GameActor.EFacingMode.User;
        }

        protected override void OnAddToWorld(gxWorld world)
        {
            base.OnAddToWorld(world);
        }  

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }
    }
}
