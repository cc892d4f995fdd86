/*
 * Holds one pending user-data update: the key/value data to write, and the callbacks for its
 * result or its error.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using PlayFab.Json;
using Lanretor.Data;
using Lanretor.Social;
using Facebook.Unity;
using Lanretor.Util;

namespace Lanretor
{
    namespace PlayFab
    {
		public struct UpdateUserDataOperation
		{
			public Dictionary<string, string> userData;
			public System.Action<PlayFabManager, uint> resultCallback;
			public System.Action<PlayFabManager, string> errorCallback;
			/// <summary>
			/// Only Clear sets this to true. A default-constructed struct reports false even though
			/// all its reference fields are null.
			/// </summary>
			public bool isEmpty;

			public UpdateUserDataOperation(Dictionary<string, string> userData, System.Action<PlayFabManager, uint> resultCallback, System.Action<PlayFabManager, string> errorCallback)
			{
				this.userData = userData;
				this.resultCallback = resultCallback;
				this.errorCallback = errorCallback;
				this.isEmpty = false;
			}

			public void Clear()
			{
				this.userData = null;
				this.resultCallback = null;
				this.errorCallback = null;
				this.isEmpty = true;
			}
		}
    }
}
