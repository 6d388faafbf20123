/*
 * Stores numeric values under case-insensitive string keys, guarding each access with an unnamed
 * mutex that is waited on for at most 10 ms. Writes that time out log a warning and drop the
 * value. Reads that time out, or that ask for a missing key, throw InvalidOperationException.
 * Integer and float inputs are widened to double and kept in one dictionary.
 */
using Pelvedor;
using Pelvedor.DataModel;
using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
    sealed class XDT : AMObject
    {
        readonly Mutex MUTEX_ = null;
        readonly Dictionary<string, double> VALUES = null;

        string _label = string.Empty;

        public XDT(string label)
        {
            // The mutex starts out owned, so the constructing thread holds it while the label and
            // dictionary are set and releases it at the end of the constructor. Mutex has thread
            // affinity, so that same thread must release it.
            this.MUTEX_ = new Mutex(true);

            this.Label = label;

            // OrdinalIgnoreCase makes "Width" and "width" the same key.
            this.VALUES = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

            MUTEX_.ReleaseMutex();
        }

        internal string Label
        {
            get
            {
                return this._label;
            }
            private set
            {
                this._label = value;
            }
        }

        internal XDT addIntValue(string key, int value)
        {
            return addDoubleValue(key, value);
        }

        internal XDT addFloatValue(string key, float value)
        {
            // Widening a float to double is exact but keeps float precision: 0.1f is stored as
            // 0.10000000149011612.
            return addDoubleValue(key, value);
        }

        internal XDT addDoubleValue(string key, double value)
        {
            Guard.NotNullOrEmpty(nameof(key), key);

            var acquired = false;
            try
            {
                // The release in finally runs only when the wait succeeded, because releasing a
                // mutex the thread does not own throws.
                acquired = this.MUTEX_.WaitOne(10);
                if (!acquired)
                {
                    // The caller is not interested in a potential exception, it refuses to catch it, thus, we should not generate one
                    Logger.Warning("Failed to gain exclusive access to the mutex.");
                    return this;
                }

                // The indexer replaces an existing value under the same key instead of throwing.
                this.VALUES[key] = value;

                return this;
            }
            finally
            {
                if (acquired)
                {
                    this.MUTEX_.ReleaseMutex();
                }
            }
        }

        internal int getIntValue(string key)
        {
            Guard.NotNullOrEmpty(nameof(key), key);

            var acquired = false;
            try
            {
                acquired = this.MUTEX_.WaitOne(10);
                if (!acquired)
                {
                    throw new InvalidOperationException("Failed to gain exclusive access to the mutex.");
                }

                if (this.VALUES.ContainsKey(key))
                {
                    // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
                    return (int)(this.VALUES[key]);
                }
                else
                {
                    throw new InvalidOperationException("No value exist with the given key.");
                }
            }
            finally
            {
                if (acquired)
                {
                    this.MUTEX_.ReleaseMutex();
                }
            }
        }

        internal double getDoubleValue(string key)
        {
            Guard.NotNullOrEmpty(nameof(key), key);

            var acquired = false;
            try
            {
                acquired = this.MUTEX_.WaitOne(10);
                if (!acquired)
                {
                    throw new InvalidOperationException("Failed to gain exclusive access to the mutex.");
                }

                if (this.VALUES.ContainsKey(key))
                {
                    return this.VALUES[key];
                }
                else
                {
                    throw new InvalidOperationException("No value exist with the given key.");
                }
            }
            finally
            {
                if (acquired)
                {
                    this.MUTEX_.ReleaseMutex();
                }
            }
        }
    }
}
