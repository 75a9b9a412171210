/*
 * Sound effect that plays an audio cue by name. A one-shot effect fires the cue without keeping it
 * and counts as finished at once. Otherwise Start keeps the playing Cue: Stop lets it end as
 * authored, and Reset cuts it off immediately. IsFinished then reports done once the cue is
 * disposed or is neither playing nor paused. Clone copies only the cue name and the one-shot flag,
 * so a clone starts with no cue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Xml.Serialization;

namespace LanraZo
{
  public class gxSoundFX : gxSFX
  {
    #region Public Properties

    public bool OneShot
    {
      get { return oneShot; }
      set { oneShot = value; }
    }
    private bool oneShot;

    public string CueName
    {
      get { return cueName; }
      set { cueName = value; }
    }
    private string cueName = "";
    #endregion

    #region Private Variables
    private Cue   cue;
    #endregion

    #region Public Constructors

    public gxSoundFX()
    {

    }

    #endregion

    #region Public Methods

    public override bool IsFinished() {
      // OneShot is tested first, so the cue field is never read for one-shot effects.
      return OneShot || cue.IsDisposed || (!cue.IsPlaying && !cue.IsPaused);
    }

    public override gxSFX Clone()
    {
      gxSoundFX clone = new gxSoundFX();
      clone.cueName = this.cueName;
      clone.oneShot = this.oneShot;
      return clone;
    }

    public override void Start()
    {

      if (OneShot)
      {
        gxSound.PlayCue(cueName);
      }
      else
      {
        // Only this branch sets cue, so the non-one-shot paths in IsFinished, Stop and Reset need
        // Start to have run first.
        cue = gxSound.Play(cueName);
      }

      base.Start();
    }

    public override void Stop()
    {
      if (!OneShot && !cue.IsDisposed)
      {
        // AsAuthored lets the cue play out its authored ending, while Reset below uses Immediate
        // to cut it off.
        cue.Stop(AudioStopOptions.AsAuthored);
      }

      base.Stop();
    }

    public override void Reset()
    {
      if (!OneShot && !cue.IsDisposed)
      {
        cue.Stop(AudioStopOptions.Immediate);
      }

      base.Reset();
    }

    public override void Update(float elapsedTime)
    {
      base.Update(elapsedTime);
    }

    public override void BeginSubmit(gxView view)
    {
    }

    public override void EndSubmit()
    {
    }

    public override void Submit(gxView view)
    {
    }
    
    public override gxRenderInstance CreateRenderInstance(gxSceneInstance sceneInstance) {
      return null;
    }
    #endregion
  }
}
