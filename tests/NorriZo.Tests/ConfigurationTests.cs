/*
 * Builds a SharedConfiguration from registered asset and build configuration assets, then checks
 * the store it reports, the asset size its filter entries pick for the device and the code of the
 * system language. Configure registers both assets under the Config resource paths before the
 * component is added inside EngineLoop.Build, so they must be registered first. Entry and Filter
 * only assemble the data that Configure stores.
 */
using System.Collections.Generic;
using Lanretor;
using Lanretor.Config;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // The store, the asset size and the language code of the device; the device is the
    // engine stand-in's phone: 1080 x 1920, 420 dpi, 4096 MB, Handheld, "NorriZo Phone".
    [Collection("Engine")]
    public class ConfigurationTests : EngineTest
    {
        /// <summary>
        /// An entry pairs a size with a list of filters, and an entry built with no filters, such
        /// as Entry(3) below, has no filter that can fail it.
        /// </summary>
        static AssetResolutionConfiguration Entry(int size, params AssetFilter[] filters)
        {
            return new AssetResolutionConfiguration { size = size, filters = new List<AssetFilter>(filters) };
        }

        static AssetFilter Filter(AssetFilterType type, FilterRule rule, string value)
        {
            return new AssetFilter { type = type, rule = rule, value = value };
        }

        static SharedConfiguration Configure(StoreType store, params AssetResolutionConfiguration[] entries)
        {
            var assets = ScriptableObject.CreateInstance<AssetConfigurationData>();
            assets.assetConfigurations = new List<AssetResolutionConfiguration>(entries);
            var build = ScriptableObject.CreateInstance<BuildConfigurationData>();
            build.storeConfiguration = store;
            Resources.Register("Config/AssetConfiguration", assets);
            Resources.Register("Config/BuildConfiguration", build);
            SharedConfiguration configuration = null;
            EngineLoop.Build(() => configuration = new GameObject("Configuration").AddComponent<SharedConfiguration>());
            return configuration;
        }

        [Fact]
        public void StoreAndAssetSizeAndLanguageOfTheDevice()
        {
            // Entry 4 fails because the device's larger side, 1920, is not higher than 1920. Entry
            // 2 passes both of its filters (1080 is at least 1080, and the device is Handheld), so
            // AssetSize is 2. The unfiltered entry 3 after it is never taken, which shows that
            // entries are tried in list order.
            SharedConfiguration configuration = Configure(StoreType.AppleAppStore,
                Entry(4, Filter(AssetFilterType.MaxScreenSize, FilterRule.HigherThanValue, "1920")),
                Entry(2, Filter(AssetFilterType.MinScreenSize, FilterRule.HigherOrEqualValue, "1080"), Filter(AssetFilterType.DeviceType, FilterRule.ExactValue, "Handheld")),
                Entry(3));
            Assert.Equal(StoreType.GooglePlay, configuration.StoreConfiguration);
            Assert.Equal(2, configuration.AssetSize);

            // The language is set back to English at the end because the engine state outlives
            // each test in the collection.
            Application.SetSystemLanguage(SystemLanguage.Portuguese);
            Assert.Equal("pt-BR", SharedConfiguration.GetSystemLanguageCode());
            Application.SetSystemLanguage(SystemLanguage.English);
        }

        // Each filter reads its own device value; no entry matching gives size 1.
        [Theory]
        [InlineData(AssetFilterType.MaxScreenSize, FilterRule.HigherThanValue, "1800", 2)]
        [InlineData(AssetFilterType.MinScreenSize, FilterRule.ExactValue, "1920", 1)]
        [InlineData(AssetFilterType.PixelDensity, FilterRule.HigherThanValue, "400", 2)]
        [InlineData(AssetFilterType.SystemMemorySize, FilterRule.LowerThanValue, "4096", 1)]
        [InlineData(AssetFilterType.DeviceModel, FilterRule.ContainsValue, "Phone", 2)]
        [InlineData(AssetFilterType.DeviceType, FilterRule.ExactValue, "3", 1)]
        [InlineData(AssetFilterType.MaxTextureSize, FilterRule.HigherThanValue, "big", 1)]
        public void AssetSizeFilters(AssetFilterType type, FilterRule rule, string value, int size)
        {
            // Each case holds one entry of size 2 with a single filter, so 2 means the filter
            // matched and 1 means nothing matched. For example, PixelDensity above 400 matches the
            // 420 dpi device, SystemMemorySize below 4096 fails on 4096 MB, MinScreenSize exactly
            // 1920 fails because the smaller side is 1080, and the non-numeric "big" matches
            // nothing.
            Assert.Equal(size, Configure(StoreType.GooglePlay, Entry(2, Filter(type, rule, value))).AssetSize);
        }
    }
}
