/*
 * Builds every character as assets at load. For each entry of CharacterKeys it makes one
 * CharacterData with its boat and menu models, a shop list and an in-game list of skins, a skin
 * index group and gachapon odds entries, all derived from the character's rarity through
 * SkinRarity. It then adds the shared lists that come from enums: one stunt power-up definition
 * per PowerupType, and a price and colour entry per CharacterRarity. Map reads the stunt power-up
 * list and Config reads the rarity list through Get, so Load must run this first.
 */
using System.Collections.Generic;
using Characters;
using Daldedor.Powerups;
using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>
        /// Character keys, their rarity and stunt power-up, in the list's order (the carousel sorts them: otter
        /// and bear share a rarity, so their names order them). Each has the skins of SkinKeys.
        /// </summary>
        static readonly (string key, CharacterRarity rarity, PowerupType powerup)[] CharacterKeys =
        {
            ("default", CharacterRarity.Free, PowerupType.SpeedBoost),
            ("otter", CharacterRarity.Common, PowerupType.CoinShower),
            ("bear", CharacterRarity.Common, PowerupType.CoinMagnet),
            ("fox", CharacterRarity.Rare, PowerupType.CoinShower),
            ("lynx", CharacterRarity.Epic, PowerupType.SlowMotion),
        };

        /// <summary>
        /// A skin's position in this array is the index that the skin index table records for it,
        /// so reordering the array changes those indices.
        /// </summary>
        public static readonly string[] SkinKeys = { "default", "river", "gold" };

        /// <summary>GameValues' prices (in the device's currency) by rarity, shown when the store has no price.</summary>
        static readonly float[] RarityPrices = { 0f, 0.99f, 1.99f, 2.99f, 4.99f };

        /// <summary>
        /// A skin's rarity: the default skin has the character's, "river" is common on free and common
        /// characters and rare on the others, "gold" is epic.
        /// </summary>
        public static CharacterRarity SkinRarity(CharacterRarity character, string skin)
        {
            // Names are compared exactly, and any name other than "default" or "river" falls
            // through to Epic.
            if (skin == "default")
            {
                return character;
            }
            if (skin == "river")
            {
                // This relies on the enum's order: Free and Common give Common, and anything
                // ranked above Common gives Rare, so the fox's river skin is Rare.
                return character <= CharacterRarity.Common ? CharacterRarity.Common : CharacterRarity.Rare;
            }
            return CharacterRarity.Epic;
        }

        /// <summary>
        /// The characters with their skins and boats, the trial list, the stunt power-ups, the prices per
        /// rarity, the rarity colours, the skin index table, the gachapon odds (every character but the free
        /// one, every skin but the default ones) and the stat displays.
        /// </summary>
        static void Characters()
        {
            List<CharacterData> characters = new List<CharacterData>();
            List<SkinIndexGroup> groups = new List<SkinIndexGroup>();
            List<RandomizedOddsItem> characterOdds = new List<RandomizedOddsItem>();
            List<RandomizedOddsItem> skinOdds = new List<RandomizedOddsItem>();
            // With three skin keys and five characters, this loop yields fifteen skins per list,
            // five index groups and ten skin odds entries.
            foreach (var c in CharacterKeys)
            {
                List<CharacterSkin> shopSkins = new List<CharacterSkin>();
                List<CharacterSkin> ingameSkins = new List<CharacterSkin>();
                SkinIndexItem[] items = new SkinIndexItem[SkinKeys.Length];
                for (short i = 0; i < SkinKeys.Length; i++)
                {
                    string skin = SkinKeys[i];
                    CharacterRarity rarity = SkinRarity(c.rarity, skin);
                    // The free character is not sold: its default skin has no product.
                    string product = rarity == CharacterRarity.Free ? null : "com.norrizo." + c.key + (skin == "default" ? "" : "." + skin);
                    // The shop list and the in-game list get separate assets with equal values.
                    // For example, otter with "river" gives com.norrizo.otter.river and otter with
                    // "default" gives com.norrizo.otter, while the default character's river skin
                    // is Common and is sold as com.norrizo.default.river.
                    shopSkins.Add(Build.Asset<CharacterSkin>("skinKey", skin, "rarity", rarity, "productID", product, "stats", Stats()));
                    ingameSkins.Add(Build.Asset<CharacterSkin>("skinKey", skin, "rarity", rarity, "productID", product, "stats", Stats()));
                    items[i] = new SkinIndexItem(skin, i);
                    // The default skin comes with the character, so only the other skins enter the
                    // accessory odds, each with weight 10.
                    if (skin != "default")
                    {
                        skinOdds.Add(Odds(c.key, skin, rarity, 10));
                    }
                }
                SkinIndexGroup group = new SkinIndexGroup(c.key);
                group.SetSkinIndexItems(items);
                groups.Add(group);
                // The free character is never drawn. The other four enter the character odds with
                // their default skin and weight 10.
                if (c.rarity != CharacterRarity.Free)
                {
                    characterOdds.Add(Odds(c.key, "default", c.rarity, 10));
                }
                // Speed and Jump follow the rarity's numeric value: a value of 2 gives Speed 3,
                // Handling 3 and Jump 3, and Handling is the same for every character.
                int level = (int)c.rarity;
                // This is registered by name as "character.<key>". Because "default" is the first
                // CharacterData added, it is also the one Find returns for the type.
                characters.Add(Add(Build.Asset<CharacterData>(
                    "key", c.key, "rarity", c.rarity, "powerup", c.powerup,
                    "gamePrefab", Boats.Prefab(c.key), "shopPrefab", Boats.ShopModel(c.key),
                    "stats", Build.List(Stat(CharacterStatType.Speed, 1 + level), Stat(CharacterStatType.Handling, 3), Stat(CharacterStatType.Jump, 5 - level)),
                    "shopSkins", shopSkins, "ingameSkins", ingameSkins), "character." + c.key));
            }
            Add(Build.Asset<CharacterList>("characters", characters.ToArray()));
            Add(Build.Asset<TrialCharacterList>("trialCharacters", Build.List(new CharacterSkinItem("fox", "default"))));

            List<CharacterStuntPowerupDefinition> powerups = new List<CharacterStuntPowerupDefinition>();
            // Each PowerupType value gets a definition with a text key such as
            // "powerups.speedboost". Map fills in its prefab later.
            foreach (PowerupType type in System.Enum.GetValues(typeof(PowerupType)))
            {
                powerups.Add(new CharacterStuntPowerupDefinition { powerup = type, powerupTextKey = "powerups." + type.ToString().ToLowerInvariant() });
            }
            Add(Build.Asset<CharacterStuntPowerupList>("definitions", powerups));

            List<RarityPricing> prices = new List<RarityPricing>();
            List<RarityData> rarities = new List<RarityData>();
            // RarityPrices is indexed by each rarity's numeric value, so the array needs one price
            // per enum value, in enum order.
            foreach (CharacterRarity rarity in System.Enum.GetValues(typeof(CharacterRarity)))
            {
                float price = RarityPrices[(int)rarity];
                // Sets rarity, price and key by field name, where key is the lowercase rarity
                // name, such as "epic".
                prices.Add(Build.Set(Build.Set(Build.Set(new RarityPricing(), "rarity", rarity), "price", price), "key", rarity.ToString().ToLowerInvariant()));
                // Config pools a particle prefab under this key, for example "selectrare".
                rarities.Add(new RarityData { rarity = rarity, backgroundColor = Color.white, inactiveBackgroundColor = Color.grey, textFillColor = Color.white, textOutlineColor = Color.black, selectParticleKey = "select" + rarity.ToString().ToLowerInvariant() });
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

        /// <summary>
        /// Every skin of every character gets these same tuning values.
        /// </summary>
        static SkinStats Stats()
        {
            return new SkinStats
            {
                speed = 1000f, scoreScale = 1f, groundRotationSpeed = 120f, airRotationSpeed = 240f, jumpForce = 300f,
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
