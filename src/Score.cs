/// <summary>
/// One leaderboard entry of a social adapter.
/// </summary>
public class Score
{
}
