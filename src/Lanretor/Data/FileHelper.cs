/*
 * Reads and writes files under two Unity storage roots, persistent data and temporary cache: PNG
 * or JPG textures, binary-serialized objects, copies, deletes and existence checks. Each public
 * file method trims slashes from its subdirectory and file name, gets the root from GetPath, and
 * joins the parts with "/". Saves and copies first create the target directory with
 * CreateDirectoryIfNotExists, then report success or an error message through an optional callback
 * that runs before the method returns. Root paths are read once and cached in static fields, and
 * the internal roots are fetched from the Android application context. Loaded binary data passes
 * through DataFileBinder, which limits the types a file may create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Lanretor.Data
{
	public static class FileHelper
	{

        /// <summary>
        /// Cached roots: an empty string means the root has not been read yet, so the getters below
        /// query it again until they get a non-empty path.
        /// </summary>
        private static string _persistentDataPath = string.Empty;
        private static string _temporaryCachePath = string.Empty;
        /// <summary>
        /// Cached Android internal roots, filled by GetInternalPersistentDataPath and
        /// GetInternalTemporaryCachePath.
        /// </summary>
        private static string _persistentDataPathInternal = string.Empty;
        private static string _temporaryCachePathInternal = string.Empty;

        /// <summary>
        /// Strips every leading "/", not just one, so "//saves" becomes "saves"; a null argument
        /// throws when StartsWith is called on it.
        /// </summary>
        private static string TrimLeadingSlashes(string text)
        {
            while (text.StartsWith("/")) text = text.Substring(1);
            return text;
        }

        /// <summary>
        /// Strips every trailing "/"; together with TrimLeadingSlashes, "/saves/" becomes "saves"
        /// before it is joined as root + "/" + "saves".
        /// </summary>
        private static string TrimTrailingSlashes(string text)
        {
            while (text.EndsWith("/")) text = text.Substring(0, text.Length - 1);
            return text;
        }

        #region Texture2D

        /// <summary>
        /// Returns the cached image only if it exists and is young enough, otherwise null;
        /// expiryTime is in milliseconds and 0 means it never expires.
        /// </summary>
        public static Texture2D LoadTexture2D(DirectoryType directory, string subDirectory, string fileName, int width, int height, double expiryTime = 0)
        {
            
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);

            string path = GetPath(directory) + "/" + subDirectory;
            // No callback is given, so a failure to create the directory is only logged, and the
            // existence check below then finds no file.
            CreateDirectoryIfNotExists(path, null);

            string filePath = path + "/" + fileName;
            if (File.Exists(filePath))
            {
                // Age is measured from the file's creation time in local time, not from its last
                // write.
                DateTime creationTime = File.GetCreationTime(filePath);

                // Example: with expiryTime 60000, a file created 30 seconds ago loads, while one
                // created 90 seconds ago returns null.
                if (((DateTime.Now - creationTime).TotalMilliseconds < expiryTime || expiryTime == 0))
                {
                    byte[] fileData = File.ReadAllBytes(filePath);
                    // Unity's LoadImage resizes the texture to the decoded image, so width and
                    // height only size the texture before decoding.
                    Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
                    tex.LoadImage(fileData);
                    return tex;
                }
                else return(null);
            }
            else return(null);
        }

        /// <summary>
        /// Encodes the texture as PNG or JPG and writes it, adding the matching extension when the
        /// name lacks it; the result goes to resultCallback if one is given.
        /// </summary>
        public static void SaveTexture2D(DirectoryType directory, string subDirectory, string fileName, Texture2D texture, TextureType textureType, Action<bool, string> resultCallback)
        {
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);

            string path = GetPath(directory) + "/" + subDirectory;
            CreateDirectoryIfNotExists(path, (bool success, string errorMessage) =>
            {
                if (!success)
                {
                    if (resultCallback != null)
                    {
                        resultCallback(success, errorMessage);
                    }
                    return;
                }
            });

            string filePath = path + "/" + fileName;

			if (textureType == TextureType.PNG) {
				// The extension check is case-sensitive, so "icon.PNG" is saved as "icon.PNG.png".
				if (!filePath.EndsWith (".png")) {
					filePath += ".png";
				}

				//Actual save
				try {
					File.WriteAllBytes (filePath, texture.EncodeToPNG ());
				}
				catch (IOException e) {
					if (resultCallback != null) resultCallback(false, e.Message);
					Debug.Log ("Error saving data: " + e.Message);
					Debug.LogException (e);
					return;
				}

			} else { //Save as JPG
				if (!filePath.EndsWith (".jpg")) {
					filePath += ".jpg";
				}

				//Actual save
				try {
					
					File.WriteAllBytes (filePath, texture.EncodeToJPG());
				}
				catch (IOException e) {
					if (resultCallback != null) resultCallback(false, e.Message);
					Debug.Log ("Error saving data: " + e.Message);
					Debug.LogException (e);
					return;
				}
			}

			// Reached only when the write finished without an IOException.
			if (resultCallback != null) resultCallback (true, string.Empty);
		}

		#endregion


		#region Binary Data

		/// <summary>
		/// Serializes data with BinaryFormatter to the file, reporting through resultCallback; the
		/// object graph must be serializable, or the general catch reports the error.
		/// </summary>
		public static void SaveBinaryData(DirectoryType directory, string subDirectory, string fileName, System.Object data, Action<bool, string> resultCallback)
		{
			subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
			fileName = TrimLeadingSlashes(fileName);

			string path = GetPath (directory) + "/" + subDirectory;
			CreateDirectoryIfNotExists (path, (bool success, string errorMessage) => {
				if(!success){
					if(resultCallback!=null) resultCallback(success, errorMessage);
					return;
				}
			});

			string filePath = path + "/" + fileName;
				
			try
			{
				// OpenOrCreate opens an existing file at its start instead of replacing it.
				using (FileStream fileStream = File.Open(filePath, FileMode.OpenOrCreate))
				{
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Serialize(fileStream, data);
				}
			}
			catch (IOException e)
			{
				if (resultCallback != null) resultCallback (false, e.Message);
				Debug.LogError ("Error saving data: " + e.Message);
				Debug.LogException(e);
				return;
			}
			catch (Exception e)
			{
				if (resultCallback != null) resultCallback (false, e.Message);
				Debug.LogError ("Error saving data: " + e.Message);
				Debug.LogException(e);
				return;
			}
			// The success message here is "Success", unlike the empty string SaveTexture2D sends
			// on success.
			if (resultCallback != null) resultCallback (true, "Success");
		}


		/// <summary>
		/// Looks for the file under the chosen root, then under the matching Android internal root,
		/// and deserializes it through DataFileBinder; the callback gets the object or null with a
		/// message.
		/// </summary>
		public static void LoadBinaryData(DirectoryType directory, string subDirectory, string fileName, Action<bool, System.Object, string> resultCallback)
		{
			
			subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
			fileName = TrimLeadingSlashes(fileName);

			string persistentDataPath = GetPath (directory) + "/" + subDirectory;
			string filePath = persistentDataPath + "/" + fileName;

			bool fileExists = File.Exists (filePath);

			// Example: a persistent-data file missing from Application.persistentDataPath is
			// looked for in the context's files directory with the same subdirectory and name.
			if(!fileExists){
				//Check internal directory next
				string internalPersistantDataPath = GetInternalPath(directory) + "/" + subDirectory;
				string internalFilePath = internalPersistantDataPath + "/" + fileName;
				if (File.Exists (internalFilePath)) {
					filePath = internalFilePath;
					fileExists = true;
				}
			}

			if (fileExists)
			{
				try
				{
					System.Object loadedObj;
					using (FileStream fileStream = File.Open(filePath, FileMode.Open))
					{
						BinaryFormatter formatter = new BinaryFormatter();
						// The binder makes Deserialize throw SerializationException for any type
						// outside the game's data types, which the matching catch below reports.
						formatter.Binder = new DataFileBinder();
						loadedObj = formatter.Deserialize(fileStream);
					}
					if (loadedObj != null && resultCallback != null) resultCallback (true, loadedObj, "Success");
					return;
				}
				catch (IOException e)
				{
					if (resultCallback != null) resultCallback (false, null, e.Message);
					Debug.LogError ("IO error while loading data: " + e.Message);
					Debug.LogException (e);
					return;
				}
				catch(System.Runtime.Serialization.SerializationException e)
				{
					if (resultCallback != null) resultCallback (false, null, e.Message);
					Debug.LogError ("Serialization error while loading data: " + e.Message);
					Debug.LogException (e);
					return;
				}
				catch(System.Exception e)
				{
					if (resultCallback != null) resultCallback (false, null, e.Message);
					Debug.LogError ("Generic error while loading data: " + e.Message);
					Debug.LogException(e);
					return;
				}
			}
			// Reached only when neither the external nor the internal path holds the file.
			if (resultCallback != null) resultCallback (false, null, "File does not exist");
		}

		#endregion



        #region Copy
        /// <summary>
        /// Copies a file between roots, creating the destination directory; the source is looked
        /// for only under GetPath, never under the internal roots.
        /// </summary>
        public static void CopyFile(DirectoryType srcDir, string srcSubDir, string srcFileName, DirectoryType destDir, string destSubDir, string destFileName, Action<bool, string> resultCallback = null)
		{
			
			srcSubDir = TrimTrailingSlashes(TrimLeadingSlashes(srcSubDir));
			srcFileName = TrimLeadingSlashes(srcFileName);

			string srcPath = GetPath (srcDir) + "/" + srcSubDir;
			string srcFullPath = srcPath + "/" + srcFileName;
			if (File.Exists(srcFullPath))
			{
				
				destSubDir = TrimTrailingSlashes(TrimLeadingSlashes(destSubDir));
				destFileName = TrimLeadingSlashes(destFileName);

				string destPath = GetPath (destDir) + "/" + destSubDir;
				// The callback runs synchronously, before the copy is attempted.
				CreateDirectoryIfNotExists (destPath, (bool success, string errorMessage) => {
					if(!success){
						if(resultCallback!=null) resultCallback(success, errorMessage);
						return;
					}
				});

                string destFullPath = destPath + "/" + destFileName;

                // This does overwrite existing files
                try
                {
                    File.Copy(srcFullPath, destFullPath, true);
                }
                catch (IOException e)
                {
                    if (resultCallback != null) resultCallback(false, e.Message);
                    Debug.LogError("IO error while copying file: " + e.Message);
                    Debug.LogException(e);
                    return;
                }
                catch (Exception e)
                {
                    if (resultCallback != null) resultCallback(false, e.Message);
                    Debug.LogError("Generic error while copying file: " + e.Message);
                    Debug.LogException(e);
                    return;
                }

                if (resultCallback != null) resultCallback(true, "Successfully copied file from: " + srcFullPath + " to: " + destFullPath);
			}
            else
            {
                // The missing-source error is logged only when a callback is supplied.
                if (resultCallback != null)
                {
                    string errorMsg = "Can't find source file:" + srcFullPath;
                    Debug.LogError(errorMsg);
                    resultCallback(false, errorMsg);
                }   
            }
        }
		#endregion

		#region Misc
		/// <summary>
		/// Removes the file if present; a missing file is not an error, and failures from
		/// File.Delete propagate to the caller.
		/// </summary>
		public static void DeleteData(DirectoryType directory, string subDirectory, string fileName)
		{
			subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
			fileName = TrimLeadingSlashes(fileName);

			string path = GetPath (directory) + "/" + subDirectory;
			string filePath = path + "/" + fileName;
			if (File.Exists (filePath)) {
				File.Delete (filePath);
			}

		}

		/// <summary>
		/// Checks only the root from GetPath, not the Android internal root that LoadBinaryData
		/// also tries.
		/// </summary>
		public static bool FileExists(DirectoryType directory, string subDirectory, string fileName)
		{
			subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
			fileName = TrimLeadingSlashes(fileName);

			string path = GetPath (directory) + "/" + subDirectory;
			string filePath = path + "/" + fileName;
			return File.Exists (filePath);
		}
		#endregion
		

		#region Helpers

		/// <summary>
		/// Lets a loaded file make only what the game's data files hold: the game's own types, plain
		/// values, and lists and dictionaries of them with the framework's equality comparer that a
		/// dictionary keeps. A file that names any other type does not load.
		/// </summary>
		private sealed class DataFileBinder : SerializationBinder
		{
			/// <summary>
			/// Resolves the assembly-qualified name written in the stream; a type that cannot be
			/// found comes back null from Type.GetType and is rejected like a disallowed one.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !IsDataType(type))
				{
					throw new SerializationException("Not a type of the game's data: " + typeName);
				}
				return type;
			}

			/// <summary>
			/// Recursive check: a generic type passes only if every type argument passes and its
			/// definition is allowed.
			/// </summary>
			private static bool IsDataType(Type type)
			{
				if (!type.IsGenericType)
				{
					// Accepts primitives, any enum, string, and every type defined in the assembly
					// that holds SaveData.
					return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Assembly == typeof(SaveData).Assembly;
				}
				Type[] arguments = type.GetGenericArguments();
				foreach (Type argument in arguments)
				{
					if (!IsDataType(argument)) return false;
				}
				// Example: List<int> passes because int is primitive and the definition is List<>;
				// List<object> fails because object is neither primitive nor in the game's
				// assembly.
				Type definition = type.GetGenericTypeDefinition();
				// The last clause admits the comparer a Dictionary serializes with it: a
				// one-argument framework type from List<>'s assembly that derives from
				// EqualityComparer<T> over an allowed T.
				return definition == typeof(List<>) || definition == typeof(Dictionary<,>) || definition == typeof(KeyValuePair<,>)
					|| (arguments.Length == 1 && type.BaseType == typeof(EqualityComparer<>).MakeGenericType(arguments) && type.Assembly == typeof(List<>).Assembly);
			}
		}
		
		/// <summary>
		/// Creates the directory if needed and invokes the callback synchronously with false and
		/// the message on failure, or true and an empty string otherwise.
		/// </summary>
		private static void CreateDirectoryIfNotExists(string directoryPath, Action<bool, string> resultCallback)
		{
			if (!Directory.Exists(directoryPath))
			{
				try
				{
					Directory.CreateDirectory(directoryPath);
				}
				catch (IOException e)
				{
					if (resultCallback != null) resultCallback (false, e.Message);
					Debug.Log ("IO error while saving data: " + e.Message);
					Debug.LogException (e);
					return;
				}
				catch (Exception e)
				{
					if (resultCallback != null) resultCallback (false, e.Message);
					Debug.Log ("Generic error while saving data: " + e.Message);
					Debug.LogException (e);
					return;
				}
			}
			if (resultCallback != null) resultCallback (true, string.Empty);
		}

		/// <summary>
		/// Any DirectoryType other than the two handled gives an empty root, so the joined path
		/// starts with "/" followed by the subdirectory.
		/// </summary>
		private static string GetPath(DirectoryType directoryType)
		{
			switch (directoryType)
			{
				case DirectoryType.PersistentData:
					return GetPersistentDataPath();

				case DirectoryType.TemporaryCache:
					return GetTemporaryCachePath();
			}

			return string.Empty;
		}

		/// <summary>
		/// Maps a directory type to the Android internal root that LoadBinaryData falls back to,
		/// with the same empty-root result for other values.
		/// </summary>
		private static string GetInternalPath(DirectoryType directoryType)
		{
			switch (directoryType)
			{
			case DirectoryType.PersistentData:
				return GetInternalPersistentDataPath();

			case DirectoryType.TemporaryCache:
				return GetInternalTemporaryCachePath();
			}

			return string.Empty;
		}
		

		/// <summary>
		/// Will create new file in directory and then delete it. If this process completely fine return true
		/// </summary>
		public static bool IsDirectoryWritable(string path)
		{
			try
			{
				if (!Directory.Exists(path))
				{
					return false;
				}

				// A random name keeps the probe from touching an existing file.
				string file = Path.Combine(path, Path.GetRandomFileName());

				// Buffer size 1 keeps the probe file's stream minimal; disposing it closes the
				// handle so the delete below can succeed.
				using (File.Create(file, 1))
				{
				}

				File.Delete(file);
				return true;
			}

			catch
			{
				// Any exception, such as access denied, counts as not writable.
				return false;
			}
		}

		private static bool PersistentDataPathIsInternal()
		{
			string internalPath = GetInternalPersistentDataPath();
			string extPath = GetPersistentDataPath();
			// Both paths are made absolute before an ordinal, case-sensitive string comparison.
			return Path.GetFullPath(internalPath).Equals(Path.GetFullPath(extPath));
		}

		private static bool TemporaryCachePathIsInternal()
		{
			string internalPath = GetInternalTemporaryCachePath();
			string extPath = GetTemporaryCachePath();
			return Path.GetFullPath(internalPath).Equals(Path.GetFullPath(extPath));
		}
		#endregion

		#region Path Helpers
		/// <summary>
		/// Asks the current Unity activity's application context for getFilesDir and caches its
		/// canonical path.
		/// </summary>
		public static string GetInternalPersistentDataPath()
		{
			if (!string.IsNullOrEmpty(_persistentDataPathInternal)) return _persistentDataPathInternal;

			// Uses Unity's Java bridge, so this works only where the UnityPlayer Java class is
			// present.
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaObject filesDir = context.Call<AndroidJavaObject>("getFilesDir");
			_persistentDataPathInternal = filesDir.Call<string>("getCanonicalPath");
			return _persistentDataPathInternal;
		}

		/// <summary>
		/// Caches Application.persistentDataPath after the first read.
		/// </summary>
		public static string GetPersistentDataPath()
		{
			if (!string.IsNullOrEmpty(_persistentDataPath)) return _persistentDataPath;
			_persistentDataPath = Application.persistentDataPath;
			return _persistentDataPath;
		}

		/// <summary>
		/// Same lookup as GetInternalPersistentDataPath, but through getCacheDir.
		/// </summary>
		public static string GetInternalTemporaryCachePath()
		{
			if (!string.IsNullOrEmpty(_temporaryCachePathInternal)) return _temporaryCachePathInternal;

			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaObject cacheDir = context.Call<AndroidJavaObject>("getCacheDir");
			_temporaryCachePathInternal = cacheDir.Call<string>("getCanonicalPath");
			return _temporaryCachePathInternal;
		}

		/// <summary>
		/// Caches Application.temporaryCachePath after the first read.
		/// </summary>
		public static string GetTemporaryCachePath()
		{
			if (!string.IsNullOrEmpty(_temporaryCachePath)) return _temporaryCachePath;
			_temporaryCachePath = Application.temporaryCachePath;
			return _temporaryCachePath;
		}
		#endregion
	}
}
