/*
 * Packs 13 bytes: slot and lucky-number bytes, three inline signed dice bytes, then two int card
 * ids. sBattleInfo embeds it as its last field.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sOnDiceNumber
    {
        public sbyte playerSlot;
        public sbyte luckyNumber;
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 3)]
        public sbyte[]  diceNumber;
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 2)]
        public int[]   chanceCardIds;
    }
}
