/*
 * Holds save data tied to a PlayFab account and converts its version metadata to and from PlayFab
 * user data. Each property setter raises a change notification only when the assigned value
 * differs from the stored one. GetUserData packs the timestamp, app version, data model version
 * and creation date into one JSON string under the "Metadata" key, and IngestUserData reads that
 * key back to restore the first three. The serialization callbacks override the base hooks with
 * empty bodies.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MiniJSON;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using System.Runtime.Serialization;
using Lanretor.Config;
using Lanretor.Data;
using Lanretor.Game;

namespace Lanretor
{
	namespace PlayFab
	{
		[Serializable()]
		public class PlayFabData : SaveData, IPlayFabDataSource
		{
			string _playFabId;
			string _facebookId;
			uint _dataVersion;
			bool _isSynced;

			public PlayFabData() : base()
			{
				
			}

			public string PlayFabId
			{
				get { return _playFabId; }
				set
				{
					if (value != _playFabId)
					{
						_playFabId = value;
						// At runtime the setter's method name is "set_PlayFabId"; dropping the
						// first four characters yields "PlayFabId", so the notified name matches
						// the property. The other three setters use the same step.
						NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
					}
				}
			}

			public string FacebookId
			{
				get { return _facebookId; }
				set
				{
					if (value != _facebookId)
					{
						_facebookId = value;
						NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
					}
				}
			}

			public uint DataVersion
			{
				get { return _dataVersion; }
				set
				{
					if (value != _dataVersion)
					{
						_dataVersion = value;
						NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
					}
				}
			}

			public bool IsSynced
			{
				get { return _isSynced; }
				set
				{
					if (value != _isSynced)
					{
						_isSynced = value;
						NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
					}
				}
			}

			#region IPlayFabDataSource implementation

			public virtual DateTime GetSaveDataTimestamp()
			{
				return DataTimestamp;
			}

			public virtual string GetApplicationVersion()
			{
				return ApplicationVersion;
			}

			public virtual string GetDataModelVersion()
			{
				return DataModelVersion;
			}

			public virtual uint GetDataVersion()
			{
				return DataVersion;
			}

			public virtual Dictionary<string,string> GetUserData()
			{
				var metadata = new Dictionary<string, string>();
				// DateTime.ToString uses the current culture, and IngestUserData parses the text
				// back with Convert.ToDateTime, which also uses the current culture.
				metadata.Add("Timestamp", DataTimestamp.ToString());
				metadata.Add("AppVersion", ApplicationVersion);
				metadata.Add("DataModelVersion", DataModelVersion);
				metadata.Add("Created", CreatedDate.ToString());

				var output = new Dictionary<string, string>();
				// The four entries become one JSON string, so PlayFab stores them as a single user
				// data record named "Metadata".
				output.Add("Metadata", Json.Serialize(metadata));
				return output;
			}

			public virtual Dictionary<string,string> GetHashableUserData()
			{
				return new Dictionary<string, string>();
			}

			public virtual void IngestUserData(Dictionary<string, UserDataRecord> userData)
			{
				foreach(var pair in userData)
				{
					Debug.Log("key: " + pair.Key + " val: " + pair.Value.Value);
				}

				UserDataRecord record;
				if (userData.TryGetValue("Metadata", out record))
				{
					// A key missing from the metadata leaves the matching property unchanged.
					// "Created" is written by GetUserData but is not read back here.
					Dictionary<string, object> metadata = Json.Deserialize(record.Value) as Dictionary<string, object>;
					object value;
					if (metadata.TryGetValue("Timestamp", out value))
					{
						DataTimestamp = Convert.ToDateTime(value);
					}

					if (metadata.TryGetValue("AppVersion", out value))
					{
						ApplicationVersion = Convert.ToString(value);
					}

					if (metadata.TryGetValue("DataModelVersion", out value))
					{
						DataModelVersion = Convert.ToString(value);
					}
				}
			}

			public virtual bool Equals(Dictionary<string, UserDataRecord> userData)
			{
				return false;
			}

			#endregion

			#region Serialization callbacks

			[OnDeserializing()]
			protected override void WillDeserialize(StreamingContext sc)
			{
				
			}

			[OnDeserialized()]
			protected override void DidDeserialize(StreamingContext sc)
			{
				
			}

			[OnSerializing()]
			protected override void WillSerialize(StreamingContext sc)
			{
				
			}

			[OnSerialized()]
			protected override void DidSerialize(StreamingContext sContext)
			{
				
			}


			#endregion
		}
	}
}
