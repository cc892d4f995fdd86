/*
 * Defines the string labels and the event payload classes used for game analytics. Each label
 * class wraps one fixed string behind a private constructor and exposes a closed set of static
 * instances. Each payload class derives from AnalyticsData and turns its public fields into
 * DeltaDNA events (DDNAEventData) and Facebook events (FBEventData). Purchase payloads also derive
 * from TransactionAnalyticsData: they are built around a Unity Purchasing Product and add
 * transaction events priced from that product's localized price and ISO currency code. Callers
 * fill in the public fields before calling any Get method, because the values are read only when
 * the events are built.
 */
using System;
using System.Collections.Generic;
using DeltaDNA;
using UnityEngine;
using Product = UnityEngine.Purchasing.Product;

/// <summary>
/// Screen labels. Because the constructor is private, only the static instances below can exist, so
/// two locations can be compared by reference and each reports the string given here.
/// </summary>
public class UILocation
{
    /// <summary>
    /// The "Unknown" initializer runs first, but the constructor always overwrites it. No instance
    /// of this class ever reports "Unknown".
    /// </summary>
    private readonly string _stringValue = "Unknown";
    private UILocation(string stringValue) => _stringValue = stringValue;

    /// <summary>
    /// This is the exact string sent as a parameter value, so renaming a label changes the recorded
    /// data, not just the display.
    /// </summary>
    public string AnalyticsValue => _stringValue;

    /// <summary>
    /// Returning the label means string interpolation and concatenation produce the analytics
    /// string rather than the type name.
    /// </summary>
    public override string ToString() => AnalyticsValue;

    public static readonly UILocation Home = new UILocation("Home");
    public static readonly UILocation CharacterSelection = new UILocation("Character Selection");
    public static readonly UILocation SkinSelection = new UILocation("Skin Selection");
    public static readonly UILocation RivrSelection = new UILocation("Rivr Selection");
    public static readonly UILocation RivrProfile = new UILocation("Rivr Profile");
    public static readonly UILocation RivrUpgrades = new UILocation("Rivr Upgrades");
    public static readonly UILocation Gachapon = new UILocation("Gachapon");
    public static readonly UILocation GachaponResult = new UILocation("Gachapon Result");
    public static readonly UILocation Achievements = new UILocation("Achievements");
    public static readonly UILocation Leaderboards = new UILocation("Leaderboards");
    public static readonly UILocation Stats = new UILocation("Stats");
    public static readonly UILocation Quests = new UILocation("Quests");
    public static readonly UILocation Settings = new UILocation("Settings");
    public static readonly UILocation News = new UILocation("News");
    public static readonly UILocation Run = new UILocation("Run");
    public static readonly UILocation RunContinue = new UILocation("Run Continue");
    public static readonly UILocation RunResults = new UILocation("Run Results");
    public static readonly UILocation Snapshot = new UILocation("Snapshot");
    public static readonly UILocation SnapshotResult = new UILocation("Snapshot Result");
    public static readonly UILocation PauseMenu = new UILocation("Pause Menu");
    public static readonly UILocation Shop = new UILocation("Shop");
    public static readonly UILocation QuickShop = new UILocation("Quick Shop");
    public static readonly UILocation TrialOffer = new UILocation("Trial Offer");
}

/// <summary>
/// Labels for where a rewarded ad was offered. They are a separate type from UILocation, so a field
/// of this type cannot be given a screen that has no rewarded ad.
/// </summary>
public class RewardedAdLocation
{
    private readonly string _stringValue = "Unknown";
    private RewardedAdLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly RewardedAdLocation Quests = new RewardedAdLocation("Quests");
    public static readonly RewardedAdLocation RunResults = new RewardedAdLocation("Run Results");
    /// <summary>
    /// The member is named Rivr but reports "Rivr Profile". Analytics data will show the longer
    /// string, not the member name.
    /// </summary>
    public static readonly RewardedAdLocation Rivr = new RewardedAdLocation("Rivr Profile");
    public static readonly RewardedAdLocation RunContinue = new RewardedAdLocation("Run Continue");
}

/// <summary>
/// Interstitial ad placements. Only one instance exists, so any field of this type can hold only
/// Home or null.
/// </summary>
public class InterstitialAdLocation
{
    private readonly string _stringValue = "Unknown";
    private InterstitialAdLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly InterstitialAdLocation Home = new InterstitialAdLocation("Home");
}

