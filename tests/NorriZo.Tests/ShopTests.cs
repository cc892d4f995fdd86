/*
 * Checks purchases end to end. Each test starts a returning player who took the welcome gift,
 * opens shop screens by clicking, and reads the coin balance, the save data and the recorded
 * analytics events. Purchases fail until a test sets StandardPurchasingModule.TestPaysPurchases,
 * after which the same button grants the product. The promo tests read title data, one of them
 * from a file it writes with a very short period. The trial tests start with GamesUntilTrial at 0,
 * so the trial offer appears as the game starts.
 */
using System;
using System.IO;
using System.Linq;
using DeltaDNA;
using Lanretor.Util;
using NorriZo.Host;
using UnityEngine.Purchasing;
using Xunit;

namespace NorriZo.Tests
{
    // The shop, purchases and offers, for a player who took the welcome gift (2,500 coins): the
    // billing stand-in answers unpaid unless a test pays.
    [Collection("Engine")]
    public class ShopTests : EngineTest
    {
        /// <summary>
        /// Read fresh on each use, so a value asserted after a purchase is the balance at that
        /// moment.
        /// </summary>
        static double Coins => PlayerDataManager.Instance.GetCoins();

        /// <summary>
        /// True if any event of that name was recorded so far, whenever it came.
        /// </summary>
        static bool Recorded(string name) => DDNA.RecordedEvents.Any(e => e.Name == name);

        [Fact]
        public void CoinPackFailsUnpaidAndIsGrantedWhenPaid()
        {
            Player player = Returning(gift: true);
            Assert.True(player.Click("addCoinButton"));
            string shop = player.Screen();
            Assert.Contains("[inapp]", shop);
            Assert.Contains("title: Pile of coins\n  quantity: 5000\n  price: $0.99", shop);

            Assert.True(player.Click("BuyButton"));
            player.Wait(0.2f);
            Assert.Contains("[purchasefailed]\n  message: The purchase failed.", player.Screen());
            // A failed purchase leaves the gift balance of 2500 untouched.
            Assert.Equal(2500, Coins);
            Assert.True(player.Click("OkButton"));
            Assert.DoesNotContain("[purchasefailed]", player.Screen());

            // From here purchases succeed, so the same button now grants the pack.
            StandardPurchasingModule.TestPaysPurchases = true;
            Assert.True(player.Click("BuyButton"));
            player.Wait(0.2f);
            // 2500 plus the pack's 5000.
            Assert.Equal(7500, Coins);
            Assert.True(Recorded("coinBundlePurchased") && Recorded("transaction"));
            // The burst flies to the bar, which then counts up to the new total.
            Assert.Contains("coinText2: 2,500", player.Screen());
            player.Wait(2f);
            Assert.Contains("coinText2: 7500", player.Screen());
        }

        [Fact]
        public void PaidDoublerIsShownOnAndThePaidPiggyBankBreaksIntoCoins()
        {
            Player player = Returning(gift: true);
            StandardPurchasingModule.TestPaysPurchases = true;
            Assert.True(player.Click("ShopButton"));
            Assert.True(player.Click("coinMultiplierButton"));
            player.Wait(0.2f);
            // Purchases are paid here, so the doubler is owned as soon as its button is pressed.
            Assert.True(PlayerDataManager.Instance.IsCoinMultiplierBought());

            // A new player's jar holds 300 coins; bought, it breaks, pays them out and closes.
            Assert.True(player.Click("PiggyBankButton"));
            Assert.Contains("quantity: 300 coins inside", player.Screen());
            Assert.True(player.Click("buyButton"));
            player.Wait(1.2f);
            // 2500 plus the jar's 300 gives 2800, and the jar is emptied.
            Assert.Equal(2800, Coins);
            Assert.Equal(0, PlayerDataManager.Instance.GetPigCoins());
            Assert.True(Recorded("piggyBankPurchased") && Recorded("coinDoublerPurchased"));
            player.Wait(1f);
            string shop = player.Screen();
            Assert.DoesNotContain("[piggybank]", shop);
            Assert.Contains("piggyBankCoins: 0", shop);
            Assert.Contains("coinMultiplierPrice: Coin doubler on", shop);
        }

        [Fact]
        public void PromoFromTitleDataIsShownBoughtOncePerPeriod()
        {
            Player player = Returning(gift: true);
            Assert.True(player.Click("ShopButton"));
            player.Wait(0.2f);
            string shop = player.Screen();
            Assert.Contains("promoButtonBannerTitle: Daily deal\n  promoButtonXValueText: x3\n  promoButtonDescriptionText: Coins and Bear\n  promoButtonCostText: $2.99", shop);

            StandardPurchasingModule.TestPaysPurchases = true;
            Assert.True(player.Click("promoButton"));
            player.Wait(0.2f);
            // 22500 is the 2500 held before plus 20,000 from the bundle, which also unlocks Bear.
            Assert.Equal(22500, Coins);
            Assert.True(PlayerDataManager.Instance.IsCharacterPurchased("bear"));
            Assert.True(Recorded("promoBundlePurchased"));
            RMPromoSetData set = PlayerDataManager.Instance.SaveData.PromoDataList.Single();
            // The promo data list holds exactly one set, with one date recorded for the one
            // purchase.
            Assert.Single(set.PurchaseDates);

            // The set allows one purchase a day: the shop opened again offers no promo.
            Assert.True(player.Click("BackButton"));
            player.Wait(0.5f);
            Assert.True(player.Click("ShopButton"));
            player.Wait(0.2f);
            Assert.DoesNotContain("promoButton", player.Screen());
        }

