/*
 * Holds the settings for one download request and lets callers raise its outcome events. The
 * constructor fixes the identifier, URL, handler and an output path joined from directory and file
 * name, and everything else is set through properties afterwards. Start raises Completed straight
 * away with no exception, and Fail raises Failed with the given one. Each passes a KQX built from
 * this request, so whatever handlers are attached decide what happens next. Arguments is a
 * per-request bag that GetFlag and GetArgument read with fallbacks.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;

    internal sealed class BVI<T0, T1> : Pelvedor.Core.IDownloadRequest<T0>
    {
        private T0 id;
        private object result;
        private string url;
        private string outputPath;
        private string fallBackOutputPath;
        private RVI<T1> performRequestHandler;
        private Pelvedor.Core.IDownloadRequest<T0> continueWith;
        private Dictionary<string, object> arguments;
        private WebHeaderCollection webHeaderCollection;
        private bool saveEncrypted;
        private string encryptionToken;

        public BVI(T0 id, string url, RVI<T1> performRequestHandler, string fileName, string directory = "")
        {
            this.ID = id;
            this.URL = url;
            // With the default empty directory, Path.Combine returns fileName alone, so "a.bin"
            // stays "a.bin"; a null directory or file name makes Path.Combine throw.
            this.OutputPath = Path.Combine(directory, fileName);
            this.PerformRequestHandler = performRequestHandler;
            // Keys are matched without regard to case, so "Retry" and "retry" name one entry; a
            // dictionary assigned later through the setter brings its own comparer.
            this.Arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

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

        public RVI<T1> PerformRequestHandler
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

        public Pelvedor.Core.IDownloadRequest<T0> ContinueWith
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

        public event EventHandler<Pelvedor.Core.KQX<T0>> Completed;

        public event EventHandler<Pelvedor.Core.KQX<T0>> Failed;

        /// <summary>
        /// Does no transfer of its own: raising Completed with a null exception is its only work.
        /// An exception thrown by a handler is caught and its message passed to ZZH.H, so it never
        /// reaches the caller.
        /// </summary>
        public void Start()
        {
            if (this.Completed != null)
            {
                try
                {
                    this.Completed((object) this, new Pelvedor.Core.KQX<T0>(this, null));
                }
                catch (Exception ex)
                {
                    ZZH.H(ZCM.D(216525), new object[] { ex.Message });
                }
            }
        }

        /// <summary>
        /// Raises the failure event carrying the given exception; handler errors are logged and
        /// swallowed as in Start.
        /// </summary>
        public void Fail(Exception exception)
        {
            if (this.Failed != null)
            {
                try
                {
                    this.Failed((object) this, new Pelvedor.Core.KQX<T0>(this, exception));
                }
                catch (Exception ex)
                {
                    ZZH.H(ZCM.D(216584), new object[] { ex.Message });
                }
            }
        }

        /// <summary>
        /// Returns defaultValue only when the key is absent; a present key, even one holding null,
        /// is turned into a bool by IMH.I.
        /// </summary>
        public bool GetFlag(string key, bool defaultValue)
        {
            if (this.Arguments.ContainsKey(key))
            {
                object value = this.Arguments[key];
                return IMH.I(value);
            }
            return defaultValue;
        }

        /// <summary>
        /// Reads an argument by unboxing or casting it to T. When the stored object is not a T, or
        /// is null and T is a value type, the cast throws, the message goes to ZZH.H and
        /// defaultValue is returned instead. Example: a stored int 5 read as long yields
        /// defaultValue, because a boxed int cannot be unboxed as long.
        /// </summary>
        public T GetArgument<T>(string key, T defaultValue)
        {
            if (this.Arguments.ContainsKey(key))
            {
                try
                {
                    return (T) this.Arguments[key];
                }
                catch (Exception ex)
                {
                    ZZH.H(ZCM.D(216525), new object[] { ex.Message });
                }
            }
            return defaultValue;
        }
    }
}