/// <summary>
/// Places where a social login can start. The labels match the equivalent UILocation strings, so
/// reports can join the two.
/// </summary>
public class SocialLoginLocation
{
    private readonly string _stringValue = "Unknown";
    private SocialLoginLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly SocialLoginLocation Home = new SocialLoginLocation("Home");
    public static readonly SocialLoginLocation Leaderboards = new SocialLoginLocation("Leaderboards");
    public static readonly SocialLoginLocation Settings = new SocialLoginLocation("Settings");
}

/// <summary>
/// Screens that offer sharing to social media. Each label matches the string of the same-named
/// UILocation.
/// </summary>
public class SocialMediaShareLocation
{
    private readonly string _stringValue = "Unknown";
    private SocialMediaShareLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly SocialMediaShareLocation RunResults = new SocialMediaShareLocation("Run Results");
    public static readonly SocialMediaShareLocation SnapshotResult = new SocialMediaShareLocation("Snapshot Result");
    public static readonly SocialMediaShareLocation GachaponResult = new SocialMediaShareLocation("Gachapon Result");
}

/// <summary>
/// Labels for the screens where a character can be picked. Only two are defined here.
/// </summary>
public class CharacterSelectLocation
{
    private readonly string _stringValue = "Unknown";
    private CharacterSelectLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly CharacterSelectLocation CharacterSelection = new CharacterSelectLocation("Character Selection");
    public static readonly CharacterSelectLocation RivrSelection = new CharacterSelectLocation("Rivr Selection");
}

/// <summary>
/// Purchase screens for shop items. Both character payload classes use this type for gameLocation,
/// so their reported location can only be "Shop" or "Quick Shop".
/// </summary>
public class ShopItemPurchaseLocation
{
    private readonly string _stringValue = "Unknown";
    private ShopItemPurchaseLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly ShopItemPurchaseLocation Shop = new ShopItemPurchaseLocation("Shop");
    public static readonly ShopItemPurchaseLocation QuickShop = new ShopItemPurchaseLocation("Quick Shop");
}

/// <summary>
/// Places that can start a gachapon purchase.
/// </summary>
public class GachaponPurchaseLocation
{
    private readonly string _stringValue = "Unknown";
    private GachaponPurchaseLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly GachaponPurchaseLocation CharacterSelection = new GachaponPurchaseLocation("Character Selection");
    public static readonly GachaponPurchaseLocation RunResults = new GachaponPurchaseLocation("Run Results");
}

/// <summary>
/// Places that can start a character or skin purchase, including "Trial Offer", which has no
/// ShopItemPurchaseLocation counterpart.
/// </summary>
public class CharacterOrSkinPurchaseLocation
{
    private readonly string _stringValue = "Unknown";
    private CharacterOrSkinPurchaseLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly CharacterOrSkinPurchaseLocation CharacterSelection = new CharacterOrSkinPurchaseLocation("Character Selection");
    public static readonly CharacterOrSkinPurchaseLocation SkinSelection = new CharacterOrSkinPurchaseLocation("Skin Selection");
    public static readonly CharacterOrSkinPurchaseLocation RivrSelection = new CharacterOrSkinPurchaseLocation("Rivr Selection");
    public static readonly CharacterOrSkinPurchaseLocation TrialOffer = new CharacterOrSkinPurchaseLocation("Trial Offer");
}

/// <summary>
/// Selection sources used by CharacterSelectedData.gameLocation. Note there is no "Skin Selection"
/// entry here, unlike the purchase location set.
/// </summary>
public class CharacterOrSkinSelectLocation
{
    private readonly string _stringValue = "Unknown";
    private CharacterOrSkinSelectLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly CharacterOrSkinSelectLocation CharacterSelection = new CharacterOrSkinSelectLocation("Character Selection");
    public static readonly CharacterOrSkinSelectLocation RivrSelection = new CharacterOrSkinSelectLocation("Rivr Selection");
    public static readonly CharacterOrSkinSelectLocation TrialOffer = new CharacterOrSkinSelectLocation("Trial Offer");
}

