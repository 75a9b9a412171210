/*
 * World actor that owns one effect component, built from an effect name or a numeric key. On each
 * tick it first detaches the component if the effect reports finished, then runs the base tick.
 * The static helpers build such an actor, set its position and uniform scale, and add it to the
 * world. They return null when no world is given.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
  public class gxSFXActor : gxTrashActor
  {
    #region Public Members

    public gxSFXComponent SFXComponent;

    #endregion

    #region gxSFXActor Constructors

    public gxSFXActor(string sfxName)
    {
      SFXComponent = new gxSFXComponent(this, sfxName);
      this.AttachComponent(SFXComponent);
    }

    public gxSFXActor(int sfxKey)
    {
      SFXComponent = new gxSFXComponent(this, sfxKey);
      this.AttachComponent(SFXComponent);
    }
    #endregion

    #region gxSFXActor Public Methods

    public override void Tick(float time)
    {
      if (SFXComponent.IsFinished)
        this.DetachComponent(SFXComponent);

      base.Tick(time);
    }
    #endregion

  
    #region public statics
    
    public static gxSFXActor CreateSfxActor(
      gxWorld world, string sfxName, Vector3 pos, float scale)
    {
      if (world != null)
      {
        gxSFXActor newActor = new gxSFXActor(sfxName);

        // The transform is set before AddToWorld, so the actor enters the world already placed.
        newActor.Transform.Position = pos;
        newActor.Transform.UniScale = scale;

        world.AddToWorld(newActor);
        return newActor;
      }

      return null;
    }

    public static gxSFXActor CreateSfxActor(
      gxWorld world, int sfxKey, Vector3 pos, float scale)
    {
      if (world != null)
      {
        gxSFXActor newActor = new gxSFXActor(sfxKey);

        newActor.Transform.Position = pos;
        newActor.Transform.UniScale = scale;

        world.AddToWorld(newActor);
        return newActor;
      }

      return null;
    }
    #endregion
  }
}
