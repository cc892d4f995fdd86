using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Lanretor.Util;

namespace Lanretor.Network
{
	/// <summary>
	/// Loads images by URL for the social and PlayFab managers.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/Network Manager")]
	public class NetworkManager : SingletonBehaviour<NetworkManager>
	{
		/// <summary>
		/// Calls back on a later frame with the image, or with null when it can't be had. A
		/// file:// URL or a local path is read from disk; this build makes no requests to other
		/// machines, so every other URL is unreachable and gives null.
		/// </summary>
		public void LoadTexture(string url, Action<Texture2D> callback)
		{
			StartCoroutine(LoadTextureRoutine(url, callback));
		}

		IEnumerator LoadTextureRoutine(string url, Action<Texture2D> callback)
		{
			yield return null;

			Texture2D texture = ReadTexture(LocalPath(url));
			if (callback != null)
			{
				callback(texture);
			}
		}

		/// <summary>
		/// The file path a URL names, or null when it names no file on this machine.
		/// </summary>
		static string LocalPath(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}

			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return uri.IsFile ? uri.LocalPath : null;
			}
			return url;
		}

		static Texture2D ReadTexture(string path)
		{
			if (path == null || !File.Exists(path))
			{
				return null;
			}

			try
			{
				Texture2D texture = new Texture2D(2, 2);
				return texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
			}
			catch (IOException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
		}
	}
}