/// <summary>
/// Places where income can be collected.
/// </summary>
public class RivrIncomeCollectLocation
{
    private readonly string _stringValue = "Unknown";
    private RivrIncomeCollectLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly RivrIncomeCollectLocation RivrSelection = new RivrIncomeCollectLocation("Rivr Selection");
    public static readonly RivrIncomeCollectLocation RunResults = new RivrIncomeCollectLocation("Run Results");
    public static readonly RivrIncomeCollectLocation TrialOffer = new RivrIncomeCollectLocation("Trial Offer");
}

/// <summary>
/// Screens where a permission request can be shown.
/// </summary>
public class PermissionLocation
{
    private readonly string _stringValue = "Unknown";
    private PermissionLocation(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly PermissionLocation Home = new PermissionLocation("Home");
    public static readonly PermissionLocation RivrSelection = new PermissionLocation("Rivr Selection");
    public static readonly PermissionLocation RivrProfile = new PermissionLocation("Rivr Profile");
    public static readonly PermissionLocation Quests = new PermissionLocation("Quests");
    public static readonly PermissionLocation RunResults = new PermissionLocation("Run Results");
    public static readonly PermissionLocation RunContinue = new PermissionLocation("Run Continue");
}

/// <summary>
/// Kinds of permission requested. The two labels are Notifications and Storage.
/// </summary>
public class PermissionType : MonoBehaviour
{
    private readonly string _stringValue = "Unknown";
    private PermissionType(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly PermissionType Notifications = new PermissionType("Notifications");
    public static readonly PermissionType Storage = new PermissionType("Storage");
}

/// <summary>
/// Product groupings reported as the "productCategory" parameter of transaction events. The
/// character payloads below use Character and CharacterPack.
/// </summary>
public class ProductCategory
{
    private readonly string _stringValue = "Unknown";
    private ProductCategory(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly ProductCategory Gachapon = new ProductCategory("Gachapon");
    public static readonly ProductCategory Character = new ProductCategory("Character");
    public static readonly ProductCategory Skin = new ProductCategory("Skin");
    public static readonly ProductCategory PiggyBank = new ProductCategory("Piggy Bank");
    public static readonly ProductCategory CoinBundle = new ProductCategory("Coin Bundle");
    public static readonly ProductCategory CharacterPack = new ProductCategory("Character Pack");
    public static readonly ProductCategory PromoBundle = new ProductCategory("Promo Bundle");
    public static readonly ProductCategory Bonus = new ProductCategory("Bonus");
    public static readonly ProductCategory Upgrade = new ProductCategory("Upgrade");
    public static readonly ProductCategory Feature = new ProductCategory("Feature");
    public static readonly ProductCategory Content = new ProductCategory("Content");
    public static readonly ProductCategory Unlock = new ProductCategory("Unlock");
    public static readonly ProductCategory NonConsumable = new ProductCategory("Non-Consumable");
    public static readonly ProductCategory Consumable = new ProductCategory("Consumable");
}

public class RarityClass
{
    private readonly string _stringValue = "Unknown";
    private RarityClass(string stringValue) => _stringValue = stringValue;

