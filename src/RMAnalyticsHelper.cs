/*
 * Turns game moments into analytics events and forwards them to a DeltaDNA manager and a Facebook
 * manager. Public overloads that take a ready data object pass it to RecordAllEvents, which asks
 * that object for its DeltaDNA and Facebook event lists and sends each one; paid purchases also go
 * through RecordAllTransactionEvents. The overloads that take plain arguments first build the data
 * object from live game state: the selected character and its equipped skin, the player's coin,
 * purchase and ad counts, and GameDataManager's current area, slice and run info. Tutorial, area
 * and slice events share state in GameDataManager: the start and enter calls store an ID or
 * baselines of distance, score and time, and the matching failed or completed calls subtract those
 * baselines to get per-segment figures, so they must come after the start call. All times come
 * from SessionTime, in hundredths of a second since startup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

using Lanretor.Util;
using Lanretor.Analytics;
using Lanretor.Social;

using Characters;

/// <summary>
/// Static and holding no fields of its own, so everything it reads or writes lives in the singleton
/// managers and in GameDataManager.Instance.
/// </summary>
public static class RMAnalyticsHelper
{

    #region Analytics

    /// <summary>
    /// The singletons are looked up on each use, so a manager made after the first use is found.
    /// </summary>
    static DeltaDNAManager _ddnaAnalytics { get { return SingletonBehaviour<DeltaDNAManager>.Instance; } }
    static FacebookManager _facebookAnalytics { get { return SingletonBehaviour<FacebookManager>.Instance; } }

    #endregion

    #region Data Recording

    /// <summary>
    /// Sends each DeltaDNA event with its four include flags and its parameters. When no DeltaDNA
    /// manager exists the call does nothing, and a null list is skipped, so events built while the
    /// manager is absent are dropped rather than kept for later.
    /// </summary>
    static void RecordDDNAEvents(List<DDNAEventData> events)
    {
        if (_ddnaAnalytics == null)
        {
            return;
        }

        if (events != null)
        {
            // Events go out in list order, with one RecordEvent call each; an empty list sends
            // nothing.
            foreach (DDNAEventData eventData in events)
            {
                _ddnaAnalytics.RecordEvent(eventData.eventName,
                                           eventData.includeVersion,
                                           eventData.includeAccountAge,
                                           eventData.includeCountryAndGender,
                                           eventData.includeLanguageAndLocale,
                                           eventData.eventParameters);
            }
        }
    }

    /// <summary>
    /// Forwards one transaction (name, purchased product, products received and spent, parameters)
    /// to RecordUnityTransaction. A missing manager or a null transaction means nothing is sent.
    /// </summary>
    static void RecordDDNATransactionEvent(DDNATransactionEventData eventData)
    {
        if (_ddnaAnalytics == null)
        {
            return;
        }

        if (eventData != null)
        {
            _ddnaAnalytics.RecordUnityTransaction(eventData.transactionName,
                                                  eventData.purchasedProduct,
                                                  eventData.productsReceived,
                                                  eventData.productsSpent,
                                                  eventData.eventParameters);
        }
    }

    /// <summary>
    /// Uses the same guard pattern as RecordDDNAEvents, applied to the Facebook manager.
    /// </summary>
    static void RecordFBEvents(List<FBEventData> events)
    {
        if (_facebookAnalytics == null)
        {
            return;
        }

        if (events != null)
        {
            foreach (FBEventData eventData in events)
            {
                // usesValue picks the overload. When it is true, eventValue is passed along with
                // the name and parameters. Otherwise only the name and parameters are sent, and
                // eventValue is ignored.
                if (eventData.usesValue)
                {
                    _facebookAnalytics.LogEvent(eventData.eventName, eventData.eventValue, eventData.eventParameters);
                }
                else
                {
                    _facebookAnalytics.LogEvent(eventData.eventName, eventData.eventParameters);
                }
            }
        }
    }

    /// <summary>
    /// Logs a purchase with its amount, currency and parameters. Nothing happens when the manager
    /// or the transaction is null.
    /// </summary>
    static void RecordFBTransactionEvent(FBTransactionEventData eventData)
    {
        if (_facebookAnalytics == null)
        {
            return;
        }

        if (eventData != null)
        {
            _facebookAnalytics.LogPurchase(eventData.amount, eventData.currency, eventData.eventParameters);
        }
    }

    /// <summary>
    /// Both services read their events from the same data object, DeltaDNA first. Each side has its
    /// own null check, so one absent service does not stop the other from receiving events.
    /// </summary>
    static void RecordAllEvents(AnalyticsData data)
    {
        RecordDDNAEvents(data.GetDDNAEvents());
        RecordFBEvents(data.GetFBEvents());
    }

    /// <summary>
    /// Transaction counterpart of RecordAllEvents, reached only from the purchase wrappers below.
    /// </summary>
    static void RecordAllTransactionEvents(TransactionAnalyticsData data)
    {
        RecordDDNATransactionEvent(data.GetDDNATransactionEvent());
        RecordFBTransactionEvent(data.GetFBTransactionEvent());
    }

    #endregion

    #region Game Analytics

    /// <summary>
    /// Every public overload that takes a prepared data object only hands it to RecordAllEvents.
    /// Which events are sent, and with what names and parameters, depends on the data class's
    /// GetDDNAEvents and GetFBEvents. The overloads with plain arguments further down build these
    /// objects and then call back into these wrappers.
    /// </summary>
    public static void OnRunStarted(RunStartedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnRunEnded(RunEndedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTutorialStarted(TutorialStartedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTutorialFailed(TutorialFailedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTutorialCompleted(TutorialCompletedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnAreaEntered(AreaEnteredData data)
    {
        RecordAllEvents(data);
    }

    public static void OnAreaFailed(AreaFailedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnAreaCompleted(AreaCompletedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSliceEntered(SliceEnteredData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSliceFailed(SliceFailedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSliceCompleted(SliceCompletedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnAchievementCompleted(AchievementCompletedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnAchievementRewardClaimed(AchievementRewardClaimedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSocialMediaFollowed(SocialMediaFollowedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSocialLoginPrompted(SocialLoginPromptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSocialLoginDeclined(SocialLoginDeclinedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSocialLoginConnected(SocialLoginConnectedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSocialLoginDisconnected(SocialLoginDisconnectedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSocialMediaShared(SocialMediaSharedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnCrossTitleRewardClaimed(CrossTitleRewardClaimed data)
    {
        RecordAllEvents(data);
    }

    public static void OnGiftClaimed(GiftClaimedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnQuestUpgradePurchased(QuestUpgradePurchasedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnRivrUpgradePurchased(RivrUpgradePurchasedData data)
    {
        RecordAllEvents(data);
    }

    /// <summary>
    /// Paid purchases send the plain events first and then the transaction events. The same pair of
    /// calls appears for piggy bank, coin doubler, character, skin, character pack and promo bundle
    /// purchases.
    /// </summary>
    public static void OnCoinBundlePurchased(CoinBundlePurchasedData data)
    {
        RecordAllEvents(data);
        RecordAllTransactionEvents(data);
    }

    public static void OnPiggyBankPurchased(PiggyBankPurchasedData data)
    {
        RecordAllEvents(data);
        RecordAllTransactionEvents(data);
    }

    public static void OnCoinDoublerPurchased(CoinDoublerPurchasedData data)
    {
        RecordAllEvents(data);
        RecordAllTransactionEvents(data);
    }

    public static void OnCharacterPurchased(CharacterPurchasedData data)
    {
        RecordAllEvents(data);
        RecordAllTransactionEvents(data);
    }

    public static void OnSkinPurchased(SkinPurchasedData data)
    {
        RecordAllEvents(data);
        RecordAllTransactionEvents(data);
    }

    public static void OnCharacterPackPurchased(CharacterPackPurchasedData data)
    {
        RecordAllEvents(data);
        RecordAllTransactionEvents(data);
    }

    public static void OnPromoBundlePurchased(PromoBundlePurchasedData data)
    {
        RecordAllEvents(data);
        RecordAllTransactionEvents(data);
    }

    /// <summary>
    /// Gachapon purchases send only the plain events. Unlike the other purchase wrappers, no
    /// transaction event is sent.
    /// </summary>
    public static void OnGachaponPurchased(GachaponPurchasedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnCharacterUnlocked(CharacterUnlockedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSkinUnlocked(SkinUnlockedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnPiggyBankIncreased(PiggyBankIncreasedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnRivrIncomeCollected(RivrIncomeCollectedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnUIInteraction(UIInteractionData data)
    {
        RecordAllEvents(data);
    }

    public static void OnQuestStarted(QuestStartedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnQuestCompleted(QuestCompletedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnQuestRewardClaimed(QuestRewardClaimedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnCharacterSelected(CharacterSelectedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnSnapshotTaken(SnapshotTakenData data)
    {
        RecordAllEvents(data);
    }

    public static void OnEvaluationPrompted(EvaluationPromptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnEvaluationDeclined(EvaluationDeclinedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnFeeedbackPrompted(FeedbackPromptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnFeedbackDeclined(FeedbackDeclinedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnFeedbackCompleted(FeedbackCompletedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnReviewPrompted(ReviewPromptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnReviewDeclined(ReviewDeclinedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnReviewCompleted(ReviewCompletedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnRewardedAdPrompted(RewardedAdPromptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnRewardedAdShown(RewardedAdShownData data)
    {
        RecordAllEvents(data);
    }

    public static void OnRewardedAdDeclined(RewardedAdDeclinedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnInterstitialAdShown(InterstitialAdShownData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTrialOfferPrompted(TrialOfferPromptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTrialOfferAccepted(TrialOfferAcceptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTrialOfferDeclined(TrialOfferDeclinedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTrialPurchasePrompted(TrialPurchasePromptedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnTrialPurchaseDeclined(TrialPurchaseDeclinedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnPermissionAsked(PermissionAskedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnPermissionDenied(PermissionDeniedData data)
    {
        RecordAllEvents(data);
    }

    public static void OnPermissionGranted(PermissionGrantedData data)
    {
        RecordAllEvents(data);
    }

    #endregion

    #region Specific Game Analytics

    /// <summary>
    /// Builds the run-start record from live state: tutorial status, current area and slice, the
    /// selected character and its equipped skin, session time, and the player's coin, IAP,
    /// rewarded-ad and quest counts. It then sends the record through the data-object overload.
    /// </summary>
    public static void OnRunStarted()
    {
        RunStartedData startRunData = new RunStartedData();

        startRunData.isTutorial = IsTutorial();
        // isTrial is set to false on every call, whatever the player's trial state.
        startRunData.isTrial = false;

        startRunData.areaID = GameDataManager.Instance.currentAreaID;
        startRunData.sliceID = GameDataManager.Instance.currentSliceID;

        CharacterData character = CurrentCharacterSelected();

        // Character keys pass through ParseCharacterID, as they do in every run, area and slice
        // event.
        startRunData.characterID = ParseCharacterID(character.key);
        // The set ID is a fixed literal, the same one used by every event in this file that
        // carries characterSetID.
        startRunData.characterSetID = "Rapid Forest";

        // Character rarity and skin rarity are both mapped with the same FromCharacterRarity
        // conversion.
        startRunData.characterRarity = RarityClass.FromCharacterRarity(character.rarity);

        CharacterSkin skin = CurrentCharacterSkin(character);

        startRunData.skinID = skin.skinKey;
        startRunData.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        // sessionTime is an absolute SessionTime value, not a duration.
        startRunData.sessionTime = SessionTime();

        startRunData.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        startRunData.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        startRunData.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        startRunData.questsAvailable = SingletonBehaviour<PlayerDataManager>.Instance.GetCurrentQuestCount();

        OnRunStarted(startRunData);
    }

    /// <summary>
    /// Run-end counterpart of OnRunStarted. coinsEarned is the run reward passed by the caller and
    /// becomes coinsReceived, while coinsPickedUp and the other run counters come from runInfo.
    /// </summary>
    public static void OnRunEnded(int coinsEarned, GameDataManager.GameRunInfo runInfo)
    {
        RunEndedData endRunData = new RunEndedData();

        endRunData.isTutorial = IsTutorial();
        endRunData.isTrial = false;

        endRunData.areaID = GameDataManager.Instance.currentAreaID;
        endRunData.sliceID = GameDataManager.Instance.currentSliceID;

        CharacterData character = CurrentCharacterSelected();

        endRunData.characterID = ParseCharacterID(character.key);
        endRunData.characterSetID = "Rapid Forest";

        endRunData.characterRarity = RarityClass.FromCharacterRarity(character.rarity);

        CharacterSkin skin = CurrentCharacterSkin(character);

        endRunData.skinID = skin.skinKey;
        endRunData.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        endRunData.areasCompleted = runInfo.areasCompleted;
        endRunData.slicesCompleted = runInfo.slicesCompleted;
        endRunData.continuesUsed = runInfo.continuesUsed;
        endRunData.stuntsPerformed = runInfo.stuntsPerformed;
        endRunData.powerUpsUsed = runInfo.powerUpsUsed;
        endRunData.snapshotsTaken = runInfo.snapshotsTaken;

        // Compares the current score with the saved BestDistance stat, and a tie counts. With a
        // saved value of 1200 and a score of 1200, isHighScore is true.
        endRunData.isHighScore = SingletonBehaviour<GameManager>.Instance.CurrentScore >= SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerStats.BestDistance;
        endRunData.score = SingletonBehaviour<GameManager>.Instance.CurrentScore;
        // Distance is floored to a whole number, so 1250.7 becomes 1250.
        endRunData.distance = Mathf.FloorToInt(SingletonBehaviour<GameManager>.Instance.CurrentDistance);
        // Duration is measured from runInfo.startTime in SessionTime units, so startTime must hold
        // a SessionTime value. A start of 1500 and a current time of 61500 give 60000, which is
        // 600 seconds.
        endRunData.duration = SessionTime() - runInfo.startTime;
        endRunData.coinsPickedUp = runInfo.coinsPickedUp;
        endRunData.coinsReceived = coinsEarned;
        endRunData.failureReason = runInfo.currentFailureReason;

        // The balance is read at call time, so whether coinsEarned is already in it depends on
        // when the caller invokes this method.
        endRunData.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        endRunData.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        endRunData.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        endRunData.hasCoinDoubler = SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought();

        OnRunEnded(endRunData);
    }

    /// <summary>
    /// Stores the start time and tutorial ID in GameDataManager before sending. OnTutorialCompleted
    /// and OnTutorialFailed read both values, so their duration is measured from the most recent
    /// start.
    /// </summary>
    public static void OnTutorialStarted(string tutorialID)
    {
        GameDataManager.Instance.tutorialStartTime = SessionTime();
        GameDataManager.Instance.currentTutorialActive = tutorialID;

        OnTutorialStarted(new TutorialStartedData { tutorialID = tutorialID });
    }

    public static void OnTutorialCompleted()
    {
        // An empty stored ID means no tutorial is in progress. In that case a completion with no
        // start, or a repeat after the ID was cleared, sends nothing.
        if (GameDataManager.Instance.currentTutorialActive == string.Empty)
        {
            return;
        }
            
        // Worked example: a tutorial started at 2000 and completed at 4550 reports 2550
        // hundredths, which is 25.5 seconds.
        OnTutorialCompleted(new TutorialCompletedData
            {
                tutorialID = GameDataManager.Instance.currentTutorialActive,
                duration = SessionTime() - GameDataManager.Instance.tutorialStartTime
            });

        // Clearing the ID after sending means each started tutorial reports at most one completion
        // or failure.
        GameDataManager.Instance.currentTutorialActive = string.Empty;
    }

    public static void OnTutorialFailed()
    {
        if (GameDataManager.Instance.currentTutorialActive == string.Empty)
        {
        return;
        }
        
        // The failure reason is read from the current run data, not passed in, so it must be set
        // before this call.
        OnTutorialFailed(new TutorialFailedData
            {
                tutorialID = GameDataManager.Instance.currentTutorialActive,
                failureReason = GameDataManager.Instance.currentRunData.currentFailureReason,
                duration = SessionTime() - GameDataManager.Instance.tutorialStartTime
            });

        GameDataManager.Instance.currentTutorialActive = string.Empty;
    }

    /// <summary>
    /// Sends area-entered with the area and character. It then resets the per-area slice and coin
    /// counters and stores the distance, session time and score baselines. OnAreaFailed and
    /// OnAreaCompleted subtract these baselines, so they must follow this call for the same area.
    /// </summary>
    public static void OnAreaEntered(int currentDistance)
    {
        AreaEnteredData enteredData = new AreaEnteredData();

        CharacterData character = CurrentCharacterSelected();

        enteredData.areaID = GameDataManager.Instance.currentAreaID;
        enteredData.characterID = ParseCharacterID(character.key);

        OnAreaEntered(enteredData);

        GameDataManager.Instance.currentRunData.areaSlicesCompleted = 0;
        GameDataManager.Instance.currentRunData.areaCoinsPickedUp = 0;
        // The baseline distance is the caller's int. The failed and completed calls subtract it
        // from the floored live distance, so a start of 300 and a current distance of 1250.7 give
        // 950.
        GameDataManager.Instance.currentRunData.areaStartDistance = currentDistance;
        GameDataManager.Instance.currentRunData.areaStartDuration = SessionTime();
        GameDataManager.Instance.currentRunData.areaStartScore = SingletonBehaviour<GameManager>.Instance.CurrentScore;
    }

    /// <summary>
    /// Reports a failed area as differences from the baselines stored by OnAreaEntered: slices
    /// completed in the area, distance and duration. It also sends the run's failure reason and the
    /// speed level passed in. No score or coin figure is sent.
    /// </summary>
    public static void OnAreaFailed(GameDataManager.GameRunInfo runInfo, SpeedLevel speedLevel)
    {
        AreaFailedData failedData = new AreaFailedData();

        CharacterData character = CurrentCharacterSelected();

        failedData.areaID = GameDataManager.Instance.currentAreaID;
        failedData.characterID = ParseCharacterID(character.key);

        failedData.slicesCompleted = runInfo.areaSlicesCompleted;
        failedData.distance = Mathf.FloorToInt(SingletonBehaviour<GameManager>.Instance.CurrentDistance) - runInfo.areaStartDistance;
        failedData.duration = SessionTime() - runInfo.areaStartDuration;
        failedData.failureReason = runInfo.currentFailureReason;
        failedData.speedLevel = speedLevel;

        OnAreaFailed(failedData);
    }

    /// <summary>
    /// Completion adds the score gained and the coins picked up within the area. With a live score
    /// of 8400 and an areaStartScore of 5200, it reports 3200.
    /// </summary>
    public static void OnAreaCompleted(GameDataManager.GameRunInfo runInfo)
    {
        AreaCompletedData completedData = new AreaCompletedData();

        CharacterData character = CurrentCharacterSelected();

        completedData.areaID = GameDataManager.Instance.currentAreaID;
        completedData.characterID = ParseCharacterID(character.key);

        completedData.slicesCompleted = runInfo.areaSlicesCompleted;
        completedData.score = SingletonBehaviour<GameManager>.Instance.CurrentScore - runInfo.areaStartScore;
        completedData.distance = Mathf.FloorToInt(SingletonBehaviour<GameManager>.Instance.CurrentDistance) - runInfo.areaStartDistance;
        completedData.duration = SessionTime() - runInfo.areaStartDuration;
        completedData.coinsPickedUp = runInfo.areaCoinsPickedUp;

        OnAreaCompleted(completedData);
    }

    /// <summary>
    /// Slice version of OnAreaEntered. It sends the event, then resets the slice coin counter and
    /// stores the distance, time and score baselines used by OnSliceFailed and OnSliceCompleted.
    /// </summary>
    public static void OnSliceEntered(int currentDistance)
    {
        SliceEnteredData enteredData = new SliceEnteredData();

        CharacterData character = CurrentCharacterSelected();

        enteredData.sliceID = GameDataManager.Instance.currentSliceID;
        enteredData.characterID = ParseCharacterID(character.key);

        OnSliceEntered(enteredData);

        GameDataManager.Instance.currentRunData.sliceCoinsPickedUp = 0;
        GameDataManager.Instance.currentRunData.sliceStartDistance = currentDistance;
        GameDataManager.Instance.currentRunData.sliceStartDuration = SessionTime();
        GameDataManager.Instance.currentRunData.sliceStartScore = SingletonBehaviour<GameManager>.Instance.CurrentScore;
    }

    /// <summary>
    /// Uses the same difference scheme as OnAreaFailed, measured against the slice baselines.
    /// </summary>
    public static void OnSliceFailed(GameDataManager.GameRunInfo runInfo, SpeedLevel speedLevel)
    {
        SliceFailedData failedData = new SliceFailedData();

        CharacterData character = CurrentCharacterSelected();

        failedData.sliceID = GameDataManager.Instance.currentSliceID;
        failedData.characterID = ParseCharacterID(character.key);

        failedData.distance = Mathf.FloorToInt(SingletonBehaviour<GameManager>.Instance.CurrentDistance) - runInfo.sliceStartDistance;
        failedData.duration = SessionTime() - runInfo.sliceStartDuration;
        failedData.failureReason = runInfo.currentFailureReason;
        failedData.speedLevel = speedLevel;

        OnSliceFailed(failedData);
    }

    /// <summary>
    /// Score, distance and duration are each differences from the values stored by OnSliceEntered.
    /// coinsPickedUp is the counter that OnSliceEntered set to zero.
    /// </summary>
    public static void OnSliceCompleted(GameDataManager.GameRunInfo runInfo)
    {
        SliceCompletedData completedData = new SliceCompletedData();

        CharacterData character = CurrentCharacterSelected();

        completedData.sliceID = GameDataManager.Instance.currentSliceID;
        completedData.characterID = ParseCharacterID(character.key);

        completedData.score = SingletonBehaviour<GameManager>.Instance.CurrentScore - runInfo.sliceStartScore;
        completedData.distance = Mathf.FloorToInt(SingletonBehaviour<GameManager>.Instance.CurrentDistance) - runInfo.sliceStartDistance;
        completedData.duration = SessionTime() - runInfo.sliceStartDuration;
        completedData.coinsPickedUp = runInfo.sliceCoinsPickedUp;

        OnSliceCompleted(completedData);
    }

    /// <summary>
    /// Looks up the character by key and sends its stored key without ParseCharacterID, unlike the
    /// run, area and slice events.
    /// </summary>
    public static void OnCharacterUnlocked(string characterID, UnlockMethod unlockMethod)
    {
        CharacterData unlockedChar = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);

        OnCharacterUnlocked(new CharacterUnlockedData
            {
                characterSetID = "Rapid Forest",
                characterID = unlockedChar.key,
                characterRarity = RarityClass.FromCharacterRarity(unlockedChar.rarity),
                unlockMethod = unlockMethod
            });
    }

    /// <summary>
    /// The character ID comes from the looked-up characterID. Rarity, skin and skin rarity are read
    /// from the currently selected character and its equipped skin. The two sets of values describe
    /// the same character only when characterID is the selected one.
    /// </summary>
    public static void OnCharacterSelected(string characterID, CharacterOrSkinSelectLocation gameLocation)
    {
        CharacterData selectedCharacter = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        CharacterSelectedData data = new CharacterSelectedData();

        data.characterSetID = "Rapid Forest";

        data.characterID = selectedCharacter.key;

        CharacterData character = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(character.rarity);

        data.isTrial = SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial();

        CharacterSkin skin = CurrentCharacterSkin(character);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        data.gameLocation = gameLocation;

        OnCharacterSelected(data);
    }

    /// <summary>
    /// Mixes sources the same way as OnCharacterSelected: the ID comes from the argument, while
    /// rarity and skin come from the current selection. Area and slice are GameDataManager's
    /// current values.
    /// </summary>
    public static void OnSnapshotTaken(string characterID)
    {
        CharacterData selectedCharacter = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        SnapshotTakenData data = new SnapshotTakenData();

        data.characterSetID = "Rapid Forest";

        data.characterID = selectedCharacter.key;

        CharacterData character = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(character.rarity);

        CharacterSkin skin = CurrentCharacterSkin(character);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        data.areaID = GameDataManager.Instance.currentAreaID;
        data.sliceID = GameDataManager.Instance.currentSliceID;

        OnSnapshotTaken(data);
    }

    /// <summary>
    /// The connection event carries the coins granted for connecting, plus the player's coin, IAP
    /// and rewarded-ad counts read at call time.
    /// </summary>
    public static void OnSocialLoginConnected(string socialMediaID, SocialLoginLocation location, int coinsReceived)
    {
        OnSocialLoginConnected(new SocialLoginConnectedData
            {
                socialMediaID = socialMediaID,
                gameLocation = location,
                coinsReceived = coinsReceived,
                coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins(),
                iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity(),
                rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount(),
            });
    }

    public static void OnSocialLoginDisconnected(string socialMediaID, SocialLoginLocation location)
    {
        OnSocialLoginDisconnected(new SocialLoginDisconnectedData
            {
                socialMediaID = socialMediaID,
                gameLocation = location
            });
    }

    public static void OnInterstitialAdShown(InterstitialAdLocation gameLocation)
    {
        OnInterstitialAdShown(new InterstitialAdShownData
            {
                gameLocation = gameLocation
            });
    }

    /// <summary>
    /// The three rewarded-ad overloads share the type, location and player counts; only
    /// OnRewardedAdShown adds coinsReceived.
    /// </summary>
    public static void OnRewardedAdPrompted(RewardedAdType rewardAdType, RewardedAdLocation rewardAdLocation)
    {
        OnRewardedAdPrompted(new RewardedAdPromptedData
            {
                rewardedAdType = rewardAdType,
                gameLocation = rewardAdLocation,
                coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins(),
                iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity(),
                rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount()
            });
    }

    public static void OnRewardedAdShown(int coinsReceived, RewardedAdType rewardAdType, RewardedAdLocation rewardAdLocation)
    {
        OnRewardedAdShown(new RewardedAdShownData
            {
                rewardedAdType = rewardAdType,
                gameLocation = rewardAdLocation,
                coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins(),
                coinsReceived = coinsReceived,
                iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity(),
                rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount()
            });
    }

    public static void OnRewardedAdDeclined(RewardedAdType rewardAdType, RewardedAdLocation rewardAdLocation)
    {
        OnRewardedAdDeclined(new RewardedAdDeclinedData
            {
                rewardedAdType = rewardAdType,
                gameLocation = rewardAdLocation,
                coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins(),
                iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity(),
                rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount()
            });
    }

    /// <summary>
    /// The trial purchase and trial offer overloads share one pattern. The reported ID is the
    /// looked-up key for characterID, while rarity and skin come from the selected character and
    /// its equipped skin. Each then adds the player's coin, IAP and rewarded-ad counts.
    /// </summary>
    public static void OnTrialPurchasePrompted(string characterID)
    {
        CharacterData character = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        TrialPurchasePromptedData data = new TrialPurchasePromptedData();

        data.characterSetID = "Rapid Forest";

        data.characterID = character.key;

        CharacterData structure = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(structure.rarity);

        CharacterSkin skin = CurrentCharacterSkin(structure);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        OnTrialPurchasePrompted(data);
    }

    public static void OnTrialPurchaseDeclined(string characterID)
    {
        CharacterData character = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        TrialPurchaseDeclinedData data = new TrialPurchaseDeclinedData();

        data.characterSetID = "Rapid Forest";

        data.characterID = character.key;

        CharacterData structure = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(structure.rarity);

        CharacterSkin skin = CurrentCharacterSkin(structure);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        OnTrialPurchaseDeclined(data);
    }

    public static void OnTrialOfferPrompted(string characterID)
    {
        CharacterData character = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        TrialOfferPromptedData data = new TrialOfferPromptedData();

        data.characterSetID = "Rapid Forest";

        data.characterID = character.key;

        CharacterData structure = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(structure.rarity);

        CharacterSkin skin = CurrentCharacterSkin(structure);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        OnTrialOfferPrompted(data);
    }

    public static void OnTrialOfferAccepted(string characterID)
    {
        CharacterData character = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        TrialOfferAcceptedData data = new TrialOfferAcceptedData();

        data.characterSetID = "Rapid Forest";

        data.characterID = character.key;

        CharacterData structure = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(structure.rarity);

        CharacterSkin skin = CurrentCharacterSkin(structure);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        OnTrialOfferAccepted(data);
    }

    public static void OnTrialOfferDeclined(string characterID)
    {
        CharacterData character = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        TrialOfferDeclinedData data = new TrialOfferDeclinedData();

        data.characterSetID = "Rapid Forest";

        data.characterID = character.key;

        CharacterData structure = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(structure.rarity);

        CharacterSkin skin = CurrentCharacterSkin(structure);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        OnTrialOfferDeclined(data);
    }

    /// <summary>
    /// Looks up the character, then finds the skin by skinID within that character, and sends both
    /// rarities. Neither key passes through ParseCharacterID.
    /// </summary>
    public static void OnSkinUnlocked(string characterID, string skinID, UnlockMethod unlockMethod)
    {
        CharacterData unlockedChar = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);

        CharacterSkin unlockedSkin = unlockedChar.IngameSkinForKey(skinID);

        OnSkinUnlocked(new SkinUnlockedData
            {
                characterSetID = "Rapid Forest",
                characterID = unlockedChar.key,
                characterRarity = RarityClass.FromCharacterRarity(unlockedChar.rarity),
                skinID = unlockedSkin.skinKey,
                skinRarity = RarityClass.FromCharacterRarity(unlockedSkin.rarity),
                unlockMethod = unlockMethod
            });
    }

    /// <summary>
    /// The reported balance is the current balance plus coinsCollected. With 500 held and 120
    /// collected it reports 620, which equals the new balance only if the collected coins have not
    /// yet been added.
    /// </summary>
    public static void OnRivrIncomeCollected(int coinsCollected, RivrIncomeCollectLocation location)
    {
        OnRivrIncomeCollected(new RivrIncomeCollectedData
            {
                coinsReceived = coinsCollected,
                coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins() + coinsCollected,
                gameLocation = location
            });
    }

    /// <summary>
    /// Sends only the quest ID and number, with no player state attached.
    /// </summary>
    public static void OnQuestStarted(string questID, int questNumber)
    {
        OnQuestStarted(new QuestStartedData
            {
                questID = questID,
                questNumber = questNumber
            });
    }

    #endregion

    #region Utility
    /// <summary>
    /// The purchase overloads hand the Product to the data object's constructor, then fill in the
    /// character, trial flag, player counts, location and discount. The finished object goes to the
    /// wrapper that sends both plain and transaction events. Here the rarity is the purchased
    /// character's own.
    /// </summary>
    public static void OnCharacterPurchased(string characterID, ShopItemPurchaseLocation gameLocation, bool discounted, Product unityProduct)
    {
        CharacterData structure = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        CharacterPurchasedData data = new CharacterPurchasedData(unityProduct);

        data.characterSetID = "Rapid Forest";

        data.characterID = structure.key;

        data.characterRarity = RarityClass.FromCharacterRarity(structure.rarity);

        data.isTrial = SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial();
        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        data.gameLocation = gameLocation;
        data.discounted = discounted;

        OnCharacterPurchased(data);
    }

    public static void OnSkinPurchased(string characterID, string skinID, ShopItemPurchaseLocation gameLocation, bool discounted, Product unityProduct)
    {
        CharacterData characterStructureData = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        SkinPurchasedData data = new SkinPurchasedData(unityProduct);
        data.characterSetID = "Rapid Forest";

        data.characterID = characterStructureData.key;

        CharacterData character = CurrentCharacterSelected();

        // This rarity comes from the selected character, but the later assignment from the
        // purchased character overwrites it. The purchased character's rarity is therefore the one
        // sent.
        data.characterRarity = RarityClass.FromCharacterRarity(character.rarity);

        data.isTrial = SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial();
        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();

        data.gameLocation = gameLocation;
        data.discounted = discounted;

        // The skin is looked up within the purchased character, not the selected one.
        CharacterSkin skin = characterStructureData.IngameSkinForKey(skinID);

        data.characterRarity = RarityClass.FromCharacterRarity(characterStructureData.rarity);

        data.skinID = skin.skinKey;
        data.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);

        OnSkinPurchased(data);
    }

    /// <summary>
    /// Uses the same sequence as OnSkinPurchased: the rarity taken from the selected character is
    /// replaced by the purchased character's rarity before sending.
    /// </summary>
    public static void OnCharacterPackPurchased(string characterID, List<string> skinIDs, ShopItemPurchaseLocation gameLocation, bool discounted, Product unityProduct)
    {
        CharacterData characterStructureData = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterID);
        CharacterPackPurchasedData data = new CharacterPackPurchasedData(unityProduct);

        data.characterSetID = "Rapid Forest";

        data.characterID = characterStructureData.key;

        CharacterData character = CurrentCharacterSelected();

        data.characterRarity = RarityClass.FromCharacterRarity(character.rarity);
        data.isTrial = SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial();
        data.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        data.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
        data.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();
        data.gameLocation = gameLocation;
        data.discounted = discounted;

        data.characterRarity = RarityClass.FromCharacterRarity(characterStructureData.rarity);

        // Assigns the caller's list object itself, not a copy, so later changes to that list are
        // visible through data.skinIDs.
        data.skinIDs = skinIDs;

        OnCharacterPackPurchased(data);
    }

    /// <summary>
    /// Fills the Product-based data object with the player's coin, IAP and rewarded-ad counts, the
    /// location and the discount flag, then sends both plain and transaction events.
    /// </summary>
    public static void OnPromoBundlePurchased(string characterID, string skinID, ShopItemPurchaseLocation gameLocation, bool discounted, Product unityProduct)
    {
        OnPromoBundlePurchased(new PromoBundlePurchasedData(unityProduct)
            {
                coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins(),
                iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity(),
                rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount(),
                gameLocation = gameLocation,
                discounted = discounted
            });
    }

    public static string ParseCharacterID(string characterID)
    {
        // The key "default" is reported under the name "Daldedor"; every other key passes through
        // unchanged.
        if (characterID == "default") {
            return "Daldedor";
        }
        return characterID;
    }

    /// <summary>
    /// Returns true until the key "TUT_INITIAL" has been added for the player, so every run before
    /// that is tagged as a tutorial run.
    /// </summary>
    static bool IsTutorial()
    {
        return !SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded("TUT_INITIAL");
    }

    /// <summary>
    /// Resolves the player's selected character key through the character list. Every event here
    /// that reports the current rarity or skin goes through this method.
    /// </summary>
    static CharacterData CurrentCharacterSelected()
    {
        return GameDataManager.Instance.CharacterList.CharacterDataForKey(SingletonBehaviour<PlayerDataManager>.Instance.GetSelectedCharacterKey());
    }

    /// <summary>
    /// Uses the character's equipped accessory key as the skin key for the in-game skin lookup.
    /// </summary>
    static CharacterSkin CurrentCharacterSkin(CharacterData character)
    {
        return character.IngameSkinForKey(SingletonBehaviour<PlayerDataManager>.Instance.GetEquippedAccessoryForCharacterKey(character.key));
    }

    /// <summary>
    /// Returns hundredths of a second since startup, floored, so 12.3456 seconds gives 1234.
    /// realtimeSinceStartup ignores Time.timeScale, so durations include time spent with a changed
    /// or zero time scale.
    /// </summary>
    public static int SessionTime()
    {
        return Mathf.FloorToInt(Time.realtimeSinceStartup * 100);
    }

    #endregion
}
