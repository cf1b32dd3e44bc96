/*
 * Lobby states numbered in declared order, from LOBBY at 0 to STOPPED at 8.
 */
namespace Aptitude {
	public enum LobbyState{
		LOBBY,
		LOGIN,
		SIGN_UP,
		UPDATE_PANEL,
		NETWORK_ERROR,
		RECONNECTING,
		LOADING,
		IN_GAME,
		STOPPED,
	}
}
