using System;
using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// The save data that PlayFabManager uploads when UpdateUserData is called without data: its
	/// user data records and the metadata stamped next to them (PlayFabData is one).
	/// </summary>
	public interface IPlayFabDataSource
	{
		DateTime GetSaveDataTimestamp();
		string GetApplicationVersion();
		string GetDataModelVersion();
		uint GetDataVersion();
		Dictionary<string, string> GetUserData();
	}
}
