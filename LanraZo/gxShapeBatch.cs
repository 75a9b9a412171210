/*
 * Two batchers for 2D lines. gxShapeBatch collects line vertices between Begin and End into a
 * growing array, grouping them into ShapeInfo runs, and draws them with the effect's Shape2D
 * technique at End. LineBatch gathers VertexPositionColor points with sequential indices and draws
 * them as a line list through a BasicEffect, using a pixel-space orthographic projection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxShapeBatch
    {
        /// <summary>
        /// A run of primitives of one type, starting at vertex m_iStartVert and covering m_NPrims
        /// primitives.
        /// </summary>
        public class ShapeInfo
        {
            public PrimitiveType m_PrimType = PrimitiveType.LineList;
            public int m_iStartVert;
            public int m_NPrims;
        }
        private GraphicsDevice m_GraphicsDevice;
        private List<ShapeInfo> m_ShapeList = new List<ShapeInfo>();

        // Render state
        private Effect m_Effect;

        // Vertex batching
        private bool m_bBegin;
        /// <summary>
        /// Starting capacity, which AllocVerts doubles as needed.
        /// </summary>
        private int m_iSize = 64;
        private int m_nVerts = 0;
        private Vertex[] m_VertexArray;
        private VertexDeclaration m_VertexDecl;

        public struct Vertex
        {
            public Vector3 Position;
            public Color Diffuse;
            /// <summary>
            /// 16 bytes: 12 for the three position floats plus 4 for the packed color.
            /// </summary>
            public static int SizeInBytes = (3 + 1) * 4;
            /// <summary>
            /// Offsets 0 and 12 match the field order of Position then Diffuse.
            /// </summary>
            public static VertexElement[] VertexElements = new VertexElement[]
                    {
                        new VertexElement(0, VertexElementFormat.Vector3, 
                                        VertexElementUsage.Position, 0),
                        new VertexElement(sizeof(float) * 3, VertexElementFormat.Color, 
                                        VertexElementUsage.Color, 0),
                    };
        }
    

        public gxShapeBatch(GraphicsDevice gd, Effect effect)
        {
            m_Effect = effect;
            m_GraphicsDevice = gd;
            m_VertexArray = new Vertex[m_iSize];
            m_VertexDecl = new VertexDeclaration(Vertex.VertexElements);
        }

        /// <summary>
        /// Throws if already begun; resets the count and runs but keeps the array and its grown
        /// capacity.
        /// </summary>
        public void Begin()
        {
            if (m_bBegin)
                throw new InvalidOperationException();

            m_bBegin = true;
            m_nVerts = 0;
            m_ShapeList.Clear();
        }

        /// <summary>
        /// Throws without a matching Begin; clears the flag before drawing.
        /// </summary>
        public void End()
        {
            if (!m_bBegin)
                throw new InvalidOperationException();

            m_bBegin = false;

            DrawShapes();
        }

        public void DrawLine2D(Vector2 start, Vector2 end, Color c)
        {
            ShapeInfo shape = null;
            // Reuses the last run when it is a line list. Only this method adds runs and all are
            // line lists, so every line between Begin and End shares one run.
            if (m_ShapeList.Count > 0 && m_ShapeList[m_ShapeList.Count - 1].m_PrimType == PrimitiveType.LineList)
            {
                shape = m_ShapeList[m_ShapeList.Count - 1];
            }
            else
            {
                shape = new ShapeInfo();
                m_ShapeList.Add(shape);
                shape.m_iStartVert = m_nVerts;
            }
            // One line equals one primitive in a line list.
            ++shape.m_NPrims;


            AllocVerts(2);
            m_VertexArray[m_nVerts].Position = new Vector3(start, 0.0f);
            m_VertexArray[m_nVerts].Diffuse = c;

            m_VertexArray[m_nVerts + 1].Position = new Vector3(end, 0.0f);
            m_VertexArray[m_nVerts + 1].Diffuse = c;

            m_nVerts += 2;
        }

        private void AllocVerts(int numVertsNeeded)
        {
            // The >= keeps at least one spare slot, e.g. size 64, 62 used, needing 2 gives 64 >=
            // 64, so the array grows to 128.
            if (m_nVerts + numVertsNeeded >= m_iSize)
            {
                int newSize = m_iSize << 1;
                while (m_nVerts + numVertsNeeded >= newSize)
                {
                    newSize <<= 1;
                }

                m_iSize = newSize;
                Vertex[] verts = m_VertexArray;
                m_VertexArray = new Vertex[m_iSize];
                verts.CopyTo(m_VertexArray, 0);
            }
        }

        private void DrawShapes()
        {
            m_GraphicsDevice.VertexDeclaration = m_VertexDecl;
            // The effect passed in must contain a technique named Shape2D.
            m_Effect.CurrentTechnique = m_Effect.Techniques["Shape2D"];
            m_Effect.Begin(); 
            // Passes form the outer loop, so every run is drawn once per pass.
            for (int i = 0; i < m_Effect.CurrentTechnique.Passes.Count; ++i)
            {
                m_Effect.CurrentTechnique.Passes[i].Begin();
                foreach (ShapeInfo shapeInf in m_ShapeList)
                {
                    m_GraphicsDevice.DrawUserPrimitives<Vertex>(shapeInf.m_PrimType, m_VertexArray, shapeInf.m_iStartVert * Vertex.SizeInBytes, shapeInf.m_NPrims);
                }
                m_Effect.CurrentTechnique.Passes[i].End();
            }
            m_Effect.End();
        }
    }

    public sealed class LineBatch
    {
        private GraphicsDevice graphicsDevice;
        private VertexDeclaration vertexDeclaration;
        private BasicEffect basicEffect;
        private List<VertexPositionColor> points = new List<VertexPositionColor>();
        private List<short> indices = new List<short>();
        /// <summary>
        /// alpha is applied to every line through the effect.
        /// </summary>
        public LineBatch(GraphicsDevice graphicsDevice, float alpha)
        {
            this.graphicsDevice = graphicsDevice;
            basicEffect = new BasicEffect(graphicsDevice);

            basicEffect.VertexColorEnabled = true;

            basicEffect.Alpha = alpha;

            // Left 0, right width, bottom height, top 0 maps positions to pixels with y growing
            // downward; layerDepth becomes z.
            basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height, 0, 0, -1);
            basicEffect.View = Matrix.Identity;
            basicEffect.World = Matrix.Identity;
            vertexDeclaration = VertexPositionColor.VertexDeclaration;
        }

        public void Begin()
        {
            // Points persist after End, so Begin is what empties the batch.
            points.Clear();
            indices.Clear();
        }

        public void Batch(Vector2 startPoint, Vector2 endPoint, Color color, float layerDepth)
        {
            Batch(startPoint, color, layerDepth);
            Batch(endPoint, color, layerDepth);
        }

        public void Batch(Vector2 startPoint, Color startColor, Vector2 endPoint, Color endColor, float layerDepth)
        {
            Batch(startPoint, startColor, layerDepth);
            Batch(endPoint, endColor, layerDepth);
        }

        /// <summary>
        /// Each point's index equals its position, so points 0 and 1 form the first line, 2 and 3
        /// the second, and so on.
        /// </summary>
        public void Batch(Vector2 point, Color color, float layerDepth)
        {
            VertexPositionColor vertex = new VertexPositionColor(new Vector3(point, layerDepth), color);
            points.Add(vertex);
            indices.Add((short)indices.Count);
        }

        public void End()
        {
            // An empty batch draws nothing. With an odd count, points.Count / 2 rounds down, so 5
            // points draw 2 lines and the last point is ignored.
            if (points.Count > 0)
            {
                graphicsDevice.VertexDeclaration = vertexDeclaration;

                basicEffect.Begin();

                foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();

                    graphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>
                    (
                            PrimitiveType.LineList,
                            points.ToArray(),
                            0, 
                            points.Count,
                            indices.ToArray(), 
                            0, // index of the first element within the index array
                            points.Count / 2
                    );

                    pass.End();
                }

                basicEffect.End();
            }
        }
    }
}
