/*
 * Wraps a 32-bit XNA index buffer with a CPU-side copy for editing, and adds static helpers that
 * fill index arrays for rectangles in a vertex grid. Lock reads the buffer into a cached array the
 * first time and counts nested locks. Unlock uploads the whole array only when that count drops
 * back to zero, so every Lock must be paired with an Unlock before edits reach the device.
 * SetActive binds the buffer to the device for drawing.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxIndexBuffer32
    {
        GraphicsDevice m_GraphicsDevice;
        /// <summary>
        /// The CPU copy. It is created on the first Lock and then reused by every later Lock.
        /// </summary>
        uint[] m_Indices;
        int m_iSize;
        IndexBuffer m_IB;
        /// <summary>
        /// The number of Lock calls not yet matched by Unlock.
        /// </summary>
        int m_iLockCount;

        public gxIndexBuffer32(GraphicsDevice gd, int size)
        {
            m_GraphicsDevice = gd;            
            m_iSize = size;

            // IndexBuffer takes an index count; each 32-bit index takes 4 bytes, so 100 indices
            // take 400 bytes. Not WriteOnly, because Lock reads the data back with GetData.
            m_IB = new IndexBuffer(m_GraphicsDevice, IndexElementSize.ThirtyTwoBits, m_iSize, BufferUsage.None);
        }

        public gxIndexBuffer32(GraphicsDevice gd, uint[] indices)
        {
            m_GraphicsDevice = gd;
            m_iSize = indices.Length;

            m_IB = new IndexBuffer(m_GraphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.None);
            m_IB.SetData(indices);
        }

        public gxIndexBuffer32(GraphicsDevice gd, uint[] indices, int iSize)
        {
            m_GraphicsDevice = gd;
            // The size is clamped to the array length. For example, 10 indices with iSize 6 give a
            // 6-index buffer filled from the first six.
            m_iSize = Math.Min(indices.Length, iSize);

            m_IB = new IndexBuffer(m_GraphicsDevice, IndexElementSize.ThirtyTwoBits, Math.Min(indices.Length, iSize), BufferUsage.None);
            m_IB.SetData(indices, 0, iSize);
        }

        ~gxIndexBuffer32()
        {            
        }

        /// <summary>
        /// Returns the shared cached array rather than a fresh copy. Edits made through it persist
        /// between locks even before any upload.
        /// </summary>
        public uint[] Lock()
        {
            if (m_Indices == null)
            {
                m_Indices = new uint[m_iSize];
                m_IB.GetData(m_Indices);
            }
            m_iLockCount++;

            return m_Indices;
        }        

        /// <summary>
        /// An Unlock with no lock outstanding does nothing. With two nested locks, the first Unlock
        /// only lowers the count to 1, and the second one uploads.
        /// </summary>
        public void Unlock()
        {
            if (m_iLockCount > 0)
            {
                m_iLockCount--;

                if (m_iLockCount == 0)
                {
                    m_IB.SetData(m_Indices);
                }
            }
        }

        public void SetActive()
        {
            m_GraphicsDevice.Indices = m_IB;
        }

        public int Count
        {
            get { return m_iSize; }
        }

        /// <summary>
        /// Writes a triangle strip over a w by h block of vertices at column sx, row sy of a grid
        /// whose rows are pitch vertices apart, and returns the count written. Each row pair emits
        /// top and bottom indices per column. Rows are joined by repeating the last index and the
        /// next row's start, which makes degenerate triangles. Example: w=3, h=3, pitch=3 at the
        /// origin gives 0,3,1,4,2,5, 5,3, 3,6,4,7,5,8, which is 14 indices. When h is below 2,
        /// nothing is written.
        /// </summary>
        public static int BuildStripRect(uint[] ib, int startIdx, int sx, int sy, int w, int h, int pitch)
        {
            int i = startIdx;
            int row;
            unchecked
            {
                for (row = 0; row < h - 1; row++)
                {
                    for (int col = 0; col < w; col++)
                    {
                        uint a = (uint)(col + sx + ((row + sy) * pitch));
                        uint b = (uint)(a + pitch);

                        ib[i++] = a;
                        ib[i++] = b;
                    }

                    if (row + 1 < h - 1)
                    {
                        ib[i] = ib[i - 1];
                        ib[i + 1] = (uint)(sx + (row + sy + 1) * pitch);
                        i += 2;
                    }
                }
            }
            return i - startIdx;
        }

        /// <summary>
        /// Writes a triangle list with two triangles per grid cell: (x0,x1,x3) and (x3,x2,x0). That
        /// makes six indices for each of the (w-1)*(h-1) cells, and the method returns the count.
        /// Example: w=3, h=2, pitch=3 gives 0,3,4,4,1,0 and 1,4,5,5,2,1, which is 12 indices.
        /// </summary>
        public static int BuildRect(ref uint[] ib, int startIdx, int sx, int sy, int w, int h, int pitch)
        {
            int iIdx = startIdx;
            for (int row = 0; row < h - 1; row++)
            {
                for (int col = 0; col < w - 1; col++)
                {
                    uint x0 = (uint)(col + sx + ((row + sy) * pitch));
                    uint x1 = (uint)(x0 + pitch);
                    uint x2 = x0 + 1;
                    uint x3 = (uint)(x2 + pitch);

                    ib[iIdx] = x0;
                    ib[iIdx + 1] = x1;
                    ib[iIdx + 2] = x3;
                    ib[iIdx + 3] = x3;
                    ib[iIdx + 4] = x2;
                    ib[iIdx + 5] = x0;

                    iIdx += 6;
                }
            }
            return iIdx - startIdx;
        }
    }
}
