/*
 * Wraps a single int id and occupies four bytes with Pack = 1.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sFootholdInfo
    {
        public int  id;
    }
}
