/*
 * Three layers with implicit values 0, 1 and 2; reordering them renumbers them.
 */
namespace DiceClient {
	public enum eSortingLayer{
        Default,
		UI,
        Character,
	}
}
