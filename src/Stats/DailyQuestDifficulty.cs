/*
 * Names the three difficulty grades a daily quest can have, set per quest in DailyQuestListItem.
 */
namespace Stats
{
    public enum DailyQuestDifficulty
    {
        EASY,
        MEDIUM,
        HARD
    }
}
