/*
 * Base particle affector whose default Affect leaves the particle untouched and keeps it alive.
 * The XmlInclude lets XML serialization read and write the basic subclass through this type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace LanraZo
{
  [Serializable()]
  [XmlInclude(typeof(gxBasicParticleAffector))]
  public abstract class gxParticleAffector
  {
    #region Public Constructor
    public gxParticleAffector()
    {
    }
    #endregion

    #region Virtual Affect Method
    public virtual bool Affect(float fElapsed, gxParticle p)
    {
      return true;
    }
    #endregion
  }
}
