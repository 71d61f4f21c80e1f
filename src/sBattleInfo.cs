/*
 * Packs a battle snapshot: a 16-bit length, an embedded room header, slot, turn and dice fields,
 * three flags, and a trailing 13-byte sOnDiceNumber.
 */
using System;
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sBattleInfo
    {
        public UInt16		length;
        public sRoomInfoHeader	roomInfoHeader;
        public sbyte		firstPlayerSlot;
        public sbyte		currentPlayerSlot;
        public long			ante;
        public Int16		gameTurn;
        public sbyte		diceCount;
        public sbyte		attackCombo;
        public sbyte		attackCountByAddManaSkill;
        /// <summary>
        /// I1 stores each flag in one byte; without it, the default Win32 BOOL would take four
        /// bytes and shift every later field.
        /// </summary>
        [MarshalAs (UnmanagedType.I1)]
        public bool	        extraDiceDouble;
        [MarshalAs (UnmanagedType.I1)]
        public bool	        extraDiceChanceCard;
        [MarshalAs (UnmanagedType.I1)]
        public bool	        extraDiceAttack;
        public sOnDiceNumber    onDiceNumber;
    }
}
