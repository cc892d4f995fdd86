using System;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Settles a sync conflict: the local save and the cloud save both changed. The answer is
	/// given through the callback, which may be called later (e.g. after asking the player).
	/// </summary>
	public interface IPlayFabSyncDelegate
	{
		void ResolveConflict(PlayFabData localData, PlayFabData cloudData, Action<PlayFabSyncResolution> resolution);
	}
}
