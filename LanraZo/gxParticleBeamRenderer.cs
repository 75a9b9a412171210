/*
 * Builds camera-facing beams as one triangle strip. BeginSubmit stores half the view's up and
 * right vectors and marks the start of a beam. Each SubmitParticle adds a vertex above and a
 * vertex below the point, offset by the width in dirscale.W. EndSubmit closes the beam with a
 * duplicate of its last vertex. When CrossBeam is set, EndSubmit also appends a copy of the beam
 * turned onto the right axis. The doubled first vertex and the closing duplicate give zero-area
 * triangles, so separate beams can share the one strip.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace LanraZo
{
  public class gxParticleBeamRenderer : gxParticleRenderer
  {
    #region Public Variables
    public bool bStartBeam = false;
    public bool bCrossBeam = false;
    public int  iStartIndex = 0;

    public Vector3 HalfViewUp = Vector3.Up;
    public Vector3 HalfViewRight = Vector3.Right;
    #endregion

    #region CrossBeam Property
    public bool CrossBeam
    {
      get { return bCrossBeam; }
      set { bCrossBeam = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Six vertices are allocated per MaxParticles slot. MaxParticles is compared against the
    /// number of vertices written, so the array always has room beyond it.
    /// </summary>
    public override int CalcVertCount()
    {
      return MaxParticles * 6;
    }

    public override void BeginSubmit(gxView view)
    {
      HalfViewUp = view.InverseViewMatrix.Up * .5f;
      HalfViewRight = view.InverseViewMatrix.Right * .5f;

      bStartBeam = true;
      // Records where this beam's vertices begin, so that EndSubmit can copy them for the cross
      // beam.
      iStartIndex = iNumParticles;
    }

    public override void EndSubmit()
    {
      // If bStartBeam is still true, no particle arrived since BeginSubmit and there is nothing to
      // close.
      if (bStartBeam == false && iNumParticles > 0)
      {
        if (iNumParticles + 1 > MaxParticles)
        {
          MaxParticles *= 2;
        }
        int i = iNumParticles - 1;
        m_VertexArray[iNumParticles] = m_VertexArray[i];
        iNumParticles += 1;

        if (bCrossBeam)
        {
          // j counts this beam's vertices, including the closing duplicate, and k equals
          // iNumParticles. For example, three particles submitted from index 0 give 3 + 2 + 2 + 1
          // = 8 vertices, so the copies go to indices 8 through 15.
          int j = iNumParticles - iStartIndex;
          int k = iStartIndex + j;

          while (iNumParticles + j > MaxParticles)
          {
            MaxParticles *= 2;
          }

          Vector3 offsetUp, offsetRight;
          for (int o = 0; o < j; o++)
          {
            int p = k + o;
            m_VertexArray[p] = m_VertexArray[iStartIndex + o];

            offsetUp = HalfViewUp * m_VertexArray[p].User2.W;
            offsetRight = HalfViewRight * m_VertexArray[p].User2.W;

            // The zero/non-zero test on User1.Y matches the beam.Y flag that SubmitParticle writes
            // as 0 or 1. The offsets remove the vertical offset and add a horizontal one of the
            // same width. A vertex at pos + up·w lands at pos + right·w, and one at pos − up·w
            // lands at pos − right·w.
            if (m_VertexArray[p].User1.Y == 0.0f)
            {
              m_VertexArray[p].Position += (offsetRight - offsetUp);
            }
            else
            {
              m_VertexArray[p].Position += (offsetUp - offsetRight);
            }
          }

          iNumParticles += j;
        }
      }

      base.EndSubmit();
    }
    #endregion

    #region Virtual Override Public Methods
    public override void SubmitParticle(Vector3 pos, Color color, Vector4 beam, float Rot, Vector4 dirscale)
    {
      // Growth is checked before writing because starting a beam writes three vertices.
      if ((iNumParticles + 3) > MaxParticles)
      {
        MaxParticles *= 2;
      }

      Vector3 offset = HalfViewUp * dirscale.W;

      if (bStartBeam == true)
      {
        // Start vertices get zero alpha, so the joint from the previous beam in the strip is drawn
        // transparent.
        Color c = color;
        c.A = 0;

        beam.Y = 0;
        m_VertexArray[iNumParticles + 0].Set(pos + offset, c, beam, dirscale);
        m_VertexArray[iNumParticles + 1] = m_VertexArray[iNumParticles + 0];

        beam.Y = 1;
        m_VertexArray[iNumParticles + 2].Set(pos - offset, c, beam, dirscale);
        iNumParticles += 3;

        bStartBeam = false;
      }
      else 
      {
        beam.Y = 0;
        m_VertexArray[iNumParticles + 0].Set(pos + offset, color, beam, dirscale);
        beam.Y = 1;
        m_VertexArray[iNumParticles + 1].Set(pos - offset, color, beam, dirscale);
        iNumParticles += 2;
      }
    }

    public override void Render()
    {
      GraphicsDevice GraphicsDevice = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;

      GraphicsDevice.VertexDeclaration = m_VertexDeclaration;

      if (Material != null)
      {
        Material.Begin();

        for (int i = 0; i < Material.Effect.Techniques[0].Passes.Count; i++)
        {
          Material.Effect.Techniques[0].Passes[i].Begin();

          // A strip of N vertices draws N − 2 triangles.
          GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, m_VertexArray, 0, iNumParticles - 2);

          Material.Effect.Techniques[0].Passes[i].End();
        }

        Material.End();
      }

      base.Render();
    }

    #endregion
  }
}
