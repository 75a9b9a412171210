/*
 * Holds a 32-bit flag word, where Set ORs bits in, Clear masks them out, and Test reports whether
 * any of the given bits is set.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxBitFlags
    {
        public UInt32 Flags;

        public gxBitFlags()
        {
        }

        public gxBitFlags(UInt32 uFlags)
        {
            Set(uFlags);
        }

        public void Set(UInt32 uFlags)
        {
            // Only adds bits; any bits already set outside uFlags stay set.
            Flags |= uFlags;
            return;
        }

        public void Set(UInt32 uFlags, bool bSet)
        {
            if (bSet)
                Set(uFlags);
            else
                Clear(uFlags);
        }

        public void Clear(UInt32 uFlags)
        {
            Flags &= ~uFlags;
        }

        /// <summary>
        /// True when any bit overlaps, not all of them, e.g. Flags 0b0101 with Test(0b0110) is
        /// true. Test(0) is always false.
        /// </summary>
        public bool Test(UInt32 uFlags)
        {
            return ((Flags & uFlags) != 0);
        }
    };
}
