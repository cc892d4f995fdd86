using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>
        /// The menus: the coin bar, the main menu (its buttons open the other frames; Play starts a run as the
        /// tutorial frame does), the tutorial frame, settings, credits, the reset prompt, and the modals of a
        /// sync conflict and of a gift.
        /// </summary>
        static void Menus()
        {
            CoinFrame coin = Frame<CoinFrame>("coin");
            coin.gameObject.tag = "CoinFrameRoot";
            // The coins that fly to the bar fly to its coin image.
            coin.coinImage.gameObject.tag = "CoinFrame";
            coin.gameObject.AddComponent<Animator>();
            // The post-game count of the run's coins pops this panel's animator.
            Build.Get<GameObject>(coin, "coinsToAddPanel").AddComponent<Animator>();
            Wire(coin.addCoinButton, coin, "DidPressCoins");
            // The coin bursts come with the coin bar: the spawner reads the bar's coin image at its Start.
            Build.Child<CoinBurstSpawner>(coin.transform, "CoinBurstSpawner");

            TutorialPlayFrame menu = Frame<TutorialPlayFrame>("mainmenu");
            menu.playButton = Build.Button(menu.transform, "PlayButton", menu, "DidPressPlay");
            Build.Button(menu.transform, "CharactersButton", manager, "ShowCharacterSelect");
            Build.Button(menu.transform, "GachaponButton", manager, "ShowGachaponFrame");
            Build.Button(menu.transform, "ShopButton", manager, "ShowInAppFrame");
            Build.Button(menu.transform, "RivrButton", manager, "ShowRivr");
            Build.Button(menu.transform, "QuestsButton", manager, "ShowDailyQuest");
            Build.Button(menu.transform, "AchievementsButton", manager, "ShowAchievements");
            Build.Button(menu.transform, "SettingsButton", manager, "ShowSettings");

            TutorialPlayFrame tutorial = Frame<TutorialPlayFrame>("tutorialplay");
            tutorial.playButton = Build.Button(tutorial.transform, "PlayButton", tutorial, "DidPressPlay");

            SettingsFrame settings = Animated<SettingsFrame>("settings");
            Back(settings);
            Build.Button(settings.transform, "SaveButton", settings, "SaveData");
            Build.Button(settings.transform, "ResetButton", settings, "ResetData");
            Build.Button(settings.transform, "CreditsButton", settings, "DidPressCredits");
            Wire(settings.facebookButton.gameObject, settings, "DidPressFacebook");
            // The music and sound switches (a toggle's two states), the language list and its one option.
            Build.Button(settings.transform, "MusicOnButton", settings, "ToggleBGM", true);
            Build.Button(settings.transform, "MusicOffButton", settings, "ToggleBGM", false);
            Build.Button(settings.transform, "SoundOnButton", settings, "ToggleSFX", true);
            Build.Button(settings.transform, "SoundOffButton", settings, "ToggleSFX", false);
            Build.Button(settings.transform, "LanguageButton", settings, "ToggleDropDown");
            Build.Button(settings.transform, "EnglishButton", settings, "LanguageSelectionChanged", 0);

            CreditsFrame credits = Frame<CreditsFrame>("credits");
            Back(credits);
            Build.Button(credits.transform, "CreditsTapArea", credits, "DidTap");

            // Yes is live after the countdown; No is the back button.
            ResetDataModal reset = Frame<ResetDataModal>("resetdatamodal");
            Wire(Build.Get<GameObject>(reset, "yesButton"), reset, "DidPressConfirm");
            Build.Get<Component>(reset, "disabledYesButtonLabel").transform.SetParent(Build.Get<GameObject>(reset, "disabledYesButton").transform, false);
            Build.Button(reset.transform, "NoButton", reset, "DidPressBack");

            ConflictResolverFrame conflict = Frame<Lanretor.UI.Frame>("conflictresolver").gameObject.AddComponent<ConflictResolverFrame>();
            Build.Fill(conflict, true);
            Build.Button(conflict.transform, "KeepLocalButton", conflict, "DidConfirm");
            Build.Button(conflict.transform, "KeepCloudButton", conflict, "DidCancel");

            ReceiveGiftFrame gift = Frame<Lanretor.UI.Frame>("receivegift").gameObject.AddComponent<ReceiveGiftFrame>();
            Build.Fill(gift, true);
            Build.Button(gift.transform, "AcceptGiftButton", gift, "DidConfirm");
        }
    }
}
