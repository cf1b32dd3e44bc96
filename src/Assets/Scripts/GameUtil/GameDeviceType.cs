/*
 * Two device kinds: PRINT is 0 and NORMAL is 1 by implicit numbering.
 */
namespace GameUtil
{
	public enum GameDeviceType
	{
		PRINT,
		NORMAL
	}
}
