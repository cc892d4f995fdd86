using UnityEngine;
using UnityEngine.UI;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>Daily quests (one DailyQuestItem a quest) and achievements with the leaderboards.</summary>
        static void Progress()
        {
            DailyQuestFrame quests = Animated<DailyQuestFrame>("dailyquest");
            Back(quests);
            quests.dailyQuestItemPrefab = Item<DailyQuestItem>("DailyQuestItem", typeof(UnityEngine.Animator));

            AchievementsFrame achievements = Animated<AchievementsFrame>("achievements");
            Back(achievements);
            Build.Set(achievements, "achievementItemPrefab", Item<AchievementsItem>("AchievementsItem"));
            Build.Set(achievements, "leaderboardItemPrefab", Item<LeaderboardItem>("LeaderboardItem"));
            Build.Button(achievements.transform, "AchievementsTab", achievements, "DidPressAchievements");
            Build.Button(achievements.transform, "LeaderboardsTab", achievements, "DidPressLeaderboards");
            Build.Button(achievements.transform, "StatsTab", achievements, "DidPressStats");
            Build.Button(achievements.transform, "FriendsTab", achievements, "DidPressFriends");
            Build.Button(achievements.transform, "GlobalTab", achievements, "DidPressGlobal");
            Wire(achievements.facebookButton, achievements, "DidPressFacebook");
            ScrollRect scroll = Build.Get<ScrollRectAnimate>(achievements, "_scrollRectAnimate").GetComponent<ScrollRect>();
            scroll.content = Build.Object("Content", scroll.transform).AddComponent<RectTransform>();
        }
    }
}
