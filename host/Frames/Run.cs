using Lanretor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>
        /// The run's frames: the in-game HUD (GameUI, with the countdown that the pause's resume plays), the
        /// pause frame with its exit confirmation, the continue offer, the results (post-game) and photo mode.
        /// </summary>
        static void Run()
        {
            Frame game = Frame<Frame>("game");
            GameUI ui = game.gameObject.AddComponent<GameUI>();
            Build.Fill(ui, true);
            ui.coinsHud.SetActive(false);
            ui.coins.transform.SetParent(ui.coinsHud.transform, false);
            ui.pauseButton.onClick.AddPersistentListener(ui, "DidPressPause");
            // The countdown animation runs on real time (the game is paused under it): a tick a second,
            // then its end.
            GameObject cube = Build.Object("CountdownCube", game.transform);
            Animator countdown = cube.AddComponent<Animator>();
            countdown.updateMode = AnimatorUpdateMode.UnscaledTime;
            for (int i = 0; i < 3; i++)
            {
                countdown.AddEvent("CountdownTrigger", i, "CountdownTick");
            }
            countdown.AddEvent("CountdownTrigger", 3f, "FinishedCountdown");
            cube.AddComponent<CountdownCube>();

            PauseFrame pause = Frame<PauseFrame>("pause");
            Build.Set(pause, "id", "PAUSEFRAME");
            Build.Button(pause.transform, "ResumeButton", pause, "DidPressResume");
            Build.Button(pause.transform, "MainMenuButton", pause, "DidPressMainMenu");
            Transform confirm = Build.Get<Animator>(pause, "m_confirmPanelAnimator").transform;
            confirm.gameObject.SetActive(false);
            Build.Button(confirm, "ExitButton", pause, "DidPressExitToHome");
            Build.Button(confirm, "CancelButton", pause, "DidPressCancelExit");
            Transform endTrial = Build.Get<GameObject>(pause, "endTrialConfirmation").transform;
            Build.Button(endTrial, "EndTrialButton", pause, "DidPressEndTrial");
            Build.Button(endTrial, "KeepPlayingButton", pause, "DidPressKeepPlaying");

            WatchAdContinueFrame offer = Frame<WatchAdContinueFrame>("watchadcontinue");
            Build.Button(Build.Get<GameObject>(offer, "watchPanel").transform, "WatchAdButton", offer, "DidPressWatchAd");
            Build.Button(offer.transform, "NoThanksButton", offer, "DidPressBack");

            WatchAdCoinsFrame coinsOffer = Frame<WatchAdCoinsFrame>("watchadcoins");
            Build.Button(coinsOffer.watchPanel.transform, "WatchAdButton", coinsOffer, "DidPressWatchAd");
            Build.Button(coinsOffer.transform, "NoThanksButton", coinsOffer, "DidPressBack");

            PostGameFrame results = Frame<PostGameFrame>("postgame");
            Wire(results.getCoinsButton.gameObject, results, "DidPressGetCoins");
            results.getCoinsText.transform.SetParent(results.getCoinsButton.transform, false);
            Wire(results.rivrCollectButton.gameObject, results, "DidPressRivrCollect");
            Build.Button(results.transform, "PlayAgainButton", results, "DidPressPlay");
            Build.Button(results.transform, "HomeButton", results, "DidPressHome");

            // Photo mode: the frame's canvas draws with the UI camera; the photo is the square between its corners.
            ScreenshotUI photo = Frame<ScreenshotUI>("screenshot");
            Build.Set(photo, "id", "SCREENSHOTFRAME");
            photo.gameObject.AddComponent<Canvas>();
            Build.Add<CanvasCameraSetter>(photo.gameObject, false).tag = River.UICameraTag;
            photo.botLeft.localPosition = new Vector3(140f, 560f, 0f);
            photo.topRight.localPosition = new Vector3(940f, 1360f, 0f);
            photo.controls.transform.SetParent(photo.prescreenshotObj.transform, false);
            Build.Button(photo.controls.transform, "TakePhotoButton", photo, "TakeScreenshot");
            Build.Button(photo.screenshotObj.transform, "ContinueButton", photo, "Continue");
            Build.Button(photo.screenshotObj.transform, "RivrButton", photo, "DidPressRivr");
            StickerSheet stickers = photo.gameObject.AddComponent<StickerSheet>();
            stickers.ui = photo;
            stickers.canvas = photo.GetComponent<Canvas>();
            stickers.setter = photo.GetComponent<CanvasCameraSetter>();
            Build.Fill(stickers, true);
            stickers.stickerPanel.SetActive(false);
            Wire(Build.Get<Button>(photo, "_stickerButton").gameObject, stickers, "ShowStickers", true);
            stickers.imageSheet = new StickerButton[3];
            for (int i = 0; i < stickers.imageSheet.Length; i++)
            {
                stickers.imageSheet[i] = Build.Child<StickerButton>(stickers.stickerPanel.transform, "Sticker" + i);
                stickers.imageSheet[i].image.gameObject.AddComponent<RectTransform>();
            }
        }
    }
}
