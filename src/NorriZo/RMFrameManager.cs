/*
 * Keeps one persistent manager for the UI frame stack and for scene changes. Awake keeps the first
 * instance alive across scenes and discards later copies, and Instance hands that instance to
 * callers. The Show helpers build each frame from a prefab looked up by key in frameList, set it
 * up, and push it through the base Show. Every stack change then refreshes the coin frame's panel.
 * Scene navigation runs as a coroutine that raises the loader and waits for its callback to flip
 * showLoadingDone. It then loads the scene asynchronously, optionally pushes a frame, and lowers
 * the loader, firing GameEvents at each stage.
 */
using System;
using System.Collections;
using Lanretor;
using Lanretor.Events;
using Lanretor.PlayFab;
using Lanretor.UI;
using Lanretor.Util;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorriZo {
	public class RMFrameManager : FrameManager
	{

		/// <summary>
		/// Marker events with no data. LoadingShowStart, LoadingHideStart and LoadingHideEnd are
		/// fired by the loading methods below, and ExitSceneEvent is fired by LoadNextScene.
		/// </summary>
		public class LoadingShowStart : GameEvent {}
		public class LoadingShowEnd : GameEvent {}
		public class LoadingHideStart : GameEvent {}
		public class LoadingHideEnd : GameEvent {}
		public class ExitSceneEvent : GameEvent {}

		[SerializeField]
		private GameObject loadingScreenPrefab;
		[SerializeField]
		private GameObject loadingScreen;

		/// <summary>
		/// Handshake flag for LoadNextScene: ShowLoading clears it, DidShowLoading sets it once the
		/// loader reports it is shown, and DidHideLoading clears it again.
		/// </summary>
		public bool showLoadingDone = false;

		#region Frames

		/// <summary>
		/// Maps string keys such as "coin" or "game" to frame prefabs for PrefabInstanceForKey.
		/// </summary>
		public FrameList frameList;

		/// <summary>
		/// Set by Initialize during the first Awake, so Instance returns null until then.
		/// </summary>
		private static RMFrameManager instance;
		private bool _isLoading;

		public static RMFrameManager Instance
		{
			get
			{
				return instance;
			}
		}

		[SerializeField]
		private LoadingScreen loader;

		public void ShowLoadingScreen()
		{
			// Show and hide both create the screen first if needed, so either can be called first.
			if (loadingScreen == null)
            {
				loadingScreen = Instantiate(loadingScreenPrefab, null);
			}
			loadingScreen.SetActive(true);
		}

		public void HideLoadingScreen()
		{
			if (loadingScreen == null)
			{
				loadingScreen = Instantiate(loadingScreenPrefab, null);
			}
			loadingScreen.SetActive(false);
		}

		#endregion

		#region Display

		/// <summary>
		/// Each override lets the base change the stack first, so AdjustCoinFrameToLeft reads the
		/// new CurrentFrame.
		/// </summary>
		public override void PopToIdentifier(string frameID, bool animated = true)
		{
			base.PopToIdentifier(frameID, animated);
			AdjustCoinFrameToLeft();
		}

		public override void HideCurrent(bool animated = true)
		{
			base.HideCurrent(animated);
			AdjustCoinFrameToLeft();
		}

		public override void MinimizeCurrent(bool animated = true)
		{
			base.MinimizeCurrent(animated);
			AdjustCoinFrameToLeft();
		}

		public override void HideAll(bool animated = true)
		{
			base.HideAll(animated);
			AdjustCoinFrameToLeft();
		}
		public override void Show(Frame nextFrame, bool animated = true)
		{
			base.Show(nextFrame, animated);
			AdjustCoinFrameToLeft();
		}

		#endregion

		protected virtual void Awake() {
            // A later copy defers to the existing instance. If its GameObject carries children or
            // other MonoBehaviours, only this component is removed so those survive; otherwise the
            // whole object is destroyed. Returning here skips DontDestroyOnLoad and Initialize for
            // the copy.
            if (instance != null & instance != this) {
                if (gameObject.transform.childCount > 0 || gameObject.GetComponents<MonoBehaviour>().Length > 1) {
                    DestroyImmediate(this);
                } else {
                    Destroy(gameObject);
                }
                return;
            }

			// Keeps the manager, and any LoadNextScene coroutine running on it, alive through
			// SceneManager loads.
			DontDestroyOnLoad(gameObject);

			Initialize();
		}


		protected virtual void Initialize()
		{
            instance = this;
        }
		/// <summary>
		/// Acts only when a frame is current. By the time the flag is tested it has been set false,
		/// so the tagged CoinFrame root, if found, is told to ShowRightPanel.
		/// </summary>
		private void AdjustCoinFrameToLeft()
		{
			bool isInMainMap = true;

			if (CurrentFrame == null)
			{
				return;
			}

			isInMainMap = false;

			GameObject frameRoot = GameObject.FindGameObjectWithTag("CoinFrameRoot");
			if (frameRoot != null)
			{
				if (isInMainMap)
				{
					frameRoot.GetComponent<CoinFrame>().ShowLeftPanel();
				}
				else
				{
					frameRoot.GetComponent<CoinFrame>().ShowRightPanel();
				}
			}
		}


		#region View Helpers

		/// <summary>
		/// Instantiates a fresh copy on every call, so repeated calls stack separate instances.
		/// Returns null when the prefab's root lacks a T component.
		/// </summary>
		private T PrefabInstanceForKey<T>(string key) where T : Frame
		{
			GameObject prefab = frameList.PrefabForKey(key);
			GameObject frameObject = Instantiate<GameObject>(prefab);

			return frameObject.GetComponent<T>();
		}

		public void ShowTutorialFrame()
		{
			// HideAll clears the stack first, so the tutorial becomes the only frame.
			HideAll();

			Frame tutorialFrame = PrefabInstanceForKey<Frame>("tutorialplay");
			Show(tutorialFrame);
		}

		public void ShowCoinAndMainMenuFrame()
		{
			HideAll();

			// The coin frame is pushed first so the main menu sits above it; DidLoadMainMenu fires
			// only after both are shown.
			Frame coinFrame = PrefabInstanceForKey<Frame>("coin");
			Show(coinFrame);
			Frame mainMenuFrame = PrefabInstanceForKey<Frame>("mainmenu");
			Show(mainMenuFrame);

			SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.DidLoadMainMenu());
		}

		public void ShowThankYouFrame()
		{
			// Needs a current frame: needsMinimize is cleared on it before the new frame is
			// pushed, a step several helpers below repeat.
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("thankyou");
			Show(frame);
		}

		public void ShowGachaponFrame()
		{
			Frame frame = PrefabInstanceForKey<Frame>("gachapon");
			Show(frame);
		}

		public void ShowGachaponOpenRewardFrame()
		{
			Frame frame = PrefabInstanceForKey<Frame>("gachapon");
			GachaponFrame gachaponFrame = frame.GetComponent<GachaponFrame>();
			// showInitialReward is set only while GachaManager reports at least one gachapon;
			// otherwise the frame keeps its default value.
			if (SingletonBehaviour<GachaManager>.Instance.GetGachapons() > 0)
			{
				gachaponFrame.showInitialReward = true;
			}
			Show(frame);
		}

		public void ShowGachaponRewardFrame()
		{
			Frame frame = PrefabInstanceForKey<Frame>("gachaponreward");
			Show(frame);
		}

		public void ShowPostGameFrame()
		{
			HideAll();

			Frame coinFrame = PrefabInstanceForKey<Frame>("coin");
			Show(coinFrame);
			Frame postGameFrame = PrefabInstanceForKey<Frame>("postgame");
			Show(postGameFrame);
		}

		public void ShowConfirmPostGameRivrCollect()
		{
            CurrentFrame.needsMinimize = false;
            Frame frame = PrefabInstanceForKey<Frame>("confirmpostrivrcollect");
			Show(frame);
		}

		public void ShowGameFrame()
		{
			HideAll(true);

			Frame gameFrame = PrefabInstanceForKey<Frame>("game");
			Show(gameFrame);
		}

		public void ShowPauseFrame()
		{
			Frame pauseFrame = PrefabInstanceForKey<Frame>("pause");
			Show(pauseFrame);
		}


		public void ShowInAppFrame()
		{
			// MinimizeToIdentifier is not overridden here, so the coin panel is refreshed by the
			// Show call that follows rather than by this step.
			MinimizeToIdentifier("coin");
			Frame inappFrame = PrefabInstanceForKey<Frame>("inapp");
			Show(inappFrame);
		}

		public void ShowPiggyBankFrame()
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("piggybank");
			Show(frame);
		}

		public void ShowCharacterSelect()
		{
			MinimizeCurrent();
			Frame frame = PrefabInstanceForKey<Frame>("characterselect");
			Show(frame);
		}

		public void ShowAccessorySelect()
		{
			MinimizeCurrent();
			Frame frame = PrefabInstanceForKey<Frame>("accessoryselect");
			Show(frame);
		}

		public void ShowRivr()
		{
			MinimizeCurrent();
			Frame frame = PrefabInstanceForKey<Frame>("rivr");
			Show(frame);
		}

		/// <summary>
		/// Sets characterKey before Show. The NoHide variant below skips MinimizeCurrent, so the
		/// profile opens over the current frame.
		/// </summary>
		public void ShowRivrProfile(string key)
		{
			MinimizeCurrent();
			Frame frame = PrefabInstanceForKey<Frame>("rivrprofile");
			RivrProfileFrame rivrProfile = frame.GetComponent<RivrProfileFrame>();
			rivrProfile.characterKey = key;
			Show(frame);
		}

		public void ShowRivrProfileNoHide(string key)
		{
			Frame frame = PrefabInstanceForKey<Frame>("rivrprofile");
			RivrProfileFrame rivrProfile = frame.GetComponent<RivrProfileFrame>();
			rivrProfile.characterKey = key;
			Show(frame);
		}


		public void ShowRivrUpgrade(string key)
		{
			MinimizeCurrent();
			Frame frame = PrefabInstanceForKey<Frame>("rivrupgrade");
			Show(frame);
			// Unlike in the profile helpers, the key is assigned after Show, so Refresh is called
			// to redraw with it.
			RivrUpgradeFrame rivrUpgrade = frame.GetComponent<RivrUpgradeFrame>();
			rivrUpgrade.characterKey = key;
			rivrUpgrade.Refresh();
		}

		public void ShowDailyQuest()
		{
			MinimizeCurrent();
			Frame frame = PrefabInstanceForKey<Frame>("dailyquest");
			Show(frame);
		}

		public void ShowAchievements()
		{
			MinimizeCurrent();
			Frame frame = PrefabInstanceForKey<Frame>("achievements");
			Show(frame);
		}

		public void ShowSettings()
		{
			Frame frame = PrefabInstanceForKey<Frame>("settings");
			Show(frame);
		}

		public void ShowCredits()
		{
			Frame frame = PrefabInstanceForKey<Frame>("credits");
			Show(frame);
		}

		public void ShowScreenshot()
		{
			HideAll(true);

			Frame screenshotFrame = PrefabInstanceForKey<Frame>("screenshot");
			Show(screenshotFrame);

		}

		public void ShowWatchAdCoins(int coins)
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("watchadcoins");
			Show(frame);
			// SetData runs after Show has pushed the frame; the other watch-ad and purchase-failed
			// helpers use the same order.
			WatchAdCoinsFrame watchAdFrame = frame.GetComponent<WatchAdCoinsFrame>();
			watchAdFrame.SetData(coins);
		}

		public void ShowWatchAdFollowers(string key, int followers)
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("watchadfollowers");
			Show(frame);
			WatchAdFollowersFrame watchAdFrame = frame.GetComponent<WatchAdFollowersFrame>();
			watchAdFrame.SetData(key, followers);
		}

		public WatchAdContinueFrame  ShowWatchAdContinue()
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("watchadcontinue");
			Show(frame);
			// Returns the shown frame's WatchAdContinueFrame component so the caller can work with
			// it; the result is null if the prefab has none.
			return frame.GetComponent<WatchAdContinueFrame>();
		}

		public void ShowWatchAdQuest()
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("watchadquest");
			Show(frame);
		}


		public void ShowPurchaseFailed(string text)
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("purchasefailed");
			Show(frame);
			PurchaseFailedFrame failedFrame = frame.GetComponent<PurchaseFailedFrame>();
			failedFrame.SetText(text);
		}


		public void ShowBasicModal(string mainText, string buttonText, string redirectOption, string redirectKey = "")
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("basicmodal");
			Show(frame);
			BasicModalFrame basicModalFrame = frame.GetComponent<BasicModalFrame>();
			basicModalFrame.SetData(mainText, buttonText, redirectOption, redirectKey);
		}

		/// <summary>
		/// Same setup as the four-argument overload, with both redirect fields passed as
		/// string.Empty.
		/// </summary>
		public void ShowBasicModal(string mainText, string buttonText)
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("basicmodal");
			Show(frame);
			BasicModalFrame basicModalFrame = frame.GetComponent<BasicModalFrame>();
			basicModalFrame.SetData(mainText, buttonText, string.Empty, string.Empty);
		}

		public void ShowTwoButtonFrame(string desc, string okButtonText, string cancelButtonText, TwoButtonModalFrame.Callback callback)
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("twomodal");
			TwoButtonModalFrame twoModalFrame = frame.gameObject.GetComponent<TwoButtonModalFrame>();
			// The modal gets its text and callback before Show, the same order used by the
			// conflict and gift helpers.
			twoModalFrame.ShowModal(desc, okButtonText, cancelButtonText, callback);
			Show(frame);
		}

		public void ShowResetDataModal()
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("resetdatamodal");
			Show(frame);
		}

		public void PushFrame(string frameKey)
		{
			Frame frame = PrefabInstanceForKey<Frame>(frameKey);
			Show(frame);
		}

		public void PushFrameUnique(string frameKey)
		{
			// Same as PushFrame but empties the stack first, so the pushed frame is alone.
			HideAll();
			Frame frame = PrefabInstanceForKey<Frame>(frameKey);
			Show(frame);
		}

		public void ShowConflicResolver(string title, string desc, string okButtonText, string cancelButtonText, ConflictResolverFrame.Callback callback)
		{
			Frame frame = PrefabInstanceForKey<Frame>("conflictresolver");
			ConflictResolverFrame conflictFrame = frame.gameObject.GetComponent<ConflictResolverFrame>();
			conflictFrame.ShowModal(title, desc, okButtonText, cancelButtonText, callback);
			Show(frame);
		}

		public void ShowReceiveGift(string title, string desc, string okButtonText, PlayFabGift gift, ReceiveGiftFrame.Callback callback)
		{
			Frame frame = PrefabInstanceForKey<Frame>("receivegift");
			ReceiveGiftFrame receiveGiftFrame = frame.gameObject.GetComponent<ReceiveGiftFrame>();
			receiveGiftFrame.ShowModal(title, desc, okButtonText, gift, callback);
			Show(frame);
		}

		public void ShowBundleFrame(CharacterSkinItem left, CharacterSkinItem right)
		{
			Frame frame = PrefabInstanceForKey<Frame>("characterbundle");
			// The as cast yields null unless the prefab's Frame component is itself a
			// CharacterBundleFrame, so that type is required. The trial and stats helpers rely on
			// the same rule.
			CharacterBundleFrame bundleFrame = frame as CharacterBundleFrame;
			bundleFrame.LoadCharacter(left, right);
			Show(frame);
		}

		public void ShowTrialFrame(CharacterSkinItem item)
		{
			Frame frame = PrefabInstanceForKey<Frame>("trialcharacter");
			TrialFrame trialFrame = frame as TrialFrame;
			trialFrame.ShowTrialCharacter(item);
			Show(frame);
		}

		public void ShowCharacterStats(Characters.CharacterData data)
		{
			CurrentFrame.needsMinimize = false;
			Frame frame = PrefabInstanceForKey<Frame>("characterstats");
			CharacterStatsFrame statsFrame = frame as CharacterStatsFrame;
			statsFrame.SetData(data);

			Show(frame);
		}

		#endregion

		#region Scene Navigation
		/// <summary>
		/// True from the start of LoadNextScene until the scene has loaded and any requested frame
		/// is pushed; it turns false before the loader's hide finishes.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return _isLoading;
			}
		}

		/// <summary>
		/// Passes a null frame, so nothing is pushed after the load.
		/// </summary>
		public void NavigateToScene(string target) {
			StartCoroutine(LoadNextScene(target, null));
		}

		public void NavigateToScene(string target, string frame)
		{
			StartCoroutine(LoadNextScene(target, frame));
		}

		IEnumerator LoadNextScene(string nextScene, string frame) {
            // The check lets navigation proceed when no EventManager instance is returned;
            // ShowLoading below calls it without such a check.
            if (SingletonBehaviour<EventManager>.Instance != null) {
                SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ExitSceneEvent());
            }

			_isLoading = true;
			this.showLoadingDone = false;
			this.ShowLoading(DidShowLoading);
			// Polls once per frame until DidShowLoading, passed as the callback, sets the flag. If
			// the loader never calls back, the scene load never starts.
			while (!this.showLoadingDone) {
				yield return null;
			}
            
            // The operation is not held back, so the scene activates as soon as loading completes;
            // progress is logged every frame meanwhile.
            AsyncOperation operation = SceneManager.LoadSceneAsync(nextScene);
			while (!operation.isDone) {
				Debug.Log("Progress:" + operation.progress);
				yield return null;
			}
			// The frame is pushed after the new scene is in place, onto this persistent manager's
			// stack.
			if (!string.IsNullOrEmpty(frame)) {
				PushFrame(frame);
			}
			_isLoading = false;
			// Hiding starts after _isLoading is cleared, and DidHideLoading finishes the sequence.
			this.HideLoading(DidHideLoading);
		}

		public void ShowLoading(Action callback) {
            this.showLoadingDone = false;
            // The loader object is activated before loader.Show so its show can run.
            this.loader.gameObject.SetActive(true);

			SingletonBehaviour<EventManager>.Instance.TriggerEvent(new LoadingShowStart());
            loader.Show(callback);
        }

		public void DidShowLoading() {
            this.showLoadingDone = true;
        }

		public void HideLoading(Action callback) {
			SingletonBehaviour<EventManager>.Instance.TriggerEvent(new LoadingHideStart());
			loader.Hide(callback);
		}

		public void DidHideLoading() {
            // Resets the handshake flag, deactivates the loader, then raises LoadingHideEnd.
            this.showLoadingDone = false;
			this.loader.gameObject.SetActive(false);
			SingletonBehaviour<EventManager>.Instance.TriggerEvent(new LoadingHideEnd());
		}


		#endregion

		#region Checkers
		public bool FrameIDExists(string frameID)
		{
			// Walks the stack from the top (index 0) and compares identifiers by string equality.
			// It returns on the first match, and returns false when the stack is empty.
			for (int frameCount = 0; frameCount < FrameCount(); frameCount++)
			{
				Frame frame = FrameFromTop(frameCount);
				if (frameID == frame.Identifier)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

	}
}
