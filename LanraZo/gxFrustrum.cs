/*
 * Builds the six bounding planes and four corner directions of a view volume from the field of
 * view and inverse view matrix of a gxView. The result is either in camera coordinates or moved
 * into world space. FromViewport computes the slopes and planes, then calls BuildViewEdges, which
 * reads the Slope and CameraSpace values just set. BuildViewEdges therefore must not run before
 * FromViewport.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LanraZo
{
    /// <summary>
    /// The constructors both call FromViewport, so every instance starts with its planes and edges
    /// filled.
    /// </summary>
    public class gxFrustrum
    {
        /// <summary>
        /// When true, planes and edges stay in camera coordinates; when false they are carried
        /// through InverseViewMatrix.
        /// </summary>
        public bool CameraSpace;
        /// <summary>
        /// Cotangent of half the field of view on each axis, e.g. a 90 degree field gives tan 45 =
        /// 1, so a slope of 1.
        /// </summary>
        public Vector2 Slope = Vector2.Zero;
        /// <summary>
        /// Indexed in FrustrumPlane order: Top, Bottom, Left, Right, Near, Far.
        /// </summary>
        public Plane[] Plane = new Plane[6];
        /// <summary>
        /// Unit directions toward the four corners, with signs (+x,+y), (-x,+y), (+x,-y), (-x,-y)
        /// for indices 0 to 3.
        /// </summary>
        public Vector3[] Edge = new Vector3[4]; 

        private enum FrustrumPlane { Top, Bottom, Left, Right, Near, Far };
        private enum FrustrumEdge { TopLeft, TopRight, BottomLeft, BottomRight };

        public gxFrustrum(gxView viewport, bool bCameraSpace)
        {
            FromViewport(viewport, bCameraSpace);
        }

        public gxFrustrum(gxView viewport)
        {
            FromViewport(viewport, false);
        }

        public void FromViewport(gxView viewport)
        {
            FromViewport(viewport, false);
        }

        public void FromViewport(gxView viewport, bool bCameraSpace)
        {
            CameraSpace = bCameraSpace;

            // Math.Tan takes radians, so XFOV and YFOV are read as radians.
            Slope.X = 1 / (float)Math.Tan(viewport.XFOV / 2);
            Slope.Y = 1 / (float)Math.Tan(viewport.YFOV / 2);

            float fAdjacent;
            float fOpposite;

            Vector3 CameraOrigin = Vector3.Zero;
            Vector3 vEdgeCenterCache = Vector3.Zero;
            Vector3 vEdgeOriginCache = Vector3.Zero;

            Plane TopPlane = new Plane();
            Plane BottomPlane = new Plane();
            Plane LeftPlane = new Plane();
            Plane RightPlane = new Plane();
            Plane NearPlane = new Plane();
            Plane FarPlane = new Plane();

            // Dividing by sqrt(s*s + 1) makes (s, 1) unit length, e.g. s = 1 gives about 0.7071,
            // so the right normal becomes (0.7071, 0, 0.7071).
            fAdjacent = 1 / (float)Math.Sqrt(Slope.X * Slope.X + 1);
            fOpposite = 1 / (float)Math.Sqrt(Slope.Y * Slope.Y + 1);

            //normal planes
            TopPlane.Normal = new Vector3(0, -(Slope.Y * fOpposite), fOpposite);
            BottomPlane.Normal = new Vector3(0, Slope.Y * fOpposite, fOpposite);

            LeftPlane.Normal = new Vector3(-(Slope.X * fAdjacent), 0, fAdjacent);
            RightPlane.Normal = new Vector3(Slope.X * fAdjacent, 0, fAdjacent);

            // Near faces +z and far faces -z, so both point into the volume along the view axis.
            NearPlane.Normal = new Vector3(0, 0, 1);
            FarPlane.Normal = new Vector3(0, 0, -1);

            Viewport vp = viewport.Viewport;
            vEdgeOriginCache.Z = vp.MinDepth;
            // The far plane is later anchored at this point, MaxDepth along z.
            vEdgeCenterCache.Z = viewport.Viewport.MaxDepth;

            // TransformNormal ignores translation and suits directions, while Transform includes
            // it and is used for the anchor points.
            if(!CameraSpace)
            {
                TopPlane.Normal = Vector3.TransformNormal(TopPlane.Normal, viewport.InverseViewMatrix);
                BottomPlane.Normal = Vector3.TransformNormal(BottomPlane.Normal, viewport.InverseViewMatrix);
                LeftPlane.Normal = Vector3.TransformNormal(LeftPlane.Normal, viewport.InverseViewMatrix);
                RightPlane.Normal = Vector3.TransformNormal(RightPlane.Normal, viewport.InverseViewMatrix);
                NearPlane.Normal = Vector3.TransformNormal(NearPlane.Normal, viewport.InverseViewMatrix);
                FarPlane.Normal = Vector3.TransformNormal(FarPlane.Normal, viewport.InverseViewMatrix);

                //cache intialized Origin
                CameraOrigin = Vector3.Transform(CameraOrigin, viewport.InverseViewMatrix);
                vEdgeOriginCache = Vector3.Transform(vEdgeOriginCache, viewport.InverseViewMatrix);
                vEdgeCenterCache = Vector3.Transform(vEdgeCenterCache, viewport.InverseViewMatrix);
            }

            // Renormalized because the inverse view matrix may scale the normals.
            TopPlane.Normal = Vector3.Normalize(TopPlane.Normal);
            BottomPlane.Normal = Vector3.Normalize(BottomPlane.Normal);
            LeftPlane.Normal = Vector3.Normalize(LeftPlane.Normal);
            RightPlane.Normal = Vector3.Normalize(RightPlane.Normal);
            NearPlane.Normal = Vector3.Normalize(NearPlane.Normal);
            FarPlane.Normal = Vector3.Normalize(FarPlane.Normal);

            //normal plane shift backs
            TopPlane.D = -Vector3.Dot(TopPlane.Normal, CameraOrigin);
            BottomPlane.D = -Vector3.Dot(BottomPlane.Normal, CameraOrigin);
            LeftPlane.D = -Vector3.Dot(LeftPlane.Normal, CameraOrigin);
            RightPlane.D = -Vector3.Dot(RightPlane.Normal, CameraOrigin);
            NearPlane.D = -Vector3.Dot(NearPlane.Normal, CameraOrigin);
            // D = -dot(n, p) puts each plane through point p; the four sides and near pass through
            // the camera origin. In camera space with MaxDepth 1, far gets D = 1, giving -z + 1 =
            // 0 at z = 1.
            FarPlane.D = -Vector3.Dot(FarPlane.Normal, vEdgeCenterCache);

            SetPlanes(TopPlane, BottomPlane, LeftPlane, RightPlane, NearPlane, FarPlane);

            // Reuses the Slope and CameraSpace values set earlier in this method.
            BuildViewEdges(viewport);
        }

        /// <summary>
        /// Each corner direction is (1/Slope.X, 1/Slope.Y, 1) normalized, e.g. slopes of 1 give (1,
        /// 1, 1)/sqrt(3), about (0.577, 0.577, 0.577).
        /// </summary>
        public void BuildViewEdges(gxView viewport)
        {
            float fAdjacent, fOpposite, fHypotenuse, lambda;

            Vector3 vEdgeLambdaCache = Vector3.Zero;

            lambda = 1.0f;
            fOpposite = lambda / Slope.Y;
            fAdjacent = lambda / Slope.X;
            // Holds the reciprocal of the length, so the three multiplications below normalize the
            // vector.
            fHypotenuse = 1 / (float)Math.Sqrt(fAdjacent * fAdjacent + fOpposite * fOpposite + 1);
            lambda *= fHypotenuse;
            fAdjacent *= fHypotenuse;
            fOpposite *= fHypotenuse;
            Edge[0] = new Vector3(fAdjacent, fOpposite, lambda);
            Edge[1] = new Vector3(-fAdjacent, fOpposite, lambda);

            Edge[2] = new Vector3(fAdjacent, -fOpposite, lambda);
            Edge[3] = new Vector3(-fAdjacent, -fOpposite, lambda);

            vEdgeLambdaCache.X = vEdgeLambdaCache.Y = vEdgeLambdaCache.Z = 0;

            if(!CameraSpace)
            {
                Edge[0] = Vector3.Transform(Edge[0], viewport.InverseViewMatrix);
                Edge[1] = Vector3.Transform(Edge[1], viewport.InverseViewMatrix);
                Edge[2] = Vector3.Transform(Edge[2], viewport.InverseViewMatrix);
                Edge[3] = Vector3.Transform(Edge[3], viewport.InverseViewMatrix);
                // The origin maps to the camera position; subtracting it below cancels the
                // translation that Transform added to each edge, so the edges remain directions.
                vEdgeLambdaCache = Vector3.Transform(vEdgeLambdaCache, viewport.InverseViewMatrix);
            }

            //position edges in world space
            Edge[0] -= vEdgeLambdaCache;
            Edge[1] -= vEdgeLambdaCache;
            Edge[2] -= vEdgeLambdaCache;
            Edge[3] -= vEdgeLambdaCache;
        }

        /// <summary>
        /// Stores the planes in the slots named by FrustrumPlane.
        /// </summary>
        internal void SetPlanes(Plane t, Plane b, Plane l, Plane r, Plane n, Plane far)
        {
            Plane[(int)FrustrumPlane.Top] = t;
            Plane[(int)FrustrumPlane.Bottom] = b;
            Plane[(int)FrustrumPlane.Left] = l;
            Plane[(int)FrustrumPlane.Right] = r;
            Plane[(int)FrustrumPlane.Near] = n;
            Plane[(int)FrustrumPlane.Far] = far;
        }
    }
}
