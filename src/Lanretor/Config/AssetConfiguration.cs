using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset configuration.
/// </summary>
namespace Lanretor.Config
{
	public static class FilterRuleExtensions
	{
		/// <summary>
		/// Keyword match on free text, checked in order: "lower"/"less" win over
		/// "higher"/"greater", so "less or greater" becomes a lower rule. Anything unmatched
		/// becomes ExactValue.
		/// </summary>
		public static FilterRule ToFilterRule (this string str)
		{
			// Case-sensitive, so "Lower" or "LESS" fall through to ExactValue.
			if (str.Contains ("lower") || str.Contains ("less")) {
				if (str.Contains ("equal")) {
					return FilterRule.LowerOrEqualValue;
				} else {
					return FilterRule.LowerThanValue;
				}
			} else if (str.Contains ("higher") || str.Contains ("greater")) {
				if (str.Contains ("equal")) {
					return FilterRule.HigherOrEqualValue;
				} else {
					return FilterRule.HigherThanValue;
				}
			} else if (str.Contains ("contains")) {
				return FilterRule.ContainsValue;
			} else {
				return FilterRule.ExactValue;
			}
		}
	}

	/// <summary>
	/// Serializable class
	/// Details of the assetfilter contains the filter's type, rule and value
	/// </summary>
	[System.Serializable]
	public class AssetFilter
	{
		public AssetFilterType type;
		public FilterRule rule;
		public string value;
	}

	/// <summary>
	/// Serializable class
	/// Details of the Asset Configuration filter
	/// </summary>
	[System.Serializable]
	public class AssetResolutionConfiguration
	{
		/// <summary>
		/// Every filter must pass for this entry to apply; an empty list always matches.
		/// </summary>
		public List<AssetFilter> filters;
		/// <summary>
		/// Size returned by SharedConfiguration when all filters match.
		/// </summary>
		public int size;
	}

	/// <summary>
	/// Ordered list; the first entry whose filters all match wins, so put narrower entries first.
	/// </summary>
	[System.Serializable]
	[CreateAssetMenu (fileName = "New Asset Configuration.asset", menuName = "Lanretor/Asset Configuration")]
	public class AssetConfigurationData : Util.ScriptableJSONObject
	{
		public List<AssetResolutionConfiguration> assetConfigurations;
	}
}
