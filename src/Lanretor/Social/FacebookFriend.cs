/*
 * These value types hold a Facebook user's id and name, plus a picture URL for invitable friends.
 * Each is built from plain values or from a Dictionary<string, object> entry.
 */
using System.Collections.Generic;

namespace Lanretor.Social
{
 	// Invitables contain user data.
	// This just holds id and name for functional use.
	public struct FacebookFriend
	{
		public string id;
		public string name;

		public FacebookFriend(string id, string name)
		{
			this.id = id;
			this.name = name;
		}

		public FacebookFriend(Dictionary<string, object> entry)
		{
			// The keys id and name must be present, or the indexer throws; a value that is not a
			// string becomes null.
			this.id = entry["id"] as string;
			this.name = entry["name"] as string;
		}

		public FacebookFriend(object entry)
		{
			// The entry must be a Dictionary<string, object>; any other object leaves entryDict
			// null.
			var entryDict = entry as Dictionary<string, object> ;
			this.id = entryDict["id"] as string;
			this.name = entryDict["name"] as string;
		}
	}

	// Invitables contain user data.
	// This just holds id and name for functional use.
	public struct FacebookInvitableFriend
	{
		public string id;
		public string name;
		public string pictureURL;

		public FacebookInvitableFriend(string id, string name, string pictureURL = "")
		{
			this.id = id;
			this.name = name;
			this.pictureURL = pictureURL;
		}
		
		public FacebookInvitableFriend(Dictionary<string, object> entry)
        {
			this.id = entry["id"] as string;
			this.name = entry["name"] as string;
			// A struct constructor must assign every field before calling an instance method, so
			// pictureURL is set to empty before TryExtractPictureURL runs.
			this.pictureURL = string.Empty;
        	TryExtractPictureURL(entry);
        }

		public FacebookInvitableFriend(object entry)
        {
			var entryDict = entry as Dictionary<string, object> ;
			this.id = entryDict["id"] as string;
			this.name = entryDict["name"] as string;
			this.pictureURL = string.Empty;
			TryExtractPictureURL(entryDict);
        }

        void TryExtractPictureURL(Dictionary<string, object> entry)
        {
			// This follows picture, then data, then url; pictureURL keeps its empty value unless
			// all three keys are found.
			object picture, data, url;
			if (entry.TryGetValue("picture", out picture) &&
				(picture as Dictionary<string, object>).TryGetValue("data", out data) &&
				(data as Dictionary<string, object>).TryGetValue("url", out url))
			{
				this.pictureURL = url as string;
			}
        }
	}
}
