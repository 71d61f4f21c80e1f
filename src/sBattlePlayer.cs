/*
 * Packs 30 bytes of per-player battle state: int score, float mana, a 64-bit coin change, three
 * one-byte keep-card flags, float bigWin, two turn counters, four one-byte flags and a signed
 * byte.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sBattlePlayer
    {
        public int		score;
        [MarshalAs (UnmanagedType.R4)]
        public float		mana;
        public long		changeCoin;
        /// <summary>
        /// ArraySubType U1 stores each bool as one byte. The array must hold exactly three
        /// elements, or marshalling throws.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
        public bool[]	keepCard;
        [MarshalAs (UnmanagedType.R4)]
        public float		bigWin;
        public sbyte		diceCurseRemainTurn;
        public sbyte		noUseSkillRemainTurn;
        [MarshalAs (UnmanagedType.I1)]
        public bool		    skipMove;
        [MarshalAs (UnmanagedType.I1)]
        public bool		    diceControlNumber;
        [MarshalAs (UnmanagedType.I1)]
        public bool		    diceControlDouble;
        [MarshalAs (UnmanagedType.I1)]
        public bool		    diceControlBakcDo;
        public sbyte		getManaPerKill;
    }
}
