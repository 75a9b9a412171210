/*
 * Defines a small enemy ship actor with a sprite, a collision sphere and a RoverController, set up
 * by InitState with drag, shooting values and speeds that depend on difficulty. A static counter
 * of rovers goes up in InitState and down in OnDestroy. An optional event token's reference count
 * follows the rover's presence in a world, rising when it is added and falling when it is removed.
 */
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class Rover : GameActor
    {
        /// <summary>
        /// Incremented on each InitState call and decremented in OnDestroy.
        /// </summary>
        public static int NumRoversInWorld;
        /// <summary>
        /// May be null; RefCount is changed only when a token is present.
        /// </summary>
        public GameEventToken GameEvent;
        public Rover(GameEventToken e)
        {
            AttachComponent(new SpriteComponent(this, "Textures/Sprites/rover"));
            SpriteComponent sprite = FindComponentByType(typeof(SpriteComponent)) as SpriteComponent;
            Controller = new RoverController(this);

            Transform.UniScale = 70;

            // InitState, called at the end of the constructor, replaces this with 6.
            Health = 5.0f;
            Mass = 0.0001f;
            Faction = Faction.Evil;
            Points = 100;
            Color = Microsoft.Xna.Framework.Color.YellowGreen;
            // Radius 35 is half of the UniScale of 70.
            BoundingSphere sphere = new BoundingSphere(Microsoft.Xna.Framework.Vector3.Zero, 35);
            Bounds = new gxBoundingBoxSphere(ref sphere);
            IsCollidable = true;
            IsNotCollidableWithSameType = true;
            IsNotCollidableWithSameFaction = true;

            GameEvent = e;

            InitState();
        }

        public void InitState()
        {
            // Every speed below is multiplied by this factor.
            float NerfSpeedScale = GameFSM.Singleton.GameData.SpeedScale;

            IsCollidable = true;
            MovementMode = EMovementMode.Thrust;
            FacingMode = EFacingMode.CameraFacing;
            IsTethered = true;
            Drag = 30f;
            Restitution = 1.000f;
            Health = 6.0f;
            TurnSpeed = 16f;

            AdvancedAI = true;

            ShootRateMin = 0.5f;
            ShootRateVariance = 0.5f;
            ShootRange = 1000f;
            ShotMax = 16;

            SetFacingDirection(FaceDir);
            Faction = Faction.Evil;
            ActorType = ActorType.Ship;

            NumRoversInWorld++;
            // Difficulty values other than 0, 1 and 2 use the default case. For example,
            // difficulty 2 with SpeedScale 0.8 gives acceleration 440 and max velocity 480.
            switch (GameFSM.Singleton.GameData.Difficulty)
            {
                case 0:
                    {
                        Acceleration = 400f * NerfSpeedScale;
                        MaxVelocity  = 500f * NerfSpeedScale;
                        break;
                    }
                case 1:
                    {
                        Acceleration = 450f * NerfSpeedScale;
                        MaxVelocity = 500f * NerfSpeedScale;
                        break;
                    }
                case 2:
                    {
                        Acceleration = 550f * NerfSpeedScale;
                        MaxVelocity = 600f * NerfSpeedScale;
                        break;
                    }
                default:
                    {
                        Acceleration = 600f * NerfSpeedScale;
                        MaxVelocity = 650f * NerfSpeedScale;
                        break;
                    }
            }
        }

        protected override void OnDestroy()
        {
            Rover.NumRoversInWorld--;
            base.OnDestroy();
        }
        protected override void OnAddToWorld(gxWorld world)
        {
            // Matched by the decrement in OnRemoveFromWorld, so the count follows how many such
            // rovers are currently in a world.
            if (GameEvent != null)
                GameEvent.RefCount++;

            base.OnAddToWorld(world);
        }
        protected override void OnRemoveFromWorld(gxWorld world)
        {
            if (GameEvent != null)
                GameEvent.RefCount--;

            base.OnRemoveFromWorld(world);
        }
        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);

            return;
        }
    }

}
