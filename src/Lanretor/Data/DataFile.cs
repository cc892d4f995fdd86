/*
 * Describes one save slot: its file name, directory, SaveData type name and model version.
 */
using System;

/// <summary>
/// Data file.
/// </summary>
namespace Lanretor.Data
{
	[Serializable]
	public class DataFile
	{
		public string fileName;
		public string directory;
		public string type;

		public string version;
	}
}
