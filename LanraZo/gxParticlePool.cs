/*
 * Holds the recycling and data types of the particle pipeline. gxParticlePool and the generic
 * gxSFXPool pre-build objects onto a free stack, hand them out with Alloc and take them back with
 * Free. gxParticleType rolls a new particle's colors, life, scale and rotation from min/max
 * ranges. gxParticleVertex gives the 48-byte vertex layout the renderer receives. gxSFXCameraShake
 * is a timed effect that finishes when its countdown runs out.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    /// <summary>
    /// Allocation never creates particles on demand; once the free stack is empty, Alloc returns
    /// null until something is freed.
    /// </summary>
    public class gxParticlePool
    {
        public gxRandom Random;

        public int maxParticles;

        private Stack<gxParticle> m_FreeList;

        public gxParticlePool()
        {
            Random = new gxRandom();
            MaxParticles = 0;
        }

        public int MaxParticles
        {
            get { return maxParticles; }

            set
            {
                // The setter only grows the pool. A smaller or equal value is ignored, and growing
                // replaces the free stack with maxParticles new particles that share this pool's
                // Random.
                if (value > maxParticles)
                {
                    maxParticles = value;
                    m_FreeList = new Stack<gxParticle>(maxParticles);
                    for (int i = 0; i < maxParticles; i++)
                    {
                        m_FreeList.Push(new gxParticle(Random));
                    }
                }
            }
        }

		public gxParticlePool(int numMaxParticles, gxRandom rand)
		{
			Random = rand;
            MaxParticles = numMaxParticles;
		}
		
        /// <summary>
        /// Returns null when the stack is empty. CreateParticle checks for this and skips the
        /// emission.
        /// </summary>
        virtual public gxParticle Alloc()
        {
            if (m_FreeList.Count == 0)
                return null;

            return m_FreeList.Pop();
        }

        /// <summary>
        /// Null is ignored. The stack does not check for particles that are already in it.
        /// </summary>
        virtual public void Free(gxParticle p)
        {
            if (p != null)
            {
                m_FreeList.Push(p);
            }
        }
    }

    /// <summary>
    /// A shake that lasts Time seconds. Start sets the countdown, Update subtracts elapsed time and
    /// IsFinished goes true at zero or below. Example: Time 1 with three updates of 0.4 ends at
    /// -0.2, so it finishes on the third.
    /// </summary>
    public class gxSFXCameraShake : gxSFX
    {
        // Properties

        public float Intensity
        {
            get { return intensity; }
            set { intensity = value; }
        }

        public float Time
        {
            get { return time; }
            set { time = value; }
        }

        // Data
        private float intensity = 1;

        private float time = 1;

        /// <summary>
        /// The remaining seconds. Reset refills it from time without calling the base Reset.
        /// </summary>
        private float timeLeft;
        // End Data

        public gxSFXCameraShake() {}

        public override bool IsFinished()
        {
            return timeLeft <= 0;
        }

        public override gxSFX Clone()
        {
            gxSFXCameraShake newCamShake = new gxSFXCameraShake();
            newCamShake.time = time;
            newCamShake.intensity = intensity;
            return newCamShake;
        }

        public override void Start()
        {
            timeLeft = time;
            base.Start();
        }

        public override void Stop()
        {
            timeLeft = 0;
            base.Stop();
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void Reset()
        {
            timeLeft = time;
        }

        public override void Update(float elapsedTime)
        {
            timeLeft -= elapsedTime;
        }
    }

    /// <summary>
    /// The field order matches VertexElements below: 12-byte position, 4-byte color, then two
    /// 16-byte vectors, 48 bytes in total.
    /// </summary>
    public struct gxParticleVertex
    {
        public Vector3 Position;
        public Color Color;
        public Vector4 User1;
        public Vector4 User2;

        public gxParticleVertex(Vector3 pos, Color color, Vector4 userdata1, Vector4 userdata2)
        {
            Position = pos;
            Color = color;
            User1 = userdata1;
            User2 = userdata2;
        }

        public void Set(Vector3 pos, Color color, Vector4 userdata1, Vector4 userdata2)
        {
            Position = pos;
            Color = color;
            User1 = userdata1;
            User2 = userdata2;
        }

        /// <summary>
        /// The offsets are running byte sums: 0, then 12 after the Vector3, 16 after the packed
        /// color and 32 after the first Vector4. The two user vectors go out as texture coordinate
        /// channels 0 and 1.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
			{
				new VertexElement(	0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0 ),
				new VertexElement(	12, VertexElementFormat.Color, VertexElementUsage.Color, 0 ),
				new VertexElement(	16, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 0 ),
				new VertexElement(	32, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 1 )
			};
    }

    public class gxParticleType
    {
        // Properties
        public float MinLife
        {
            get { return minLife; }
            set { minLife = value; }
        }

        public float MaxLife
        {
            get { return maxLife; }
            set { maxLife = value; }
        }

        public float MinScale
        {
            get { return minScale; }
            set { minScale = value; }
        }

        public float MaxScale
        {
            get { return maxScale; }
            set { maxScale = value; }
        }

        public float MinScaleRate
        {
            get { return minScaleRate; }
            set { minScaleRate = value; }
        }

        public float MaxScaleRate
        {
            get { return maxScaleRate; }
            set { maxScaleRate = value; }
        }

        public float MinRotation
        {
            get { return minRotation; }
            // Rotation setters take degrees and store radians, so the getters return radians.
            // Example: setting 180 reads back as about 3.1416.
            set { minRotation = MathHelper.ToRadians(value); }
        }

        public float MaxRotation
        {
            get { return maxRotation; }
            set { maxRotation = MathHelper.ToRadians(value); }
        }

        public float MinRotationRate
        {
            get { return minRotationRate; }
            set { minRotationRate = MathHelper.ToRadians(value); }
        }

        public float MaxRotationRate
        {
            get { return maxRotationRate; }
            set { maxRotationRate = MathHelper.ToRadians(value); }
        }

        public Color StartColorMin
        {
            get { return startColorMin; }
            set { startColorMin = value; }
        }

        public Color StartColorMax
        {
            get { return startColorMax; }
            set { startColorMax = value; }
        }

        public Color EndColorMin
        {
            get { return endColorMin; }
            set { endColorMin = value; }
        }

        public Color EndColorMax
        {
            get { return endColorMax; }
            set { endColorMax = value; }
        }

        /// <summary>
        /// The getter checks only minLife. Setting false zeroes both bounds instead of restoring
        /// the earlier ones.
        /// </summary>
        public bool InfiniteLife
        {
            get
            {
                return minLife == gxParticle.Infinite;
            }
            set
            {
                if (value)
                {
                    minLife = gxParticle.Infinite;
                    maxLife = gxParticle.Infinite;
                }
                else
                {
                    minLife = 0;
                    maxLife = 0;
                }
            }
        }

        // Data
        public float minLife = 1, maxLife = 2;

        public Color startColorMin = Color.Black, startColorMax = Color.White;

        public Color endColorMin = Color.Black, endColorMax = Color.White;

        public float minScale = 1, maxScale = 2;

        public float minScaleRate = 0, maxScaleRate = 0;

        public float minRotation = 0, maxRotation = 0;

        public float minRotationRate = 0, maxRotationRate = 0;
        // End Data

        public gxParticleType()
        {
        }

        /// <summary>
        /// Each value is rolled between its min and max bounds with the particle's own generator.
        /// Life always starts at 1, and the color begins at the start color.
        /// </summary>
        virtual public gxParticle InitParticle(gxParticle particle)
        {
            particle.StartColor = particle.Random.RandomColor(StartColorMin, StartColorMax);
            particle.EndColor = particle.Random.RandomColor(EndColorMin, EndColorMax);
            particle.Color = particle.StartColor;
            // The rolled lifetime in seconds is stored here for now and turned into its reciprocal
            // below.
            particle.Decay = particle.Random.RandomFloat(MinLife, MaxLife);
            particle.Scale = particle.Random.RandomFloat(MinScale, MaxScale);
            particle.Rotation = particle.Random.RandomFloat(MinRotation, MaxRotation);
            particle.RotationRate = particle.Random.RandomFloat(MinRotationRate, MaxRotationRate);
            particle.Life = 1;
            particle.ScaleRate = particle.Random.RandomFloat(MinScaleRate, MaxScaleRate);
            // Clears the scratch vector, which the last-second scale affector relies on to store a
            // particle's full scale only once.
            particle.User2 = Vector4.Zero;

            // Example: a lifetime of 2 seconds becomes a Decay of 0.5. A zero lifetime is left as
            // 0 so there is no division by zero.
            if (particle.Decay != 0)
                particle.Decay = 1.0f/particle.Decay;

            return particle;
        }
    }

    /// <summary>
    /// Works like the particle pool for any type with a parameterless constructor: it pre-fills on
    /// growth and never shrinks.
    /// </summary>
    public class gxSFXPool<T> where T : new()
    {
        private int max;

        private Stack<T> m_FreeList;
		
        public gxSFXPool()
        {
            Max = 0;
        }

        public int Max
        {
            get { return max; }

            set
            {
                if (value > max)
                {
                    max = value;
                    m_FreeList = new Stack<T>(max);
                    for (int i = 0; i < max; i++)
                    {
                        m_FreeList.Push(new T());
                    }
                }
            }
        }

		public gxSFXPool(int numMax)
		{
            Max = numMax;
		}
		
        /// <summary>
        /// Returns default(T) when empty, which is null for reference types.
        /// </summary>
        virtual public T Alloc()
        {
            if (m_FreeList.Count == 0)
                return default(T);

            return m_FreeList.Pop();
        }

        /// <summary>
        /// For value types the null check is always true, so every value is pushed.
        /// </summary>
        virtual public void Free(T p)
        {
            if (p != null)
            {
                m_FreeList.Push(p);
            }
        }
    }
}
