namespace A {
    using System;
    using System.Net.Sockets;
    using System.IO;
    using System.Net;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading;
    using Pelvedor;
    /// <summary>
    /// Provides core generic HttpListener and serving files to requests.
    /// </summary>
    internal sealed class REC {
        // Private

        const int StopDelay = 100;

        public HttpListener Q;
        private int port;
        private string host;
        private IEC processor;
        private bool scanPorts;
        /// <summary>
        /// Keys ignore case and also pass through NormalizePath, which lowercases them.
        /// </summary>
        private Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.InvariantCultureIgnoreCase);
        private Dictionary<string, Func<string, string, byte[]>> handlers = new Dictionary<string, Func<string, string, byte[]>>(StringComparer.InvariantCultureIgnoreCase);
        private List<IEC> controllers = new List<IEC>();
        private string rootFolder;
        private Dictionary<string, string[]> mimeTypes = new Dictionary<string, string[]>() { };
        private int maxAttempts = 100;
        /// <summary>
        /// REC to serve files at particular port.
        /// </summary>
        /// <param name="port">Port to bind to on localhost</param>
        /// <param name="scanPorts">Whether to try the following ports when the port is taken.</param>
        /// <param name="maxAttempts">Number of attempts to start the listener.</param>
        /// <param name="deferStart">Whether to skip starting the listener.</param>
        public REC(int port, bool scanPorts = false, int maxAttempts = 100,bool deferStart = false) {
            this.port = port;
            this.host = null;
            this.scanPorts = scanPorts;
            this.maxAttempts = maxAttempts;
            if (!deferStart)
                D();
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="port">Port to use for localhost</param>
        /// <param name="processor">Action to carry out via REC.ActionProcessor</param>
        /// <param name="scanPorts">Whether to try the following ports when the port is taken.</param>
        public REC(int port, IEC processor, bool scanPorts = false) : this(port, scanPorts) { this.processor = processor; }

        /// <summary>
        /// The default path for files to serve if new file requests.
        /// </summary>
        public string RootFolder { get { return rootFolder; } set { rootFolder = value; } }


        // Private methods
        //
        private string NormalizePath(string path) {
            return (path ?? string.Empty).ToLowerInvariant().Replace(MGB.Q(151995), MGB.Q(87258));
        }
        /// <summary>
        /// A trailing separator is added to the root so that a folder "/a/b" does not accept
        /// "/a/bc/x". GetFullPath resolves ".." before the prefix check.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath) {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(filePath);
            return full.StartsWith(root, StringComparison.Ordinal);
        }
        // Public properties

        /// <summary>
        /// Gets the action processor for this instance of REC.
        /// </summary>
        public IEC ActionProcessor { get { return processor; } }



        /// <summary>
        /// Gets running port for this instance of REC
        /// </summary>
        public int Port {
            get { return port; }
        }

        /// <summary>
        /// If REC.HttpListener is active, this returns true, otherwise false.
        /// </summary>
        public bool IsListening {
            get {
                return Q?.IsListening ?? false;
            }
        }

