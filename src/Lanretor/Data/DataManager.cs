/*
 * Keeps one SaveData object per DataFile slot and uses FileHelper to load, create, save and delete
 * them. dataFiles and dataObjects are index-aligned, so one slot number addresses both lists.
 * Loading tries the persistent file, then a .lss copy in the temporary cache, then a .lsl copy,
 * and creates a fresh object of the file's type when all three fail. Each object's PropertyChanged
 * marks it dirty. Saving writes dirty or forced objects after copying the existing persistent file
 * to the .lss backup. The DataCreated, DataLoaded and DataSaved events fire alongside the per-call
 * callbacks.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;

/// <summary>
/// Data manager.
/// </summary>
namespace Lanretor.Data
{
	[AddComponentMenu ("Lanretor/Managers/Data Manager")]
	public class DataManager : SingletonBehaviour<DataManager>
	{
		/// <summary>
		/// When true, Start loads every file. Set it false to call LoadData yourself.
		/// </summary>
		public bool loadOnStart = true;
		/// <summary>
		/// Index i here pairs with index i in dataObjects, so reordering this list changes which
		/// object each slot saves.
		/// </summary>
		public List<DataFile> dataFiles = new List<DataFile> ();
		public List<SaveData> dataObjects = new List<SaveData> ();
		/// <summary>
		/// The all-files LoadData clears this at its start and sets it at its end.
		/// </summary>
		public bool filesLoaded = false;

		/// <summary>
		/// Holds objects whose properties changed since they were last saved. It is created in
		/// SingleAwake.
		/// </summary>
		HashSet<SaveData> _dirtyObjects;

		private Action<DataManager, SaveData, DataFile> _dataCreated;

		/// <summary>
		/// Removing before adding means a handler subscribed twice is still called once. DataLoaded
		/// and DataSaved use the same pattern.
		/// </summary>
		public event Action<DataManager, SaveData, DataFile> DataCreated {
			add {
				_dataCreated -= value;
				_dataCreated += value;
			}
			remove {
				_dataCreated -= value;
			}
		}

		private Action<DataManager, SaveData, DataFile> _dataLoaded;

		public event Action<DataManager, SaveData, DataFile> DataLoaded {
			add {
				_dataLoaded -= value;
				_dataLoaded += value;
			}
			remove {
				_dataLoaded -= value;
			}
		}

		private Action<DataManager, SaveData, DataFile, string> _dataSaved; 

        public event Action<DataManager, SaveData, DataFile, string> DataSaved
		{
			add
			{
                _dataSaved -= value;
                _dataSaved += value;
			}

            remove
			{
                _dataSaved -= value;
			}
		}

		protected override void SingleAwake ()
		{
			base.SingleAwake ();
			_dirtyObjects = new HashSet<SaveData> ();
		}

		void Start ()
		{
			if (loadOnStart) {
				LoadData ();
			}
		}

		public void AddFile (DataFile file)
		{
			dataFiles.Add (file);
		}

		#region Get Data

		/// <summary>
		/// IndexOf uses reference equality here, because DataFile does not override Equals. It
		/// returns -1 when the file is not in the list.
		/// </summary>
		public int GetSlotNumber (DataFile file)
		{
			return dataFiles.IndexOf (file);
		}

		public int GetSlotNumber (SaveData data)
		{
			return dataObjects.IndexOf (data);
		}

		/// <summary>
		/// slotNumber must be non-negative. An index past the end returns null.
		/// </summary>
		public SaveData GetSaveData (int slotNumber)
		{
			if (dataObjects != null && dataObjects.Count > slotNumber) {
				return dataObjects [slotNumber];
			} else {
				return null;
			}
		}

		#endregion


		/// <summary>
		/// Builds a new instance of the slot's type without storing it in dataObjects or
		/// subscribing to its changes. It returns null when Type.GetType cannot resolve the name,
		/// which for types outside this assembly or mscorlib must be assembly-qualified, or when
		/// the type is not SaveData.
		/// </summary>
		public SaveData CreateSaveData (int slotNumber)
		{
			var file = dataFiles [slotNumber];

			if (file != null) {
				if (Type.GetType (file.type) == null) {
					return null;
				}

				if (!(Type.GetType (file.type).IsSubclassOf (typeof(SaveData)) || Type.GetType (file.type) == typeof(SaveData))) {
					return null;
				}

				return (SaveData)Activator.CreateInstance (Type.GetType (file.type));
			}
			return null;
		}

		/// <summary>
		/// Replaces the slot with a fresh object and saves it, so the stored file is overwritten
		/// with defaults. The save runs inside the creation callback, so nothing is saved if
		/// CreateData returns early on an unusable type.
		/// </summary>
		public void ResetData (int slotNumber, Action<DataManager, SaveData, DataFile, string> callback = null)
		{
			this.CreateData (slotNumber, (sender, saveData, result) => {
				this.SaveData (slotNumber, callback);
			});
		}

		#region Deleting Data
		/// <summary>
		/// Delete Save Data from SlotNumber
		/// </summary>
		/// <param name="slotNumber"></param>
		/// <param name="callback"></param>
		public void DeleteData (int slotNumber, Action<DataManager, DataFile> callback = null)
		{
			// Throws for a slot outside dataFiles. The in-memory object in dataObjects is left as
			// it is, and the callback runs even when file is null.
			var file = dataFiles [slotNumber];

			if (file != null) {
				// The cached .lss and .lsl backups go too, or a load would fall back to them.
				FileHelper.DeleteData (DirectoryType.PersistentData, file.directory, file.fileName);
				FileHelper.DeleteData (DirectoryType.TemporaryCache, file.directory, file.fileName + ".lss");
				FileHelper.DeleteData (DirectoryType.TemporaryCache, file.directory, file.fileName + ".lsl");
			}

			if (callback != null) {
				callback (this, file);
			}
		}
		#endregion

		#region Creating Data
		/// <summary>
		/// Create the specified slotNumber and createdCallback.
		/// </summary>
		/// <param name="slotNumber">Slot number.</param>
		/// <param name="createdCallback">Created callback.</param>
		public void CreateData (int slotNumber, Action<DataManager, SaveData, DataFile> createdCallback = null)
		{
			var file = dataFiles [slotNumber];

			if (file != null) {
				if (Type.GetType (file.type) == null) {
					return;
				}

				if (!(Type.GetType (file.type).IsSubclassOf (typeof(SaveData)) || Type.GetType (file.type) == typeof(SaveData))) {
					return;
				}

				var dataObject = (SaveData)Activator.CreateInstance (Type.GetType (file.type));
				if (dataObject != null) {
					// The version comes from the DataFile entry, not from the object's defaults.
					dataObject.DataModelVersion = file.version;

					// The subscription makes later property changes mark the object dirty for
					// SaveData.
					dataObject.PropertyChanged += OnPropertyChanged;

					// Places the object at index slotNumber rather than appending it.
					SafeInsert (slotNumber, dataObject);

					if (_dataCreated != null) {
						_dataCreated (this, dataObject, file);
					}

					if (createdCallback != null) {
						createdCallback (this, dataObject, file);
					}
				}
			}
		}
        #endregion

		#region Loading Data
		/// <summary>
		/// Loads all of the data (with Callbacks)
		/// </summary>
		/// <param name="createdCallback">Created callback.</param>
		/// <param name="loadedCallback">Loaded callback.</param>
		public void LoadData (Action<DataManager, SaveData, DataFile> createdCallback = null, Action<DataManager, SaveData, DataFile> loadedCallback = null)
		{
			filesLoaded = false;
			// Objects are appended with Add, so slot alignment depends on each file's result being
			// added before the next file's.
			dataObjects.Clear ();
			foreach (var file in dataFiles) {
				// For an unresolvable type name, a plain SaveData placeholder is added so the slot
				// still holds an object.
				if (Type.GetType (file.type) == null) {
					var dataObject = new SaveData ();

					dataObject.PropertyChanged += OnPropertyChanged;

					dataObjects.Add (dataObject);

					if (_dataCreated != null) {
						_dataCreated (this, dataObject, file);
					}

					if (createdCallback != null) {
						createdCallback (this, dataObject, file);
					}

					continue;
				}

				if (!(Type.GetType (file.type).IsSubclassOf (typeof(SaveData)) || Type.GetType (file.type) == typeof(SaveData))) {
					var dataObject = new SaveData ();

					dataObject.PropertyChanged += OnPropertyChanged;

					dataObjects.Add (dataObject);

					if (_dataCreated != null) {
						_dataCreated (this, dataObject, file);
					}

					if (createdCallback != null) {
						createdCallback (this, dataObject, file);
					}

					continue;
				}

				// Shared by all three load attempts. A null result adds nothing, and because the
				// cast succeeds, no fallback runs either.
				Action<SaveData> saveDataLoaded = (saveData) => {
					if (saveData != null) {
						saveData.PropertyChanged += OnPropertyChanged;

						saveData.DataModelVersion = file.version;

						dataObjects.Add (saveData);

						if (_dataLoaded != null) {
							_dataLoaded (this, saveData, file);
						}

						if (loadedCallback != null) {
							loadedCallback (this, saveData, file);
						}
					}
				};

				// After a good primary load, the file is copied to .lsl, so .lsl holds the last
				// file that loaded cleanly.
				FileHelper.LoadBinaryData (DirectoryType.PersistentData, file.directory, file.fileName, (success, data, message) => {
					if (success) {
						try {
							var saveData = (SaveData)data;
							saveDataLoaded (saveData);
                            FileHelper.CopyFile(DirectoryType.PersistentData, file.directory, file.fileName, DirectoryType.TemporaryCache, file.directory, file.fileName + ".lsl");
						} catch (InvalidCastException e) {
							// Setting success to false lets the .lss fallback below run when the
							// stored data is not a SaveData.
							success = false;
							Debug.LogError ("Invalid Cast Exception while loading: " + e.Message);
							Debug.LogException (e);
						}
					}

					if (!success) {
						FileHelper.LoadBinaryData (DirectoryType.TemporaryCache, file.directory, file.fileName + ".lss", (lss_success, lss_data, lss_message) => {
							if (lss_success) {
								try {
									var saveData = (SaveData)lss_data;
									saveDataLoaded (saveData);
								} catch (InvalidCastException e) {
									lss_success = false;
									Debug.LogError ("Invalid Cast Exception while loading: " + e.Message);
									Debug.LogException (e);
								}
							}

							if (!lss_success) {
								FileHelper.LoadBinaryData (DirectoryType.TemporaryCache, file.directory, file.fileName + ".lsl", (lsl_success, lsl_data, lsl_message) => {
									if (lsl_success) {
										try {
											var saveData = (SaveData)lsl_data;
											saveDataLoaded (saveData);
										} catch (InvalidCastException e) {
											lsl_success = false;
											Debug.LogError ("Invalid Cast Exception while loading: " + e.Message);
											Debug.LogException (e);
										}
									}
									if (!lsl_success) {
										// This is the last resort. It raises DataCreated rather
										// than DataLoaded, so listeners can tell defaults from
										// loaded data.
										var saveData = (SaveData)Activator.CreateInstance (Type.GetType (file.type));
										if (saveData != null) {
											saveData.DataModelVersion = file.version;

											saveData.PropertyChanged += OnPropertyChanged;

											dataObjects.Add (saveData);

											if (_dataCreated != null) {
												_dataCreated (this, saveData, file);
											}

											if (createdCallback != null) {
												createdCallback (this, saveData, file);
											}
										}
									}
								});
							}

						});
					}
				});
			}

			// Set once the loop has issued a load for every file.
			filesLoaded = true;
		}

		/// <summary>
		/// Loads the data with specified slotNumber, createdCallback and loadedCallback.
		/// </summary>
		/// <param name="slotNumber">Slot number.</param>
		/// <param name="createdCallback">Created callback.</param>
		/// <param name="loadedCallback">Loaded callback.</param>
		public void LoadData (int slotNumber, Action<DataManager, SaveData, DataFile> createdCallback = null, Action<DataManager, SaveData, DataFile> loadedCallback = null)
		{
			// Unlike the all-files overload, this does not clear dataObjects. It places each
			// result at slotNumber through SafeInsert.
			var file = dataFiles [slotNumber];

			if (file != null) {
				if (Type.GetType (file.type) == null) {
					var dataObject = new SaveData ();

					dataObject.PropertyChanged += OnPropertyChanged;

					SafeInsert (slotNumber, dataObject);

					if (_dataCreated != null) {
						_dataCreated (this, dataObject, file);
					}

					if (createdCallback != null) {
						createdCallback (this, dataObject, file);
					}

					return;
				}

				if (!(Type.GetType (file.type).IsSubclassOf (typeof(SaveData)) || Type.GetType (file.type) == typeof(SaveData))) {
					var dataObject = new SaveData ();

					dataObject.PropertyChanged += OnPropertyChanged;

					SafeInsert (slotNumber, dataObject);

					if (_dataCreated != null) {
						_dataCreated (this, dataObject, file);
					}

					if (createdCallback != null) {
						createdCallback (this, dataObject, file);
					}

					return;
				}

				Action<SaveData> saveDataLoaded = (saveData) => {
					if (saveData != null) {
						saveData.PropertyChanged += OnPropertyChanged;

						saveData.DataModelVersion = file.version;

						SafeInsert (slotNumber, saveData);

						if (_dataLoaded != null) {
							_dataLoaded (this, saveData, file);
						}

						if (loadedCallback != null) {
							loadedCallback (this, saveData, file);
						}
					}
				};

				FileHelper.LoadBinaryData (DirectoryType.PersistentData, file.directory, file.fileName, (success, data, message) => {
					if (success) {
						try {
							var saveData = (SaveData)data;
							saveDataLoaded (saveData);
							FileHelper.CopyFile (DirectoryType.PersistentData, file.directory, file.fileName, DirectoryType.TemporaryCache, file.directory, file.fileName + ".lsl");
						} catch (InvalidCastException e) {
							success = false;
							Debug.LogError ("Invalid Cast Exception while loading: " + e.Message);
							Debug.LogException (e);
						}
					}

					if (!success) {
						FileHelper.LoadBinaryData (DirectoryType.TemporaryCache, file.directory, file.fileName + ".lss", (lss_success, lss_data, lss_message) => {
							if (lss_success) {
								try {
									var saveData = (SaveData)lss_data;
									saveDataLoaded (saveData);
								} catch (InvalidCastException e) {
									lss_success = false;
									Debug.LogError ("Invalid Cast Exception while loading: " + e.Message);
									Debug.LogException (e);
								}
							}

							if (!lss_success) {
								FileHelper.LoadBinaryData (DirectoryType.TemporaryCache, file.directory, file.fileName + ".lsl", (lsl_success, lsl_data, lsl_message) => {
									if (lsl_success) {
										try {
											var saveData = (SaveData)lsl_data;
											saveDataLoaded (saveData);
										} catch (InvalidCastException e) {
											lsl_success = false;
											Debug.LogError ("Invalid Cast Exception while loading: " + e.Message);
											Debug.LogException (e);
										}
									}
									if (!lsl_success) {
										var saveData = (SaveData)Activator.CreateInstance (Type.GetType (file.type));
										if (saveData != null) {
											saveData.DataModelVersion = file.version;

											saveData.PropertyChanged += OnPropertyChanged;

											SafeInsert (slotNumber, saveData);

											if (_dataCreated != null) {
												_dataCreated (this, saveData, file);
											}

											if (createdCallback != null) {
												createdCallback (this, saveData, file);
											}
										}
									}
								});
							}
						});
					}
				});
			}
		}

		/// <summary>
		/// Pads dataObjects with placeholder SaveData objects up to slotNumber, then replaces or
		/// appends. With Count 2 and slot 4, it pads indices 2 and 3 and appends at 4. With Count 5
		/// and slot 1, it replaces index 1. With Count 3 and slot 3, it appends at 3.
		/// </summary>
		void SafeInsert (int slotNumber, SaveData data)
		{
			var forceAdd = true;
			while (dataObjects.Count < slotNumber) {
				forceAdd = false;
				dataObjects.Add (new SaveData ());
			}

			if (forceAdd && slotNumber < dataObjects.Count) {
				dataObjects [slotNumber] = data;
			} else {
				dataObjects.Add (data);
			}
		}
		#endregion

		#region Saving Data
		/// <summary>
		/// Simple Method for just saving all save data
		/// </summary>
		public void SaveData (bool force = false, Action<DataManager, SaveData, DataFile, string> savedCallback = null)
		{
			// slotNumber advances in step with dataFiles, so dataObjects must be at least as long
			// as dataFiles or the indexer throws.
			int slotNumber = 0;
			foreach (var file in dataFiles) {
				var data = dataObjects [slotNumber];
				if (data != null) {
					// Only dirty objects are written, unless force is set.
					if (_dirtyObjects.Contains (data) || force) {
						// Update Universal Data
						data.ApplicationVersion = Application.version;
						// The timestamp is stored in UTC.
						data.DataTimestamp = DateTime.Now.ToUniversalTime ();
						data.DataModelVersion = file.version;

						Action saveBinaryData = () => {
							FileHelper.SaveBinaryData (DirectoryType.PersistentData, file.directory, file.fileName, data, (success, errorMessage) => {
								if (_dataSaved != null) {
									_dataSaved (this, data, file, errorMessage);
								}

								if (savedCallback != null) {
									savedCallback (this, data, file, errorMessage);
								}
							});
						};

						// The existing file is copied to .lss before it is overwritten, so
						// LoadData's .lss fallback can recover a broken write. The save runs in
						// the copy callback whatever the copy's result.
						if (FileHelper.FileExists (DirectoryType.PersistentData, file.directory, file.fileName)) {
							FileHelper.CopyFile (DirectoryType.PersistentData, file.directory, file.fileName, DirectoryType.TemporaryCache, file.directory, file.fileName + ".lss", (success, message) => {
								saveBinaryData ();
							});
						} else {
							saveBinaryData ();
						}
					}
				}

				slotNumber++;
			}
			// The dirty set is cleared right after the saves are issued, whatever their outcome.
			// The single-slot overload instead removes an object only in its save callback.
			_dirtyObjects.Clear ();
		}

		/// <summary>
		/// Saves the data with specified slotNumber and savedCallback.
		/// </summary>
		/// <param name="slotNumber">Slot number.</param>
		/// <param name="savedCallback">Saved callback.</param>
		public void SaveData (int slotNumber, Action<DataManager, SaveData, DataFile, string> savedCallback = null)
		{
			// Both lists must contain slotNumber. This overload saves regardless of dirty state.
			var data = dataObjects [slotNumber];
			var file = dataFiles [slotNumber];

			// Update Universal Data
			if (data != null && file != null) {
				data.ApplicationVersion = Application.version;
				data.DataTimestamp = DateTime.Now.ToUniversalTime ();
				data.DataModelVersion = file.version;

				Action saveBinaryData = () => {
					FileHelper.SaveBinaryData (DirectoryType.PersistentData, file.directory, file.fileName, data, (success, errorMessage) => {
						// The dirty flag is removed when the save callback runs, whether or not
						// the write succeeded.
						if (_dirtyObjects.Contains (data)) {
							_dirtyObjects.Remove (data);
						}

						if (_dataSaved != null) {
							_dataSaved (this, data, file, errorMessage);
						}

						if (savedCallback != null) {
							savedCallback (this, data, file, errorMessage);
						}
					});
				};
				
				if (FileHelper.FileExists (DirectoryType.PersistentData, file.directory, file.fileName)) {
					FileHelper.CopyFile (DirectoryType.PersistentData, file.directory, file.fileName, DirectoryType.TemporaryCache, file.directory, file.fileName + ".lss", (success, message) => {
						saveBinaryData ();
                    });
				} else {
					saveBinaryData ();
				}
			}
		}
		#endregion

		/// <summary>
		/// The cast holds because only SaveData objects subscribe to this handler.
		/// </summary>
		private void OnPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			_dirtyObjects.Add ((SaveData)sender);
		}
	}
}
