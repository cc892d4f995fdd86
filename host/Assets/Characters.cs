using System.Collections.Generic;
using Characters;
using Daldedor.Powerups;
using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>Character keys, their rarity and stunt power-up; each has the skins "default" and "gold".</summary>
        static readonly (string key, CharacterRarity rarity, PowerupType powerup)[] CharacterKeys =
        {
            ("default", CharacterRarity.Free, PowerupType.SpeedBoost),
            ("bear", CharacterRarity.Common, PowerupType.CoinMagnet),
            ("fox", CharacterRarity.Rare, PowerupType.CoinShower),
        };

        public static readonly string[] SkinKeys = { "default", "gold" };

        /// <summary>
        /// The characters with their skins and boats, the trial list, the stunt power-ups, the prices per
        /// rarity, the rarity colours, the skin index table, the gachapon odds and the stat displays.
        /// </summary>
        static void Characters()
        {
            List<CharacterData> characters = new List<CharacterData>();
            List<SkinIndexGroup> groups = new List<SkinIndexGroup>();
            List<RandomizedOddsItem> characterOdds = new List<RandomizedOddsItem>();
            List<RandomizedOddsItem> skinOdds = new List<RandomizedOddsItem>();
            foreach (var c in CharacterKeys)
            {
                List<CharacterSkin> shopSkins = new List<CharacterSkin>();
                List<CharacterSkin> ingameSkins = new List<CharacterSkin>();
                SkinIndexItem[] items = new SkinIndexItem[SkinKeys.Length];
                for (short i = 0; i < SkinKeys.Length; i++)
                {
                    string skin = SkinKeys[i];
                    CharacterRarity rarity = skin == "default" ? c.rarity : CharacterRarity.Epic;
                    string product = "com.norrizo." + c.key + (skin == "default" ? "" : "." + skin);
                    shopSkins.Add(Build.Asset<CharacterSkin>("skinKey", skin, "rarity", rarity, "productID", product, "stats", Stats()));
                    ingameSkins.Add(Build.Asset<CharacterSkin>("skinKey", skin, "rarity", rarity, "productID", product, "stats", Stats()));
                    items[i] = new SkinIndexItem(skin, i);
                    if (skin != "default")
                    {
                        skinOdds.Add(Odds(c.key, skin, rarity, 10));
                    }
                }
                SkinIndexGroup group = new SkinIndexGroup(c.key);
                group.SetSkinIndexItems(items);
                groups.Add(group);
                if (c.key != "default")
                {
                    characterOdds.Add(Odds(c.key, "default", c.rarity, 10));
                }
                characters.Add(Add(Build.Asset<CharacterData>(
                    "key", c.key, "rarity", c.rarity, "powerup", c.powerup,
                    "gamePrefab", Boats.Prefab(c.key), "shopPrefab", Boats.ShopModel(c.key),
                    "stats", Build.List(Stat(CharacterStatType.Speed, 3), Stat(CharacterStatType.Handling, 3), Stat(CharacterStatType.Jump, 3)),
                    "shopSkins", shopSkins, "ingameSkins", ingameSkins), "character." + c.key));
            }
            Add(Build.Asset<CharacterList>("characters", characters.ToArray()));
            Add(Build.Asset<TrialCharacterList>("trialCharacters", Build.List(new CharacterSkinItem("fox", "default"))));

            List<CharacterStuntPowerupDefinition> powerups = new List<CharacterStuntPowerupDefinition>();
            foreach (PowerupType type in System.Enum.GetValues(typeof(PowerupType)))
            {
                powerups.Add(new CharacterStuntPowerupDefinition { powerup = type, powerupTextKey = "powerups." + type.ToString().ToLowerInvariant() });
            }
            Add(Build.Asset<CharacterStuntPowerupList>("definitions", powerups));

            List<RarityPricing> prices = new List<RarityPricing>();
            List<RarityData> rarities = new List<RarityData>();
            float price = 0f;
            foreach (CharacterRarity rarity in System.Enum.GetValues(typeof(CharacterRarity)))
            {
                prices.Add(Build.Set(Build.Set(Build.Set(new RarityPricing(), "rarity", rarity), "price", price), "key", price.ToString("0")));
                rarities.Add(new RarityData { rarity = rarity, backgroundColor = Color.white, textFillColor = Color.white, textOutlineColor = Color.black, selectParticleKey = "select" + rarity.ToString().ToLowerInvariant() });
                price = price == 0f ? 1000f : price * 2f;
            }
            Add(Build.Asset<GameValues>("pricingList", prices));
            Add(Build.Asset<RarityList>("rarities", rarities));
            Add(Build.Asset<SkinIndexMapper>("groups", groups));
            Add(Build.Asset<RandomizedOddsList>("characters", characterOdds, "accessories", skinOdds));
            Add(Build.Asset<CharacterStatsDisplayList>("displays", Build.List(
                new CharacterStatsDisplayList.StatDisplay { statType = CharacterStatType.Speed, mode = CharacterStatMode.Stars, titleKey = "stats.speed" },
                new CharacterStatsDisplayList.StatDisplay { statType = CharacterStatType.Handling, mode = CharacterStatMode.Stars, titleKey = "stats.handling" },
                new CharacterStatsDisplayList.StatDisplay { statType = CharacterStatType.Jump, mode = CharacterStatMode.Stars, titleKey = "stats.jump" })));
        }

        static SkinStats Stats()
        {
            return new SkinStats
            {
                speed = 10f, scoreScale = 1f, groundRotationSpeed = 120f, airRotationSpeed = 240f, jumpForce = 8f,
                initialChaseImmunity = 2f, minimumSpeed = 4f, minimumWarningSpeed = 5f, timeBelowMinimumDurationTrigger = 1f,
                fallBehindSpeed = 3f, fallBehindDurationTrigger = 1f, chaseProgress = 0f, chaseDecrement = 1f, attackPause = 2f,
                currentAttackTime = 0f,
            };
        }

        static CharacterStat Stat(CharacterStatType type, int value)
        {
            return new CharacterStat { statType = type, intValue = value };
        }

        static RandomizedOddsItem Odds(string character, string skin, CharacterRarity rarity, int weight)
        {
            RandomizedOddsItem odds = new RandomizedOddsItem();
            odds.item = new CharacterSkinRarityItem(character, skin, rarity);
            odds.weight = weight;
            return odds;
        }
    }
}
