/// <summary>
/// Five achievement ID strings kept as compile-time constants, so code names each achievement by
/// field instead of by literal.
/// </summary>
public static class GPGSIds
{
	public const string achievement_beginner = "YOUR_ACHIEVEMENT_ID_BEGINNER";
	public const string achievement_winner = "YOUR_ACHIEVEMENT_ID_WINNER";
	public const string achievement_superman = "YOUR_ACHIEVEMENT_ID_SUPERMAN";
	public const string achievement_sniper = "YOUR_ACHIEVEMENT_ID_SNIPER";
	public const string achievement_calm = "YOUR_ACHIEVEMENT_ID_CALM";
}
