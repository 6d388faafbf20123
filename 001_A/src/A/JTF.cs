/*
 * Models one queued fetch request: an identifier, source URL, output and fallback paths,
 * encryption settings, headers, a case-insensitive argument bag and an optional follow-on STF<T0>
 * in ContinueWith. Subscribers attach to D for completion and C for failure. Whoever performs the
 * request calls Z or G to raise them, and each raise wraps this request in an ETF<T0>. Handler
 * exceptions are caught here and never reach the caller. Typed reads from Arguments fall back to a
 * supplied default when the key is absent, and for J also when the stored value cannot be cast.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
	internal sealed class JTF<T0, T1> : STF<T0>
    {
        #region Properties

        public T0 ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public object Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }

        public string URL
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        } 
        
        public string OutputPath
        {
            get
            {
                return this.outputPath;
            }
            set
            {
                this.outputPath = value;
            }
        }

        public string FallBackOutputPath
        {
            get
            {
                return this.fallBackOutputPath;
            }
            set
            {
                this.fallBackOutputPath = value;
            }
        }
        
        public KTF<T1> PerformRequestHandler
        {
            get
            {
                return this.performRequestHandler;
            }
            set
            {
                this.performRequestHandler = value;
            }
        }

        public STF<T0> ContinueWith
        {
            get
            {
                return this.continueWith;
            }
            set
            {
                this.continueWith = value;
            }
        }

        public Dictionary<string, object> Arguments
        {
            get
            {
                return this.arguments;
            }
            set
            {
                this.arguments = value;
            }
        }

        public System.Net.WebHeaderCollection WebHeaderCollection 
        {
            get
            {
                return this.webHeaderCollection;
            }
            set
            {
                this.webHeaderCollection = value;
            }
        }

        public bool SaveEncrypted
        {
            get
            {
                return this.saveEncrypted;
            }
            set
            {
                this.saveEncrypted = value;
            }
        }

        public string EncryptionToken
        {
            get
            {
                return this.encryptionToken;
            }
            set
            {
                this.encryptionToken = value;
            }
        } 

        #endregion

        #region Private Fields

        private EventHandler<ETF<T0>> completed;

        private EventHandler<ETF<T0>> failed;

        private T0 id;

        private object result;

        private string url;

        private string outputPath;

        private string fallBackOutputPath;

        private KTF<T1> performRequestHandler;

        private STF<T0> continueWith;

        private Dictionary<string, object> arguments;

        private System.Net.WebHeaderCollection webHeaderCollection;

        private bool saveEncrypted;

        private string encryptionToken;
        #endregion


        public JTF (T0 id, string url, KTF<T1> performRequestHandler, string fileName, string baseDirectory = "")
		{
			ID = id;
			URL = url;
			// With the default empty baseDirectory, Path.Combine returns fileName unchanged: ""
			// and "x.bin" give "x.bin", a path relative to the process working directory.
			OutputPath = System.IO.Path.Combine (baseDirectory, fileName);
			PerformRequestHandler = performRequestHandler;

			// OrdinalIgnoreCase makes "Timeout" and "timeout" the same key for R and J. A
			// dictionary assigned later through the Arguments setter compares keys with whatever
			// comparer it was built with.
			Arguments = new Dictionary<string, object> (StringComparer.OrdinalIgnoreCase);
		}

		#region Events

		/// <summary>
		/// Handlers are added and removed with a compare-exchange retry loop. If another thread
		/// changed the completed field between the read and the swap, the loop retries against the
		/// newer list, so concurrent subscriptions are not lost and no lock is taken.
		/// </summary>
		public event EventHandler<ETF<T0>> D
        {
            add
            {
                EventHandler<ETF<T0>> eventHandler = this.completed;
                EventHandler<ETF<T0>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ETF<T0>> value2 = (EventHandler<ETF<T0>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ETF<T0>>>(ref this.completed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<ETF<T0>> eventHandler = this.completed;
                EventHandler<ETF<T0>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ETF<T0>> value2 = (EventHandler<ETF<T0>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ETF<T0>>>(ref this.completed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Uses the same lock-free pattern as D, over the failed field.
        /// </summary>
        public event EventHandler<ETF<T0>> C
		{
			add
			{
				EventHandler<ETF<T0>> eventHandler = this.failed;
				EventHandler<ETF<T0>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ETF<T0>> value2 = (EventHandler<ETF<T0>>)Delegate.Combine (eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<ETF<T0>>> (ref this.failed, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<ETF<T0>> eventHandler = this.failed;
				EventHandler<ETF<T0>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ETF<T0>> value2 = (EventHandler<ETF<T0>>)Delegate.Remove (eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<ETF<T0>>> (ref this.failed, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Raises D with an ETF whose Exception is null. If a subscriber throws, the subscribers
		/// after it in the multicast list do not run, and the message is passed to IIL.Z instead of
		/// propagating.
		/// </summary>
		public void Z()
		{
			if (this.completed != null)
			{
				try
				{
					this.completed(this, new ETF<T0> (this, null));
				}
				catch (Exception ex)
				{
					IIL.Z (IPC.D(214346), new object[]
					{
						ex.Message
					});
				}
			}
		}

		/// <summary>
		/// Raises C with the given exception, which may itself be null. Subscriber exceptions are
		/// handled the same way as in Z.
		/// </summary>
		public void G(Exception exception)
		{
			if (this.failed != null)
			{
				try
				{
					this.failed(this, new ETF<T0> (this, exception));
				}
				catch (Exception ex)
				{
					IIL.Z (IPC.D(214405), new object[]
					{
						ex.Message
					});
				}
			}
		}

		/// <summary>
		/// Returns defaultValue only when the key is missing. A present key, even one holding null,
		/// is handed to MitaDex.Global.DBBool.
		/// </summary>
		public bool R(string key, bool defaultValue)
		{
			if (this.Arguments.ContainsKey(key))
			{
				return global::MitaDex.Global.DBBool (this.Arguments [key]);
			}
			return defaultValue;
		}

		/// <summary>
		/// The cast is an unbox or reference conversion, not a numeric one. An int stored under a
		/// key and read as J&lt;long&gt; throws InvalidCastException; that is caught, its message
		/// goes to IIL.Z, and defaultValue is returned. A stored null read as a value type also
		/// ends at defaultValue.
		/// </summary>
		public TValue J<TValue>(string key, TValue defaultValue)
		{
			if (this.Arguments.ContainsKey(key))
			{
				try
				{
					return (TValue)this.Arguments [key];
				}
				catch (Exception ex)
				{
					IIL.Z (IPC.D(214346), new object[]
					{
						ex.Message
					});
				}
			}
			return defaultValue;
		}

		#endregion
    }
}
