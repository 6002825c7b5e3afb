/// <summary>
/// Holds string identifiers for five achievements, one leaderboard and one event as compile-time
/// constants, so callers can refer to them by name instead of repeating literal strings.
/// </summary>
public static class GooglePlayIds
{
    public const string achievement_achievement_two = "ACHIEVEMENT_TWO_ID";
    public const string achievement_achievement_three = "ACHIEVEMENT_THREE_ID";
    public const string achievement_achievement_four = "ACHIEVEMENT_FOUR_ID";
    public const string leaderboard_test_leaderboard = "LEADERBOARD_TEST_ID";
    public const string event_best_et = "EVENT_BEST_ET_ID";
    public const string achievement_achievement_five = "ACHIEVEMENT_FIVE_ID";
    public const string achievement_achievement_one = "ACHIEVEMENT_ONE_ID";
}
