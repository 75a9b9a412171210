/*
 * Describes a camera view: viewport, horizontal FOV, near and far planes, and a world-space
 * transform. From these it lazily derives the view, inverse view and projection matrices, the
 * vertical FOV and the frustum. Setters mark dirty bits in one shared flag set, and each getter
 * recomputes its value only when its bit is set, then clears the bit. Render hands this view to
 * its display list.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    public class gxView
    {
        public const int DefaultWidth = 1280;
        public const int DefaultHeight = 720;
        public const float AspectRatioScale = 0.0f;
        
        /// <summary>
        /// Each bit marks one cached value as stale; ALL covers all eight bits.
        /// </summary>
        private enum DirtyFlags : int
        {
            PROJECT     = 0x01,
            FRUSTUM     = 0x02,
            W2V         = 0x04,
            V2W         = 0x08,
            V2S         = 0x10,
            PLANES      = 0x20,
            EDGES       = 0x40,
            YFOV        = 0x80,
            ALL         = 0xff
        }

        /// <summary>
        /// All bits start set, so the first read of each value computes it.
        /// </summary>
        private      gxBitFlags       m_DirtyFlags      = new gxBitFlags((uint)DirtyFlags.ALL);

        public       gxDisplayList    DisplayList       = new gxDisplayList();

        private      Viewport         m_Viewport;
        public       bool             OrthographicView;

        private      float            m_YFOV;
        private      float            m_XFOV            = MathHelper.ToRadians(60.0f);
        private      BoundingFrustum  m_Frustum;    

        public       gxTransform      WorldSpaceTransform = new gxTransform();

        private      Matrix           m_ViewMatrix      = Matrix.Identity;
        private      Matrix           m_InverseViewMatrix = Matrix.Identity;
        private      Matrix           m_ProjectionMatrix  = Matrix.Identity;

        /// <summary>
        /// The default planes are 10 and 10000, used only for perspective projection.
        /// </summary>
        private float m_NearPlane = 10.0f;
        private float m_FarPlane = 10000.0f;

        public gxView()
        {
            // The default viewport is 1280x720 at the origin, with depth 0 to 1.
            m_Viewport.X = 0;
            m_Viewport.Y = 0;
            m_Viewport.MinDepth = 0;
            m_Viewport.MaxDepth = 1;
            m_Viewport.Width        = DefaultWidth;
            m_Viewport.Height       = DefaultHeight;

            m_XFOV = MathHelper.ToRadians(60);

            m_DirtyFlags.Set((uint)DirtyFlags.ALL);
        }

        ~gxView()
        {
        }

        public void InitDefaults()
        {
            // Places the camera 100 units down negative Z.
            WorldSpaceTransform.Position = new Vector3(0.0f, 0.0f, -100.0f);
        }

        public void Render()
        {
            DisplayList.Render(this);
        }

        public Viewport Viewport
        {
            get { return m_Viewport; }
            // A new viewport can change the aspect ratio, so projection, frustum and YFOV are
            // marked stale.
            set { m_Viewport = value;  m_DirtyFlags.Set( (uint)DirtyFlags.PROJECT | (uint)DirtyFlags.FRUSTUM | (uint)DirtyFlags.YFOV | (uint)DirtyFlags.V2S ); }
        }

        public float NearPlane
        {
            get { return m_NearPlane; }
            set { m_NearPlane = value; m_DirtyFlags.Set((uint)DirtyFlags.PROJECT | (uint)DirtyFlags.FRUSTUM | (uint)DirtyFlags.YFOV | (uint)DirtyFlags.V2S); }
        }

        public float FarPlane
        {
            get { return m_FarPlane; }
            set { m_FarPlane = value; m_DirtyFlags.Set((uint)DirtyFlags.PROJECT | (uint)DirtyFlags.FRUSTUM | (uint)DirtyFlags.YFOV | (uint)DirtyFlags.V2S); }
        }

        public float XFOV
        {
            get { return m_XFOV; }
            // The stored value is kept between 1 and 120 degrees, so 150 degrees is stored as 120.
            // Marking YFOV stale discards any vertical FOV that was set directly.
            set
            {
                m_XFOV = value;

                // Horizontal FOV can't be less than 1 degree
                if (m_XFOV < MathHelper.ToRadians(1))
                {
                    m_XFOV = MathHelper.ToRadians(1);
                }

                // Horizontal FOV can't be more than 120 degrees
                if (m_XFOV > MathHelper.ToRadians(120))
                {
                    m_XFOV = MathHelper.ToRadians(120);
                }

                m_DirtyFlags.Set((uint)DirtyFlags.PROJECT | (uint)DirtyFlags.FRUSTUM | (uint)DirtyFlags.V2S | (uint)DirtyFlags.PLANES | (uint)DirtyFlags.EDGES | (uint)DirtyFlags.YFOV);
            }
        }

        public float YFOV
        {
            get
            {
                if (m_DirtyFlags.Test((uint)DirtyFlags.YFOV))
                {
                    // Converts horizontal FOV to vertical for this aspect ratio: 60 degrees at
                    // 1280/720 gives 2 * atan(tan 30° / 1.778) = 2 * atan(0.325), about 36
                    // degrees.
                    m_YFOV = (float)(2 * Math.Atan(Math.Tan(XFOV / 2) / m_Viewport.AspectRatio));
                    m_DirtyFlags.Clear((uint)DirtyFlags.YFOV);
                }
                return m_YFOV;
            }

            set
            {
                // A directly set value is used until a setter marks YFOV stale again.
                m_YFOV = value;
                m_DirtyFlags.Clear((uint)DirtyFlags.YFOV);
            }
        }

        public BoundingFrustum Frustum
        {
            get
            {
                if (m_DirtyFlags.Test((uint)DirtyFlags.FRUSTUM))
                {
                    if (m_Frustum == null)
                    {
                        // The frustum is created once and then updated in place, so callers that
                        // keep the object see later changes.
                        m_Frustum = new BoundingFrustum(ViewMatrix * ProjectionMatrix);
                    }
                    else
                    {
                        m_Frustum.Matrix = ViewMatrix * ProjectionMatrix;
                    }
                    m_DirtyFlags.Clear((uint)DirtyFlags.FRUSTUM);
                }
                return m_Frustum;
            }
        }

        public gxTransform CameraSpaceTransform
        {
            // Each read returns a new gxTransform, not stored state.
            get { return new gxTransform(); }
            set
            {
                // The value is passed to WorldSpaceTransform.PostTransform, and the cached view
                // and inverse are marked stale.
                WorldSpaceTransform.PostTransform(value);
                m_DirtyFlags.Set((uint)DirtyFlags.W2V | (uint)DirtyFlags.V2W | (uint)DirtyFlags.PLANES | (uint)DirtyFlags.EDGES);
            }
        }

        public Matrix ViewMatrix
        {
            get
            {
                if (m_DirtyFlags.Test((uint)DirtyFlags.W2V))
                {
                    // The world-space transform's matrix is used directly as the view matrix.
                    m_ViewMatrix = WorldSpaceTransform.Matrix;
                    m_DirtyFlags.Clear((uint)DirtyFlags.W2V);
                }
                return m_ViewMatrix;
            }
            set
            {
                // Writes both the cache and the transform, so the inverse and the frustum must be
                // rebuilt.
                m_ViewMatrix = value;
                WorldSpaceTransform.Matrix = value;
                m_DirtyFlags.Clear((uint)DirtyFlags.W2V);
                m_DirtyFlags.Set((uint)DirtyFlags.V2W | (uint)DirtyFlags.FRUSTUM);
            }
        }

        public Matrix InverseViewMatrix
        {
            get
            {
                if (m_DirtyFlags.Test((uint)DirtyFlags.V2W))
                {
                    m_InverseViewMatrix = WorldSpaceTransform.InvMatrix;
                    m_DirtyFlags.Clear((uint)DirtyFlags.V2W);
                }

                return m_InverseViewMatrix;
            }
        }

        public Matrix ProjectionMatrix
        {
            get
            {
                if (m_DirtyFlags.Test((uint)DirtyFlags.V2S))
                {
                    if (OrthographicView)
                    {
                        // The orthographic view spans viewport pixels, with bottom at Y + Height
                        // and top at Y, so Y grows downward. Its depth range comes from the
                        // viewport's MinDepth and MaxDepth, not the near and far planes.
                        m_ProjectionMatrix = Matrix.CreateOrthographicOffCenter(m_Viewport.X, m_Viewport.X + m_Viewport.Width, m_Viewport.Y + m_Viewport.Height, m_Viewport.Y, m_Viewport.MinDepth, m_Viewport.MaxDepth);
                        m_DirtyFlags.Clear((uint)DirtyFlags.V2S);
                    }
                    else
                    {
                        // Perspective reads YFOV through its getter, so a stale vertical FOV is
                        // recomputed first.
                        m_ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(YFOV, Viewport.AspectRatio, NearPlane, FarPlane);
                        m_DirtyFlags.Clear((uint)DirtyFlags.V2S);
                    }
                }
                return m_ProjectionMatrix;
            }
            set
            {
                // A set projection is kept until a setter marks V2S stale again.
                m_ProjectionMatrix = value;
                m_DirtyFlags.Clear((uint)DirtyFlags.V2S);
            }
        }
    }
}
