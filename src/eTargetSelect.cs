/*
 * Two selection modes, None as 0 and Pawn as 1, numbered by declared order.
 */
namespace DiceClient {
	public enum eTargetSelect{
        None,
        Pawn,
	}
}
