/*
 * Loads the build and asset configuration assets from Resources when the singleton first wakes,
 * records which app store the Unity purchasing module targets, and picks an asset size for the
 * running device. GetAssetSize walks the asset resolution configurations in order and returns the
 * size of the first one whose filters all match. IsInScopeOfFilter checks one filter against live
 * Screen and SystemInfo values. The chosen size is cached in AssetSize until ConfigureAssetSize
 * runs again. GetSystemLanguageCode is static and maps the device language to a short code without
 * touching instance state.
 */
using UnityEngine;
using Lanretor.Util;
using UnityEngine.Purchasing;
using System;
using System.Globalization;

/// <summary>
/// Shared configuration.
/// </summary>
namespace Lanretor.Config
{	
	[AddComponentMenu ("Lanretor/Managers/Shared Configuration")]
	public class SharedConfiguration :  SingletonBehaviour<SharedConfiguration>
	{
		/// <summary>
		/// SingleAwake replaces this with the asset loaded from Resources, so an Inspector
		/// assignment does not survive Awake.
		/// </summary>
		public BuildConfigurationData buildConfiguration;
		public AssetConfigurationData assetConfiguration;
		/// <summary>
		/// Reads and writes go straight through to the loaded build configuration asset.
		/// buildConfiguration must be non-null, and Resources.Load returns null when the asset is
		/// missing.
		/// </summary>
		public StoreType StoreConfiguration {
			get {
				return buildConfiguration.storeConfiguration;
			} set {
				if (buildConfiguration.storeConfiguration != value) {
					buildConfiguration.storeConfiguration = value;
				}
			}
		}
		/// <summary>
		/// Cached result of GetAssetSize. It stays 0 until SingleAwake calls ConfigureAssetSize.
		/// </summary>
		int _assetSize;
		public int AssetSize {
			get { return _assetSize; }
		}
		protected override void SingleAwake ()
		{
			base.SingleAwake ();
			// Both assets must sit under a Resources folder at Config/AssetConfiguration and
			// Config/BuildConfiguration, because they are loaded by those paths.
			assetConfiguration = Resources.Load<AssetConfigurationData> ("Config/AssetConfiguration");
			buildConfiguration = Resources.Load<BuildConfigurationData> ("Config/BuildConfiguration");
			// The purchasing module's appStore sets StoreConfiguration. Google Play, Amazon and
			// Xiaomi map to their own store types, and every other store falls back to
			// AppleAppStore.
			var m_PurchasingModule = StandardPurchasingModule.Instance ();
			if (m_PurchasingModule.appStore == AppStore.GooglePlay) {
				StoreConfiguration = StoreType.GooglePlay;
			} else if (m_PurchasingModule.appStore == AppStore.AmazonAppStore) {
				StoreConfiguration = StoreType.AmazonApps;
			} else if (m_PurchasingModule.appStore == AppStore.XiaomiMiPay) {
				StoreConfiguration = StoreType.XiaoMi;
			} else {
				StoreConfiguration = StoreType.AppleAppStore;
			}
			// This must run after assetConfiguration is loaded, because GetAssetSize iterates its
			// configurations.
			ConfigureAssetSize ();
		}

		/// <summary>
		/// AssetSize is not recomputed on its own, so call this to pick the size again.
		/// </summary>
		public void ConfigureAssetSize ()
		{
			_assetSize = GetAssetSize ();
		}

