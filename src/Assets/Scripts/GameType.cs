/*
 * Game kinds as an enum, numbered from TC1 at 0 up to SYVOLOR at 6.
 */
namespace Aptitude
{
	public enum GameType 
	{
		TC1 = 0,
		STW1,
		JJ1,
		DC_AB1,
		FC1,
		SC1,
		SYVOLOR
	}
}
