/*
 * Spawner enemy that stores its settings and releases a ring of mites when asked. The constructor
 * attaches the model, controller and bounds, then InitState sets movement, health and difficulty
 * scaling. It is counted in Mite.NumMitesInWorld from InitState until OnDestroy. The
 * GameEventToken it is given has its RefCount raised while the pod is in a world, and the same
 * token is passed on to each mite it releases, tying spawned mites to the same event.
 */
using System.Xml.Serialization;
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    //Mite Pod is basically a bigger Mite. It attacks by releasing mites.
    public class MitePod : GameActor
    {
        /// <summary>
        /// The number of mites ReleaseMites spawns. It is distinct from MaxMites, which InitState
        /// scales by difficulty.
        /// </summary>
        public int MiteCount;
        public GameEventToken GameEvent;

        public MitePod(GameEventToken e)
        {
            // Baseline of 6, used as-is on difficulties 0 and 1 and raised by InitState on harder
            // settings.
            MaxMites = 6;

            gxModelComponent subGeom = new gxModelComponent(
                this, "Models/mitepod", "Material/mitepod");
            AttachComponent(subGeom);

            Controller = new MitePodController(this);
            Transform.UniScale = 3.0f;
            Health = 15.0f;
            Mass = 0.0001f;
            Faction = Faction.Evil;
            Color = Microsoft.Xna.Framework.Color.OrangeRed;

            // A collision sphere of radius 80 centred on the actor.
            var sp = new BoundingSphere(Vector3.Zero, 80.0f);
            Bounds = new gxBoundingBoxSphere(ref sp);
            IsCollidable = true;

            GameEvent = e;
            // InitState runs last and overwrites some constructor values, such as Health and
            // Faction, with the same figures.
            InitState();
        }

        public int MaxMites;

        public override GameAIState FindNextAI(GameAIState currentState)
        {
            // The pod always goes back to orbiting, whatever state it is leaving.
            return new MitePodAI_Orbit(this);
        }

        public void InitState()
        {
            // Movement values scale with the global speed setting. For example, SpeedScale 1.5
            // gives Acceleration 300 and MaxVelocity 450.
            float scale = GameFSM.Singleton.GameData.SpeedScale;

            IsCollidable = true;
            MovementMode = EMovementMode.Projectile;
            IsTethered = true;
            Drag = 0.0f;
            Acceleration = 200f * scale;
            MaxVelocity = 300f * scale;
            Restitution = 0.5f;
            Health = 15.0f;
            TurnSpeed = 2.0f;
            Points = 10 * 100;
            Faction = Faction.Evil;
            ActorType = ActorType.Ship;

            // Pods share the mite counter, so every pod adds one here and OnDestroy removes it.
            Mite.NumMitesInWorld++;

            // Difficulty 2 gives 7 mites and 16 health, and 3 gives 8 and 18. Any value other than
            // 0 to 3, including negatives or 4+, gets the top setting of 9 and 20.
            switch (GameFSM.Singleton.GameData.Difficulty)
            {
                case 2:
                    MaxMites = 7;
                    Health = 16f;
                    break;

                case 3:
                    MaxMites = 8;
                    Health = 18f;
                    break;
                case 0:
                    //Easiest, use defaults.
                    break;
                case 1:
                    //Easy, use defaults
                    break;

                default:
                    MaxMites = 9;
                    Health = 20f;
                    break;
            }
        }


        protected override void OnDestroy()
        {
            Mite.NumMitesInWorld--;
            base.OnDestroy();
        }

        protected override void OnAddToWorld(gxWorld world)
        {
            // The event token is optional. When present, its RefCount counts this pod while it is
            // in the world, balanced by the decrement on removal.
            if (GameEvent != null)
            {
                GameEvent.RefCount++;
            }
            base.OnAddToWorld(world);
        }

        protected override void OnRemoveFromWorld(gxWorld world)
        {
            if (GameEvent != null)
            {
                GameEvent.RefCount--;
            }
            base.OnRemoveFromWorld(world);
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }

        public void ReleaseMites() //Called by the controller when active or by death.
        {
            if (World != null)
            {
                gxSFXActor.CreateSfxActor(World, "Lg_MetalExplosion",
                                          Transform.Position, 8.0f);
            }

            // Mites are fanned out by rotating the pod's facing about the axis from the world
            // origin through the pod.
            Vector3 RotAxis = gxTrig.SafeNormalize(Transform.Position);
            float rAng = 0.0f;

            // Each mite is rotated a further π/16 and spawned 10 units along its direction. For
            // example, 4 mites get angles 0, π/16, 2π/16 and 3π/16. The 2π wrap only matters past
            // 32 mites.
            for (int i = 0; i < MiteCount; i++)
            {
                Matrix RotM = Matrix.CreateFromAxisAngle(RotAxis, rAng);
                Vector3 iFaceDir = Vector3.Transform(FaceDir, RotM);

                var mite = new Mite(GameEvent);
                mite.FaceDir = mite.DestFaceDir = iFaceDir;
                mite.Transform.Position =
                    Transform.Position + mite.FaceDir*10.0f;
                GameWorld.AddToWorld(mite);
                rAng += MathHelper.Pi/16;

                if (rAng > MathHelper.TwoPi)
                {
                    rAng -= MathHelper.TwoPi;
                }
            }
        }
    }
}
