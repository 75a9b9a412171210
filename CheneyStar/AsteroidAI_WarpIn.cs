/*
 * Animates an asteroid flying in from deep space to a random point on the world boundary while
 * growing from nothing to its normal size. Start picks the landing point and a start point 2000
 * units farther out along the same outward direction, and takes over movement, facing and
 * collision. Each Tick runs down two one-second countdowns, one for scale and one for position.
 * When the position countdown runs out it switches to AsteroidAI_Idle. Stop returns the asteroid
 * to thrust movement, tethered and collidable, and snaps it to its final scale and position.
 */
using System;
using System.Linq;
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
    public class AsteroidAI_WarpIn : GameAIState
    {
        /// <summary>
        /// Distance along the outward direction from the landing point to where the flight begins.
        /// </summary>
        public const float WarpInDistance = 2000;
        public Asteroid Asteroid = null;
        public Vector3 startPos = Vector3.Zero;
        public Vector3 endPos = Vector3.Zero;
        public Vector3 direction = Vector3.Zero;
        /// <summary>
        /// Seconds of flight left. Tick uses this value directly as the interpolation fraction, so
        /// it must start at 1.
        /// </summary>
        public float timeLeft = 1;
        public float scaleEffectTimeLeft = 1;
        public AsteroidAI_WarpIn(Asteroid asteroid)
            : base(asteroid)
        {
            Asteroid = asteroid;
        }

        public float fStoredScale = 1;

        public float moveDelta = 0;

        public override void Start(gxFSMState prevState)
        {
            Vector3 randomNormal = Asteroid.GameWorld.Random.RandomNormal();
            direction = Asteroid.DestFaceDir = Asteroid.FaceDir = randomNormal;
            Asteroid.Transform.Position = randomNormal * Asteroid.GameWorld.Radius;


            fStoredScale = Asteroid.Transform.UniScale;
            endPos = Asteroid.Transform.Position;
            startPos = (endPos + direction * WarpInDistance);
            moveDelta = 1.0f / timeLeft;
            Asteroid.Transform.Position = startPos;
            Asteroid.DestFaceDir = direction;
            Asteroid.FaceDir = direction;

            Asteroid.MovementMode = GameActor.EMovementMode.User;
            Asteroid.FacingMode = GameActor.EFacingMode.User;
            Asteroid.IsTethered = false;
            Asteroid.IsVisible = true;
            Asteroid.IsCollidable = false;

            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            Asteroid.MovementMode = GameActor.EMovementMode.Thrust;
            Asteroid.FacingMode = GameActor.EFacingMode.MovingDirFacing;
            Asteroid.IsTethered = true;
            Asteroid.IsCollidable = true;

            if (sfxRay != null)
            {
                Asteroid.DetachComponent(sfxRay);
                sfxRay = null;
            }

            // Restoring scale and position here means even an interrupted warp leaves the asteroid
            // full size at its landing point.
            Asteroid.Transform.UniScale = fStoredScale;
            Asteroid.Transform.Position = endPos;
            

            base.Stop(nextState);
        }

        gxSFXComponent sfxRay = null;

        public override gxFSMState Tick(float fElapsed)
        {

            if (scaleEffectTimeLeft > 0)
            {
                scaleEffectTimeLeft -= fElapsed;
                scaleEffectTimeLeft = MathHelper.Clamp(scaleEffectTimeLeft, 0, 1.0f);
                // Scale grows linearly from zero: 0.3 s in, the asteroid is at 0.3 of its stored
                // scale.
                Asteroid.Transform.UniScale = (1 - scaleEffectTimeLeft) * fStoredScale;
            }
            if (timeLeft > 0)
            {


                // Clamping the step to the remaining time stops timeLeft from going below zero.
                fElapsed = Math.Min(fElapsed, timeLeft);
                timeLeft -= fElapsed;

                // Example: with timeLeft at 0.25, the asteroid sits a quarter of the 2000-unit
                // path, 500 units, outside endPos.
                Asteroid.Transform.Position = endPos + (startPos - endPos) * timeLeft;
                base.Tick(fElapsed);
            }

           

            if (timeLeft <= 0)
            {
                Asteroid.Transform.Position = endPos;
                return new AsteroidAI_Idle(Asteroid);
            }

            return base.Tick(fElapsed);
        }
    }
}
