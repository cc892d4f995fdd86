/*
 * Registers the configuration assets and the shared object pools, and gives the folder of the data
 * files that ship with the game. Config reads the language file from that folder and points
 * PlayFab's title data at a file there. It then builds the pool list and adds one particle pool
 * per rarity from the RarityList that Characters made, so it must run after Characters. Pool
 * builds each pooled prefab with the components its users look up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanretor.Config;
using Lanretor.Recycler;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>The folder of the files that ship with the game (host/Data, copied beside the assembly).</summary>
        public static string DataFolder
        {
            // The path is resolved against the running assembly's base directory.
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        /// <summary>
        /// Configuration under Resources (build and asset configuration, the language file), the PlayFab
        /// title's data file, and the object pools.
        /// </summary>
        static void Config()
        {
            Resources.Register("Config/BuildConfiguration", Build.Asset<BuildConfigurationData>("storeConfiguration", Lanretor.StoreType.GooglePlay));
            // Screens of at least 1300 get size 4, and the entry with no filters gives size 2.
            Resources.Register("Config/AssetConfiguration", Build.Asset<AssetConfigurationData>("assetConfigurations", Build.List(
                new AssetResolutionConfiguration { filters = Build.List(new AssetFilter { type = AssetFilterType.MinScreenSize, rule = FilterRule.HigherOrEqualValue, value = "1300" }), size = 4 },
                new AssetResolutionConfiguration { filters = Build.List<AssetFilter>(), size = 2 })));
            // File.ReadAllText throws if the file is missing, which stops the rest of Config.
            Resources.Register("SmartLocalizationLanguage/Language.en", new TextAsset(File.ReadAllText(Path.Combine(DataFolder, "Language.en.txt"))));
            PlayFabServer.TitleDataPath = Path.Combine(DataFolder, "TitleData.json");

            RecyclableList pools = Build.Asset<RecyclableList>("assets", Build.List(
                Pool<RectTransform>("coinSpriteUI", 10, typeof(Image)),
                Pool<RectTransform>("characterstatitem", 3, typeof(CharacterStatItem)),
                Pool<RectTransform>("rivremote", 3, typeof(RivrLayout)),
                Pool<RectTransform>("rivrcomment", 3, typeof(RivrLayout)),
                Pool<RectTransform>("stickerinstance", 2, typeof(StickerInstance), typeof(Image)),
                Pool<Transform>("Death", 1)));
            foreach (RarityData rarity in Build.Get<List<RarityData>>(Get<RarityList>(), "rarities"))
            {
                pools.assets.Add(Pool<Transform>(rarity.selectParticleKey, 1, typeof(ParticleSystem)));
            }
            // This is the first RecyclableList added by type, so Find and Get without a name
            // return this list. Map keeps its run pools by name only.
            Add(pools);
        }

        /// <summary>A pooled prefab: a Recyclable of the key, with the parts its users look for.</summary>
        static RecyclableAsset Pool<T>(string key, int preload, params Type[] parts) where T : Transform
        {
            GameObject prefab = new GameObject(key).AsPrefab();
            if (typeof(T) == typeof(RectTransform))
            {
                // UI pools get a RectTransform, which the UI components expect in place of a plain
                // Transform.
                prefab.AddComponent<RectTransform>();
            }
            foreach (Type part in parts)
            {
                Build.Fill(prefab.AddComponent(part), true);
            }
            // The Recyclable carries the same key as the RecyclableAsset that holds the prefab.
            prefab.AddComponent<Recyclable>().prefabKey = key;
            return new RecyclableAsset { key = key, prefab = prefab, preloadCount = preload };
        }
    }
}
