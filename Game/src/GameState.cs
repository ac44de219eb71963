/// <summary>
/// Lista de los posibles estados del juego.
/// </summary>
public enum GameState
{
	/// <summary>
	/// Values are numbered from 0 in declaration order. Inserting a state in the middle changes the
	/// number of every state after it.
	/// </summary>
	Main,
	Options,
	FriendlySelectTeam1,
	FriendlySelectTeam2,
	FriendlyMatchPreview,
	FriendlyMatch,
	SelectTacticFriendlyMatch,
	FriendlyMatchOptions,
	CreateCompetition,
	EurocupSelectTeam,
	EurocupOptions,
	EurocupGroups,
	EurocupGroupList,
	EurocupGroupBoard,
	EurocupGroupGames,
	EurocupSelectTactic,
	EurocupFinalsGames,
	EurocupMatchPreview,
	EurocupMatch,
	Credits,
	Penalties
}
