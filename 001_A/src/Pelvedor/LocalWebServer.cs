/*
 * Serves HTTP requests on a local port from several sources, tried in order: an optional command
 * handler, handler functions matched by path prefix, byte arrays held in memory, and files under
 * RootFolder, which are copied into memory when first read. StartListener binds an HttpListener,
 * retrying the same or following ports, and queues HandleRequest as its callback. Each callback
 * accepts one request and queues the next before answering. Stop clears the listener field before
 * closing it, which is how a pending callback knows to quit. Restart is Stop followed by
 * Initialize.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using System.Net;
	using System.Threading;

	internal class LocalWebServer
	{
		public HttpListener listener;
		private int port;
		/// <summary>
		/// Left null by the constructor and set nowhere else here, so StartListener binds every
		/// host name with "*".
		/// </summary>
		private string ip;
		public string RootFolder { get; set; }

		private IWebCommandHandler commandHandler;
		public IWebCommandHandler CommandHandler { get { return this.commandHandler; } }
		public int Port { get { return port; } }
		public bool IsRunning { get { return this.listener != null && this.listener.IsListening; } }

		/// <summary>
		/// In-memory files keyed by CreateKey output, with a case-insensitive comparer. Access is
		/// guarded by locking the dictionary itself, because HandleRequest reads it from listener
		/// callbacks.
		/// </summary>
		private Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Handler functions by lowercased path; FindHandler matches a request to the longest
		/// registered prefix that ends at a slash.
		/// </summary>
		private Dictionary<string, Func<string, string, byte[]>> handlers = new Dictionary<string, Func<string, string, byte[]>>(StringComparer.InvariantCultureIgnoreCase);

		private List<IWebCommandHandler> libraries = new List<IWebCommandHandler>();
		private Dictionary<string, string[]> mimetypes = new Dictionary<string, string[]>();

		private const int MAXTRIES = 100;
		private int maxTries = MAXTRIES;
		private bool useDynamicPort;

		/// <summary>
		/// With manual set, the listener is not started, and the caller must call Initialize or
		/// Restart before any request is served.
		/// </summary>
		public LocalWebServer(int port, bool useDynamicPort = false, int maxTries = MAXTRIES, bool manual = false)
		{
			this.port = port;
			this.ip = null;
			this.useDynamicPort = useDynamicPort;
			this.maxTries = maxTries;
			if (!manual)
			{
				this.Initialize();
			}
		}

		public LocalWebServer(int port, IWebCommandHandler commandHandler, bool useDynamicPort = false)
			: this(port, useDynamicPort, MAXTRIES)
		{
			// Consulted first in HandleRequest; when it returns true, the request counts as
			// answered and no other source is tried.
			this.commandHandler = commandHandler;
		}

		public void Restart()
		{
			Log.TraceWithCategory("WebServer", "Restart");
			this.Stop();
			this.Initialize();
		}

		public void Stop()
		{
			Log.TraceWithCategory("WebServer", "Stop");
			if (this.listener != null)
			{
				try
				{
					var lst = this.listener;
					// The field is nulled before Close so that a HandleRequest callback fired by
					// the close sees null and returns at once.
					this.listener = null;
					lst.Close();
				}
				catch
                {
                }
				Thread.Sleep(LocalWebServer.MAXTRIES);
			}
		}

		private string CreateKey(string filename)
		{
			// Lowercases the name and turns backslashes into slashes, so "Web\Index.HTML" and
			// "web/index.html" give the same key; null gives the empty string.
			return (filename ?? String.Empty).ToLowerInvariant().Replace("\\", "/");
		}

		private bool TryGetFile(string key, out byte[] data)
		{
			lock (files)
			{
				return files.TryGetValue(key, out data);
			}
		}

		public void Add(string filename, byte[] filedata)
		{
			string key = CreateKey(filename);
			if (String.IsNullOrEmpty(key) || filedata == null || filedata.Length < 1)
			{
				Log.TraceWithCategory("WebServer", String.Format("Skip add {0}, invalid data({1} bytes", filename, filedata == null ? (int?)null : filedata.Length));
				return;
			}

			lock (files)
			{
				if (files.ContainsKey(key))
				{
					files[key] = filedata;
					return;
				}

				files.Add(key, filedata);
			}
		}

		public void Add(string filename, Func<string, string, byte[]> handler)
		{
			if (handler != null)
			{
				Log.TraceWithCategory("WebServer", "Adding handler '{0}'", filename);
				string key = CreateKey(filename);
				if (String.IsNullOrEmpty(key) || handler == null)
				{
					Log.TraceWithCategory("WebServer", "Invalid handler or filemount");
					return;
				}

				if (handlers.ContainsKey(key))
				{
					handlers[key] = handler;
					return;
				}

				handlers.Add(key, handler);
			}
		}

		public void Add(string[] endpoints, Func<string, string, byte[]> handler)
		{
			if (handler != null && endpoints != null)
				foreach (var endpoint in endpoints)
					Add(endpoint, handler);
		}

		public void Add(IWebCommandHandler handler)
		{
		}

		public void Clear()
		{
			lock (files) files.Clear();
			handlers.Clear();
			RootFolder = null;
		}

		/// <summary>
		/// Tries the full key, then cuts it back to each shorter prefix ending in a slash until one
		/// matches. For example, "api/user/5" tries "api/user/5", then "api/user/", then "api/",
		/// and stops at the empty string. The search starts at Length-2, so a trailing slash is
		/// skipped. With exactMatch, only the full key is tried.
		/// </summary>
		private Func<string, string, byte[]> FindHandler(string command, bool exactMatch = false)
		{
			if (String.IsNullOrEmpty(command))
			{
				return null;
			}
			char[] splitter = new char[] { '\\', '/' };
			string key = CreateKey(command);
			while (!string.IsNullOrEmpty(key))
			{
				if (handlers.ContainsKey(key))
				{
					return handlers[key];
				}

				if (exactMatch)
					return null;

				key = key.Remove(key.LastIndexOfAny(splitter, key.Length - 2) + 1);
			}

			return null;
		}


		/// <summary>
		///  Loopkup and handle the request that triggered this callback
		/// </summary>
		/// <param name="result"></param>
		public void HandleRequest(IAsyncResult result)
		{
			if (listener == null) return; // dispose called
			if (listener.IsListening == false) return;

			string command = string.Empty;
			HttpListenerContext context = null;

			try
			{
				context = listener.EndGetContext(result);
				// The next request is queued before this one is answered, so several requests can
				// be in progress on separate callbacks.
				listener.BeginGetContext(this.HandleRequest, null);
			}
            catch (ObjectDisposedException)
            {
                // EndGetContext on a closed listener lands here, and this callback ends without
                // restarting.
                Log.Info("Listener killed during request, Stop this instance");
                return;
            }
            catch (Exception exc)
            {
				// Any other failure to accept or queue rebinds the listener through Restart after
				// a 250 ms pause.
				Log.Warning("Could not start next request({0}). Wait 250ms and restart. err: {1}", exc.GetType().Name, exc.ToString());
				Thread.Sleep(250);
				this.Restart();
				return;
            }

			P.S();
            try
			{
				command = context.Request.Url.GetComponents(UriComponents.Path, UriFormat.Unescaped);
				Log.TraceWithCategory("WebServer", "Req: {0}.", command);

				if (commandHandler != null && commandHandler.HandleCommand(command, context)) return;

				string orgcommand = command;
				// The original casing is kept in orgcommand for the disk lookup, since file names
				// on disk may be case-sensitive, while handler and memory lookups use the
				// lowercased key.
				command = CreateKey(command);

				// Send back a response
				byte[] buffer = null;

				var handler = FindHandler(command);
				if (handler != null)
				{
					// Use handler to mount this command
					buffer = handler(command, context.Request.Url.GetComponents(UriComponents.Query, UriFormat.Unescaped));
				}

				else if (TryGetFile(command, out buffer))
				{
					// Get file from filemount
				}

				else if (this.RootFolder != null)
				{
					// Get it from disk!
					var path = Path.Combine(this.RootFolder, orgcommand.Replace("\\", "/"));
					// IsInsideFolder rejects paths that resolve outside RootFolder, such as ones
					// with ".." segments, before any file is read.
					if (IsInsideFolder(this.RootFolder, path) && File.Exists(path))
					{
						buffer = File.ReadAllBytes(path);
						this.Add(command, buffer); // Want to make sure a posted alert wont trigger from FileSystemwatcher, caching takes longer before it is reached
					}
				}

				if (buffer == null)
				{
					context.Response.StatusCode = 404;
					context.Response.OutputStream.Close();
					context.Response.Close();
					return;
				}

				// An empty result closes the response with no body and no explicit status, so the
				// client gets the listener's default status code.
				if (buffer.Length == 0)
				{
					context.Response.Close();
					return;
				}

				// A name containing "icon", or exactly "screenshot", is sent as PNG unless the
				// extension lookup below finds a type and replaces it.
				if (command.Contains("icon") || command == "screenshot") context.Response.ContentType = "image/png"; //IMAGES BREAK FIX

				var extension = Path.GetExtension(command);
				if (!string.IsNullOrEmpty(extension))
				{
					// Takes the first MIME type whose list holds the extension without its dot;
					// "site/style.css" gives "css" and so text/css. An unknown extension gives a
					// null key and leaves ContentType unchanged.
					var mimeType = mimetypes.FirstOrDefault(kvp => kvp.Value.Contains(extension.Substring(1))).Key;
					if (!string.IsNullOrEmpty(mimeType))
					{
						context.Response.ContentType = mimeType;
					}
				}

				// Probably a file or no handler
				context.Response.StatusCode = 200;
				context.Response.ContentLength64 = buffer.Length;
				context.Response.OutputStream.Write(buffer, 0, buffer.Length);
				context.Response.OutputStream.Close();
				return;
			}

			catch (Exception exc)
			{
				// A failure while answering is logged and a 404 is attempted, with any error from
				// that ignored; the finally block closes the response either way.
				Log.Info(exc);
				try
				{
					context.Response.StatusCode = 404;
					context.Response.OutputStream.Close();
				}
				catch { }
				Thread.Sleep(25);
			}
			finally
			{
				context.Response.Close();
				P.F();
			}
		}

		public void Initialize()
		{
			try
			{
				// Cleared first because Restart runs Initialize again on the same instance.
				mimetypes.Clear();
				mimetypes["text/html"] = "htm,html".Split(',');
				mimetypes["text/plain"] = "txt,me".Split(',');
				mimetypes["text/javascript"] = "js".Split(',');
				mimetypes["text/css"] = "css".Split(',');
				mimetypes["image/jpeg"] = "jpg,jpeg,png,gif,bmp".Split(',');
				mimetypes["text/xml"] = "xml,xsl".Split(',');
				mimetypes["text/cache-manifest"] = "manifest".Split(',');
				mimetypes["audio/wav"] = "wav".Split(',');
				mimetypes["audio/mp3"] = "mp3,mp4,avi,mpg".Split(','); // NOTE! Probably wrong for mp4/avi/mpg
                mimetypes["application/x-font-ttf"] = "ttf,eot,otf".Split(',');
                mimetypes["application/font-woff"] = "woff".Split(',');
            }
            catch (ArgumentException)
            {
                Log.Info("Mime dictionary error. Duplicate initialize. Abort");
                return;
            }
            this.StartListener();
        }

        // http://stackoverflow.com/questions/1923988/how-to-create-a-simple-http-web-server-in-c-sharp-and-include-https-support
        private void StartListener()
		{
			HttpListener lsnr = null;
			int startPort = port;
			for (int i = 1; i <= maxTries; ++i)
			{
				try
				{
					lsnr = new HttpListener();
					lsnr.Prefixes.Add(string.Format("http://{0}:{1:D}/", string.IsNullOrEmpty(ip) ? "*" : ip, port));
					lsnr.Start();
					lsnr.BeginGetContext(this.HandleRequest, null);
					this.listener = lsnr;
					Log.TraceWithCategory("WebServer", "Local webserver started on port {0}.", port);
					break;
				}
				catch
				{
					if (this.useDynamicPort)
					{
						Log.InfoWithCategory("WebServer", "Could not get port {0} on attempt {1} [retry in 50ms].", port, i);
						Thread.Sleep(50);
						// With dynamic ports, each failure moves to the next port after 50 ms;
						// without them, the same port is retried after 250 ms. For example, if
						// 8080 is taken and 8081 is free, the listener ends up on 8081 and Port
						// reports 8081.
						port++;
					}
					else
					{
						Log.InfoWithCategory("WebServer", "Could not get port: {0} [retry in 250ms]", Port);
						Thread.Sleep(250);
					}

					if (lsnr != null)
						lsnr.Close();
					lsnr = null;

					if (this.useDynamicPort && Port > 65535)
						break;
				}
			}
			// If every attempt failed, the listener field is not assigned and Port goes back to
			// the requested number.
			if (lsnr == null) port = startPort;
		}

		private static bool IsInsideFolder(string root, string path)
		{
			// The root gets exactly one trailing separator, so a sibling such as /srv/web2 does
			// not pass as inside /srv/web. An empty root means the current directory, and the
			// comparison is ordinal, so casing must match.
			var rootPath = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(rootPath, StringComparison.Ordinal);
		}

		public string DetermineMimeType(string path)
		{
			var extension = Path.GetExtension(path);
			if (!string.IsNullOrEmpty(extension))
			{
				var mimeType = mimetypes.FirstOrDefault(kvp => kvp.Value.Contains(extension.Substring(1))).Key;
				if (!string.IsNullOrEmpty(mimeType))
				{
					return mimeType;
				}
			}
			return "text/html";
		}
	}

}
