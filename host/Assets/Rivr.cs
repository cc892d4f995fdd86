using System.Collections.Generic;
using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        public const int RivrMaxLevel = 3;

        /// <summary>
        /// Rivr: the five upgrades (theme, camera, sticker, writer, actor) with, per level bought (levelData[N-1]
        /// is level N), its price and its bonus: a fraction more followers (cmr) or coins (stk), less decay (wrt),
        /// more followers allowed (act); the commenters with their like types and captions, and one theme per
        /// theme level (0 to max), its name colour growing warmer.
        /// </summary>
        static void Rivr()
        {
            List<RivrUpgradeData> upgrades = new List<RivrUpgradeData>();
            foreach (string key in new[] { "thm", "cmr", "stk", "wrt", "act" })
            {
                RivrUpgradeLevelData[] levels = new RivrUpgradeLevelData[RivrMaxLevel];
                for (int level = 0; level < levels.Length; level++)
                {
                    levels[level] = new RivrUpgradeLevelData
                    {
                        upgradeValue = (key == "act" ? 500f : 0.25f) * (level + 1), price = 500 * (level + 1),
                    };
                }
                upgrades.Add(new RivrUpgradeData { title = "upgrades." + key, upgradeKey = key, maxLevel = RivrMaxLevel, levelData = levels });
            }
            Add(Build.Asset<RivrUpgradeList>("rivrUpgradeList", upgrades.ToArray(), "baseCoinLimit", 1000.0,
                "baseCoinRatePerFollower", 0.1, "baseCollectionIntervalMinutes", 60.0, "baseMaxFollowers", 1000.0));

            List<RivrUserData> users = new List<RivrUserData>();
            foreach (string user in new[] { "mia", "leo", "kai", "zoe" })
            {
                users.Add(new RivrUserData { userKey = user, commentKeys = new[] { "1", "2", "3", "4" } });
            }
            List<RivrLikeType> likes = new List<RivrLikeType>();
            foreach (LikeType like in System.Enum.GetValues(typeof(LikeType)))
            {
                likes.Add(new RivrLikeType { likeType = like });
            }
            Add(Build.Asset<RivrUserList>("users", users, "likeTypes", likes, "captions", Build.List(
                new RivrCaptionData { captionKey = "river", range = new Vector2(0, RivrMaxLevel) },
                new RivrCaptionData { captionKey = "splash", range = new Vector2(0, RivrMaxLevel) },
                new RivrCaptionData { captionKey = "fame", range = new Vector2(2, RivrMaxLevel) })));

            ThemeData[] themes = new ThemeData[RivrMaxLevel + 1];
            for (int i = 0; i < themes.Length; i++)
            {
                themes[i] = new ThemeData
                {
                    characterNameColor = new Color(1f, 1f, 1f - 0.25f * i), characterNameStrokeColor = Color.black, pictureCaptionColor = Color.black,
                    emotesCountColor = Color.black, commentBackgroundColor = Color.white, commentNameColor = Color.black, commentMessageColor = Color.black,
                };
            }
            Add(Build.Asset<ThemeList>("themeList", themes, "collectButtonSpriteList", new Sprite[RivrMaxLevel + 1]));
        }
    }
}
