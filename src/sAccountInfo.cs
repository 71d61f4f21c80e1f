/*
 * Lays out a byte-packed record of a 16-bit size, pID, an int uID and name. Each string marshals
 * into a fixed 65-character inline field that keeps at most 64 characters plus a terminator.
 */
using System;
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sAccountInfo
    {
        public UInt16 size;
        
        [MarshalAs (UnmanagedType.ByValTStr, SizeConst = 65)]
        public string pID;
        public int uID;
        
        [MarshalAs (UnmanagedType.ByValTStr, SizeConst = 65)]
        public string name;
    }
}
