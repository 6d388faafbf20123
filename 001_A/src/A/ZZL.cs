/*
 * Runs a small HTTP server on HttpListener. Unless deferStart is set, the constructor calls H,
 * which loads the extension-to-content-type table and starts listening, moving to higher ports on
 * failure when autoIncrementPort is set. Each request callback re-arms BeginGetContext first. It
 * then tries the command handler, registered path callbacks, static content and finally a file
 * under RootFolder, which is cached as static content.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace A {
	class ZZL {
		/// <summary>
		/// Null while stopped. G clears it before closing, so a pending callback sees null and
		/// returns early.
		/// </summary>
		public HttpListener Q;
		int port;
		string host;
		Pelvedor.IWebCommandHandler handler;
		const int StopDelay = 100;
		bool autoIncrementPort;
		string rootFolder;
		int maxAttempts = 100;
		/// <summary>
		/// deferStart lets callers register content or adjust settings before calling H themselves.
		/// </summary>
		public ZZL(int port, bool autoIncrementPort = false, int maxAttempts = 100, bool deferStart = false) {
			this.port = port;
			this.host = null;
			this.autoIncrementPort = autoIncrementPort;
			this.maxAttempts = maxAttempts;
			if (!deferStart)
				H();
		}
		public ZZL(int port, Pelvedor.IWebCommandHandler handler, bool autoIncrementPort = false) :
			this(port, autoIncrementPort, 100, false) {
			this.handler = handler;
		}
		public string RootFolder { get { return this.rootFolder; } set { this.rootFolder = value; } }
		public Pelvedor.IWebCommandHandler Handler { get { return this.handler; } }
		public int Port { get { return this.port; } }
		public Boolean IsListening { get {
				if (this.Q != null)
					return this.Q.IsListening;
				return false;
			}  }
		/// <summary>
		/// Restarts by stopping, then rebuilding the table and listening again on the current port,
		/// which may already have been incremented.
		/// </summary>
		public void Z() {
			YK.U(OJK.N(125145), OJK.N(125164));
			G();
			H();
		}
		public void G() {
			YK.U(OJK.N(125145), OJK.N(125179));
			if (this.Q != null) {
				try {
					HttpListener listener = this.Q;
					Q = null;
					listener.Close();
				}
				catch { }
				Thread.Sleep(StopDelay);
			}
		}
		String NormalizePath(String path) {
			return (path ?? string.Empty).ToLowerInvariant().Replace(OJK.N(91264), OJK.N(25964));
		}
		public void Z(String path, Byte[] content) {
			String key = this.NormalizePath(path);
			if (this.staticContent.ContainsKey(key))
				this.staticContent[key] = content;
			else
				this.staticContent.Add(key, content);
		}
		public void Z(String path, Func<String, String, Byte[]> callback) {
			if (callback == null)
				return;
			YK.U(OJK.N(125145), OJK.N(125188), path);
			String key = this.NormalizePath(path);
			if (this.pathHandlers.ContainsKey(key))
				this.pathHandlers[key] = callback;
			else
				this.pathHandlers.Add(key, callback);
		}
		public void Z(String[] paths, Func<String, String, Byte[]> callback) {
			if (callback == null)
				return;
			if (paths == null)
				return;
			foreach (String path in paths)
				this.Z(path, callback);
		}
		public void G(Pelvedor.IWebCommandHandler handler) {
		}
		/// <summary>
		/// Clears content, callbacks and the root folder; the content-type table and the listener
		/// are left as they are.
		/// </summary>
		public void U() {
			this.staticContent.Clear();
			this.pathHandlers.Clear();
			RootFolder = null;
		}
		Dictionary<String, Byte[]> staticContent = new Dictionary<String, Byte[]>((IEqualityComparer<String>)StringComparer.InvariantCultureIgnoreCase);
		private Dictionary<String, Func<String, String, Byte[]>> pathHandlers = new Dictionary<String, Func<String, String, Byte[]>>((IEqualityComparer<String>)StringComparer.InvariantCultureIgnoreCase);
		private Dictionary<String, String[]> mimeTypes = new Dictionary<String, String[]>();
		/// <summary>
		/// Looks for a callback at the normalized path, then at each shorter parent ending in a
		/// separator, so one callback can serve a whole subtree. LastIndexOfAny starts at the
		/// second-to-last character, which skips a trailing separator, and Remove keeps the
		/// separator it finds. For a/b/c the keys tried are a/b/c, a/b/ and a/, then the string
		/// empties. exactOnly limits this to the first lookup.
		/// </summary>
		private Func<String, String, Byte[]> FindHandler(String path, Boolean exactOnly = false) {
			if (String.IsNullOrEmpty(path))
				return null;
			Char[] chArray = new Char[2] {'\\', '/'};
			String str = this.NormalizePath(path);
			while (!String.IsNullOrEmpty(str)) {
				if (this.pathHandlers.ContainsKey(str))
					return this.pathHandlers[str];
				if (exactOnly)
					return null;
				str = str.Remove(str.LastIndexOfAny(chArray, str.Length - 2) + 1);
			}
			return null;
		}
		public void Z(IAsyncResult result) {
			if (this.Q == null)
				return;
			if (!this.Q.IsListening)
				return;
			String path = String.Empty;
			HttpListenerContext httpListenerContext = null;
			try {
				httpListenerContext = this.Q.EndGetContext(result);
				// Re-arming right after EndGetContext lets the listener accept the next request
				// while this one is processed.
				this.Q.BeginGetContext(new AsyncCallback(this.Z), null);
			}
			catch (ObjectDisposedException) {
				YK.QL(OJK.N(125229));
				return;
			}
			catch (Exception ex1) {
				YK.U(OJK.N(125330), ex1.GetType().Name, ex1.ToString());
				// Any accept failure other than disposal waits 250 ms and restarts the listener
				// through Z().
				Thread.Sleep(250);
				Z();
				return;
			}
			P.S(null);
			try {
				path = httpListenerContext.Request.Url.GetComponents(UriComponents.Path, UriFormat.Unescaped);
				YK.U(OJK.N(125145), OJK.N(125466), path);
				if (this.handler != null) {
					// A handler that returns true has written its own response; the finally block
					// still closes it.
					if (this.handler.HandleCommand(path, httpListenerContext))
						return;
				}
				// The unnormalized path keeps its original case for the file system lookup under
				// RootFolder.
				String requestPath = path;
				path = this.NormalizePath(path);
				Byte[] buffer = null;
				Func<String, String, Byte[]> func = this.FindHandler(path, false);
				if (func != null) {
					buffer = func(path, httpListenerContext.Request.Url.GetComponents(UriComponents.Query, UriFormat.Unescaped));
				} else {
					if (this.staticContent.ContainsKey(path)) {
						buffer = this.staticContent[path];
					} else {
						if (RootFolder != null) {
							String filePath = ResolveUnderRoot(RootFolder, requestPath.Replace(OJK.N(91264), OJK.N(25964)));
							if (filePath != null && File.Exists(filePath)) {
								buffer = File.ReadAllBytes(filePath);
								// The file is cached as static content under the normalized path.
								// Later changes on disk are not served until the entry is replaced
								// or U clears it.
								Z(path, buffer);
							}
						}
					}
				}
				// No content gives 404. An empty array closes the response with the default status
				// and no body.
				if (buffer == null) {
					httpListenerContext.Response.StatusCode = 404;
					httpListenerContext.Response.OutputStream.Close();
					httpListenerContext.Response.Close();
					return;
				}
				if (buffer.Length == 0) {
					httpListenerContext.Response.Close();
					return;
				}
				if (path.Contains(OJK.N(125485)) || path == OJK.N(125494))
					httpListenerContext.Response.ContentType = OJK.N(125515);
				// The content type becomes the first table key whose extension list holds the
				// extension without its dot. A match overrides the type set just above; with no
				// match, that type is kept.
				String extension = Path.GetExtension(path);
				if (!String.IsNullOrEmpty(extension)) {
					String key = this.mimeTypes
						.FirstOrDefault<KeyValuePair<String, String[]>>(entry => entry.Value.Contains<String>(extension.Substring(1))).Key;
					if (!String.IsNullOrEmpty(key))
						httpListenerContext.Response.ContentType = key;
				}
				httpListenerContext.Response.StatusCode = 200;
				httpListenerContext.Response.ContentLength64 = buffer.Length;
				httpListenerContext.Response.OutputStream.Write(buffer, 0, buffer.Length);
				httpListenerContext.Response.OutputStream.Close();
			}
			catch (Exception ex2) {
				Logger.Info(ex2);
				httpListenerContext.Response.StatusCode = 404;
				httpListenerContext.Response.OutputStream.Close();
				Thread.Sleep(25);
			}
			finally {
				httpListenerContext.Response.Close();
				P.F(null);
			}
		}
		/// <summary>
		/// Resolves a request path under the root and returns null when the result leaves it, using
		/// the same trailing-separator prefix test as QGL's entry check. An empty root means the
		/// current directory.
		/// </summary>
		private static String ResolveUnderRoot(String root, String relativePath) {
			String basePath = Path.GetFullPath(String.IsNullOrEmpty(root) ? "." : root);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
				basePath += Path.DirectorySeparatorChar;
			String fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath ?? String.Empty));
			return fullPath.StartsWith(basePath, StringComparison.Ordinal) ? fullPath : null;
		}
		/// <summary>
		/// Rebuilds the table on every call, keyed by content type, with comma-separated extension
		/// lists. An ArgumentException here returns without starting the listener.
		/// </summary>
		public void H() {
			try {
				this.mimeTypes.Clear();
				this.mimeTypes[OJK.N(30681)] = OJK.N(125534).Split(',');
				this.mimeTypes[OJK.N(25016)] = OJK.N(125551).Split(',');
				this.mimeTypes[OJK.N(125564)] = OJK.N(125595).Split(',');
				this.mimeTypes[OJK.N(125600)] = OJK.N(125617).Split(',');
				this.mimeTypes[OJK.N(125624)] = OJK.N(125645).Split(',');
				this.mimeTypes[OJK.N(125686)] = OJK.N(125703).Split(',');
				this.mimeTypes[OJK.N(125718)] = OJK.N(125757).Split(',');
				this.mimeTypes[OJK.N(125774)] = OJK.N(125793).Split(',');
				this.mimeTypes[OJK.N(125800)] = OJK.N(125819).Split(',');
				this.mimeTypes[OJK.N(125850)] = OJK.N(125895).Split(',');
				this.mimeTypes[OJK.N(125918)] = OJK.N(125961).Split(',');
			}
			catch (ArgumentException) {
				YK.QL(OJK.N(125970));
				return;
			}
			this.StartListener();
		}
		/// <summary>
		/// Each attempt builds a fresh listener for the host, or a fallback when host is empty, and
		/// the current port. With autoIncrementPort, a failure waits 50 ms and tries the next port,
		/// so if 8080 is busy and 8081 free, Port ends as 8081. Otherwise it waits 250 ms and
		/// retries the same port. If every attempt fails, the port returns to its initial value and
		/// Q is left unchanged.
		/// </summary>
		void StartListener() {
			HttpListener httpListener = null;
			Int32 initialPort = this.port;
			for (Int32 attempt = 1; attempt <= this.maxAttempts; ++attempt) {
				try {
					httpListener = new HttpListener();
					httpListener.Prefixes.Add(String.Format(OJK.N(126071), String.IsNullOrEmpty(this.host) ? OJK.N(23564) : this.host, this.port));
					httpListener.Start();
					httpListener.BeginGetContext(new AsyncCallback(this.Z), null);
					this.Q = httpListener;
					YK.U(OJK.N(125145), OJK.N(126106), this.port);
					return;
				}
				catch {
					if (this.autoIncrementPort) {
						YK.H(OJK.N(125145), OJK.N(126179), this.port, attempt);
						Thread.Sleep(50);
						++this.port;
					} else {
						YK.H(OJK.N(125145), OJK.N(126288), this.Port);
						Thread.Sleep(250);
					}
					if (httpListener != null)
						httpListener.Close();
					httpListener = null;
					if (this.autoIncrementPort) {
						if (this.Port > 65535)
							break;
					}
				}
			}
			this.port = initialPort;
		}
		/// <summary>
		/// Uses the same table lookup as responses, and falls back to the table's first key when
		/// the name has no listed extension.
		/// </summary>
		public String G(String fileName) {
			String extension = Path.GetExtension(fileName);
			if (!String.IsNullOrEmpty(extension)) {
				String key = this.mimeTypes
					.FirstOrDefault<KeyValuePair<String, String[]>>(entry => entry.Value.Contains<String>(extension.Substring(1))).Key;
				if (!String.IsNullOrEmpty(key))
					return key;
			}
			return OJK.N(30681);
		}
	}
}
