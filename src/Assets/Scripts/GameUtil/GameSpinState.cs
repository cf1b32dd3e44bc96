/*
 * Spin states in declared order: SESSION is 0 and SPINNING is 1.
 */
namespace GameUtil
{
	public enum GameSpinState
	{
		SESSION,
		SPINNING
	}
}
