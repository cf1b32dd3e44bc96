/*
 * Panel kinds, implicitly numbered from Login at 0 to Password at 7.
 */
namespace Aptitude
{
	public enum PanelType {
		Login,
		Lobby,
		Loader,
		RetryConnection,
		NetworkError,
		Update,
		Bulletin,
		Password,
	}
}
