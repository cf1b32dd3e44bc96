/*
 * Timer kinds, implicitly numbered: TIMER is 0 and SPIN is 1.
 */
namespace GameUtil
{
	public enum GameTimerType
	{
		TIMER,
		SPIN
	}
}
