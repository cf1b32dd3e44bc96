/*
 * Button kinds, numbered from CLEAR at 0 through BET at 7.
 */
namespace GameUtil
{
	public enum ButtonType 
	{
		CLEAR = 0,
		REPEAT,
		DOUBLE,
		INFO,
		ODD,
		EVEN,
		TRIPLE,
		BET
	}
}