    /// <summary>
    /// Maps the game's rarity enum onto the three label instances. Free and Common both become
    /// Common, so a free character is reported as "Common". Any other enum member falls through to
    /// the default branch.
    /// </summary>
    public static RarityClass FromCharacterRarity(Characters.CharacterRarity enumValue)
    {
        switch (enumValue)
        {
            case Characters.CharacterRarity.Epic: return Epic;
            case Characters.CharacterRarity.Rare: return Rare;
            case Characters.CharacterRarity.Free:
            case Characters.CharacterRarity.Common: return Common;
            // An unlisted rarity gets a fresh instance labelled with the enum member's name. That
            // instance is not reference-equal to Common, Rare or Epic, and each call creates a new
            // object.
            default: return new RarityClass(enumValue.ToString());
        }
    }

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    /// <summary>
    /// These three are the instances the mapping above returns for its listed cases.
    /// </summary>
    public static readonly RarityClass Common = new RarityClass("Common");
    public static readonly RarityClass Rare = new RarityClass("Rare");
    public static readonly RarityClass Epic = new RarityClass("Epic");
}

/// <summary>
/// Reasons a rewarded ad was watched.
/// </summary>
public class RewardedAdType
{
    private readonly string _stringValue = "Unknown";
    private RewardedAdType(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly RewardedAdType NewQuest = new RewardedAdType("New Quest");
    public static readonly RewardedAdType BonusCoins = new RewardedAdType("Bonus Coins");
    public static readonly RewardedAdType Continue = new RewardedAdType("Continue");
    public static readonly RewardedAdType BonusFollowers = new RewardedAdType("Bonus Followers");
}

public class RivrProfileStatus
{
    /// <summary>
    /// Unlike the other label classes, the initializer here is "Not Applicable". The constructor
    /// still always replaces it.
    /// </summary>
    private readonly string _stringValue = "Not Applicable";
    private RivrProfileStatus(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    /// <summary>
    /// NotApplicable carries the same string as the field initializer, so it is the intended value
    /// when none of the follower states applies.
    /// </summary>
    public static readonly RivrProfileStatus NotApplicable = new RivrProfileStatus("Not Applicable");
    public static readonly RivrProfileStatus Locked = new RivrProfileStatus("Locked");
    public static readonly RivrProfileStatus New = new RivrProfileStatus("New");
    public static readonly RivrProfileStatus UnchangedFollowers = new RivrProfileStatus("Unchanged Followers");
    public static readonly RivrProfileStatus DecreasedFollowers = new RivrProfileStatus("Decreased Followers");
    public static readonly RivrProfileStatus IncreasedFollowers = new RivrProfileStatus("Increased Followers");
}

/// <summary>
/// Sources of savings. The only one defined is a duplicate gachapon result.
/// </summary>
public class SavingsSource
{
    private readonly string _stringValue = "Unknown";
    private SavingsSource(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly SavingsSource GachaponDuplicate = new SavingsSource("Gachapon Duplicate");
}

/// <summary>
/// Content kinds that can be shared.
/// </summary>
public class ShareType
{
    private readonly string _stringValue = "Unknown";
    private ShareType(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly ShareType Snapshot = new ShareType("Snapshot");
    public static readonly ShareType Gachapon = new ShareType("Gachapon");
    public static readonly ShareType HighScore = new ShareType("High Score");
}

/// <summary>
/// Coarse speed bands. AreaFailedData reports one as "speedLevel" on both DeltaDNA and Facebook.
/// </summary>
public class SpeedLevel
{
    private readonly string _stringValue = "Unknown";
    private SpeedLevel(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly SpeedLevel Low = new SpeedLevel("Low");
    public static readonly SpeedLevel Medium = new SpeedLevel("Medium");
    public static readonly SpeedLevel High = new SpeedLevel("High");
}

/// <summary>
/// UI interaction kinds. Only a tap is defined.
/// </summary>
public class UIAction
{
    private readonly string _stringValue = "Unknown";
    private UIAction(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly UIAction Tap = new UIAction("Tap");
}

/// <summary>
/// Kinds of UI element that can be interacted with.
/// </summary>
public class UIType
{
    private readonly string _stringValue = "Unknown";
    private UIType(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly UIType MenuButton = new UIType("Menu Button");
    public static readonly UIType RivrProfile = new UIType("Rivr Profile");
}

/// <summary>
/// Ways a character can become unlocked. CharacterUnlockedData sends the label to both DeltaDNA and
/// Facebook.
/// </summary>
public class UnlockMethod
{
    private readonly string _stringValue = "Unknown";
    private UnlockMethod(string stringValue) => _stringValue = stringValue;

    public string AnalyticsValue => _stringValue;

    public override string ToString() => AnalyticsValue;

