/*
 * Packed carriage record: index, team and node as signed bytes, an unsigned pawnInfoCount, the
 * pawnInfos array and three remaining-turn counters.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCarriageInfo
    {
        public sbyte index;
        public sbyte team;
        public sbyte nodeId;
        public byte pawnInfoCount;
        public sCarriagePawnInfo[]  pawnInfos;

        public sbyte stealthRemainTurn;
        public sbyte noMovementRemainTurn;
        public sbyte defenceACSRemainTurn;
    }
}
