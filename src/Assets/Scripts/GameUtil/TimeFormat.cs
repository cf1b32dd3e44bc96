/*
 * Time display formats: SEC is 0 and MIN_SEC is 1.
 */
namespace GameUtil
{
	public enum TimeFormat
	{
		SEC,
		MIN_SEC
	}
}