        // Public methods
        //
        /// <summary>
        /// Restarts the http-so-called-listener (maintains state).
        /// </summary>
        public void U() {
            // Restarting also runs D, which rebuilds the MIME map before starting the listener
            // again.
            ERC.X(MGB.Q(494068), MGB.Q(494087));
            O();
            D();
        }
        /// <summary>
        /// Shuts down the http-so-called-listener, cleans-up instance memory.
        /// </summary>
        public void O() {
            ERC.X(MGB.Q(494068), MGB.Q(494102));
            // Q is cleared before Close, so a pending U callback sees null and returns instead of
            // touching a closing listener.
            if (Q != null) {
                try {
                    HttpListener listener = Q;
                    // endpoint is not ready for new connections
                    Q = null;
                    // two operations here, which we do in the wrong order in an attempt to limit
                    // the amount of time that the endPoint is dead
                    listener.Close();
                    // at this point we have a dead listener in the endPoint
                    listener = null;
                }
                catch { }
                // The pause only happens when a listener was closed, which gives the port time to
                // be released before a restart.
                Thread.Sleep(StopDelay);
            }
        }
        /// <summary>
        /// Adds memory based file to the REC, that has been converted from string to primitive byte[],
        /// and so will resolve quicker when requested from http.
        /// </summary>
        /// <param name="name">File Name</param>
        /// <param name="content">File Contents (primitive)</param>
        public void U(string name, byte[] content) {
            name = NormalizePath(name);
            lock (files) {
                if (files.ContainsKey(name))
                    files[name] = content;
                else
                    files.Add(name, content);
            }
        }
        /// <summary>
        /// Provides a possibility to overrule, or place custom function for delivery of a file under project standard file-name convention.
        /// <remarks>
        /// Otherwize the convention for this code project is that you can place files anywhere in the project but theyre all available
        /// from '/', except for icons who must be placed under /Resources/.../Resources.Mipmap.xyz.
        /// 
        /// So for example you can put your 'video.mp4' anywhere you like in the project, but to actually get it, it must be accessed 
        /// as 'http://localhost:port/video.mp4'
        /// 
        /// HTML resources, such as .HTM.CSS.JS.CSHTML can have more or less any folder-structure you deem neccecary, but if loading
        /// external references, like a Javascript for jQuery, you can always use the default operation without parameters like so: 
        /// '/jquery.js'.
        /// </remarks>
        /// </summary>
        /// <param name="name">File Name</param>
        /// <param name="handler">Function to evaluate against request.</param>
        public void U(string name, Func<string, string, byte[]> handler) {
            if (handler != null) {
                ERC.X(MGB.Q(494068), MGB.Q(494111), name);
                name = NormalizePath(name);
                if (this.handlers.ContainsKey(name))
                    this.handlers[name] = handler;
                else
                    this.handlers.Add(name, handler);
            }
        }
        public void U(string[] names, Func<string, string, byte[]> handler) {
            if (handler != null) {
                if (names != null) {
                    foreach (string name in names)
                        this.U(name, handler);
                }
            }
        }
        public void O(IEC controller) {
        }
        /// <summary>
        /// Removes all REC caches and file mappings (by relative path) to the local file system on this running instance of REC
        /// </summary>
        public void R() {
            files.Clear();
            this.handlers.Clear();
            RootFolder = null;
        }
        /// <summary>
        /// Matched and orders request resource names against predefined 'custom' processing functions.
        /// 
        /// This is used to all files/extensions, that does not match the LocalPath for Content file-mapping model.
        /// </summary>
        /// <param name="path">Requested resource name.</param>
        /// <param name="exactOnly">Whether to match only the full name, without its parent folders.</param>
        /// <returns>Matching processing function, or null.</returns>
        private Func<string, string, byte[]> FindHandler(string path, bool exactOnly = false) {
            if (string.IsNullOrEmpty(path))
                return null;
            char[] separators = new[] { '/', '\\' };
            string key = NormalizePath(path);
            while (!string.IsNullOrEmpty(key)) {
                if (this.handlers.ContainsKey(key))
                    return this.handlers[key];
                if (exactOnly)
                    return null;
                // Walks up to the parent folder on each pass, for example "a/b/c" to "a/b/" to
                // "a/" to "". The search starts at Length - 2 so a trailing separator is skipped.
                int cut = key.Length > 1 ? key.LastIndexOfAny(separators, key.Length - 2) : -1;
                key = key.Remove(cut + 1);
            }
            return null;
        }
        /// <summary>
        /// Http endpoint and controller.
        /// </summary>
        /// <param name="result">Result of the pending context request.</param>
        public void U(IAsyncResult result) {
            if (Q == null)
                return;
            if (!Q.IsListening)
                return;
            string path = string.Empty; HttpListenerContext context = null;
            try {
                // The next accept is queued straight away, so further requests are taken while
                // this one is being served.
                context = Q.EndGetContext(result);
                Q.BeginGetContext(U, null);
            }
            catch (ObjectDisposedException) {
                ERC.CQ(MGB.Q(494152));
                return;
            }
            catch (Exception ex) {
                ERC.X(MGB.Q(494253), new object[] { ex.GetType().Name, ex.ToString() });
                Thread.Sleep(250);
                // Any other accept error restarts the listener after a short pause.
                U();
                return;
            }
            // Paired with P.F in the finally block, so the call runs on every path after the
            // context is obtained.
            P.S(null);
            try {
                path = context.Request.Url.GetComponents(UriComponents.Path, UriFormat.Unescaped);
                ERC.X(MGB.Q(494068), MGB.Q(494389), path);
                // The action processor sees the path first. When it returns true it has handled
                // the response itself.
                if (processor != null && processor.ZQ(path, context))
                    return;
                // The original case is kept for the file system. Lookups use the lowercased form.
                string rawPath = path;
                path = NormalizePath(path);
                byte[] content = null;
                Func<string, string, byte[]> handler = FindHandler(path);
                if (handler != null)
                    content = handler(path, context.Request.Url.GetComponents(UriComponents.Query, UriFormat.Unescaped));
                else if (this.files.ContainsKey(path))
                    content = this.files[path];
                else if (RootFolder != null) {
                    string filePath = Path.Combine(RootFolder, rawPath.Replace(MGB.Q(151995), MGB.Q(87258)));
                    if (IsInsideFolder(RootFolder, filePath) && File.Exists(filePath)) {
                        content = File.ReadAllBytes(filePath);
                        // A file read from disk is cached under its normalized path, so later
                        // changes on disk are not seen until R clears the cache.
                        U(path, content);
                    }
                    else {
                        ERC.QQ(MGB.Q(494408));
                    }
                }
                if (content == null) {
                    context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                    context.Response.OutputStream.Close();
                    context.Response.Close();
                    return;
                }
                // Empty content ends the response with the default status and no body.
                if (content.Length == 0) {
                    context.Response.Close();
                    return;
                }
                if (path.Contains(MGB.Q(494427)) || path == MGB.Q(494436))
                    context.Response.ContentType = MGB.Q(141551);
                string extension = Path.GetExtension(path);
                if (!string.IsNullOrEmpty(extension)) {
                    // The extension is matched without its dot against each entry's list. The
                    // first matching key wins, and this overrides the content type set above.
                    string mimeType = this.mimeTypes.FirstOrDefault(entry => entry.Value.Contains(extension.Substring(1))).Key;
                    if (!string.IsNullOrEmpty(mimeType)) {
                        context.Response.ContentType = mimeType;
                    }
                }
                context.Response.StatusCode = (int)HttpStatusCode.OK;
                context.Response.ContentLength64 = (long)content.Length;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.OutputStream.Close();
            }
            catch (Exception ex) {
                ERC.CQ(ex);
                try {
                    context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                    context.Response.OutputStream.Close();
                }
                catch { }
                Thread.Sleep(25);
            }
            finally {
                // Runs on every path, including the early return after the processor and responses
                // that were already closed.
                context.Response.Close();
                P.F(null);
            }
        }
        /// <summary>
        /// Sets all predictable file extension to mime type mappings
        /// </summary>
        public void D() {
            try {
                // The map is cleared and refilled, so calling D again does not pile up entries. An
                // ArgumentException here skips the listener start completely.
                this.mimeTypes.Clear();
                mimeTypes[MGB.Q(117596)] = MGB.Q(494457).Split(',');
                mimeTypes[MGB.Q(107313)] = MGB.Q(494474).Split(',');
                mimeTypes[MGB.Q(494487)] = MGB.Q(494518).Split(',');
                mimeTypes[MGB.Q(494523)] = MGB.Q(494540).Split(',');
                mimeTypes[MGB.Q(494547)] = MGB.Q(494568).Split(',');
                mimeTypes[MGB.Q(494609)] = MGB.Q(494626).Split(',');
                mimeTypes[MGB.Q(494641)] = MGB.Q(494680).Split(',');
                mimeTypes[MGB.Q(494697)] = MGB.Q(494716).Split(',');
                mimeTypes[MGB.Q(494723)] = MGB.Q(494742).Split(',');
                mimeTypes[MGB.Q(494773)] = MGB.Q(494818).Split(',');
                mimeTypes[MGB.Q(494841)] = MGB.Q(494884).Split(',');
            }
            catch (ArgumentException) {
                ERC.CQ(MGB.Q(494893));
                return;
            }
            StartListener();
        }
        private void StartListener() {
            HttpListener listener = null;
            int initialPort = port;
            // Each failed attempt closes its listener. When scanning, the next port is tried, and
            // the loop stops once the port passes 65535.
            for (int attempt = 1; attempt <= maxAttempts; attempt++) {
                try {
                    listener = new HttpListener();
                    listener.Prefixes.Add(string.Format(MGB.Q(494994), !string.IsNullOrEmpty(host) ? host : MGB.Q(96204), this.port));
                    listener.Start();
                    listener.BeginGetContext(U, null);
                    Q = listener;
                    ERC.X(MGB.Q(494068), MGB.Q(495029), this.port);
                    return;
                }
                catch {
                    // exception is 99% likely to be becasue the listener is already active at the port.
                    // thats ok, because we already have a down pointing at it, and so if we get a down request
                    // we will close old listener and create a new, if the port is still available
                    // or keep going if the port is still used...
                    // so basically you don't have to close() a denied prefix port!
                    if (scanPorts) {
                        ERC.ZQ(MGB.Q(494068), MGB.Q(495102), this.port, attempt);
                        Thread.Sleep(50);
                        // Port moves with the scan. A successful start returns before the restore
                        // below, so Port reports the port actually bound.
                        this.port++;
                    }
                    else {
                        ERC.ZQ(MGB.Q(494068), MGB.Q(495211), Port);
                        Thread.Sleep(250);
                    }
                    if (listener != null)
                        listener.Close();
                    listener = null;
                    // HttpListener doesnt provide anything that can be checked to 
                    // determine that the port is too high or too low
                    if (scanPorts)
                        if (Port > UInt16.MaxValue)
                            break;
                    continue;
                }
            }
            // restore scope
            this.port = initialPort;
        }

        public string O(string fileName) {
            string extension = System.IO.Path.GetExtension(fileName);
            if (!string.IsNullOrEmpty(extension)) {
                string mimeType = this.mimeTypes.FirstOrDefault(entry => entry.Value.Contains(extension.Substring(1))).Key;
                if (!string.IsNullOrEmpty(mimeType)) {
                    return mimeType;
                }
            }
            // Unknown or missing extensions get the type under this key, which is also the first
            // key filled in D.
            return MGB.Q(117596);
        }
    }
}
