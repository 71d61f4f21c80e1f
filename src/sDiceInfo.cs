/*
 * A packed six-byte pair: an int id followed by a 16-bit level.
 */
using System;
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sDiceInfo
    {
        public int id;
        public UInt16 level;
    }
}
