/*
 * Builds the progress frames: daily quests, the watch-ad-for-a-quest modal, and achievements with
 * leaderboards. Each frame is registered through Frame or Animated. The row prefabs come from Item
 * and are stored on their frames. Row parts are moved onto the panels that hold them. Buttons call
 * methods on their own row or frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>
        /// Daily quests (one DailyQuestItem a slot: its claimButton, and the UnlockButton on the lock panel), the
        /// watch-ad-for-a-quest modal, and achievements (one AchievementsItem each, its claimButton) with the
        /// leaderboards (one LeaderboardItem a player).
        /// </summary>
        static void Progress()
        {
            DailyQuestFrame quests = Animated<DailyQuestFrame>("dailyquest");
            Back(quests);
            // Item adds an Animator as an extra part of the row and fills it through Build.Fill.
            GameObject quest = Item<DailyQuestItem>("DailyQuestItem", typeof(Animator));
            DailyQuestItem questItem = quest.GetComponent<DailyQuestItem>();
            // The quest's parts lie on the active panel, the price on the lock panel.
            Transform active = Build.Get<GameObject>(questItem, "activeObject").transform;
            Transform locked = Build.Get<GameObject>(questItem, "lockedObject").transform;
            // Passing false to SetParent keeps each part's local layout under the active panel
            // instead of its world position.
            foreach (string part in new[] { "questName", "questDescription", "reward", "reward2", "progressBar" })
            {
                Build.Get<Component>(questItem, part).transform.SetParent(active, false);
            }
            // claimButton and doneMarker are read as GameObject fields, so they are fetched as
            // GameObject rather than Component.
            Build.Get<GameObject>(questItem, "claimButton").transform.SetParent(active, false);
            Build.Get<GameObject>(questItem, "doneMarker").transform.SetParent(active, false);
            // The quest's progress bar shows the text under the key "quests.complete"; the
            // achievement row's bar below uses the same key.
            Build.Set(Build.Get<RivrUpgradeProgressBar>(questItem, "progressBar"), "localizedKey", "quests.complete");
            Wire(Build.Get<GameObject>(questItem, "claimButton"), questItem, "OnClaimPressed");
            Build.Get<Component>(questItem, "unlockCost").transform.SetParent(locked, false);
            // The UnlockButton is built under the lock panel, next to the unlockCost text moved
            // there on the line above.
            Build.Button(locked, "UnlockButton", questItem, "OnSlotUnlock");
            quests.dailyQuestItemPrefab = quest;

            // A modal: its close button is named apart from the back button of the frame below.
            WatchAdQuestFrame watchAd = Frame<WatchAdQuestFrame>("watchadquest");
            Build.Button(watchAd.transform, "CloseButton", watchAd, "DidPressBack");
            Build.Button(watchAd.watchPanel.transform, "WatchAdButton", watchAd, "DidPressWatchAd");
            // The result text moves under the success panel, so it appears together with that
            // panel.
            watchAd.resultText.transform.SetParent(watchAd.successPanel.transform, false);

            AchievementsFrame achievements = Animated<AchievementsFrame>("achievements");
            Back(achievements);
            GameObject achievement = Item<AchievementsItem>("AchievementsItem");
            AchievementsItem achievementItem = achievement.GetComponent<AchievementsItem>();
            // The loop makes five sprites, one for each medal field, each named after the field it
            // fills.
            foreach (string medal in new[] { "emptyMedalSprite", "bronzeSprite", "silverSprite", "goldSprite", "platinumSprite" })
            {
                // The rect (0, 0, 1, 1) covers the whole 1×1 texture, and a pivot of Vector2.zero
                // puts it at the bottom-left corner.
                Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
                sprite.name = medal;
                Build.Set(achievementItem, medal, sprite);
            }
            Wire(Build.Get<GameObject>(achievementItem, "claimButton"), achievementItem, "OnClaimPressed");
            Build.Set(Build.Get<RivrUpgradeProgressBar>(achievementItem, "progressBar"), "localizedKey", "quests.complete");
            // The two row prefabs are set through Build.Set by field name, while
            // dailyQuestItemPrefab above is assigned directly.
            Build.Set(achievements, "achievementItemPrefab", achievement);
            Build.Set(achievements, "leaderboardItemPrefab", Item<LeaderboardItem>("LeaderboardItem"));
            // The five tab buttons each call their own method on the achievements frame.
            Build.Button(achievements.transform, "AchievementsTab", achievements, "DidPressAchievements");
            Build.Button(achievements.transform, "LeaderboardsTab", achievements, "DidPressLeaderboards");
            Build.Button(achievements.transform, "StatsTab", achievements, "DidPressStats");
            Build.Button(achievements.transform, "FriendsTab", achievements, "DidPressFriends");
            Build.Button(achievements.transform, "GlobalTab", achievements, "DidPressGlobal");
            Wire(achievements.facebookButton, achievements, "DidPressFacebook");
            // Each tab's rows lie in its view; the button's text on the button.
            Build.Get<Transform>(achievements, "container").SetParent(Build.Get<Transform>(achievements, "achievementsView"), false);
            Build.Get<Transform>(achievements, "leaderBoardContainer").SetParent(Build.Get<Transform>(achievements, "leaderboardsView"), false);
            achievements.facebookButtonText.transform.SetParent(achievements.facebookButton.transform, false);
            // The ScrollRect sits on the same object as ScrollRectAnimate; it gets a new Content
            // child with a RectTransform to scroll.
            ScrollRect scroll = Build.Get<ScrollRectAnimate>(achievements, "_scrollRectAnimate").GetComponent<ScrollRect>();
            scroll.content = Build.Object("Content", scroll.transform).AddComponent<RectTransform>();
        }
    }
}
