using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>
        /// The menus: the coin bar, the main menu (its buttons open the other frames; Play starts a run as the
        /// tutorial frame does), the tutorial frame, settings, credits and the sync conflict modal.
        /// </summary>
        static void Menus()
        {
            CoinFrame coin = Frame<CoinFrame>("coin");
            coin.gameObject.tag = "CoinFrameRoot";
            coin.gameObject.AddComponent<Animator>();
            Wire(coin.addCoinButton, manager, "ShowInAppFrame");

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

            ConflictResolverFrame conflict = Frame<Lanretor.UI.Frame>("conflictresolver").gameObject.AddComponent<ConflictResolverFrame>();
            Build.Fill(conflict, true);
            Build.Button(conflict.transform, "KeepLocalButton", conflict, "DidConfirm");
            Build.Button(conflict.transform, "KeepCloudButton", conflict, "DidCancel");
        }
    }
}