    public static readonly UnlockMethod Gachapon = new UnlockMethod("Gachapon");
    public static readonly UnlockMethod SinglePurchase = new UnlockMethod("Single Purchase");
    /// <summary>
    /// The two trial-end labels contain an em dash, a non-ASCII character, so the reported strings
    /// include it exactly as written.
    /// </summary>
    public static readonly UnlockMethod TrialEndSinglePurchase = new UnlockMethod("Trial End — Single Purchase");
    public static readonly UnlockMethod TrialEndPackPurchase = new UnlockMethod("Trial End — Pack Purchase");
    public static readonly UnlockMethod PromoBundlePurchase = new UnlockMethod("Promo Bundle Purchase");
}

/// <summary>
/// Payload for finishing an achievement. The coin, IAP and ad counts are snapshots the caller fills
/// in at that moment.
/// </summary>
public class AchievementCompletedData : AnalyticsData
{
    public string achievementID;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Country, gender, language and locale are switched off. Version and account age keep
        // their default of true from DDNAEventData.
        var eventData = new DDNAEventData()
        {
            eventName = "achievementCompleted",
            includeCountryAndGender = false,
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "achievementID", achievementID },
                { "coins", coins },
                { "iapsPurchased", iapsPurchased },
                { "rewardedAdsViewed", rewardedAdsViewed },
            }
        };
        // A list is returned so one payload could emit several events. Every payload in this file
        // returns exactly one.
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        // The Facebook event carries only the achievement ID, under snake_case names. The coin and
        // count fields go to DeltaDNA only.
        var eventData = new FBEventData()
        {
            eventName = "achievement_completed",
            eventParameters = new Dictionary<string, object>() { { "achievement_id", achievementID } }
        };
        return new List<FBEventData>() { eventData };
    }
}

/// <summary>
/// Payload for claiming an achievement reward. coinsReceived is the reward amount; coins is the
/// separate balance figure the caller supplies.
/// </summary>
public class AchievementRewardClaimedData : AnalyticsData
{
    public string achievementID;
    public int coinsReceived;
    public int coins;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Uses the same flag choices as the completion event, so the two can be compared on the
        // same dimensions.
        var eventData = new DDNAEventData()
        {
            eventName = "achievementRewardClaimed",
            includeCountryAndGender = false,
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "achievementID", achievementID },
                { "coinsReceived", coinsReceived },
                { "coins", coins },
            },
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        // As with the completion event, Facebook receives only the achievement ID.
        var eventData = new FBEventData()
        {
            eventName = "achievement_reward_claimed",
            eventParameters = new Dictionary<string, object>() { { "achievement_id", achievementID } }
        };
        return new List<FBEventData>() { eventData };
    }
}

/// <summary>
/// Contract for every payload: one method builds the DeltaDNA events and one builds the Facebook
/// events from the same fields, so both services report the same occurrence.
/// </summary>
public abstract class AnalyticsData
{
    public abstract List<DDNAEventData> GetDDNAEvents();
    public abstract List<FBEventData> GetFBEvents();
}

/// <summary>
/// DeltaDNA event description. eventName names the event, and eventParameters holds its custom
/// values; payloads replace the empty default dictionary through their object initializers.
/// </summary>
public class DDNAEventData
{
    public string eventName;
    /// <summary>
    /// All four include flags default to true. An event leaves out a group of standard fields only
    /// by setting its flag to false.
    /// </summary>
    public bool includeVersion = true;
    public bool includeAccountAge = true;
    public bool includeCountryAndGender = true;
    public bool includeLanguageAndLocale = true;
    public Dictionary<string, object> eventParameters = new Dictionary<string, object>();
}

/// <summary>
/// Facebook event description. None of the payloads in this file set usesValue or eventValue, so
/// those stay false and 0.
/// </summary>
public class FBEventData
{
    public string eventName;
    public bool usesValue;
    public float eventValue;
    public Dictionary<string, object> eventParameters = new Dictionary<string, object>();
}

/// <summary>
/// Payload for finishing a level area with one character, including score, distance, duration and
/// coins picked up during it.
/// </summary>
public class AreaCompletedData : AnalyticsData
{
    public string areaID;
    public string characterID;
    public int slicesCompleted;
    public int score;
    public int distance;
    public int duration;
    public int coinsPickedUp;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Account age is switched off too, so only the version flag stays true. Gameplay events
        // here carry fewer standard fields than purchase and selection events.
        var eventData = new DDNAEventData()
        {
            eventName = "areaCompleted",
            includeAccountAge = false,
            includeCountryAndGender = false,
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "areaID", areaID },
                { "characterID", characterID },
                { "slicesCompleted", slicesCompleted },
                { "score", score },
                { "distance", distance },
                { "duration", duration },
                { "coinsPickedUp", coinsPickedUp },
            }
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        // Facebook receives only the area ID. Score and the other numbers stay on DeltaDNA.
        var eventData = new FBEventData()
        {
            eventName = "area_completed",
            eventParameters = new Dictionary<string, object>() { { "area_id", areaID } }
        };
        return new List<FBEventData>() { eventData };
    }
}

/// <summary>
/// Payload for starting an area. It carries the same area and character IDs as the completion and
/// failure payloads, so the three can be matched up.
/// </summary>
public class AreaEnteredData : AnalyticsData
{
    public string areaID;
    public string characterID;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Uses the same reduced flag set as the other area events.
        var eventData = new DDNAEventData()
        {
            eventName = "areaEntered",
            includeAccountAge = false,
            includeCountryAndGender = false,
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>() { { "areaID", areaID }, { "characterID", characterID } }
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData()
        {
            eventName = "area_entered",
            eventParameters = new Dictionary<string, object>() { { "area_id", areaID } }
        };
        return new List<FBEventData>() { eventData };
    }
}

/// <summary>
/// Payload for failing an area. It has no score or coin figures, but adds why the run ended and how
/// fast it was going.
/// </summary>
public class AreaFailedData : AnalyticsData
{
    public string areaID;
    public string characterID;
    public int slicesCompleted;
    public int distance;
    public int duration;
    /// <summary>
    /// Only the AnalyticsValue of this field is read. If the field is left null, building either
    /// event throws a NullReferenceException.
    /// </summary>
    public FailureReason failureReason;
    public SpeedLevel speedLevel;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // failureReason and speedLevel are dereferenced while the dictionary is built, so both
        // must be set before this call.
        var eventData = new DDNAEventData()
        {
            eventName = "areaFailed",
            includeAccountAge = false,
            includeCountryAndGender = false,
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "areaID", areaID },
                { "characterID", characterID },
                { "slicesCompleted", slicesCompleted },
                { "distance", distance },
                { "duration", duration },
                { "failureReason", failureReason.AnalyticsValue },
                { "speedLevel", speedLevel.AnalyticsValue },
            }
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        // Unlike the completed and entered events, the Facebook failure event also carries the
        // reason and speed level, reusing the DeltaDNA label strings.
        var eventData = new FBEventData()
        {
            eventName = "area_failed",
            eventParameters = new Dictionary<string, object>()
            {
                { "area_id", areaID },
                { "failure_reason", failureReason.AnalyticsValue },
                { "speed_level", speedLevel.AnalyticsValue }
            }
        };
        return new List<FBEventData>() { eventData };
    }
}

/// <summary>
/// Payload for buying a character bundle through the store. It reports the same purchase three
/// ways: as a DeltaDNA event, as a Facebook event, and as a transaction for each service.
/// </summary>
public class CharacterPackPurchasedData : TransactionAnalyticsData
{
    public bool isTrial;
    public string characterSetID;
    public string characterID;
    public RarityClass characterRarity;
    /// <summary>
    /// Starts as an empty list so Count and foreach work without a null check. An empty list
    /// reports "skins" as 0 and adds no Skin items to the transaction.
    /// </summary>
    public List<string> skinIDs = new List<string>();
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;
    public ShopItemPurchaseLocation gameLocation;
    public bool discounted;

