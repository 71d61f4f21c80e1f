/*
 * A signed player-slot byte placed directly before an embedded sReqClientRelay, with no padding
 * between them.
 */
using System.Runtime.InteropServices;

namespace DiceClient {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sOnClientRelay
    {
        public sbyte		playerSlot;
        public sReqClientRelay	reqClientRelay;
    }
}
