using Lanretor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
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
            // The canvas's rect is the screen (the UI camera shows a world unit a pixel, the screen's corner at 0).
            ScreenshotUI photo = Frame<ScreenshotUI>("screenshot");
            RectTransform screen = photo.gameObject.AddComponent<RectTransform>();
            screen.pivot = Vector2.zero;
            screen.sizeDelta = new Vector2(Screen.width, Screen.height);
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
            // No sticker is dragged until a touch picks one.
            Object.DestroyImmediate(stickers.dragSprite.gameObject);
            stickers.dragSprite = null;
            stickers.stickerPanel.SetActive(false);
            Wire(Build.Get<Button>(photo, "_stickerButton").gameObject, stickers, "ShowStickers", true);
            stickers.imageSheet = new StickerButton[3];
            for (int i = 0; i < stickers.imageSheet.Length; i++)
            {
                stickers.imageSheet[i] = Build.Child<StickerButton>(stickers.stickerPanel.transform, "Sticker" + i);
                stickers.imageSheet[i].image.gameObject.AddComponent<RectTransform>();
            }
            // A sticker is kept when dropped on the photo; the first button sits in its middle, the screen's.
            stickers.cutoffRect.localPosition = (photo.botLeft.localPosition + photo.topRight.localPosition) / 2f;
            stickers.cutoffRect.sizeDelta = photo.topRight.localPosition - photo.botLeft.localPosition;
            stickers.imageSheet[0].image.transform.position = stickers.cutoffRect.position;
            // Touches on the frame place the stickers.
            EventTrigger touches = photo.gameObject.AddComponent<EventTrigger>();
            string[] methods = { "BeginStickerTouch", "DidMoveDrag", "DidEndDrag" };
            EventTriggerType[] ids = { EventTriggerType.PointerDown, EventTriggerType.Drag, EventTriggerType.EndDrag };
            for (int i = 0; i < ids.Length; i++)
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = ids[i] };
                entry.callback.AddPersistentListener(stickers, methods[i]);
                touches.triggers.Add(entry);
            }
        }
    }
}