		/// <summary>
		/// Returns true when the device value chosen by filter.type satisfies filter.rule against
		/// filter.value. A value that fails to parse, or a filter type not handled here, returns
		/// false, and that makes the whole configuration skip. For numeric types, any rule other
		/// than the four comparisons (ExactValue or ContainsValue) is treated as equality.
		/// </summary>
		bool IsInScopeOfFilter (AssetFilter filter)
		{
			if (filter.type.Equals (AssetFilterType.MaxScreenSize)) {
				// Uses the larger screen dimension, so a 1080x1920 screen compares as 1920 in
				// either orientation.
				int compareValue = Mathf.Max (Screen.width, Screen.height);
				int targetValue;
				if (Int32.TryParse (filter.value, out targetValue)) {
					if (filter.rule == FilterRule.HigherThanValue) {
						return compareValue > targetValue;
					} else if (filter.rule == FilterRule.HigherOrEqualValue) {
						return compareValue >= targetValue;
					} else if (filter.rule == FilterRule.LowerThanValue) {
						return compareValue < targetValue;
					} else if (filter.rule == FilterRule.LowerOrEqualValue) {
						return compareValue <= targetValue;
					} else {
						return compareValue == targetValue;
					}
				} else {
					return false;
				}
			} else if (filter.type.Equals (AssetFilterType.MinScreenSize)) {
				// Uses the smaller screen dimension, so the same 1080x1920 screen compares as
				// 1080.
				int compareValue = Mathf.Min (Screen.width, Screen.height);
				int targetValue;
				if (Int32.TryParse (filter.value, out targetValue)) {
					if (filter.rule == FilterRule.HigherThanValue) {
						return compareValue > targetValue;
					} else if (filter.rule == FilterRule.HigherOrEqualValue) {
						return compareValue >= targetValue;
					} else if (filter.rule == FilterRule.LowerThanValue) {
						return compareValue < targetValue;
					} else if (filter.rule == FilterRule.LowerOrEqualValue) {
						return compareValue <= targetValue;
					} else {
						return compareValue == targetValue;
					}
				} else {
					return false;
				}
			} else if (filter.type.Equals (AssetFilterType.PixelDensity)) {
				// Screen.dpi is 0 when Unity cannot determine it, so a lower-than filter matches
				// on such devices.
				float compareValue = Screen.dpi;
				float targetValue;
				// Parsed with the invariant culture, so "326.5" reads the same whatever the device
				// locale's decimal separator is.
				if (float.TryParse (filter.value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out targetValue)) {
					if (filter.rule == FilterRule.HigherThanValue) {
						return compareValue > targetValue;
					} else if (filter.rule == FilterRule.HigherOrEqualValue) {
						return compareValue >= targetValue;
					} else if (filter.rule == FilterRule.LowerThanValue) {
						return compareValue < targetValue;
					} else if (filter.rule == FilterRule.LowerOrEqualValue) {
						return compareValue <= targetValue;
					} else {
						// The tolerance is Mathf.Epsilon, so this is effectively an exact match:
						// dpi 326 matches "326", but dpi 326.5 does not.
						return Mathf.Abs (compareValue - targetValue) < Mathf.Epsilon;
					}
				} else {
					return false;
				}
			} else if (filter.type.Equals (AssetFilterType.SystemMemorySize)) {
				// systemMemorySize is in megabytes, so filter values are written like "2048".
				int compareValue = SystemInfo.systemMemorySize;
				int targetValue;
				if (Int32.TryParse (filter.value, out targetValue)) {
					if (filter.rule == FilterRule.HigherThanValue) {
						return compareValue > targetValue;
					} else if (filter.rule == FilterRule.HigherOrEqualValue) {
						return compareValue >= targetValue;
					} else if (filter.rule == FilterRule.LowerThanValue) {
						return compareValue < targetValue;
					} else if (filter.rule == FilterRule.LowerOrEqualValue) {
						return compareValue <= targetValue;
					} else {
						return compareValue == targetValue;
					}
				} else {
					return false;
				}
			} else if (filter.type.Equals (AssetFilterType.MaxTextureSize)) {
				// maxTextureSize is the largest supported texture dimension in pixels.
				int compareValue = SystemInfo.maxTextureSize;
				int targetValue;
				if (Int32.TryParse (filter.value, out targetValue)) {
					if (filter.rule == FilterRule.HigherThanValue) {
						return compareValue > targetValue;
					} else if (filter.rule == FilterRule.HigherOrEqualValue) {
						return compareValue >= targetValue;
					} else if (filter.rule == FilterRule.LowerThanValue) {
						return compareValue < targetValue;
					} else if (filter.rule == FilterRule.LowerOrEqualValue) {
						return compareValue <= targetValue;
					} else {
						return compareValue == targetValue;
					}
				} else {
					return false;
				}
			} else if (filter.type.Equals (AssetFilterType.GraphicsMemorySize)) {
				// graphicsMemorySize is in megabytes, like system memory.
				int compareValue = SystemInfo.graphicsMemorySize;
				int targetValue;
				if (Int32.TryParse (filter.value, out targetValue)) {
					if (filter.rule == FilterRule.HigherThanValue) {
						return compareValue > targetValue;
					} else if (filter.rule == FilterRule.HigherOrEqualValue) {
						return compareValue >= targetValue;
					} else if (filter.rule == FilterRule.LowerThanValue) {
						return compareValue < targetValue;
					} else if (filter.rule == FilterRule.LowerOrEqualValue) {
						return compareValue <= targetValue;
					} else {
						return compareValue == targetValue;
					}
				} else {
					return false;
				}
			} else if (filter.type.Equals (AssetFilterType.DeviceType)) {
				// The rule is ignored for device type; only equality is checked.
				var compareType = SystemInfo.deviceType;
				var targetType = GetDeviceType (filter.value);
				return compareType == targetType;
			} else if (filter.type.Equals (AssetFilterType.DeviceModel)) {
				// ExactValue compares case-sensitively. Any other rule matches when either string
				// contains the other, so an empty value matches every model.
				string comp = SystemInfo.deviceModel;
				if (filter.rule == FilterRule.ExactValue) {
					return comp.Equals (filter.value);
				} else {
					return (comp.Contains (filter.value) || filter.value.Contains (comp));
				}
			} else {
				return false;
			}
		}

