/*
 * Random bet modes in order: FULL is 0, PARTIAL 1, NONE 2.
 */
namespace GameUtil
{
	public enum RandomBet
	{
		FULL,
		PARTIAL,
		NONE
	}
}
