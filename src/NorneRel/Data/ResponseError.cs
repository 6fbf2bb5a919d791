/*
 * Server error kinds covering token, game, operation and revision problems.
 */
namespace NorneRel.Data
{
	public enum ResponseError
	{
		MissingToken,
		InvalidToken,
		UnknownGame,
		MissingOperations,
		InvalidOperation,
		MissingRevision,
		InvalidRevision,
		StaleRevision,
		UnknownError
	}
}
