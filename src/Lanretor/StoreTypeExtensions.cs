/*
 * Maps a StoreType to a fixed name string. XiaoMi and any other unlisted value give "Undefined".
 */
namespace Lanretor
{
	public static class StoreTypeExtensions
	{
		public static string Name(this StoreType type)
		{
			switch (type)
			{
				case StoreType.AppleAppStore:
					return "AppleAppStore";
				case StoreType.GooglePlay:
					return "GooglePlay";
				case StoreType.AmazonApps:
					return "AmazonApps";

				default:
					return "Undefined";
			}
		}
	}
}
