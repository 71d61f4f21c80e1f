/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace DiceClient
{
	public delegate void CallBack();
}