		/// <summary>
		/// Accepts a numeric string, which is cast straight to the DeviceType enum, or one of three
		/// case-sensitive names. Anything else becomes DeviceType.Unknown, which matches only
		/// devices Unity cannot classify.
		/// </summary>
		DeviceType GetDeviceType (string deviceTypeString)
		{
			int type;
			if (Int32.TryParse (deviceTypeString, out type)) {
				return (DeviceType)type;
			} else {
				if (deviceTypeString.Equals ("Console")) {
					return DeviceType.Console;
				} else if (deviceTypeString.Equals ("Handheld")) {
					return DeviceType.Handheld;
				} else if (deviceTypeString.Equals ("Desktop")) {
					return DeviceType.Desktop;
				} else {
					return DeviceType.Unknown;
				}
			}			
		}

		/// <summary>
		/// The first match wins, so order the configurations from most to least specific. A
		/// configuration with an empty filter list matches any device. When no configuration
		/// matches, the size is 1.
		/// </summary>
		int GetAssetSize ()
		{
			foreach (AssetResolutionConfiguration configuration in assetConfiguration.assetConfigurations) {
				bool shouldConfigure = true;
				foreach (AssetFilter filter in configuration.filters) {
					if (!IsInScopeOfFilter (filter)) {
						shouldConfigure = false;
						break;
					}
				}
				if (shouldConfigure) {
					return configuration.size;
				}
			}
			return 1;
		}

		/// <summary>
		/// ChineseSimplified and ChineseTraditional both return "zh-CHS", Portuguese returns
		/// "pt-BR", and every unlisted language falls back to "en".
		/// </summary>
		public static string GetSystemLanguageCode ()
		{
			switch (Application.systemLanguage) {
			case SystemLanguage.English:
				{
					return "en";
				}
			case SystemLanguage.French:
				{
					return "fr";
				}
			case SystemLanguage.German:
				{
					return "de";
				}
			case SystemLanguage.Portuguese:
				{
					return "pt-BR";
				}
			case SystemLanguage.Russian:
				{
					return "ru";
				}
			case SystemLanguage.Italian:
				{
					return "it";
				}
			case SystemLanguage.Japanese:
				{
					return "ja";
				}
			case SystemLanguage.ChineseSimplified:
				{
					return "zh-CHS";
				}
			case SystemLanguage.ChineseTraditional:
				{
					return "zh-CHS";
				}
			case SystemLanguage.Korean:
				{
					return "ko";
				}
			default :
				{
					return "en";
				}
			}
		}
	}
}
