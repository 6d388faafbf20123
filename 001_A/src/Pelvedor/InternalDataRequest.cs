/*
 * Describes one cache download: the key, the URL, where the file is saved, headers, encryption
 * settings and caller arguments. The cache calls Mark as the request moves through its stages,
 * building a History string for logging. FireCompleted and FireFailed raise the matching events,
 * with handler exceptions logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using MitaDex;

namespace Pelvedor
{
    class InternalDataRequest : ICacheRequest<string>
    {
        /// <summary>
        /// Shared across all instances and starts at -1, so the first request gets RequestID 0.
        /// </summary>
        private static int instances = -1;
        private DateTime _started = DateTime.UtcNow;
        private DateTime _marked = DateTime.UtcNow;

        public InternalDataRequest(string id, string url, string fileName, string directory = "")
        {
            RequestID = ++instances;

            ID = id;
            URL = url;
            Arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            
            // Sets OutputPath and clears FallBackOutputPath, so a new request never looks for a
            // fallback file.
            SetFileName(fileName, directory);
        }

        public void Mark(string action)
        {
            // Each entry records the time since the previous mark, or since construction for the
            // first one; History starts null and the first append turns it into a string.
            History += $"{action}({SharedUtil.DurationSince(_marked)})";
            _marked = DateTime.UtcNow;
        }

        public string History { get; set; }

        public event EventHandler<CacheRequestCompletedEventArgs<string>> RequestCompleted;

        public event EventHandler<CacheRequestCompletedEventArgs<string>> RequestFailed;

        public string ID { get; set; }

        string _url;
        public string URL
        {
            get => _url;
            set
            {
                var url = value.OrWhenNullOrEmpty(string.Empty);
                if (url.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                {
                    // relative! add default scheme
                    Log.TraceWithCategory("web", "Request {1}: url '{0}' has no scheme. Assume http", url, RequestID);                    

                    _url = "http://" + url;
                    return;
                }

                // Other values are stored as given, not the substituted url.
                _url = value;
            }
        }
        public string OutputPath { get; set; }
        public string FallBackOutputPath { get; set; }
        public ICacheRequest<string> ContinueWith { get; set; }
        public Dictionary<string,object> Arguments { get; set; }
        public WebHeaderCollection WebHeaderCollection { get; set; }

        public bool SaveEncrypted { get; set; }

        public string EncryptionToken { get; set; }

        public int RequestID { get; private set; }
        public object Result { get; set; }

        /// <summary>
        /// Changes the filename this request will save to.
        /// </summary>
        /// <param name="fileName">The new filename</param>
        /// <param name="directory">The new directory (relatively to the cache) prepended to the filename</param>
        public void SetFileName(string fileName, string directory = "")
        {
            OutputPath = Path.Combine(directory, fileName);
            // A fallback path set earlier is discarded whenever the file name changes.
            FallBackOutputPath = null;
        }

        /// <summary>
        /// Fires the completed callback for eventual listeners
        /// </summary>
        public void FireCompleted()
        {
            // Marked before the handlers run, so History is updated even when no one listens.
            Mark("complete");
            if (RequestCompleted != null)
            {
                // A throwing handler is logged and swallowed, so the cache can go on notifying the
                // other waiting requests.
                try
                {
                    RequestCompleted(this, new CacheRequestCompletedEventArgs<string>(this, null));
                }
                catch (Exception e)
                {
                    Log.DebugWithCategory("web", "Completed failed: {0} \n{1}", e.Message, e);
                }
            }
        }


        /// <summary>
        /// Fires the failed callback for eventual listeners
        /// </summary>
        /// <param name="ex"></param>
        public void FireFailed(Exception ex)
        {
            Mark("failed");
            if (RequestFailed != null)
            {
                try
                {
                    RequestFailed(this, new CacheRequestCompletedEventArgs<string>(this, ex));
                }
                catch (Exception e)
                {
                    Log.DebugWithCategory("web", "Failed failed: {0} \n{1}", e.Message, e);
                }
            }
        }

        public bool GetArgumentBool(string key, bool defaultValue)
        {
            if (Arguments.ContainsKey(key))
            {
                return MitaDex.Global.DBBool(Arguments[key]);
            }

            return defaultValue;
        }

        public T GetArgument<T>(string key, T defaultValue)
        {
            if (Arguments.ContainsKey(key))
            {
                try
                {
                    // A plain cast: a value boxed as another type, such as an int read as long,
                    // throws and the default is returned.
                    return (T) Arguments[key];
                }
                catch (Exception e)
                {
                    Log.DebugWithCategory("web", "Get argument failed: {0} \n{1}", e.Message, e);
                }
            }

            return defaultValue;
        }
    }

}
