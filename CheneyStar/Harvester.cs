/*
 * Evil-faction thrusting ship that carries crystals to a CheneyStar. The constructor rolls for
 * advanced AI, which picks the sprite and, through InitState, raises its stats. FindNextAI sends
 * it mining until a shared cap is reached and otherwise stalks the player. OnCollision picks up a
 * crystal it touches and delivers a held one to a CheneyStar. Static counters are shared by every
 * harvester.
 */
using System;

using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;

namespace CheneyStar
{
    public class Harvester : GameActor
    {
        public Crystal Crystal = null;

        /// <summary>
        /// NumHarvestersMining rises each time FindNextAI assigns mining; NumHarvestersInWorld
        /// follows add and remove.
        /// </summary>
        public static int NumHarvestersMining = 0;
        public static int NumHarvestersInWorld = 0;
        
        public Harvester()
        {
            // Chosen when the roll is strictly below HarvesterAdvancedAIChance, and before
            // InitState, which reads AdvancedAI.
            if (GameFSM.Singleton.GameWorld.Random.RollPercentChance() < GameFSM.Singleton.GameData.HarvesterAdvancedAIChance)
            {
                AdvancedAI = true;
                AttachComponent(new SpriteComponent(this, "Textures/Sprites/harvester2", 1.0f));
            }
            else
            {
                AttachComponent(new SpriteComponent(this, "Textures/Sprites/harvester", 1.0f));
            }
            Controller = new HarvesterController(this);

            Transform.UniScale = 50.0f;

            BoundingSphere boundingSphere = new BoundingSphere(Vector3.Zero, 25.0f);
            Bounds = new gxBoundingBoxSphere(ref boundingSphere);

            InitState();
        }

        /// <summary>
        /// Returns 8 once NumBombs reaches 13, and MaxMiner below that.
        /// </summary>
        public int MaxHarvesting
        {
            get
            {
                if (GameFSM.Singleton.GameData.NumBombs >= 13)
                {
                    return 8;
                }
                return GameFSM.Singleton.GameData.MaxMiner;
            }
        }

        public void InitState()
        {
            float speedScale = GameFSM.Singleton.GameData.SpeedScale;
 
            Drag = 1000.0f;
            Acceleration = 2100.0f*speedScale;
            MaxVelocity = 1200.0f * speedScale;
            Restitution = 1.0f;
            Health = 1.0f;
            TurnSpeed = 8.0f;

            CanShoot = false;
            ShootRateMin = 0.0f;
            ShootRange = 300.0f;

            Color = Color.Red;
            Points = 100;

            // With SpeedScale 1, advanced AI gives acceleration 2310, max velocity 1320, turn
            // speed 16, 125 points and health 2.
            if (AdvancedAI)
            {
                Acceleration *= 1.1f;
                MaxVelocity *= 1.1f;
                TurnSpeed *= 2.0f;
                Points += 25;
                Health = 2.0f;
            }

            IsCollidable = true;
            IsTethered = true;
            IsNotCollidableWithSameFaction = true;

            MovementMode = EMovementMode.Thrust;

            Faction = Faction.Evil;
            ActorType = ActorType.Ship;
        }

        public override GameAIState FindNextAI(GameAIState currentState)
        {
            // While CheneyLives is set, or when the cap is reached, the harvester stalks the
            // player for 5.0. For example, with a cap of 8 and 8 already mining, it stalks and the
            // count does not change.
            if (GameFSM.Singleton.GameData.CheneyLives || NumHarvestersMining >= MaxHarvesting)
            {
                return new EnemyAI_StalkPlayer(this, 5.0f);
            }

            ++NumHarvestersMining;
            return new HarvesterAI_FindAsteroid(this);
        }

        /// <summary>
        /// The controller must be a GameAIController; the new state is queued through NextState
        /// rather than entered at once.
        /// </summary>
        public void RequestCrystalPickup(Crystal crystal)
        {
            (Controller as GameAIController).FSM.NextState = new HavesterAI_GetCrystal(this, crystal);
        }

        public bool HasCrystal
        {
            get
            {
                return Crystal != null;
            }
        }

        protected override void OnAddToWorld(gxWorld world)
        {
            ++NumHarvestersInWorld;

            base.OnAddToWorld(world);
        }

        protected override void OnRemoveFromWorld(gxWorld world)
        {
            --NumHarvestersInWorld;

            base.OnRemoveFromWorld(world);
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);

            FixupDestFacingDirection();
        }

        protected override void OnCollision(gxCollisionResults result)
        {
            // The other party is read from CollisionInfo2.
            GameActor Collidee = result.CollisionInfo2.Collider.User as GameActor;

            if (Collidee is Crystal)
            {
                // A crystal is taken only if none is held and the crystal is not destroyed. The
                // harvester switches to returning, the crystal switches to attached and gets this
                // harvester as its owner.
                if (!HasCrystal && !Collidee.IsDestroyed)
                {
                    (GameController as GameAIController).FSM.NextState = new HavesterAI_ReturnCrystal(this);
                    ((Collidee as Crystal).Controller as GameAIController).FSM.NextState = new CrystalAI_Attached(Collidee as Crystal);
                    (Collidee as Crystal).Owner = this;
                    Crystal = Collidee as Crystal;
                }
            }
            else if (Collidee is CheneyStar)
            {
                // Only a held crystal is delivered: the CheneyStar completes a piece, the crystal
                // is destroyed and the slot is cleared, so touching again does nothing.
                if (HasCrystal)
                {
                    CheneyStar cheney = Collidee as CheneyStar;

                    cheney.CompletePiece();

                    Crystal.Destroy();
                    gxSound.PlayCue("SFX_Heatbeat");
                    Crystal = null;
                }
            }
            base.OnCollision(result);
        }
    }
}
