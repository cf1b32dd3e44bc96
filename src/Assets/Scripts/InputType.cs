/*
 * Input kinds: MOUSE is set to 0 and KEYBOARD follows as 1.
 */
namespace Aptitude
{
	public enum InputType 
	{
		MOUSE = 0,
		KEYBOARD,
	}
}
