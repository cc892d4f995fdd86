namespace Lanretor.PlayFab
{
	/// <summary>
	/// How a sync conflict is settled.
	/// </summary>
	public enum PlayFabSyncResolution
	{
		/// <summary>Keep the local save and upload it over the cloud copy.</summary>
		UseLocalData,
		/// <summary>Replace the local save with the cloud copy.</summary>
		OverwriteLocalAndKeepCloud
	}
}