    /// <summary>
    /// Passes the Unity product to the base class. Every method below reads the store ID, price and
    /// currency through purchasedProduct.
    /// </summary>
    public CharacterPackPurchasedData(Product unityProduct) : base(unityProduct) { }

    /// <summary>
    /// "skins" is sent as a count only. The individual skin IDs appear only in the DeltaDNA
    /// transaction's received items.
    /// </summary>
    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Only language and locale are switched off here, so version, account age, country and
        // gender are kept for purchases.
        var eventData = new DDNAEventData()
        {
            eventName = "characterPackPurchased",
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "isTrial", isTrial },
                { "productID", purchasedProduct.definition.storeSpecificId },
                { "characterSetID", characterSetID },
                { "characterID", characterID },
                { "characterRarity", characterRarity.AnalyticsValue },
                { "skins", skinIDs.Count },
                { "coins", coins },
                { "iapsPurchased", iapsPurchased },
                { "rewardedAdsViewed", rewardedAdsViewed },
                { "gameLocation", gameLocation.AnalyticsValue },
                { "discounted", discounted },
            }
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        // Facebook gets the store-specific product ID and the discount flag. The character and
        // skin IDs are not sent.
        var eventData = new FBEventData()
        {
            eventName = "character_pack_purchased",
            eventParameters = new Dictionary<string, object>()
            {
                { "product_id", purchasedProduct.definition.storeSpecificId },
                { "discounted", discounted }
            }
        };
        return new List<FBEventData>() { eventData };
    }

    /// <summary>
    /// Builds the DeltaDNA purchase record. Every received item has quantity 1, and real money
    /// spent is the product's localized price. For example, a character with two skin IDs yields
    /// three items: one "Character" and two "Skin".
    /// </summary>
    public override DDNATransactionEventData GetDDNATransactionEvent()
    {
        var transactionEvent = new DDNATransactionEventData(purchasedProduct);
        // The currency code and price come from the store's metadata for this product, so the
        // transaction is in the player's local currency.
        string currencyCode = purchasedProduct.metadata.isoCurrencyCode;
        decimal price = purchasedProduct.metadata.localizedPrice;

        // This is the transaction name, separate from the "characterPackPurchased" event name used
        // by GetDDNAEvents.
        transactionEvent.transactionName = "Character Pack Purchase";

        // The character is added first, followed by one entry per skin in list order.
        transactionEvent.productsReceived.AddItem(characterID, "Character", 1);
        foreach (string skinID in skinIDs)
        {
            transactionEvent.productsReceived.AddItem(skinID, "Skin", 1);
        }

        // DeltaDNA's Product.ConvertCurrency turns the decimal price for this currency code into
        // the form SetRealCurrency takes.
        transactionEvent.productsSpent.SetRealCurrency(currencyCode, DeltaDNA.Product.ConvertCurrency(currencyCode, price));

        // This assignment replaces the whole parameter dictionary. The category is fixed to
        // Character Pack regardless of the fields.
        transactionEvent.eventParameters = new Dictionary<string, object>()
        {
            { "productCategory", ProductCategory.CharacterPack.AnalyticsValue },
            { "gameLocation", gameLocation.AnalyticsValue },
            { "coins", coins },
            { "iapsPurchased", iapsPurchased },
            { "rewardedAdsViewed", rewardedAdsViewed },
            { "discounted", discounted }
        };

        return transactionEvent;
    }

    /// <summary>
    /// Builds the Facebook purchase from the same store metadata. The decimal price is cast to
    /// float, so a price like 4.99 is sent as the nearest float value rather than exactly.
    /// </summary>
    public override FBTransactionEventData GetFBTransactionEvent()
    {
        return new FBTransactionEventData()
        {
            amount = (float)purchasedProduct.metadata.localizedPrice,
            currency = purchasedProduct.metadata.isoCurrencyCode,
            eventParameters = new Dictionary<string, object>()
            {
                { "product_id", purchasedProduct.definition.storeSpecificId },
                { "discounted", discounted }
            }
        };
    }
}

