/*
 * Background meteor that spawns above and to the side of the origin and flies along a fixed
 * diagonal for ten seconds, with a static counter tracking how many exist.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class Meteor : GameActor 
    {
        public static int Count = 0;
        public float fLife = 10.0f;

        public Meteor()
        {
            AttachComponent(new gxModelComponent(this, "objects/asteroid/asteroid"));
            AttachComponent(new gxSFXComponent(this, "ExplosionRay_Attached"));
            
            Count++;

            IsTethered = false;
            MovementMode = GameActor.EMovementMode.User;
            FacingMode = GameActor.EFacingMode.User;
        }

        protected override void OnAddToWorld(gxWorld world)
        {
            base.OnAddToWorld(world);

            Vector3 norm = Vector3.UnitY;
            // Rotating UnitY about Z by 0.05 to 0.45 of pi, or 9 to 81 degrees, points it up and
            // toward negative X; at 45 degrees and 12000 units the meteor starts near (-8485,
            // 8485, 1000).
            Matrix rot = Matrix.CreateRotationZ(MathHelper.Pi * GameWorld.Random.RandomFloat(0.05f, 0.45f));

            norm = Vector3.TransformNormal(norm, rot);

            Transform.Position = norm * GameWorld.Random.RandomFloat(12000, 15000) + new Vector3(0, 0, 1000);
            Transform.UniScale = GameWorld.Random.RandomFloat(10, 20);
            MaxVelocity = 0;
        }  

        public override void Destroy()
        {
            // The IsDestroyed check keeps repeated Destroy calls from lowering Count more than
            // once.
            if (!IsDestroyed)
                Count--;
            base.Destroy();
        }

        public override void Tick(float elapsedTime)
        {
            // Move along a fixed diagonal
            Transform.Position += new Vector3(1, -1, 1)*elapsedTime * 6000;

            // Die when the life runs out
            fLife -= elapsedTime;
            // Ten seconds at about 10392 units per second, the length of (1, -1, 1) times 6000,
            // carries it far past its start.
            if (fLife < 0) Destroy();

            base.Tick(elapsedTime);
        }
    }
}
