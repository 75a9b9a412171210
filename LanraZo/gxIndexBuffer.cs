/*
 * Holds 16-bit indices in an XNA IndexBuffer, with an optional CPU-side copy for editing. Lock
 * hands out that copy, sized by the constructor's size argument, and Unlock uploads it when the
 * last nested lock is released. SetActive binds the buffer to the device. Two static helpers fill
 * an index array for a grid patch of vertices, as a triangle strip or as a triangle list, and
 * return how many indices they wrote.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxIndexBuffer : IDisposable
    {
        private GraphicsDevice m_GraphicsDevice = null;
        private ushort[]       m_Indices = null;
        private int            m_iSize = 0;
        private IndexBuffer    m_IB = null;
        private int m_iLockCount = 0;
        
        public gxIndexBuffer(GraphicsDevice gd, int size)
        {
            m_GraphicsDevice = gd;
            m_iSize = size;
            m_IB = new IndexBuffer(m_GraphicsDevice, IndexElementSize.SixteenBits, m_iSize, BufferUsage.WriteOnly);
        }

        public gxIndexBuffer(GraphicsDevice gd, ushort[] indices)
        {
            m_GraphicsDevice = gd;
            m_IB = new IndexBuffer(m_GraphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
            m_IB.SetData(indices);
        }

        //with indices
        public gxIndexBuffer(GraphicsDevice gd, ushort[] indices, int iSize)
        {
            m_GraphicsDevice = gd;
            // The GPU buffer is sized to the smaller of the array length and iSize.
            m_IB = new IndexBuffer(m_GraphicsDevice, IndexElementSize.SixteenBits, Math.Min(indices.Length, iSize), BufferUsage.WriteOnly);
            m_IB.SetData(indices, 0, iSize);
        }
        ~gxIndexBuffer()
        {}

        public void Dispose()
        {
        }

        public ushort[] Lock()
        {
            // Allocated on the first Lock and then kept, so edits persist across lock cycles and
            // every nested Lock returns the same array.
            if (m_Indices == null)
            {
                m_Indices = new ushort[m_iSize];
            }
            m_iLockCount++;
            return m_Indices;
        }

        public void Unlock()
        {
            // An Unlock with no open Lock does nothing. The upload happens only when the count
            // returns to zero, and it writes the whole array.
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

        public int Count { get { return m_iSize; } }

        //STATIC HELPERS

        static public int BuildStripRect(ushort[] ib, int startIdx, int sx, int sy, int w, int h, int pitch)
        {
            int idx = startIdx;
            // For a patch w vertices wide and h high, with pitch vertices per row, each row pair
            // emits 2*w indices and each join between pairs adds two degenerate ones. With w=3,
            // h=3, sx=sy=0 and pitch=4, the output is 0,4,1,5,2,6, then 6,4, then 4,8,5,9,6,10,
            // and 14 is returned. An h below 2 writes nothing.
            for (int z = 0; z < h - 1; z++)
            {
                for (int x = 0; x < w; x++)
                {
                    // The ushort casts cut vertex numbers to 16 bits, so values above 65535 wrap.
                    int i1 = (ushort)(x + sx + ((z + sy) * pitch));
                    int i2 = (ushort)(i1 + pitch);
                    ib[idx++] = (ushort)i1;                 // current row
                    ib[idx++] = (ushort)i2;                 // next row
                }
                if (z + 1 < h - 1)
                {
                    ib[idx] = ib[idx - 1];                  // degenerate triangle - repeat last point
                    ib[idx + 1] = (ushort)(sx + (z + sy + 1) * pitch);
                    idx += 2;
                }
            }
            return idx - startIdx;
        }

            static public int BuildRect(ref ushort[] ib, int startIdx, int sx, int sy, int w, int h, int pitch)    {
            int idx = startIdx;
            for (int z = 0; z < h - 1; z++)
            {
                // Two triangles per grid cell give six indices, so (w-1)*(h-1)*6 in all. With w=3,
                // h=2 and pitch=3, the first cell gives 0,3,4 and 4,1,0, and 12 is returned. The
                // array must hold startIdx plus that count.
                for (int x = 0; x < w - 1; x++)
                {
                    int i1 = (ushort)(x + sx + ((z + sy) * pitch));
                    int i2 = (ushort)(i1 + pitch);
                    int i3 = (i1 + 1);
                    int i4 = (ushort)(i3 + pitch);

                    ib[idx] = (ushort)i1;
                    ib[idx+1] = (ushort)i2;
                    ib[idx+2] = (ushort)i4;

                    ib[idx+3] = (ushort)i4;
                    ib[idx+4] = (ushort)i3;
                    ib[idx+5] = (ushort)i1;
                    idx += 6;
                }
            }
            return idx - startIdx;
        }
    }
}
