/*
 * Holds numeric values by case-insensitive key under a text label, and guards every read and write
 * with one mutex that waits at most 10 ms. On a timeout a write logs and drops the value, while a
 * read throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
	internal sealed class LabeledValueSet : Pelvedor.DataModel.AMObject
	{
		private Mutex valuesLock;

		private Dictionary<string, double> values;

		private string label;

		internal string Label
		{
			get
			{
				return label;
			}
			private set
			{
				label = value;
			}
		}

		public LabeledValueSet(string text)
		{
			// The mutex starts owned by this thread and is released after setup; a Mutex must be
			// released by the thread that acquired it.
			valuesLock = new Mutex(true);
			values = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
			Label = text;
			valuesLock.ReleaseMutex();
		}

		internal LabeledValueSet SetValue(string key, int value)
		{
			return SetValue(key, (double)value);
		}

		internal LabeledValueSet SetValue(string key, float value)
		{
			return SetValue(key, (double)value);
		}

		/// <summary>
		/// Returns this so calls can chain; the int and float overloads widen to double and end up
		/// here.
		/// </summary>
		internal LabeledValueSet SetValue(string key, double value)
		{
			Pelvedor.Guard.NotNullOrEmpty(UXG.I(85645), key);
			bool acquired = false;
			try
			{
				acquired = valuesLock.WaitOne(10);
				if (!acquired)
				{
					GMI.BJ(UXG.I(561427), new object[0]);
				}
				else
				{
					values[key] = value;
				}
			}
			finally
			{
				if (acquired)
				{
					valuesLock.ReleaseMutex();
				}
			}
			return this;
		}

		/// <summary>
		/// The stored double is cast to int, which truncates toward zero: 2.9 gives 2 and -2.9
		/// gives -2. A missing key or a lock timeout throws InvalidOperationException.
		/// </summary>
		internal int GetInt(string key)
		{
			Pelvedor.Guard.NotNullOrEmpty(UXG.I(85645), key);
			int result;
			bool acquired = false;
			try
			{
				acquired = valuesLock.WaitOne(10);
				if (!acquired)
				{
					throw new InvalidOperationException(UXG.I(561502));
				}
				if (values.ContainsKey(key))
				{
					result = (int)values[key];
				}
				else
				{
					InvalidOperationException ex = new InvalidOperationException(UXG.I(561593));
					throw ex;
				}
			}
			finally
			{
				if (acquired)
				{
					valuesLock.ReleaseMutex();
				}
			}
			return result;
		}

		internal double GetDouble(string key)
		{
			Pelvedor.Guard.NotNullOrEmpty(UXG.I(85645), key);
			double result;
			bool acquired = false;
			try
			{
				acquired = valuesLock.WaitOne(10);
				if (!acquired)
				{
					throw new InvalidOperationException(UXG.I(561502));
				}
				if (values.ContainsKey(key))
				{
					result = values[key];
				}
				else
				{
					InvalidOperationException ex = new InvalidOperationException(UXG.I(561593));
					throw ex;
				}
			}
			finally
			{
				if (acquired)
				{
					valuesLock.ReleaseMutex();
				}
			}
			return result;
		}
	}
}
