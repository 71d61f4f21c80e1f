/*
 * Packs a 71-byte reward record: two 64-bit amounts, five item indexes and five quantities as
 * inline int arrays, a time-box index and slot, a 64-bit coin total and two signed counts.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sBattleReward
    {
        public long money;
        public long gold;

        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 5)]
        public int[]    rewardItemIndexs;
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 5)]
        public int[]    rewardItemQtys;

        public int		winTimeBoxIndex;
        public sbyte	timeBoxSlot;

        public long	changeCoinAll;
        public sbyte goalCnt;
        public sbyte missionGoalCnt;
    }
}