/// <summary>
/// Payload for buying a single character. It mirrors the pack payload without the skin list.
/// </summary>
public class CharacterPurchasedData : TransactionAnalyticsData
{
    public bool isTrial;
    public string characterSetID;
    public string characterID;
    public RarityClass characterRarity;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;
    public ShopItemPurchaseLocation gameLocation;
    public bool discounted;

    public CharacterPurchasedData(Product unityProduct) : base(unityProduct) { }

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Uses the same flag choices as the pack purchase, so both purchase kinds carry the same
        // standard fields.
        var eventData = new DDNAEventData()
        {
            eventName = "characterPurchased",
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "isTrial", isTrial },
                { "productID", purchasedProduct.definition.storeSpecificId },
                { "characterSetID", characterSetID },
                { "characterID", characterID },
                { "characterRarity", characterRarity.AnalyticsValue },
                { "coins", coins },
                { "iapsPurchased", iapsPurchased },
                { "rewardedAdsViewed", rewardedAdsViewed },
                { "gameLocation", gameLocation.AnalyticsValue },
                { "discounted", discounted },
            }
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData()
        {
            eventName = "character_purchased",
            eventParameters = new Dictionary<string, object>()
            {
                { "product_id", purchasedProduct.definition.storeSpecificId },
                { "discounted", discounted }
            }
        };
        return new List<FBEventData>() { eventData };
    }

    public override DDNATransactionEventData GetDDNATransactionEvent()
    {
        // Builds the DeltaDNA purchase record in the same way as the pack version, but with
        // exactly one received item, a "Character" of quantity 1.
        var transactionEvent = new DDNATransactionEventData(purchasedProduct);
        string currencyCode = purchasedProduct.metadata.isoCurrencyCode;
        decimal price = purchasedProduct.metadata.localizedPrice;

        // This transaction name, together with the Character category below, is what separates
        // single purchases from packs in the transaction data.
        transactionEvent.transactionName = "Character Purchase";

        transactionEvent.productsReceived.AddItem(characterID, "Character", 1);

        // The price goes through the same currency conversion as the pack purchase, so both report
        // spending in the same form.
        transactionEvent.productsSpent.SetRealCurrency(currencyCode, DeltaDNA.Product.ConvertCurrency(currencyCode, price));

        transactionEvent.eventParameters = new Dictionary<string, object>()
        {
            { "productCategory", ProductCategory.Character.AnalyticsValue },
            { "gameLocation", gameLocation.AnalyticsValue },
            { "coins", coins },
            { "iapsPurchased", iapsPurchased },
            { "rewardedAdsViewed", rewardedAdsViewed },
            { "discounted", discounted }
        };

        return transactionEvent;
    }

    public override FBTransactionEventData GetFBTransactionEvent()
    {
        // Identical in shape to the pack's Facebook transaction. Only the product ID tells the two
        // apart there.
        return new FBTransactionEventData()
        {
            amount = (float)purchasedProduct.metadata.localizedPrice,
            currency = purchasedProduct.metadata.isoCurrencyCode,
            eventParameters = new Dictionary<string, object>()
            {
                { "product_id", purchasedProduct.definition.storeSpecificId },
                { "discounted", discounted }
            }
        };
    }
}

