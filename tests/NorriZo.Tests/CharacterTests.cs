/*
 * Drives the character screens and the gachapon through the simulated player: it clicks named
 * buttons, drags the carousel, taps the screen and lets time pass. It then reads the result from
 * the text of Screen(), from which objects are active, and from the saved data, PlayerPrefs and
 * the recorded analytics events. Each test starts from Returning, and a test that needs a
 * particular save edits its data in the change callback first. A store purchase succeeds only once
 * StandardPurchasingModule.TestPaysPurchases is set; before that, the skin test's buy ends in the
 * purchase-failed frame.
 */
using System;
using System.IO;
using System.Linq;
using Characters;
using DeltaDNA;
using Lanretor.Monetization;
using NorriZo.Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace NorriZo.Tests
{
    // Characters, skins and the gachapon.
    [Collection("Engine")]
    public class CharacterTests : EngineTest
    {
        /// <summary>
        /// Evaluated on every access, so it reads whichever PlayerDataManager instance is current,
        /// also after a Quit and Boot.
        /// </summary>
        static PlayerDataManager Data => PlayerDataManager.Instance;

        /// <summary>
        /// True only while an object of that name is active in the scene, since GameObject.Find
        /// skips inactive objects.
        /// </summary>
        static bool Active(string name) => GameObject.Find(name) != null;

        // The frame on top.
        static string Top(Player player) => player.Screen().Split("\nloading")[0].Split('\n').Last(l => l.StartsWith("["));

        // The characters and skins the player owns.
        static int Owned() => GameDataManager.Instance.CharacterList.GetAll().Sum(c =>
            (Data.IsCharacterPurchased(c.key) ? 1 : 0) + c.ShopSkins().Count(s => Data.CharacterSkinUnlocked(c.key, s.skinKey)));

        [Fact]
        public void CarouselIsSortedByRarityThenNameAndPlaysTheChosenCharacter()
        {
            Player player = Returning(gift: true);
            Assert.True(player.Click("CharactersButton"));
            player.Wait(0.2f);
            // The carousel items ordered by dataIndex give the order the carousel shows, whatever
            // order FindObjectsOfType returns them in.
            string[] order = UnityEngine.Object.FindObjectsOfType<CharacterSelectItem>().OrderBy(i => i.dataIndex).Select(i => i.data.key).ToArray();
            Assert.Equal(new[] { "default", "bear", "otter", "fox", "lynx" }, order);
            // The free character has no store product: GameValues' price for its rarity.
            Assert.Contains("priceText: FREE\n  nameText: Norri", player.Screen());
            Assert.True(Active("playButton"));

            // A drag of -250 moves the carousel one item on, here to Bear, as the price and name
            // checked next show; -500 in a later test moves two items, to the otter.
            player.Drag(-250f);
            player.Wait(0.5f);
            Assert.Contains("priceText: " + PurchaseManager.Instance.GetPriceForProductId("com.norrizo.bear") + "\n  nameText: Bear", player.Screen());
            // An unowned character has no play button until it is bought.
            Assert.False(Active("playButton"));
            StandardPurchasingModule.TestPaysPurchases = true;
            Assert.True(player.Click("buyButton"));
            player.Wait(0.2f);
            Assert.True(Active("playButton"));

            Assert.True(player.Click("playButton"));
            Assert.EndsWith("[mainmenu]", Top(player));
            Assert.Equal("bear", GameManager.Instance.boat.boatKey);

            // Quit then Boot restarts on the same save, so the bear chosen before is still the
            // boat played.
            player.Quit();
            player = Boot();
            Assert.True(player.Click("PlayButton"));
            Assert.Equal("bear", GameManager.Instance.boat.boatKey);
        }

        [Fact]
        public void CustomizeClearsTheNewFlagsBuysAndEquipsASkin()
        {
            Player player = Returning(gift: true);
            // What the gachapon leaves for a new skin.
            PlayerPrefs.SetInt("NewItemCount", 1);
            PlayerPrefs.SetInt("defaultNewSkinCount", 1);
            PlayerPrefs.SetInt("defaultriver_new", 1);
            Assert.True(player.Click("CharactersButton"));
            player.Wait(0.2f);
            Assert.Contains("accessoryNewCount: 1", player.Screen());

            Assert.True(player.Click("CustomizeButton"));
            player.Wait(0.2f);
            // Norri's first of three skins; one more drag reaches the second, River Norri.
            Assert.Contains("countText: 1/3\n  nameText: Norri", player.Screen());
            player.Drag(-250f);
            player.Wait(0.5f);
            Assert.Contains("countText: 2/3\n  nameText: River Norri", player.Screen());
            // Only viewing the skin clears the flags. The sum of 0 checks all three keys at once.
            Assert.Equal(0, PlayerPrefs.GetInt("defaultriver_new") + PlayerPrefs.GetInt("defaultNewSkinCount") + PlayerPrefs.GetInt("NewItemCount"));

            // TestPaysPurchases is not yet set, so the store fails the purchase and the skin stays
            // locked.
            Assert.True(player.Click("buyButton"));
            player.Wait(0.2f);
            Assert.Contains("[purchasefailed]", player.Screen());
            Assert.True(player.Click("OkButton"));
            Assert.False(Data.CharacterSkinUnlocked("default", "river"));

            StandardPurchasingModule.TestPaysPurchases = true;
            Assert.True(player.Click("buyButton"));
            player.Wait(0.2f);
            // With the skin bought, play equips it and goes back to character select, where the
            // description is the skin's and the new badge is gone.
            Assert.True(player.Click("playButton"));
            Assert.Equal("river", Data.GetEquippedAccessoryForCharacterKey("default"));
            Assert.EndsWith("[characterselect]", Top(player));
            Assert.Contains("descriptionText: River Norri rides the river.", player.Screen());
            Assert.False(Active("accessoryNewCount"));
        }

        [Fact]
        public void ASkinOfACharacterNotOwnedAsksToBuyTheCharacterFirst()
        {
            Player player = Returning(gift: true);
            Assert.True(player.Click("CharactersButton"));
            player.Wait(0.2f);
            player.Drag(-500f);
            player.Wait(0.5f);
            Assert.True(player.Click("CustomizeButton"));
            player.Wait(0.2f);
            player.Drag(-250f);
            player.Wait(0.5f);
            Assert.Contains("disclaimerText: Buy the character first to wear this skin.\n  nameText: River Otter", player.Screen());
            // The otter is not owned, so its skin cannot be played, and buying offers a choice
            // first instead of a store purchase.
            Assert.False(UnityEngine.Object.FindObjectOfType<AccessorySelectFrame>().playButton.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.True(player.Click("buyButton"));
            Assert.Contains("[twomodal]", player.Screen());
            Assert.True(player.Click("NoButton"));
            player.Wait(0.2f);
            // Answering No starts no purchase, so no failure frame appears even though purchases
            // are not paid here.
            Assert.DoesNotContain("[purchasefailed]", player.Screen());
        }

        [Fact]
        public void StatsPopupShowsThePowerupAndAStarRowPerStat()
        {
            Player player = Returning(gift: true);
            Assert.True(player.Click("CharactersButton"));
            player.Wait(0.2f);
            // Two rounds check that the popup opens again after Close with the same rows.
            for (int open = 0; open < 2; open++)
            {
                Assert.True(player.Click("InfoButton"));
                string screen = player.Screen();
                Assert.Contains("[characterstats]", screen);
                Assert.Contains("characterName: Norri\n  powerupName: Speed boost", screen);
                // Norri (free): speed 1, handling 3, jump 5 stars of five.
                var rows = UnityEngine.Object.FindObjectsOfType<CharacterStatItem>()
                    .ToDictionary(r => r.GetComponentInChildren<UnityEngine.UI.Text>().text,
                        r => r.GetComponentsInChildren<CharacterStatStar>().Count(s => s.transform.Find("fullImage").gameObject.activeSelf));
                Assert.Equal(3, rows.Count);
                Assert.Equal(new[] { 1, 3, 5 }, new[] { rows["Speed"], rows["Handling"], rows["Jump"] });
                Assert.True(player.Click("CloseButton"));
                Assert.DoesNotContain("[characterstats]", player.Screen());
            }
        }

        [Fact]
        public void GachaponTakesTheCostRollsWithTheSavedOddsAndUnlocksThePrize()
        {
            // Saved odds that only an epic skin can meet.
            Player player = Returning(gift: true, change: data =>
            {
                // The odds object is edited in place before the game boots, so the roll below
                // reads these values.
                RMGachaponOdds saved = data.GetOdds();
                saved.CommonAccOdds = saved.RareAccOdds = saved.CommonCharOdds = saved.RareCharOdds = saved.EpicCharOdds = 0f;
                saved.EpicAccOdds = 1f;
            });
            Assert.True(player.Click("GachaponButton"));
            double coins = Data.GetCoins();
            Assert.True(player.Click("buyButton"));
            // The cost is taken as soon as the buy is confirmed, before the machine has run.
            Assert.Equal(coins - Balance.GACHAPON_COST, Data.GetCoins());
            Assert.Contains("subtitle: Epic Skin", player.Screen());
            // Exactly one character gains the skin keyed gold, the prize these odds force.
            Assert.Equal(1, GameDataManager.Instance.CharacterList.GetAll().Count(c => Data.CharacterSkinUnlocked(c.key, "gold")));
            Assert.Equal(1, PlayerPrefs.GetInt("NewItemCount"));
            // The odds then follow the roll: the epic ones back to their base, the rare ones up a step.
            RMGachaponOdds odds = Data.GetOdds();
            Assert.Equal(Balance.GO_EPIC_SKIN_BASE, odds.EpicAccOdds);
            // Compared to 5 decimal places, since the float product can differ in its last bits.
            Assert.Equal(Balance.GO_RARE_SKIN_BASE * 1.1f, odds.RareAccOdds, 5);
            // The buy button stays hidden while the machine runs and returns only with the prize.
            Assert.False(Active("buyButton"));

            // The machine shakes, then waits for the tap that opens the ball.
            player.Wait(1.2f);
            // After 1.2 s the machine is waiting, and the prize is not shown until the tap.
            Assert.False(Active("prizeParent"));
            player.Tap();
            player.Wait(1.2f);
            Assert.True(Active("prizeParent"));
            Assert.True(Active("buyButton"));
            Assert.False(Active("piggyPanel"));
            // 300 is the piggy bank the returning player starts with, which the later tests also
            // count from; a new skin adds nothing to it.
            Assert.Equal(300, Data.GetPigCoins());
        }

        [Fact]
        public void ADuplicateGivesPiggyCoinsAndATapSkipsTheMachineAhead()
        {
            // Every character and every shop skin is unlocked, so any prize is a duplicate.
            Player player = Returning(gift: true, change: data =>
            {
                foreach (CharacterData c in GameDataManager.Instance.CharacterList.GetAll())
                {
                    data.UnlockCharacter(c.key);
                    c.ShopSkins().ForEach(s => data.UnlockCharacterSkin(c.key, s.skinKey));
                }
            });
            Assert.True(player.Click("GachaponButton"));
            Assert.True(player.Click("buyButton"));
            int gained = Data.GetPigCoins() - 300;
            // A duplicate pays one of three fixed amounts into the piggy bank, and the analytics
            // event records the same amount.
            Assert.Contains(gained, new[] { 25, 50, 100 });
            var bought = DDNA.RecordedEvents.Last(e => e.Name == "gachaponPurchased").Parameters;
            Assert.Equal(true, bought["isDuplicate"]);
            Assert.Equal(gained, bought["coinsReceived"]);

            // The first tap runs the machine at 25 times the speed up to the ball; the next opens it.
            player.Tap();
            player.Wait(0.1f);
            // Back at normal speed after 0.1 s: the fast run has already ended at the ball.
            Assert.Equal(1f, Time.timeScale);
            player.Tap();
            player.Wait(0.6f);
            // The piggy panel counts up to the new total within about 2 s and closes about 3 s
            // after it opened.
            Assert.True(Active("piggyPanel"));
            player.Wait(2f);
            Assert.Equal((300 + gained).ToString(), GameObject.Find("piggyCoinText").GetComponent<UnityEngine.UI.Text>().text);
            player.Wait(1f);
            Assert.False(Active("piggyPanel"));
        }

        [Fact]
        public void WithoutEnoughCoinsTheModalLeadsToTheShop()
        {
            // Adds the difference between the target and the current coins, so the save ends
            // exactly one coin short; for example, with 2000 coins and a cost of 500,
            // AddCoins(-1501) leaves 499.
            Player player = Returning(gift: true, change: data => data.AddCoins(Balance.GACHAPON_COST - 1 - data.GetCoins()));
            Assert.True(player.Click("GachaponButton"));
            Assert.True(player.Click("buyButton"));
            Assert.Contains("[basicmodal]\n  mainText: Not enough coins.", player.Screen());
            // The refused roll takes no coins.
            Assert.Equal(Balance.GACHAPON_COST - 1, Data.GetCoins());
            Assert.True(player.Click("ConfirmButton"));
            player.Wait(0.5f);
            Assert.EndsWith("[inapp]", Top(player));
        }

        [Fact]
        public void QueuedGachaponsOpenFromTheRewardFrameOneAfterAnother()
        {
            // Saved odds that only give the epic character: the prizes after the first are duplicates.
            Player player = Returning(gift: true, change: data =>
            {
                RMGachaponOdds saved = data.GetOdds();
                saved.CommonAccOdds = saved.RareAccOdds = saved.EpicAccOdds = saved.CommonCharOdds = saved.RareCharOdds = 0f;
                saved.EpicCharOdds = 1f;
            });
            // The shop's promo: a bundle of three gachapons, paid.
            string file = Path.Combine(Environment.GetEnvironmentVariable("NORRIZO_DATA"), "Promos.json");
            // A promo title file whose one item is a paid bundle of three gachapons; pointing
            // TitleDataPath at it makes the shop offer it.
            File.WriteAllText(file, "{\"titleData\": {\"Promos\": {\"promo_items\": [{\"product_id\": \"com.norrizo.promo.gachapons\", \"name\": \"Capsules\", \"custom_data\": {\"badge\": \"x3\"}, " +
                "\"contents\": [{\"content_id\": \"gachapon\", \"type\": \"gachapon\", \"quantity\": 3}]}], " +
                "\"promo_sets\": [{\"set_id\": \"s\", \"name\": \"Set\", \"items\": [\"com.norrizo.promo.gachapons\"]}]}}}");
            PlayFab.PlayFabServer.TitleDataPath = file;
            StandardPurchasingModule.TestPaysPurchases = true;
            double coins = Data.GetCoins();
            Assert.True(player.Click("ShopButton"));
            player.Wait(0.2f);
            Assert.True(player.Click("promoButton"));
            player.Wait(0.2f);
            Assert.Contains("[gachaponreward]", player.Screen());
            Assert.Equal(3, GachaManager.Instance.GetGachapons());
            // Open rolls all three at once. Lynx is unlocked by the first roll, the other two
            // rolls are duplicates paid into the piggy bank, and the coins are untouched because
            // the bundle was paid in the store.
            Assert.True(player.Click("OpenButton"));
            Assert.Equal(0, GachaManager.Instance.GetGachapons());
            Assert.True(Data.IsCharacterPurchased("lynx"));
            Assert.Equal(300 + 2 * Balance.GachaDuplicatePiggyBank(CharacterRarity.Epic), Data.GetPigCoins());
            Assert.Equal(coins, Data.GetCoins());

            player.Wait(1.2f);
            // The first prize is revealed through the machine as a single roll is, and it is new,
            // so no piggy panel appears.
            player.Tap();
            player.Wait(1.2f);
            Assert.True(Active("prizeParent"));
            Assert.False(Active("piggyPanel"));
            // Each next tap shows the next prize, straight from the ball; a duplicate shows the piggy panel for 3 s.
            player.Tap();
            player.Wait(1.2f);
            Assert.True(Active("piggyPanel"));
            player.Tap();
            // The third prize is another duplicate: its panel is still shown after 2.5 s and gone
            // 1 s later.
            player.Wait(2.5f);
            Assert.True(Active("piggyPanel"));
            player.Wait(1f);
            Assert.False(Active("piggyPanel"));
            // Queued prizes never bring back the buy button; Back leaves the gachapon frame.
            Assert.False(Active("buyButton"));
            Assert.True(player.Click("backButton"));
            Assert.DoesNotContain("[gachapon]", player.Screen());
        }
    }
}
