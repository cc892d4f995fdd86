using Lanretor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>
        /// Rivr: the feed (one RivrItem a character, tapped by its key "rivr_KEY"; the collect button), the
        /// profile (intro and photo posts; Play, Upgrades, Boost), the upgrades (one RivrUpgradeItem an upgrade,
        /// its buy button keyed by the upgrade: thm, cmr, stk, wrt, act), the watch-ad-for-followers modal and
        /// the confirmation of collecting the earnings after a run.
        /// </summary>
        static void Rivr()
        {
            RivrFrame rivr = Frame<RivrFrame>("rivr");
            Back(rivr);
            GameObject item = Item<RivrItem>("RivrItem", typeof(CalvoniaButton));
            item.GetComponent<Button>().onClick.AddPersistentListener(item.GetComponent<RivrItem>(), "DidPressRivrItem");
            rivr.rivrItemPrefab = item;
            Wire(rivr.collectButton.gameObject, rivr, "DidPressCollect");

            RivrProfileFrame profile = Frame<RivrProfileFrame>("rivrprofile");
            Back(profile);
            profile.scrollViewToMove = Build.Object("ScrollView", profile.transform).AddComponent<RectTransform>();
            profile.container.SetParent(profile.scrollViewToMove, false);
            profile.rivrProfileIntroPrefab = Item<RivrProfileIntroItem>("RivrProfileIntroItem");
            profile.rivrProfileItemPrefab = Item<RivrProfileImageItem>("RivrProfileImageItem");
            profile.unboostedTheme = new FollowersPanelTheme { followersCountColor = Color.black, followersLabelColor = Color.black };
            profile.boostedTheme = new FollowersPanelTheme { followersCountColor = Color.red, followersLabelColor = Color.red };
            Build.Button(profile.transform, "PlayButton", profile, "DidPressPlay");
            Build.Button(profile.transform, "UpgradesButton", profile, "DidPressRivrUpgrade");
            profile.boostButton.gameObject.AddComponent<Image>();
            Wire(profile.boostButton.gameObject, profile, "DidPressBoost");

            RivrUpgradeFrame upgrades = Frame<RivrUpgradeFrame>("rivrupgrade");
            Back(upgrades);
            upgrades.rivrUpgradeItemPrefab = UpgradeItem();

            // Modals: their close buttons are named apart from the back button of the frame below.
            WatchAdFollowersFrame followers = Frame<WatchAdFollowersFrame>("watchadfollowers");
            Build.Button(followers.transform, "CloseButton", followers, "DidPressBack");
            Build.Button(followers.watchPanel.transform, "WatchAdButton", followers, "DidPressWatchAd");

            ConfirmRivrCollectFrame confirm = Frame<ConfirmRivrCollectFrame>("confirmpostrivrcollect");
            Build.Button(confirm.transform, "CloseButton", confirm, "DidPressBack");
            Build.Button(confirm.transform, "CollectButton", confirm, "DidPressCollect");
        }

        /// <summary>
        /// An upgrade row: its animator (on the row, where the clips send their events) plays the bar's fill:
        /// the PreFill clip ends, the fill runs, the PostFill clip starts early and ends.
        /// </summary>
        static GameObject UpgradeItem()
        {
            GameObject go = Item<RivrUpgradeItem>("RivrUpgradeItem");
            RivrUpgradeItem item = go.GetComponent<RivrUpgradeItem>();
            Animator animator = go.AddComponent<Animator>();
            animator.AddEvent("PreFill", 0.25f, "PreFillAnimatorDone");
            animator.AddEvent("PreFill", 0.45f, "PostFillAnimationEarlyStart");
            animator.AddEvent("PostFill", 0.3f, "PostFillAnimationDone");
            Build.Set(item, "upgradeItemAnimator", animator);
            Build.Set(item.progressBar, "localizedKey", "upgrades.maxed");
            item.buyButton.onClick.AddPersistentListener(item, "DidPressBuy");
            return go;
        }
    }
}
