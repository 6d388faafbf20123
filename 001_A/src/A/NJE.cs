/*
 * A string-keyed request that adds a process-wide sequential RequestID and a URL setter that
 * rewrites one prefix. The constructor assigns RequestID before URL so the rewrite report names
 * the right request, then builds Arguments and calls OE for the output path. Z and HE raise H and
 * O. HE first reports the request ID, URL and formatted exception to QXL.Z, and subscriber
 * exceptions in either method are caught and passed to QXL.G together with the exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace A
{
	internal class NJE : CJE<string>
	{
		/// <summary>
		/// Starts at -1 so the first request gets ID 0, the second 1, and so on.
		/// </summary>
		private static int lastRequestId = -1;

		private string id;

		private string url;

		private string outputPath;

		private string fallBackOutputPath;

		private CJE<string> continueWith;

		private Dictionary<string, object> arguments;

		private WebHeaderCollection headers;

		private bool saveEncrypted;

		private string encryptionToken;

		private int requestId;

		private object result;

		public string ID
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

		public string URL
		{
			get
			{
				return this.url;
			}
			set
			{
				// Only the normalized string is checked and stored on a match; a value that does
				// not match is stored exactly as given, not normalized.
				string normalized = RCL.H(value, string.Empty);
				if (normalized.StartsWith(GPO.O(220406), StringComparison.OrdinalIgnoreCase))
				{
					QXL.Z(GPO.O(220415), GPO.O(220422), new object[]
					{
						normalized,
						this.RequestID
					});
					// The matched URL is prefixed, not replaced: the stored value is the fixed
					// prefix followed by the whole normalized string.
					this.url = GPO.O(92486) + normalized;
					return;
				}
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

		public CJE<string> ContinueWith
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

		public int RequestID
		{
			get
			{
				return this.requestId;
			}
			private set
			{
				this.requestId = value;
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

		public void OE(string fileName, string baseDirectory = "")
		{
			this.OutputPath = Path.Combine(baseDirectory, fileName);
			// Resetting the fallback keeps a path from an earlier setup from outliving a new
			// output path.
			this.FallBackOutputPath = null;
		}

		public event EventHandler<DJE<string>> H;

		public event EventHandler<DJE<string>> O;

		public NJE(string id, string url, string fileName, string baseDirectory = "")
		{
			this.RequestID = (NJE.lastRequestId = NJE.lastRequestId + 1);
			this.ID = id;
			this.URL = url;
			this.Arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			this.OE(fileName, baseDirectory);
		}

		public void Z()
		{
			if (this.H != null)
			{
				try
				{
					this.H(this, new DJE<string>(this, null));
				}
				catch (Exception ex)
				{
					QXL.G(GPO.O(220415), GPO.O(220521), new object[]
					{
						ex.Message,
						ex
					});
				}
			}
		}

		public void HE(Exception exception)
		{
			QXL.Z(GPO.O(220574), GPO.O(220581), new object[]
			{
				this.RequestID,
				this.url,
				TCL.H(exception)
			});
			if (this.O != null)
			{
				try
				{
					this.O(this, new DJE<string>(this, exception));
				}
				catch (Exception ex)
				{
					QXL.G(GPO.O(220415), GPO.O(220640), new object[]
					{
						ex.Message,
						ex
					});
				}
			}
		}

		public bool EE(string key, bool defaultValue)
		{
			if (this.Arguments.ContainsKey(key))
			{
				// A present value is converted by GOL.U; a missing key skips conversion and
				// returns defaultValue.
				return GOL.U(this.Arguments[key]);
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
				// A mismatched type, or null when TValue is a value type, throws here; the failure
				// goes to QXL.G and defaultValue is returned.
				return (TValue)this.Arguments[key];
			}
			catch (Exception ex)
			{
				QXL.G(GPO.O(220415), GPO.O(220687), new object[]
				{
					ex.Message,
					ex
				});
			}
			return defaultValue;
		}
	}
}
