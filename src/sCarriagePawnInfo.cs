/*
 * Two signed bytes, player slot then pawn index, packed without padding.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCarriagePawnInfo
    {
        public sbyte playerSlot;
        public sbyte pawnIndex;
    }
}