/// <summary>
/// Payload for choosing a character and skin to play with. Both rarities and the location are read
/// through AnalyticsValue, so all three must be set before building events.
/// </summary>
public class CharacterSelectedData : AnalyticsData
{
    public bool isTrial;
    public string characterSetID;
    public string characterID;
    public RarityClass characterRarity;
    public string skinID;
    public RarityClass skinRarity;
    public CharacterOrSkinSelectLocation gameLocation;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Only language and locale are switched off, matching the purchase events.
        var eventData = new DDNAEventData()
        {
            eventName = "characterSelected",
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "isTrial", isTrial },
                { "characterSetID", characterSetID },
                { "characterID", characterID },
                { "characterRarity", characterRarity.AnalyticsValue },
                { "skinID", skinID },
                { "skinRarity", skinRarity.AnalyticsValue },
                { "gameLocation", gameLocation.AnalyticsValue },
            }
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        // Facebook receives the character and skin IDs but not rarities, trial state or location.
        var eventData = new FBEventData()
        {
            eventName = "character_selected",
            eventParameters = new Dictionary<string, object>() { { "character_id", characterID }, { "skin_id", skinID } }
        };
        return new List<FBEventData>() { eventData };
    }
}

/// <summary>
/// Payload for a character becoming owned. unlockMethod tells whether it came from gachapon, a
/// purchase or a promo bundle.
/// </summary>
public class CharacterUnlockedData : AnalyticsData
{
    public string characterSetID;
    public string characterID;
    public RarityClass characterRarity;
    public UnlockMethod unlockMethod;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        // The rarity and unlock method are dereferenced here, so a null in either throws when the
        // event is built.
        var eventData = new DDNAEventData()
        {
            eventName = "characterUnlocked",
            includeLanguageAndLocale = false,
            eventParameters = new Dictionary<string, object>()
            {
                { "characterSetID", characterSetID },
                { "characterID", characterID },
                { "characterRarity", characterRarity.AnalyticsValue },
                { "unlockMethod", unlockMethod.AnalyticsValue },
            }
        };
        return new List<DDNAEventData>() { eventData };
    }

    public override List<FBEventData> GetFBEvents()
    {
        // Facebook receives only how the character was unlocked, not which character it was.
        var eventData = new FBEventData()
        {
            eventName = "character_unlocked",
            eventParameters = new Dictionary<string, object>() { { "unlock_method", unlockMethod.AnalyticsValue } }
        };
        return new List<FBEventData>() { eventData };
    }
}
