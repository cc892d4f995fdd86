/*
 * Holds version strings and timestamps for saved data, raising PropertyChanged with the property's
 * name whenever a setter stores a different value. Serialization callbacks route into empty
 * virtual hooks that subclasses can fill: Init runs on construction and again before
 * deserializing, followed by PreDeserialize and then PostDeserialize, while serializing runs
 * PreSerialize then PostSerialize.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Runtime.Serialization;

using System.ComponentModel;

using Lanretor.Data;

namespace Lanretor.Data
{
	[System.Serializable]
	public class SaveData : INotifyPropertyChanged
	{
		/// <summary>
		/// Keeps the event's backing field, and with it the subscribers, out of serialized output.
		/// </summary>
		[field:NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		private string _applicationVersion = "0";
		public string ApplicationVersion {
			get{ return _applicationVersion; }
			set { if (value != _applicationVersion) {
				_applicationVersion = value;
				// The setter's compiled name is "set_ApplicationVersion", so dropping four
				// characters yields the property name passed to listeners.
				NotifyPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
			} }
		}

		private string _dataModelVersion = "0";
		public string DataModelVersion {
			get{ return _dataModelVersion; }
			set { if (value != _dataModelVersion) {
					_dataModelVersion = value;
					NotifyPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
				} }
		}

		private DateTime _dataTimestamp = DateTime.Now;
		public DateTime DataTimestamp {
			get{ return _dataTimestamp; }
			set { if (value != _dataTimestamp) {
					_dataTimestamp = value;
					NotifyPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
				} }
		}

		private DateTime _createdDate = DateTime.Now.ToUniversalTime();
		public DateTime CreatedDate {
			get
			{ 
				// A MinValue field is replaced with the current UTC time when read, and this
				// replacement raises no notification.
				if(_createdDate == DateTime.MinValue){
					_createdDate = DateTime.Now.ToUniversalTime();
				}

				return _createdDate; 
			}
			set { if (value != _createdDate) {
					_createdDate = value;
					NotifyPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
				} }
		}

		public SaveData()
		{
			Init();
		}


		#region INotifyPropertyChanged

		// Create the OnPropertyChanged method to raise the event
		protected void NotifyPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null, and invoking it would throw.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Serializing

		/// <summary>
		/// Initialize member variables on construction and before deserialization
		/// This happens BEFORE PreDeserialize
		/// </summary>
		protected virtual void Init()
		{
		}
		protected virtual void PreDeserialize()
		{
		}
		protected virtual void PostDeserialize()
		{
		}
		protected virtual void PreSerialize()
		{
		}
		protected virtual void PostSerialize()
		{
		}

		[OnDeserializing]
		protected virtual void WillDeserialize(StreamingContext sc)
		{
			// Formatters that honor these attributes skip the constructor, so Init is repeated
			// here to prepare fields before PreDeserialize runs.
			Init();
			this.PreDeserialize();
		}
		[OnDeserialized]
		protected virtual void DidDeserialize(StreamingContext sc)
		{
			this.PostDeserialize();
		}

		[OnSerializing]
		protected virtual void WillSerialize(StreamingContext sc)
		{
			this.PreSerialize();
		}
		[OnSerialized]
		protected virtual void DidSerialize(StreamingContext sContext)
		{
			this.PostSerialize();
		}

		#endregion

	}
}
