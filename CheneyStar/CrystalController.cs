/*
 * Controller for a crystal that queues the loose-crystal state as its first AI state and forwards
 * each Tick to the base controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class CrystalController : GameAIController
    {
        public Crystal Crystal;

        public CrystalController(Crystal crystal) : base(crystal)
        {
            fTickFreq = 0;

            Crystal = crystal;
            FSM.NextState = new CrystalAI_Loose(Crystal);
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }
    }
}
