/*
 * Packed to five bytes: one signed player-slot byte followed by a 4-byte card id.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sAskUseChanceCard
    {
        public sbyte playerSlot;
        public int chanceCardID;
    }
}
