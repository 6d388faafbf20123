namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Pelvedor;

    using Pelvedor.DataModel;
    /// <summary>
    ///     A custom list of scored items
    /// </summary>
	internal sealed class WYW : AMObject
	{
		#region constructors

		/// <summary>
		/// A custom list
		/// </summary>
		/// <param name="label">Custom list label</param>
		public WYW(string label)
		{
			// The constructor creates the mutex already owned and releases it only after the
			// dictionary and label are set, so no caller can take it while the instance is half
			// built.
			_mutex = new Mutex(true); 
			// Keys compare case-insensitively, so "Apple" and "apple" share one score and a later
			// Add overwrites the earlier one.
			_internalCustomList = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
			Label = label;
			_mutex.ReleaseMutex();
		}
		#endregion

		#region properties
        /// <summary>
        /// The label of the custom list
        /// <para>
        /// So custom list can be identified when accessing any list that uses it
        /// </para>
        /// </summary>
		internal string Label
		{
			get { return _identifier; }
			private set { _identifier = value; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Adds an item to the custom list. If already present the record will be updated
		/// </summary>
		/// <param name="foodItem">The item</param>
		/// <param name="score">the score</param>
		/// <returns>The list instance</returns>
		internal WYW Add(string foodItem, int score)
		{
			return Add(foodItem, (double) score);
		}

		/// <summary>
		/// Adds an item to the custom list. If already present the record will be updated
		/// </summary>
		/// <param name="foodItem">The item</param>
		/// <param name="score">the score</param>
		/// <returns>The list instance</returns>
		internal WYW Add(string foodItem, float score)
		{
			return Add(foodItem, (double) score);
		}

        /// <summary>
        /// Adds an item to the custom list. If already present the record will be updated
        /// </summary>
        /// <param name="foodItem">The item</param>
        /// <param name="score">the score</param>
        /// <returns>The list instance</returns>
		internal WYW Add(string foodItem, double score)
		{
			// Rejects a null or empty item before the mutex is taken, so no wait is spent on input
			// that cannot be stored.
			Arg.NotNullOrEmpty("Can't add null or empty food item.", foodItem);
#pragma warning disable CA1303
			bool acquired = false;
			try
			{
				// Waits at most 10 ms. When the mutex is busy the update is dropped without an
				// exception and the caller still receives this instance.
				acquired = _mutex.WaitOne(10);
				if (!acquired)
				{
					MV.G("Another list is updating current list.", Array.Empty<object>());
					return this;
				}
				_internalCustomList[foodItem] = score;
				return this;
			}
			finally
			{
				// Releases only when this call took the mutex; a Mutex released by a thread that
				// does not own it throws.
				if (acquired)
				{
					_mutex.ReleaseMutex();
				}
			}
#pragma warning restore CA1303
		}

		/// <summary>
		/// Returns the score of an item in the custom list
		/// </summary>
		/// <param name="foodItem">The item</param>
		/// <returns>score of the item</returns>
        internal int GetScore(string foodItem)
		{
			Arg.NotNullOrEmpty("Can't remove null or empty food item.", foodItem);
#pragma warning disable CA1303
			bool acquired = false;
			try
			{
				// Unlike Add, a read that cannot get the mutex within 10 ms throws instead of
				// returning a default score.
				acquired = _mutex.WaitOne(10);
				if (!acquired)
				{
					throw new InvalidOperationException("Another list is updating current list");
				}
				if (_internalCustomList.ContainsKey(foodItem))
				{
					// The stored double goes through HW.aen to produce the int result;
					// GetScoreAsDouble returns the raw value.
					return global::MitaDex.Global.DBInt(_internalCustomList[foodItem]);
				}
				// A missing item throws instead of returning zero, so callers cannot confuse
				// "absent" with a zero score.
				throw new InvalidOperationException("Food item does not exist.");
			}
			finally
			{
				if (acquired)
				{
					_mutex.ReleaseMutex();
				}
			}
#pragma warning restore CA1303
		}

        /// <summary>
        /// Returns the score of an item in the custom list
        /// </summary>
        /// <param name="foodItem">The item</param>
        /// <returns>score of the item</returns>
		internal double GetScoreAsDouble(string foodItem)
		{
            Arg.NotNullOrEmpty("Can't remove null or empty food item.", foodItem);
#pragma warning disable CA1303
			bool acquired = false;
			try
			{
				acquired = _mutex.WaitOne(10);
				if (!acquired)
				{
					throw new InvalidOperationException("Another list is updating current list");
				}
				if (_internalCustomList.ContainsKey(foodItem))
				{
					return _internalCustomList[foodItem];
				}
				throw new InvalidOperationException("Food item does not exist.");
			}
			finally
			{
				if (acquired)
				{
					_mutex.ReleaseMutex();
				}
			}
#pragma warning restore CA1303
		}
		#endregion

		private Mutex _mutex;

		private Dictionary<string, double> _internalCustomList;

		private string _identifier;
	}
}
