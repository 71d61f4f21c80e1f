/*
 * Holds a single signed player-slot byte, so the struct marshals as one byte.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sOnDiceEnd
    {
        public sbyte playerSlot;
    }
}
