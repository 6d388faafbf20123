/*
 * Holds one request's settings (ID, URL, output path, handler, arguments, headers and encryption
 * flags) and lets callers signal its outcome through two events. Z raises H with no exception, and
 * HE raises O carrying one. In both, an exception thrown by a subscriber is caught and its message
 * passed to QXL.HE, so it does not reach the caller. EE and LE read typed values from Arguments
 * and fall back to the given default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace A
{
	internal sealed class BJE<T0, T1> : CJE<T0>
	{
		private T0 id;

		private object result;

		private string url;

		private string outputPath;

		private string fallBackOutputPath;

		private PJE<T1> performRequestHandler;

		private CJE<T0> continueWith;

		private Dictionary<string, object> arguments;

		private WebHeaderCollection headers;

		private bool saveEncrypted;

		private string encryptionToken;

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

		public PJE<T1> PerformRequestHandler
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

		public CJE<T0> ContinueWith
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

		public WebHeaderCollection WebHeaderCollection
		{
			get
			{
				return this.headers;
			}
			set
			{
				this.headers = value;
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

		public event EventHandler<DJE<T0>> H;

		public event EventHandler<DJE<T0>> O;

		public BJE(T0 id, string url, PJE<T1> performRequestHandler, string fileName, string baseDirectory = "")
		{
			this.ID = id;
			this.URL = url;
			// With the default empty base directory, Path.Combine returns fileName unchanged, e.g.
			// "a.jpg"; a rooted fileName also replaces the base.
			this.OutputPath = Path.Combine(baseDirectory, fileName);
			this.PerformRequestHandler = performRequestHandler;
			// Keys compare ordinally and ignore case, so EE and LE find "Width" when it was stored
			// as "width".
			this.Arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		}

		public void Z()
		{
			if (this.H != null)
			{
				try
				{
					this.H(this, new DJE<T0>(this, null));
				}
				catch (Exception ex)
				{
					QXL.HE(GPO.O(220085), new object[]
					{
						ex.Message
					});
				}
			}
		}

		public void HE(Exception exception)
		{
			if (this.O != null)
			{
				try
				{
					this.O(this, new DJE<T0>(this, exception));
				}
				catch (Exception ex)
				{
					QXL.HE(GPO.O(220144), new object[]
					{
						ex.Message
					});
				}
			}
		}

		public bool EE(string key, bool defaultValue)
		{
			if (this.Arguments.ContainsKey(key))
			{
				// A present value is converted by the global DBBool helper; a missing key returns
				// defaultValue without any conversion.
				return global::MitaDex.Global.DBBool(this.Arguments[key]);
			}
			return defaultValue;
		}

		public TValue LE<TValue>(string key, TValue defaultValue)
		{
			if (!this.Arguments.ContainsKey(key))
			{
				return defaultValue;
			}
			try
			{
				// A stored value of another type, or null when TValue is a value type, makes this
				// cast throw; the catch reports the message and defaultValue is returned instead.
				return (TValue)this.Arguments[key];
			}
			catch (Exception ex)
			{
				QXL.HE(GPO.O(220085), new object[]
				{
					ex.Message
				});
			}
			return defaultValue;
		}
	}
}
