using System;
using UnityEngine;

namespace Lanretor.Config
{
	public static class RuntimePlatformExtensions
	{
		/// <summary>
		/// Reads a RuntimePlatform name, ignoring case ("android" is Android, "IPhonePlayer" is
		/// IPhonePlayer). A name that is no platform gives a value outside the enum, equal to no
		/// real platform.
		/// </summary>
		public static RuntimePlatform ToRunTimePlatform(this string str)
		{
			RuntimePlatform platform;
			if (!string.IsNullOrEmpty(str) && Enum.TryParse(str.Trim(), true, out platform) && Enum.IsDefined(typeof(RuntimePlatform), platform))
			{
				return platform;
			}
			return (RuntimePlatform)(-1);
		}
	}
}
