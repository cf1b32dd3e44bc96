/*
 * Info panel kinds: COMMON is set to 0 and UNIQUE follows as 1.
 */
namespace GameUtil
{
	public enum InfoPanelType
	{
		COMMON=0,
		UNIQUE
	}
}
