/*
 * Turns each submitted particle into a camera-facing quad of two triangles written straight into
 * the vertex array, then draws them all in one call. BeginSubmit must run before SubmitParticle
 * each frame, because it caches the camera axes from the view's inverse matrix. iNumParticles
 * counts vertices and advances by six per particle, while iPrims counts triangles. Render draws
 * iPrims triangles and then resets that count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
    public class gxParticleQuadRenderer : gxParticleRenderer
    {
        public int iPrims = 0;

        public Vector3 HalfViewUp = Vector3.Up;
        public Vector3 HalfViewRight = Vector3.Right;
        public Vector3 HalfViewForward = Vector3.Forward;

        public Vector3 ViewForward = Vector3.Forward;

        public Vector4 UVQuad00 = new Vector4(0, 0, 0, 0);
        public Vector4 UVQuad01 = new Vector4(0, 1, 0, 0);
        public Vector4 UVQuad10 = new Vector4(1, 0, 0, 0);
        public Vector4 UVQuad11 = new Vector4(1, 1, 0, 0);

        public gxParticleQuadRenderer()
        {
        }

        public override int CalcVertCount()
        {
            // Six vertices per particle, because each quad is two unindexed triangles.
            return MaxParticles * 6;
        }

        public override void BeginSubmit(gxView view)
        {
            ViewForward = view.InverseViewMatrix.Forward;

            // The axes are halved so that a quad with scale 1 spans one unit from edge to edge.
            HalfViewUp = view.InverseViewMatrix.Up * 0.5f;
            HalfViewRight = view.InverseViewMatrix.Right * 0.5f;
            HalfViewForward = view.InverseViewMatrix.Forward * 0.5f;

            base.BeginSubmit(view);
        }

        public override void SubmitParticle(Vector3 pos, Color color, Vector4 dirscale, float Rot, Vector4 userdata2)
        {
            // A nonzero Rot spins the quad in the view plane by rotating both half-axes around the
            // view forward direction; Rot is in radians.
            if (Rot != 0)
            {

                // Billboard towards view
                Quaternion LookQuat = Quaternion.CreateFromAxisAngle(ViewForward, Rot);

                Vector3 TransUp = Vector3.Transform(HalfViewUp, LookQuat);
                Vector3 TransRight = Vector3.Transform(HalfViewRight, LookQuat);

                // Corners: p1 is top-left, p2 bottom-left, p3 top-right and p4 bottom-right, each
                // scaled by dirscale.W; e.g. pos at the origin, W 2, right along X and up along Y
                // give p1 (-1, 1, 0).
                Vector3 p1 = pos + (-TransRight + TransUp) * dirscale.W;
                Vector3 p2 = pos + (-TransRight - TransUp) * dirscale.W;
                Vector3 p3 = pos + (TransRight + TransUp) * dirscale.W;
                Vector3 p4 = pos + (TransRight - TransUp) * dirscale.W;

                if (iNumParticles + 1 > MaxParticles)
                {
                    MaxParticles *= 2;
                }

                // Slots 0-2 hold triangle p3, p2, p1 and slots 3-5 hold p4, p2, p3; this slot
                // order gives both triangles the same winding, so keep it if the corners change.
                m_VertexArray[iNumParticles + 2].Set(p1, color, UVQuad00, userdata2);
                m_VertexArray[iNumParticles + 1].Set(p2, color, UVQuad01, userdata2);
                m_VertexArray[iNumParticles + 0].Set(p3, color, UVQuad10, userdata2);

                m_VertexArray[iNumParticles + 5].Set(p3, color, UVQuad10, userdata2);
                m_VertexArray[iNumParticles + 4].Set(p2, color, UVQuad01, userdata2);
                m_VertexArray[iNumParticles + 3].Set(p4, color, UVQuad11, userdata2);

            }
            else
            {
                // Just submit a standard Quad (DEFAULT BEHAVIOR)
                Vector3 p1 = pos + (-HalfViewRight + HalfViewUp) * dirscale.W;
                Vector3 p2 = pos + (-HalfViewRight - HalfViewUp) * dirscale.W;
                Vector3 p3 = pos + (HalfViewRight + HalfViewUp) * dirscale.W;
                Vector3 p4 = pos + (HalfViewRight - HalfViewUp) * dirscale.W;

                if ((iNumParticles + 1) > MaxParticles)
                {
                    MaxParticles *= 2;
                }

                m_VertexArray[iNumParticles + 2].Set(p1, color, UVQuad00, userdata2);
                m_VertexArray[iNumParticles + 1].Set(p2, color, UVQuad01, userdata2);
                m_VertexArray[iNumParticles + 0].Set(p3, color, UVQuad10, userdata2);

                m_VertexArray[iNumParticles + 5].Set(p3, color, UVQuad10, userdata2);
                m_VertexArray[iNumParticles + 4].Set(p2, color, UVQuad01, userdata2);
                m_VertexArray[iNumParticles + 3].Set(p4, color, UVQuad11, userdata2);
            }

            iNumParticles += 6;
            // Two triangles per quad; Render uses this count, not iNumParticles, as the primitive
            // count.
            iPrims += 2;
        }

        public override void Render()
        {
            // With nothing submitted, Render returns before base.Render runs.
            if (iPrims == 0)
            {
                return;
            }

            GraphicsDevice dev = ((GraphicsDeviceManager)gxGraphicsDeviceManager.GetSingleton()).GraphicsDevice;

            dev.VertexDeclaration = m_VertexDeclaration;
            if (Material != null)
            {
                Material.Begin();
                for (int i = 0; i < Material.Effect.Techniques[0].Passes.Count; i++)
                {
                    Material.Effect.Techniques[0].Passes[i].Begin();

                    {
                        dev.DrawUserPrimitives<gxParticleVertex>(PrimitiveType.TriangleList, m_VertexArray, 0, iPrims);
                    }

                    Material.Effect.Techniques[0].Passes[i].End();
                }

                Material.End();
            }

            // Reset after drawing so the next frame's submissions start from zero triangles.
            iPrims = 0;

            base.Render();
        }
    }
}
