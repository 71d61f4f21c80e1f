/*
 * Packed request of three inline signed slot bytes, an int index and a 16-bit count, nine bytes in
 * all.
 */
using System;
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sAskUseKeepBufSlot
    {
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 3)]
        public sbyte[] askUseKeepBufSlot;
        public int askUseKeepBufIndex;
        public UInt16	gaActionUnuseCount;
    }
}
