using System;
using System.Linq;
using Characters;
using Lanretor.Events;
using NorriZo.Host;
using Xunit;

namespace NorriZo.Tests
{
    // The player's data (issue 6): PlayerDataManager over the save of the scene's DataManager.
    [Collection("Engine")]
    public class PlayerDataTests : EngineTest
    {
        static PlayerDataManager Data => PlayerDataManager.Instance;

        [Fact]
        public void NewPlayerHasTheFreeCharacterItsDefaultSkinsAndCoins()
        {
            Boot();
            Assert.Equal(2000, Data.GetCoins());
            Assert.Equal(300, Data.GetPigCoins());
            Assert.Equal("default", Data.GetSelectedCharacterKey());
            foreach (CharacterData c in GameDataManager.Instance.CharacterList.GetAll())
            {
                Assert.Equal(c.key == "default", Data.IsCharacterPurchased(c.key));
                Assert.Equal("default", Data.GetEquippedAccessoryForCharacterKey(c.key));
                Assert.Equal(new[] { "default" }, c.ShopSkins().Where(s => Data.CharacterSkinUnlocked(c.key, s.skinKey)).Select(s => s.skinKey));
            }
            Assert.False(Data.IsRunningTrial());
            Assert.Equal(0, Data.GetTotalGamesPlayedCount());
        }

        [Fact]
        public void CoinsAddedRaiseTheCounterAndSpentCoinsAreSavedWithTheData()
        {
            Player player = Boot();
            UpdateResourceEvent raised = null;
            EventManager.Instance.AddListener<UpdateResourceEvent>(e => raised = e);
            Data.AddCoins(500, 0.5f);
            Assert.Equal(0.5f, raised.updateDelay);
            Assert.Equal(500, raised.additionalResource);
            Data.ConsumeCoins(100);
            Assert.Equal(2400, Data.GetCoins());
            Data.SetSelectedCharacterKey("fox");

            player.Quit();
            Boot();
            Assert.Equal(2400, Data.GetCoins());
            Assert.Equal("fox", Data.GetSelectedCharacterKey());
        }

        [Fact]
        public void CharactersAndSkinsAreUnlockedOnceAndOnlyKnownSkinsEquipped()
        {
            Boot();
            Assert.True(Data.UnlockCharacter("fox"));
            Assert.False(Data.UnlockCharacter("fox"));
            Assert.True(Data.IsCharacterPurchased("fox"));
            Assert.True(Data.UnlockCharacterSkin("fox", "gold"));
            Assert.False(Data.UnlockCharacterSkin("fox", "gold"));
            Assert.False(Data.UnlockCharacterSkin("fox", "nope"));
            Assert.False(Data.CharacterSkinUnlocked("fox", "nope"));

            Data.SetEquippedAccessoryForCharacterKey("fox", "gold");
            Data.SetEquippedAccessoryForCharacterKey("fox", "nope");
            Assert.Equal("gold", Data.GetEquippedAccessoryForCharacterKey("fox"));
            Assert.False(Data.IsCharacterPurchased("ghost"));
            Assert.Equal("default", Data.GetEquippedAccessoryForCharacterKey("ghost"));
        }

        [Fact]
        public void GachaponOddsRiseUntilTheRarityComesAndDuplicatesFillThePiggyBank()
        {
            Boot();
            RMGachaponOdds odds = Data.GetOdds();
            Data.UpdateOdds(GachaponRarity.CommonAccessory);
            Data.UpdateOdds(GachaponRarity.CommonCharacter);
            Assert.Equal(Balance.GO_RARE_CHAR_BASE * 1.2f, odds.RareCharOdds, 5);
            Assert.Equal(Balance.GO_EPIC_SKIN_BASE * 1.2f, odds.EpicAccOdds, 5);
            Data.UpdateOdds(GachaponRarity.RareAccessory);
            Assert.Equal(Balance.GO_RARE_SKIN_BASE, odds.RareAccOdds, 5);
            Assert.Equal(Balance.GO_EPIC_CHAR_BASE * 1.3f, odds.EpicCharOdds, 5);

            odds.CommonAccOdds = odds.RareAccOdds = odds.EpicAccOdds = odds.CommonCharOdds = odds.EpicCharOdds = 0f;
            Assert.Equal(GachaponRarity.RareCharacter, Data.GenerateGachaRarity());

            Assert.False(Data.SetAccessoryGachaponed("bear", "river", CharacterRarity.Common));
            Assert.True(Data.SetAccessoryGachaponed("bear", "river", CharacterRarity.Common));
            Assert.True(Data.SetcharacterGachaponed("default", true, CharacterRarity.Epic));
            Assert.Equal(300 + Balance.GachaDuplicatePiggyBank(CharacterRarity.Common) + Balance.GachaDuplicatePiggyBank(CharacterRarity.Epic), Data.GetPigCoins());
        }

        [Fact]
        public void TrialIsOfferedAfterItsGamesAndLentForItsRunThenOfferedForSale()
        {
            Boot();
            CharacterSkinItem fox = new CharacterSkinItem("fox", "default");
            Assert.False(Data.ShowTrialCharacter());
            for (int i = 0; i < Balance.TRIAL_COUNTER_ACCEPT; i++)
            {
                Data.DidFinishGame();
            }
            Assert.True(Data.ShowTrialCharacter());

            Data.StartTrialCharacter(fox);
            Assert.True(Data.IsRunningTrial());
            Assert.False(Data.ShowTrialCharacter());
            Data.DidFinishGame();
            Assert.False(Data.IsRunningTrial());
            Assert.True(Data.ShowBundleOffer());

            Data.ResetTrialCounter(true);
            for (int i = 0; i < Balance.TRIAL_COUNTER_ACCEPT; i++)
            {
                Data.DidFinishGame();
            }
            // One trial a day.
            Assert.False(Data.ShowTrialCharacter());
            Data.UnlockCharacter("fox");
            Assert.False(Data.ShowBundleOffer());
        }

        [Fact]
        public void DailyQuestsAreStoredInTheirSlotsAndClaimedOnce()
        {
            Player player = Returning();
            // At the main menu, where the quests are claimed (the coin bar holds the coin bursts). The day's first quest, given
            // at the start; a second stored in the slot that is still locked.
            RMDailyQuestInfo first = Data.GetDailyQuestAtIndex(0);
            Data.SetDailyQuestAtIndex(1, new RMDailyQuestInfo("quest.stunts.easy", 0, false, DateTime.Now, Data.AssignQuestCount()));
            Assert.Equal(1, Data.GetCurrentQuestCount());
            Data.SetSlot2Purchased(true);
            Assert.Equal(2, Data.GetCurrentQuestCount());

            Data.UpdateDailyQuest2(5);
            Data.ClaimQuestReward(1, 250);
            Assert.Equal(2250, Data.GetCoins());
            Assert.Equal(1, Data.GetCurrentQuestCount());

            player.Quit();
            Boot();
            RMDailyQuestInfo quest = Data.GetDailyQuestAtIndex(1);
            Assert.True(quest.IsClaimed);
            Assert.Equal(5, quest.Progress);
            Assert.Equal(first.Key, Data.GetDailyQuestAtIndex(0).Key);
            Assert.Equal(1, Data.GetCurrentQuestCount());
        }
    }
}
