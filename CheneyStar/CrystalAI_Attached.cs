/*
 * Keeps a picked-up crystal riding on its owner. Start marks it picked up and takes it out of
 * collision and tethering. Each Tick copies the owner's motion and places the crystal at the
 * owner's front edge. Stop clears the owner and restores collision and tethering. The state hands
 * over to CrystalAI_Loose once the owner is missing, destroyed or out of the world.
 */
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class CrystalAI_Attached : GameAIState
    {
        public Crystal Crystal = null;

        public CrystalAI_Attached(Crystal crystal)
            : base(crystal)
        {
            Crystal = crystal;
        }

        public override void Start(gxFSMState prevState)
        {
            Crystal.PickedUp = true;
            Crystal.IsCollidable = false;
            Crystal.IsTethered = false; // make sure the crystals arent tethered...
        }

        public override void Stop(gxFSMState nextState)
        {
            Crystal.PickedUp = false;
            Crystal.IsCollidable = true;
            Crystal.IsTethered = true;
            Crystal.Owner = null;
        }

        public override gxFSMState Tick(float fElapsed)
        {
            if (Crystal.Owner == null || Crystal.Owner.IsDestroyed || !Crystal.Owner.InWorld)
            {
                return new CrystalAI_Loose(Crystal);
            }
            else
            {
                Crystal.Velocity = Crystal.Owner.Velocity;
                Crystal.MoveDir = Crystal.FaceDir = Crystal.DestFaceDir = Crystal.Owner.FaceDir;
                Crystal.Transform.Rotation = Crystal.Owner.Transform.Rotation;
                Crystal.Transform.Position = Crystal.Owner.Transform.Position;
                // Offsets the crystal by one bounds radius along the owner's forward axis, putting
                // it at the owner's nose.
                Crystal.Transform.Position += (gxTrig.SafeNormalize(Crystal.Owner.Transform.Matrix.Forward) * Crystal.Owner.Bounds.Radius);
            }

            return this;
        }

        
    }
}
