/*
 * Unity asset, created from the Lanretor menu, holding the store type that SharedConfiguration
 * reads and overwrites at startup.
 */
using Lanretor.Util;
using UnityEngine;

/// <summary>
/// Build configuration.
/// </summary>
namespace Lanretor.Config
{
	[System.Serializable]
	[CreateAssetMenu (fileName = "New Build Configuration.asset", menuName = "Lanretor/Build Configuration")]
	public class BuildConfigurationData : Lanretor.Util.ScriptableJSONObject
	{
		public StoreType storeConfiguration;
	}
}
