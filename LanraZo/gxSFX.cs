/*
 * Base class for an effect with a lifecycle of Start, Update, Stop, Reset and Destroy, plus a
 * submit cycle for drawing. The base versions only toggle Running, report finished at once, and
 * clone to null. Subclasses supply the actual behaviour.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace LanraZo
{
  public class gxSFX
  {
    #region Public Variables
    public int ID;
    public gxRandom Random;

    public bool Running;
    #endregion

    #region Public Properties
    public gxTransform Transform = new gxTransform();
    public gxTransform TargetTransform = new gxTransform();
    #endregion

    #region Public Constructor
    public gxSFX()
    {
    }
    #endregion

    #region Public Methods
    public virtual bool IsFinishing()
    {
      // An effect with no separate finishing phase reports the same value for finishing and
      // finished.
      return IsFinished();
    }

    public virtual bool IsFinished() {
      return true;
    }

    public virtual gxSFX Clone()
    {
      return null;
    }

    public virtual void Start()
    {
      Running =  true;
    }

    public virtual void Stop()
    {
      Running = false;
    }

    public virtual void Destroy()
    {
      // Destroy runs Reset, so cleanup a subclass puts in Reset also happens on destroy.
      Reset();
    }

    public virtual void Reset()
    {
    }

    public virtual void Update(float elapsedTime) 
    {
    }

    public virtual void BeginSubmit(gxView view)
    {
    }

    public virtual void EndSubmit()
    {
    }

    public virtual void Submit(gxView view)
    {
    }

    public virtual gxRenderInstance CreateRenderInstance(gxSceneInstance sceneInstance) {
      return null;
    }
    #endregion
  }
}
