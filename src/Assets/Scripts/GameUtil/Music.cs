/*
 * Sound cues numbered from PLACE_BETS at 0 through INFO_BTN at 10.
 */
namespace GameUtil
{
	public enum Music 
	{
		PLACE_BETS = 0,
		WHEEL_SPIN,
		FINAL_CHANCE,
		WIN,
		COIN_ANIMATION,
		NO_MORE_BET,
		CHIPS,
		BUTTON,
		UNDO,
		WHEEL_STOP,
		INFO_BTN
	}
}
