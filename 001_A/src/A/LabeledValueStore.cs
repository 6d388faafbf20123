using System;
using System.Collections.Generic;
using System.Threading;
using Pelvedor.DataModel;
using MitaDex;

namespace A
{
	/// <summary>
	/// Thread-safe store of doubles keyed by case-insensitive label; every access goes through one
	/// mutex with a 10 ms wait.
	/// </summary>
	internal sealed class LabeledValueStore : AMObject
	{
		#region Multi-Threading
		private Mutex storeLock;
		#endregion

		#region Storage
		private Dictionary<String,Double> values;
		#endregion

		#region Properties

		// Identification
		private String label;
		internal String Label 
		{
			get { return label; }
			private set { label = value; }
		}
		
		#endregion

		#region Construction & Destruction

		/// <summary>
		/// The lock is created already owned and released only after setup, so no caller can touch
		/// the dictionary before it exists.
		/// </summary>
		public LabeledValueStore (String name) 
		{
			// pre-arm the multi-threading lock
			storeLock = new Mutex(true);
			// initiate the storage
			values = new Dictionary<String,Double>(StringComparer.OrdinalIgnoreCase);
			// set the label
			Label = name; 
			// release the lock
			storeLock.ReleaseMutex(); }

		#endregion

		#region Methods

		// set
		internal LabeledValueStore Set (String key, Int32 value)     { return Set(key, Global.DBDouble(value)); }
		internal LabeledValueStore Set (String key, Single value)    { return Set(key, Global.DBDouble(value)); }
		internal LabeledValueStore Set (String key, Double value) {
			// debug output
			LST.J(VS.LW, key);
			// wait a maximum of 10 ms for the lock
			if (!storeLock.WaitOne(10)) {
				// A write that cannot get the lock within 10 ms is dropped, not queued; the call
				// still returns this for chaining.
				PET.GJ(VS.RR);
				return this; }
			try {
				// save the value
				values[key] = value;
				return this;
			}
			finally {
				// release the lock
				storeLock.ReleaseMutex(); }}

		// get
		internal Int32 GetInt32 (String key) {
			// debug output
			LST.J(VS.LW, key);
			// wait a maximum of 10 ms for the lock
			if (!storeLock.WaitOne(10)) {
				// Unlike Set, a read that cannot get the lock throws rather than returning a
				// default.
				throw new InvalidOperationException(); }
			try {
				// check is saved
				if (values.ContainsKey(key)) {
					// get the value
					return Global.DBInt(values[key]); }
				// fail
				throw new InvalidOperationException();
			}
			finally {
				// release the lock
				storeLock.ReleaseMutex(); }}
		/// <summary>
		/// A missing key throws InvalidOperationException; keys match regardless of case, so
		/// "Speed" and "speed" are the same entry.
		/// </summary>
		internal Double GetDouble (String key) {
			// debug output
			LST.J(VS.LW, key);
			// wait a maximum of 10 ms for the lock
			if (!storeLock.WaitOne(10)) {
				throw new InvalidOperationException(); }
			try {
				// check is saved
				if (values.ContainsKey(key)) {
					// get the value
					return values[key]; }
				// fail
				throw new InvalidOperationException();
			}
			finally {
				// release the lock
				storeLock.ReleaseMutex(); }}

		#endregion
}}
