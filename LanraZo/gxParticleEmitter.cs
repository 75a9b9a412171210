/*
 * Holds the shared emitter settings: emission rate, a duration range, a speed range, and a spread
 * angle around a direction. InitParticle gives a particle a random speed between MinVelocity and
 * MaxVelocity. Its direction is the emitter direction when the spread is zero. Otherwise it is
 * that direction rotated by a random yaw and pitch, each within plus or minus the spread.
 * Subclasses add a position before or after calling it. The XmlInclude attributes let XML
 * serialization handle the point and box subclasses through this base type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace LanraZo
{
  [Serializable()]
  [XmlInclude(typeof(gxParticleEmitterPoint))]
  [XmlInclude(typeof(gxParticleEmitterBox))]
  public class gxParticleEmitter
  {
    #region Public Variables
    // emission data
    public float emissionRate = .25f;
    public float emissionDurationMin = .25f;
    public float emissionDurationMax = 1f;

    // beaming data
    public float radians = MathHelper.Pi;        // beaming (0 = straight beam twords emitter's direction)
    public Vector3 direction = Vector3.UnitZ;    // emitter's direction

    public float minVelocity = 0f;
    public float maxVelocity = 0f;

    public bool Paused = false;
    #endregion

    #region Degree Property
    /// <summary>
    /// This is a degree view of the same radians field, so setting 90 stores π/2.
    /// </summary>
    public float Degrees
    {
      get { return MathHelper.ToDegrees(radians); }
      set { radians = MathHelper.ToRadians(value); }
    }
    #endregion

    #region Emission Rate Property
    public float EmissionRate
    {
      get { return emissionRate; }
      set { emissionRate = value; }
    }
    #endregion

    #region Emission Duration Infininty Property
    public bool InfiniteDuration
    {
      get
      {
        // gxParticle.Infinite is the sentinel for endless emission, and only emissionDurationMin is tested.
        return (emissionDurationMin == gxParticle.Infinite);
      }
      set
      {
        // Both branches write emissionDurationMin and emissionDurationMax.
        if (value)
        {
          emissionDurationMin = gxParticle.Infinite;
          emissionDurationMax = gxParticle.Infinite;
        }
        else
        {
          // Turning infinite duration off sets both bounds to zero rather than restoring the
          // earlier values.
          emissionDurationMin = 0.0f;
          emissionDurationMax = 0.0f;
        }
      }
    }
    #endregion

    #region Emission Duration Min Property
    public float EmissionDurationMin
    {
      get { return emissionDurationMin; }
      set { emissionDurationMin = value; }
    }
    #endregion

    #region Emission Duration Max Property
    public float EmissionDurationMax
    {
      get { return emissionDurationMax; }
      set { emissionDurationMax = value; }
    }
    #endregion

    #region Min Velocity Property
    public float MinVelocity
    {
      get { return minVelocity; }
      set { minVelocity = value; }
    }
    #endregion

    #region Max Velocity Property
    public float MaxVelocity
    {
      get { return maxVelocity; }
      set { maxVelocity = value; }
    }
    #endregion

    #region Radians Property
    public float Radians
    {
      get { return radians; }
      set { radians = value; }
    }
    #endregion

    #region Direction Property
    public Vector3 Direction
    {
      get { return direction; }
      set { direction = value; }
    }
    #endregion

    #region Init Particle Method
    public virtual gxParticle InitParticle(gxParticle p)
    {

      // The speed comes from the particle's own Random, not from a generator on the emitter.
      p.Velocity = p.Random.RandomFloat(MinVelocity, MaxVelocity);

      // A spread of exactly zero skips the matrix and copies Direction unchanged.
      if( radians == 0.0f)
      {
        p.Direction = this.Direction;
      }
      else
      {

        // Yaw and pitch are drawn independently from [−radians, radians]. With the default of π,
        // every direction can result.
        Matrix mat = Matrix.CreateFromYawPitchRoll(
          p.Random.RandomFloat(-radians, radians),
          p.Random.RandomFloat(-radians, radians),
          0.0f
        );

        // TransformNormal applies only the rotation, so the length of Direction is kept.
        p.Direction = Vector3.TransformNormal(this.Direction, mat);
      }

      return p;
    }
    #endregion
  }
}
