/*
 * Draws every submitted particle as a copy of a loaded 3D model. Setting ModelName loads the model
 * through the shared content manager and, when no material name is set, takes the first effect of
 * the first mesh as the material. Render then loops over effect passes, mesh parts and particles,
 * drawing the model once per particle with a world matrix built from that particle's vertex data.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
    public class gxParticleGeometryRenderer : gxParticleRenderer
    {
        public Model Model;

        string modelName = "";
        public string ModelName
        {
            get { return this.modelName; }
            set
            {
                // Any failure during loading or material setup clears both the model and the name,
                // which makes Render skip drawing.
                try
                {
                    Model = ((ContentManager)gxContentManager.GetSingleton()).Load<Model>(value);

                    modelName = value;

                    // A named material is left alone; the model's own effect is only a fallback.
                    if (String.IsNullOrEmpty(MaterialName))
                    {   
                        if ((Model.Meshes.Count > 0) && (Model.Meshes[0].Effects.Count > 0))
                        {
                            Material = new gxMaterial(Model.Meshes[0].Effects[0]);
                            Phase = Material.Phase;
                        }
                    }
                }
                catch
                {
                    modelName = "";
                    Model = null;
                }
            }
        }

        public gxParticleGeometryRenderer()
        {

        }

        public override void Render()
        {
            GraphicsDevice dev = ((GraphicsDeviceManager)gxGraphicsDeviceManager.GetSingleton()).GraphicsDevice;

            dev.VertexDeclaration = m_VertexDeclaration;
            if (Material != null && Model != null)
            {
                Material.Begin();
                for (int i = 0; i < Material.Effect.CurrentTechnique.Passes.Count; i++)
                {
                    Material.Effect.CurrentTechnique.Passes[i].Begin();

                    {
                        foreach (ModelMesh mesh in Model.Meshes)
                        {
                            foreach (ModelMeshPart meshpart in mesh.MeshParts)
                            {
                                if (meshpart.PrimitiveCount > 0)
                                {
                                    dev.VertexDeclaration = meshpart.VertexDeclaration;
                                    dev.SetVertexBuffer(meshpart.VertexBuffer);
                                    dev.Indices = meshpart.IndexBuffer;

                                    for (int p = 0; p < NumParticles; p++)
                                    {
                                        // Scale comes from the W of the vertex's User1 and
                                        // position from the vertex, so a vertex at (2,0,0) with W
                                        // 0.5 draws the model at half size with its origin at
                                        // (2,0,0).
                                        Matrix tmp = Matrix.CreateScale(m_VertexArray[p].User1.W) * Matrix.CreateTranslation(m_VertexArray[p].Position);                         
                                        
                                        Material.SetWorldMatrix(tmp);
                                        // The world matrix changes inside an active pass, so the
                                        // change is committed before each draw.
                                        Material.Effect.CommitChanges();
                                        dev.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                                                                meshpart.BaseVertex, 0, meshpart.NumVertices,
                                                                meshpart.StartIndex, meshpart.PrimitiveCount);
                                    }
                                }
                            }
                        }
                    }

                    Material.Effect.CurrentTechnique.Passes[i].End();
                }

                Material.End();
            }

            base.Render();
        }
    }
}