        [Fact]
        public void PromoSetOffersItsNextProductInTheNextPeriod()
        {
            Player player = Returning(gift: true);
            // The environment variable must be set; Path.Combine throws on null.
            string file = Path.Combine(Environment.GetEnvironmentVariable("NORRIZO_DATA"), "Promos.json");
            File.WriteAllText(file, "{\"titleData\": {\"Promos\": {\"promo_items\": [" +
                "{\"product_id\": \"com.norrizo.promo.bundle\", \"name\": \"First\", \"custom_data\": {\"badge\": \"x3\"}}, " +
                "{\"product_id\": \"com.norrizo.promo.gachapons\", \"name\": \"Second\", \"custom_data\": {\"badge\": \"x2\"}}], " +
                "\"promo_sets\": [{\"set_id\": \"s\", \"name\": \"Set\", \"start_date\": \"2020-01-01T00:00:00Z\", \"period_hours\": 0.0003, " +
                "\"items\": [\"com.norrizo.promo.bundle\", \"com.norrizo.promo.gachapons\"]}]}}}");
            // The game now reads title data from this file: one set of two promo items with a
            // period of 0.0003 hours, starting well before now.
            PlayFab.PlayFabServer.TitleDataPath = file;
            Assert.True(player.Click("ShopButton"));
            player.Wait(0.2f);
            Assert.Contains("promoButtonDescriptionText: First", player.Screen());
            Assert.True(player.Click("BackButton"));
            player.Wait(0.5f);
            // A period is 1.08 s of server (real) time.
            System.Threading.Thread.Sleep(1200);
            Assert.True(player.Click("ShopButton"));
            player.Wait(0.2f);
            // In the next period the set offers its second item.
            Assert.Contains("promoButtonDescriptionText: Second", player.Screen());
        }

        [Fact]
        public void TrialOfferLendsTheCharacterUntilTheTrialEndsThenItsBundleIsOffered()
        {
            // GamesUntilTrial at 0 makes the trial offer appear at start.
            Player player = Returning(gift: true, change: data => data.SaveData.TrialInfo.GamesUntilTrial = 0);
            Assert.Contains("[trialcharacter]\n  trialName: Fox", player.Screen());
            Assert.True(player.Click("StartTrialButton"));
            Assert.True(PlayerDataManager.Instance.IsRunningTrial());
            // Starting the trial puts the fox in the boat.
            Assert.Equal("fox", GameManager.Instance.boat.boatKey);
            Assert.True(Recorded("trialOfferAccepted"));
            player.Wait(5f);
            Assert.True(player.Click("pauseButton"));
            Assert.True(player.Click("MainMenuButton"));
            // Ending the trial from the pause menu returns to the menu, where the bundle offer
            // appears within 3 s.
            Assert.True(player.Click("EndTrialButton"));
            player.Wait(3f);

            // Back at the menu, the trial over: the fox alone ($1.99), or with its skins ($3.98 apart) for $2.99.
            string offer = player.Screen();
            Assert.Contains("[characterbundle]", offer);
            Assert.Contains("titleText: Fox\n  topText: $3.98\n  priceText: $2.99", offer);
            // Purchases are unpaid in this test, so the bundle fails and the fox stays unowned.
            Assert.True(player.Click("BundleOffer(Clone)"));
            player.Wait(0.2f);
            Assert.Contains("[purchasefailed]", player.Screen());
            Assert.False(PlayerDataManager.Instance.IsCharacterPurchased("fox"));

            // One trial a day: the next start offers none, even with its games played.
            PlayerDataManager.Instance.SaveData.TrialInfo.GamesUntilTrial = 0;
            // Saved before quitting so that the restarted game loads GamesUntilTrial at 0.
            PlayerDataManager.Instance.Save();
            player.Quit();
            Assert.DoesNotContain("[trialcharacter]", Boot().Screen());
        }

        [Fact]
        public void PaidBundleGrantsTheCharacterAndItsSkinsAndDecliningIsRecorded()
        {
            Player player = Returning(gift: true, change: data => data.SaveData.TrialInfo.GamesUntilTrial = 0);
            Assert.True(player.Click("DeclineButton"));
            Assert.True(Recorded("trialOfferDeclined"));
            // Declining resets the count to 3 games and closes the offer.
            Assert.Equal(3, PlayerDataManager.Instance.SaveData.TrialInfo.GamesUntilTrial);
            Assert.DoesNotContain("[trialcharacter]", player.Screen());

            int inapps = 0;
            // Counts purchase events to show that a bundle raises exactly one.
            SingletonBehaviour<Lanretor.Events.EventManager>.Instance.AddListener<UniversalEvents.DidPurchaseInapp>(e => inapps++);
            StandardPurchasingModule.TestPaysPurchases = true;
            // Shows the bundle frame directly, with the fox's default and bundle skin items.
            RMFrameManager.Instance.ShowBundleFrame(new CharacterSkinItem("fox", "default"), new CharacterSkinItem("fox", "bundle"));
            Assert.True(player.Click("BundleOffer(Clone)"));
            player.Wait(0.2f);
            Assert.True(PlayerDataManager.Instance.IsCharacterPurchased("fox"));
            // The bundle unlocks the gold skin as well as the character.
            Assert.True(PlayerDataManager.Instance.CharacterSkinUnlocked("fox", "gold"));
            Assert.Equal(1, inapps);
            Assert.True(Recorded("characterPackPurchased"));

            RMFrameManager.Instance.ShowBundleFrame(new CharacterSkinItem("bear", "default"), new CharacterSkinItem("bear", "bundle"));
            // Backing out of a shown bundle records the decline.
            Assert.True(player.Click("BackButton"));
            Assert.True(Recorded("trialPurchaseDeclined"));
        }
    }
}
