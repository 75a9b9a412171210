/*
 * Base particle renderer that gathers submitted particles into a vertex array and counts them.
 * Constructing one creates the vertex declaration and registers the renderer with the particle
 * manager. The base SubmitParticle writes one vertex per particle and doubles MaxParticles when
 * the array is full. Static counters total particles and render calls across all renderers.
 * Setting MaterialName loads a new material, may adopt its phase, and reapplies any texture
 * override.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace LanraZo
{
  public class gxParticleRenderer : gxRenderable, IDisposable
  {
    protected int iNumParticles;
    protected int iMaxParticles;

    protected gxParticleVertex[] m_VertexArray;
    protected VertexDeclaration m_VertexDeclaration;

    private string materialName;
    private string textureNameOverride;

    public gxMaterial Material;

    public static int ParticleRenderCount;
    public static int ParticleRenderCallCount;

    #region Constructors

    public gxParticleRenderer()
    {
      GraphicsDevice GraphicsDevice = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;

      m_VertexDeclaration = new VertexDeclaration(gxParticleVertex.VertexElements);

      gxParticleManager.Singleton().AddRenderer(this);
    }
    
    public override gxRenderInstance CreateRenderInstance(gxSceneInstance sceneInstance)
    {
      if (sceneInstance is gxParticleManagerSceneInstance)
      {
        return new gxParticleRenderInstance(this, sceneInstance as gxParticleManagerSceneInstance);
      }
      else
      {
        return base.CreateRenderInstance(sceneInstance);
      }

    }

    #endregion

    #region Properites

    public int NumParticles
    {
      get { return iNumParticles; }
    }

    /// <summary>
    /// The setter only grows capacity; smaller values are ignored. It reallocates to
    /// CalcVertCount() and copies the old vertices across. For example, raising the beam renderer
    /// from 100 to 200 allocates 1200 vertices and keeps the first 600.
    /// </summary>
    public int MaxParticles
    {
      get { return iMaxParticles; }
      set 
      {
        if (value > iMaxParticles)
        {
          iMaxParticles = value;

          int count = CalcVertCount();

          if (count > 0)
          {
            gxParticleVertex[] newVertexArray = new gxParticleVertex[count];

            if (m_VertexArray != null && m_VertexArray.GetLength(0) > 0)
            {
              // transfer old data over
              m_VertexArray.CopyTo(newVertexArray, 0);
            }

            m_VertexArray = newVertexArray;
          }
        }
      }
    }

    public string MaterialName
    {
      get { return materialName; }
      set 
      { 
        materialName = value; 
        
        Material = new gxMaterial(materialName);

        // The material's phase is used only when no phase or the default phase is set, so an
        // explicitly chosen phase survives a material change.
        if (Phase == null || Phase == gxPhase.DefaultPhase)
        {
          Phase = Material.Phase;
        }
        // The material was just created anew, so any texture override has to be applied to it
        // again.
        ApplyTextureOverride();
      }
    }

    public string TextureNameOverride
    {
      get { return textureNameOverride; }
      set 
      { 
        textureNameOverride = value;
        ApplyTextureOverride();
      }
    }
    #endregion

    #region Public Methods

    public void ClearParticles()
    {
      iNumParticles = 0;
    }

    #region Private Methods

    private void ApplyTextureOverride()
    {
      // A null or empty override leaves the material's own texture in place.
      if (Material != null && !String.IsNullOrEmpty(TextureNameOverride))
      {
        Material.SetTexture(TextureNameOverride);
      }
    }
    #endregion
    #endregion
    
    public virtual int CalcVertCount()
    {
      return MaxParticles;
    }

    public virtual void BeginSubmit(gxView view)
    {

    }

    public virtual void SubmitParticle(Vector3 pos, Color color, Vector4 dirscale, float Rot, Vector4 userdata2)
    {
      // The check happens before the write, so the array is doubled when the next vertex would
      // exceed capacity.
      if (iNumParticles + 1 > MaxParticles)
      {
        MaxParticles *= 2;
      }

      m_VertexArray[iNumParticles].Set(pos, color, dirscale, userdata2);
      iNumParticles++;
    }

    public virtual void EndSubmit()
    {
      // Adds this renderer's current count to the shared static total across all renderers.
      ParticleRenderCount += iNumParticles;
    }

    public void Dispose()
    {
      m_VertexDeclaration.Dispose();
    }

    public virtual void Render()
    {
      ParticleRenderCallCount++;
    }
  }
}
