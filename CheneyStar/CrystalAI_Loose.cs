/*
 * Governs a crystal that has no owner. It expires after 30 seconds or as soon as play stops, asks
 * the nearest harvester matching GameHelper.IsNotBusyHarvester to collect it, and is absorbed by
 * any player ship it touches.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class CrystalAI_Loose : GameAIState
    {
        public Crystal Crystal;
        public Harvester HarvestTarget;
        public float HarvestTargetDist;
        public float CallTimer = 1.0f;
        public float Timer = 30.0f;
        public bool bRedirect = true;

        public CrystalAI_Loose(Crystal crystal)
            : base(crystal)
        {
            this.Crystal = crystal;
        }

        public override void Start(gxFSMState prevState)
        {
            Crystal.Owner = null;

            base.Start(prevState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Timer -= fElapsed;

            // Destroys the crystal once its 30 second life runs out or play is no longer live.
            if (Timer <= 0 || !GameFSM.Singleton.GameData.GameInPlay) Crystal.Destroy();
                        
            CallTimer -= fElapsed;

            // CallTimer is never refilled, so after the first second the harvester check runs
            // every tick.
            if (CallTimer <= 0)
            {
                // Searches again only when there is no harvester, it was destroyed, or it now
                // holds a different crystal, so one pickup request stands while it is still valid.
                if (HarvestTarget == null || HarvestTarget.IsDestroyed || HarvestTarget.Crystal != Crystal)
                {
                    HarvestTarget = Crystal.GameWorld.FindClosest(Crystal.Transform.Position, GameHelper.IsNotBusyHarvester, out HarvestTargetDist) as Harvester;
                    if (HarvestTarget != null) HarvestTarget.RequestCrystalPickup(Crystal);
                }
            }

            Crystal.Thrust = Math.Max(Crystal.Thrust - fElapsed*0.2f, 0);
            Crystal.Thrust = 1;

            return this;
        }

        public override bool OnCollision(gxCollisionResults result)
        {
            GameActor ga = result.CollisionInfo2.Collider.User as GameActor;

            if (ga is PlayerShip)
            {
                (ga as PlayerShip).AddCrystal();
                gxSFXActor.CreateSfxActor(Actor.World, "ReverseCrystalPulse", Actor.Transform.Position, 8.0f);
                Crystal.Destroy();
            }

            // Returns false for every collision, player or not.
            return false;
        }
    }
}
