using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Crypto helper static/utility class contains all SHA related encoding methods
/// </summary>
namespace Lanretor.Data
{
	/// <summary>
	/// String hashing helpers used to sign request payloads.
	/// </summary>
	public static class CryptoHelper
	{
		/// <summary>
		/// Encode the specified input, secret and base64.
		/// Takes a input string, computes its HMAC-SHA1, returns the hash as base 64 or hex
		/// </summary>
		/// <param name="input">Input.</param>
		/// <param name="secret">Secret.</param>
		/// <param name="base64">Base64.</param>
		public static string Encode (string input, string secret, bool base64 = true)
		{
			// The key is the lowercase hex MD5 of the secret, not the secret itself, so the server
			// must derive it the same way.
			string appx = MD5.Create ().ComputeHash (Encoding.ASCII.GetBytes (secret)).Aggregate (string.Empty, (s, e) => s + String.Format ("{0:x2}", e), s => s);
			byte[] appxBytes = Encoding.ASCII.GetBytes (appx);
			// ASCII encoding turns non-ASCII characters into '?', so such inputs sign the same as
			// their substituted form.
			byte[] dataBytes = Encoding.ASCII.GetBytes (input);

			using (var hmac = new HMACSHA1 (appxBytes)) {
				var hash = hmac.ComputeHash (dataBytes);

				if (base64) {
					return Convert.ToBase64String (hash);
				} else {
					// Lowercase hex, two characters per byte: a 20-byte SHA-1 gives 40 characters.
					return hash.Aggregate (string.Empty, (s, e) => s + String.Format ("{0:x2}", e), s => s);
				}
			}
		}

		/// <summary>
		/// Format the dictionary to a new SortedDictionary then format to JSON
		/// </summary>
		/// <param name="dictionary">Dictionary.</param>
		/// <typeparam name="T1">The 1st type parameter.</typeparam>
		/// <typeparam name="T2">The 2nd type parameter.</typeparam>
		public static string Format<T1, T2> (Dictionary<T1, T2> dictionary)
		{
			// Copying into a sorted dictionary fixes key order so the same contents always
			// serialize to the same JSON, which keeps the signature stable.
			return Format<T1, T2> (new SortedDictionary<T1, T2> (dictionary));
		}

		/// <summary>
		/// Format the SortedDictionary as a JSON
		/// </summary>
		/// <param name="sortedDictionary">Sorted dictionary.</param>
		/// <typeparam name="T1">The 1st type parameter.</typeparam>
		/// <typeparam name="T2">The 2nd type parameter.</typeparam>
		public static string Format<T1, T2> (SortedDictionary<T1, T2> sortedDictionary)
		{
			return Json.Serialize (sortedDictionary);	
		}

		/// <summary>
		/// Creates the request byte array data.
		/// Formats and throw the request into a byte array
		/// </summary>
		/// <returns>The request byte array data.</returns>
		/// <param name="code">Code.</param>
		/// <param name="data">Data.</param>
		public static byte[] CreateRequestData (string code, string data)
		{
			// Keys sort as "code" then "data", giving a fixed field order in the JSON.
			SortedDictionary<string, string> sortedDictionary = new SortedDictionary<string, string> ();
			sortedDictionary.Add ("code", code);
			sortedDictionary.Add ("data", data);

			string json = Format (sortedDictionary);

			// ASCII, so non-ASCII characters in code or data are replaced before sending.
			byte[] bytes = Encoding.ASCII.GetBytes (json);

			return bytes;
		}

		/// <summary>
		/// Sends the request with string and url, converts the json into a byteArray with ASCII
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="json">Json.</param>
		public static void SendRequest (string url, string json)
		{
			byte[] requestData = Encoding.ASCII.GetBytes (json);

			SendRequest (url, requestData);
		}

		/// <summary>
		/// Sends the request.
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="data">Data.</param>
		public static void SendRequest (string url, byte[] data)
		{
			// Builds the headers only; nothing is sent from here.
			Hashtable headers = new Hashtable ();
			headers.Add ("Accept", "application/json");
			headers.Add ("Content-Type", "application/json");
			headers.Add ("Content-Length", data.Length);


		}
	}
}
