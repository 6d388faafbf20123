/*
 * Serves remote commands and HTTP requests from a designer or viewer: it navigates the running
 * app, reloads or starts apps, captures and serves screenshots, applies live style and tree edits,
 * and forwards input events to a host. Most WebMethod entry points take a commandId first and pass
 * it through AllowedToExecute, which drops stale or repeated commands under a lock. Many of them
 * also call ForCurrentApp, so commands aimed at another app are ignored. Replies go out over an
 * HttpListenerContext through SendString, SendBytes, SendOK or SendNotModified; SendString and
 * SendOK switch to JSONP when the request names a callback. Static fields (the last command id,
 * the server-check id, byte totals, counters and a cyclic screenshot cache) are shared by all
 * calls and reported by DebugInfo.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Web.Services;
	using System.Net;
	using Pelvedor.StaticResources;
	using Pelvedor.IoC;
	using Pelvedor.Services;
	using Microsoft.AspNet.SignalR.Client;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
    using global::Android.Webkit;
    using global::Android.App;
    using global::Android.Content;

	/// <summary>
	/// Implements standard functionality for Pelvedor
	/// </summary>

    [Foundation.Preserve(AllMembers = true)]
	[PelvedorID("81bd3fbd-b12f-487b-8388-6a4dc5a5c8bf", "MirrorModeLibrary")]
	internal static class MirrorMethodLibrary
	{
		/// <summary>
		/// Empty body sent when a cached screenshot has no bytes, so the client still gets a 200
		/// response with an ETag instead of no reply.
		/// </summary>
		internal static byte[] NoImage = new byte[0];
		/// <summary>
		/// Guards commandID and the counter updates made in AllowedToExecute; ResetCommandID takes
		/// the same lock so a reset cannot interleave with a check.
		/// </summary>
		private static object commandIdLock = new object();

		/// <summary>
		/// Highest positive command id accepted so far; a positive id at or below it is refused.
		/// After ResetCommandID it is zero again, so any positive id passes.
		/// </summary>
		private static long commandID = 0;

		/// <summary>
		/// Set to the commandId by the Reload and StartApplication handlers and read only by
		/// DebugInfo, where it is reported as shadow.commands.server.
		/// </summary>
		private static long lastServerCheck = 0;
		/// <summary>
		/// Running total of bytes handed to SendBytes. It is updated without a lock and counted
		/// before the write, so failed writes are included.
		/// </summary>
		private static long bytessent = 0;

		/// <summary>
		/// Screenshot cache keyed by width, height and quality through MatchesParameters; both
		/// screenshot paths reuse a matching entry before they add a new one.
		/// </summary>
		private static CyclicList<Screenshot> Screens = new CyclicList<Screenshot>(10);
		/// <summary>
		/// Counters indexed by the Stats values cast to int. The array length of 10 covers indices
		/// 0 to 9, so a new Stats value needs a larger array.
		/// </summary>
		private static int[] stats = new int[10];
		internal static bool pending = false;

		/// <summary>
		/// Indices into stats. Each value must stay below the array length, because the handlers
		/// index the array directly.
		/// </summary>
		private enum Stats
		{
			Commands =0,
			Skipped = 1,
			NavigateTo =2,
			Screenshot =3,
			Caption = 4,
			Reload = 5,
			StartApp = 6,
			Theme = 7,
			DebugInfo = 8,

			ScreensSent = 9,
		};


		/// <summary>
		/// Every call increments Commands. Ids above the fixed ceiling are reported to the host log
		/// as errors and refused. A positive id must be strictly greater than commandID and becomes
		/// the new mark. Zero or negative ids always pass and leave the mark alone. Example: after
		/// 105 is accepted, 104 and 105 are refused and counted as Skipped, 106 is accepted, and 0
		/// is accepted without changing the mark.
		/// </summary>
		private static bool AllowedToExecute(long commandId)
		{
			lock (commandIdLock)
			{
				stats[(int) Stats.Commands]++;
				// The ceiling check runs before the ordering check, so a refused id never raises
				// commandID and cannot block later valid ids.
				if (commandId > 1400000000000)
				{
					RemoteViewerBase.SendHostCommand("log", new PropertyBag().Add("level", "error").Add("message", string.Format("Invalid commandid: {0}", commandId)));
					return false;
				}
				// Only positive ids take part in ordering, so a caller can send 0 to bypass the
				// duplicate check entirely.
				if (commandId > 0)
				{
					if (commandID >= commandId)
					{
						stats[(int)Stats.Skipped]++;
						return false;
					}
					commandID = commandId;
				}
				return true;
			}
		}
		/// <summary>
		/// Clears the high mark, so the next positive command id is accepted however small it is.
		/// </summary>
		internal static void ResetCommandID()
		{
			lock (commandIdLock)
			{
				commandID = 0;
			}
		}
		
		/// <summary>
		/// Returns false when no app is loaded. A string that parses as a Guid is handed to the
		/// Guid overload; anything else is compared case-insensitively with the app's DrawingNo.
		/// For example, "ab12" matches DrawingNo "AB12".
		/// </summary>
		private static bool ForCurrentApp(string drawingnoOrGuid)
		{
			if (AppData.MitaDex == null || AppData.MitaDex.DreamApp == null)
				return false;

			Guid result = Guid.Empty;
			if (Guid.TryParse(drawingnoOrGuid, out result))
			{
				return ForCurrentApp(result);
			}

			return AppData.MitaDex.DreamApp.DrawingNo.Equals(drawingnoOrGuid, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Accepts the id when it is the current item, the app itself or any item FindById locates
		/// in the app. Otherwise it logs the calling method's name and the id, then refuses.
		/// </summary>
		private static bool ForCurrentApp(Guid id)
		{
			if (AppData.MitaDex == null || AppData.MitaDex.DreamApp == null)
				return false;

			if (AppData.CurrentItem != null && AppData.CurrentItem.Id == id)
				return true;

			if (AppData.MitaDex.DreamApp.Id == id)
				return true;

			if (AppData.MitaDex.DreamApp.FindById(id) != null)
				return true;
			Log.Info("Call blocked: {0}, guid={1}", DebugUtil.CallingMethod(), id);
			return false;
		}

		/// <summary>
		/// Sets only the 304 status line; no body is written and the response is not closed here.
		/// </summary>
		private static void SendNotModified(HttpListenerContext context)
		{
			context.Response.StatusCode = 304;
			context.Response.StatusDescription = "Not Modified";
		}

		/// <summary>
		/// Reads jsoncallback first, then callback. The value is returned only when it is a
		/// dot-separated chain of JavaScript-style identifiers: letters, digits, underscore or
		/// dollar, with no leading digit. Example: "jQuery1.cb" is returned, while "alert(1)" or
		/// "1cb" yields null. Callers treat a non-null result as a request for JSONP.
		/// </summary>
		private static string GetJsonpCallback(HttpListenerContext context)
		{
			string query = context.Request.QueryString["jsoncallback"];
			if (string.IsNullOrEmpty(query))
				query = context.Request.QueryString["callback"];

			if (string.IsNullOrEmpty(query) ||
				!Regex.IsMatch(query, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$"))
				return null;
			return query;
		}
        
        /// <summary>
        /// Writes the bytes raw with status 200, an exact Content-Length and an optional ETag; a
        /// null mimetype falls back to image/jpeg. It never wraps in JSONP and does not close the
        /// response. data must be non-null because its Length is read before the try block.
        /// </summary>
        private static void SendBytes(HttpListenerContext context, byte[] data, string mimetype="image/jpeg", string etag=null)
		{
			if (context == null)
				return;

			// Counted before the write, so the total includes bytes whose write later failed.
			bytessent += data.Length;

            try
            {
                if (!string.IsNullOrEmpty(etag))
                {
                    context.Response.Headers["ETag"] = etag;
                }

                // The ETag header is set before the body starts, since headers cannot change once
                // the output stream is written.
                context.Response.ContentType = mimetype ?? "image/jpeg";
                context.Response.StatusCode = (int)HttpStatusCode.OK;
                context.Response.ContentLength64 = data.Length;
    
                // ObjectDisposedException is swallowed here for a context that was already
                // disposed while the image was being sent.
                context.Response.OutputStream.Write(data, 0, data.Length);
            }
            catch (ObjectDisposedException ode)
            { 
			}
		}

		/// <summary>
		/// Sends an empty acknowledgement. With a JSONP callback it writes
		/// callback('{success:\'ok\'}') as application/json and closes the output stream. Without
		/// one it just closes the response, leaving the default status and no body. A request with
		/// no RemoteEndPoint gets no reply.
		/// </summary>
		private static void SendOK(HttpListenerContext context)
		{
			if (context == null)
				return;

			// THis context can be closed by calling thread, so we can only return when closed
			if (context.Request != null && context.Request.RemoteEndPoint == null)
			{
				return;
			}

			// Detect if the page is called from a script and use JSONP transport: http://en.wikipedia.org/wiki/JSONP
			string query = GetJsonpCallback(context);

			if (!string.IsNullOrEmpty(query))
			{
				try {
					// Example: with callback=cb the body is cb('{success:\'ok\'}'), a quoted
					// string rather than a JSON object.
					string info = query+"('{success:\\'ok\\'}')";
					context.Response.ContentType = "application/json";
					context.Response.KeepAlive = false;
					context.Response.StatusCode = (int)HttpStatusCode.OK;
					// Content-Length uses the UTF-8 byte count rather than the string length, so
					// non-ASCII text still matches the bytes written.
					context.Response.ContentLength64 = System.Text.Encoding.UTF8.GetByteCount(info);

					byte[] m2 = System.Text.Encoding.UTF8.GetBytes(info);
					context.Response.OutputStream.Write(m2, 0, m2.Length);
					context.Response.OutputStream.Close();
				}
				catch (System.IO.IOException)
				{
					// ignore
				}
				catch (System.ObjectDisposedException)
				{
					// ignore
				}
			}
			else
				context.Response.Close();
		}

        /// <summary>
        /// Serializes value as indented JSON, doubles every double quote and wraps the result as
        /// callback("...") before handing it to SendString. Example: {"a":1} becomes
        /// callback("{""a"":1}") with line breaks. A JSONP callback on the request wraps it once
        /// more.
        /// </summary>
        private static void SendJson(HttpListenerContext context, object value)
        {
			string json = JsonConvert.SerializeObject(value, Formatting.Indented);
            SendString(context, "callback(\"" + (json??string.Empty).Replace("\"", "\"\"") + "\")", "application/json");
        }

        /// <summary>
        /// Does nothing when info or context is null. With a JSONP callback the body becomes
        /// name(info); and the type is forced to application/json; otherwise the given mimetype is
        /// used, defaulting to text/plain. Example: info "42" with callback=cb sends "cb(42);". The
        /// body is sent as UTF-8 and both the stream and the response are closed. IO and disposal
        /// errors are ignored.
        /// </summary>
        private static void SendString(HttpListenerContext context, string info, string mimetype = "text/plain")
		{
			if (info == null)
				return;

			if (context == null)
				return;

			// Detect if the page is called from a script and use JSONP transport: http://en.wikipedia.org/wiki/JSONP
			string query = GetJsonpCallback(context);

			if (!string.IsNullOrEmpty(query))
				info = string.Format("{0}({1});", query, info);

            try {
    			context.Response.ContentType = string.IsNullOrEmpty (query) ? (mimetype ?? "text/plain") : "application/json";
    			context.Response.KeepAlive = false;
    			context.Response.StatusCode = (int)HttpStatusCode.OK;
    			context.Response.ContentLength64 = System.Text.Encoding.UTF8.GetByteCount(info);

    			byte[] m2 = System.Text.Encoding.UTF8.GetBytes(info);
    			context.Response.OutputStream.Write(m2, 0, m2.Length);
    			context.Response.OutputStream.Close();
                context.Response.Close();
            }
            catch (System.IO.IOException)
            {
                // ignore
            }
            catch (ObjectDisposedException ode)
            {
                // ignore
            }
		}

		#region Native application functions

		#region Priority 1: Main and Menu
		/// <summary>
		/// Has no duplicate or app check; commandId is ignored and the RemoteViewer is simply asked
		/// to refresh its guardian.
		/// </summary>
		[WebMethod]
		internal static void RefreshRunstate(long commandId)
		{
			AppData.RemoteViewer.RefreshGuardian();
		}

		/// <summary>
		/// Navigates only for a fresh command whose target belongs to the loaded app, and counts
		/// the call as a navigation.
		/// </summary>
		[WebMethod]
		internal static void NavigateTo(long commandId, Guid applicationItemId)
		{
			if (!AllowedToExecute(commandId))
				return;

			if (!ForCurrentApp(applicationItemId))
				return;

			stats[(int)Stats.NavigateTo]++;

			UIManager.NavigateTo(applicationItemId);
		}
		/// <summary>
		/// The call is counted before the app check. When drawingNo is not the loaded app, the
		/// target becomes StartLocation and that app is started, unless it is already the one
		/// Launching, which avoids a second start. When it is the loaded app but still launching,
		/// only StartLocation is set. Otherwise navigation happens immediately.
		/// </summary>
		[WebMethod]
		internal static void NavigateTo(long commandId, Guid applicationItemId, string drawingNo)
		{
			if (!AllowedToExecute(commandId))
				return;

			stats[(int)Stats.NavigateTo]++;

			if (!ForCurrentApp(drawingNo))
			{
				// the context app must be refreshed

				Log.Info("Launch(navigateto): {0}/{1}", drawingNo.OrWhenNullOrEmpty("(EMPTY)"), applicationItemId);

				Runtime.Instance.StartLocation = applicationItemId;
				// The comparison is case-insensitive and treats a null Launching as empty, so a
				// start is triggered only when a different app is in progress.
				if (!(Runtime.Instance.Launching ?? string.Empty).Equals(drawingNo, StringComparison.OrdinalIgnoreCase))
					RuntimeBase.StartApplication(drawingNo);
				return;
			}
			else
			{
				if ((Runtime.Instance.Launching ?? string.Empty).Equals(drawingNo, StringComparison.OrdinalIgnoreCase))
				{
					// hopefully in time
					Log.Info("Navigate while launching. Set startlocation({0}) and hope it hasn't started yet.", applicationItemId);
					Runtime.Instance.StartLocation = applicationItemId;
					return;
				}
			}

			UIManager.NavigateTo(applicationItemId);
		}
		#endregion

		#region Priority 2: Information

		/// <summary>
		/// Shortcut that requests the screenshot at quality 100.
		/// </summary>
		[WebMethod]
		private static void TakeScreenShot(long commandId, int width, int height, HttpListenerContext context)
		{
			TakeScreenShot(commandId, width, height, 100, context);
		}
		/// <summary>
		/// Reuses or creates the cached Screenshot for these parameters and calls Get on it, then
		/// answers over HTTP when a context is present. The ETag is derived from the shot's Taken
		/// time. A request whose If-None-Match equals it gets 304 and no body.
		/// </summary>
		[WebMethod]
		private static void TakeScreenShot(long commandId, int width, int height, int quality, HttpListenerContext context)
		{
			if (!AllowedToExecute(commandId))
				return;

			stats[(int)Stats.Screenshot]++;

			Screenshot shot = Screens.Items.FirstOrDefault(item => item.MatchesParameters(width, height, quality));
			if (shot == null)
			{
				shot = new Screenshot(width, height, quality);
				Screens.Add(shot);
			}

			// Get runs before the signature is read, so the ETag is computed from the Taken value
			// left after this call.
			shot.Get();

			if (context != null)
			{
				// Taken ticks divided by 100, modulo 360000, as plain digits without quotes.
				// Example: 1,234,567,890 ticks gives 12,345,678, and 12,345,678 mod 360000 is
				// 105678, so the ETag is "105678".
				string signature = (((shot.Taken.Ticks/100) % 360000)).ToString();
				if ((context.Request.Headers["If-None-Match"] ?? string.Empty).Equals(signature, StringComparison.OrdinalIgnoreCase))
				{
					SendNotModified(context);
					return;
				}
				// ScreensSent counts only replies that carry a body; 304 answers are not counted.
				stats[(int)Stats.ScreensSent]++;
				if (shot.Bytes == null) {
					SendBytes(context, NoImage, "image/jpeg", signature);
					return;
				}
				SendBytes(context, shot.Bytes, "image/jpeg", signature);
			}
		}
        
        /// <summary>
        /// Marks every cached screenshot invalid but keeps the entries, so later requests with the
        /// same size and quality reuse them.
        /// </summary>
        internal static void InvalidateScreens()
        {
            Screens.Items.ForEach(screen => screen.Invalidate());
        }
        

		/// <summary>
		/// No command check. Builds an HTML page with one table per cached screenshot, listing its
		/// capture history, or the text "No screens" when the cache is empty.
		/// </summary>
		[WebMethod]
		internal static void ReadScreens(long commandId, HttpListenerContext context)
		{
			StringBuilder s = new StringBuilder();
			s.AppendFormat("<html><head><title>Screens {0: hh:MM:ss}</title></head><body>", DateTime.UtcNow);

			if (Screens.Items.Count < 1)
			{
				s.AppendLine("No screens");
			}
			else
			{
				Screens.Items.ForEach(screenshot =>
				{
					// Quality is shown as a fraction, for example 80 as 0.8.
					s.AppendFormat("<table><legend>{0:D}x{1:D} {2} {3} frames</legend>", screenshot.Width, screenshot.Height, screenshot.Quality / 100.0, screenshot.FrameCount);
					s.Append("<tr><th>#</th><th>time</th><th>capture</th><th>process</th><th>bytes</th><th>delay</th><th>sent</th></tr>");

					s.Append("\n<tr>");
					int counter = 0; 
                    // Row numbers are assigned while Reverse buffers the history in its original
                    // order, so three entries appear as rows #3, #2, #1. Each entry must hold at
                    // least six values.
                    s.Append(string.Join("</tr>\n<tr>", screenshot.GetHistory().Select(entry => string.Format("<td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td>", ++counter, entry[0], entry[1], entry[2], entry[3], entry[4], entry[5])).Reverse().ToArray()));
					s.Append("</tr></table>");
				});
			}
			s.AppendLine("</body></html>");

            SendString(context, s.ToString(), "text/html");
		}

		/// <summary>
		/// Returns silently on a null hub. Width or height below 5, or quality below 1, sends an
		/// empty "screen" message with no capture. Otherwise the cached shot is reused or created,
		/// refreshed with Get(force), and an empty "screen" message follows. This path has no
		/// command check and no counters.
		/// </summary>
		internal static void TakeScreenShotSignalR(IHubProxy actionHub, int width, int height, int quality, bool force)
		{
			if (actionHub == null)
				return;

			if (width < 5 || height < 5 || quality < 1) {
				actionHub!.Invoke<string>("screen", string.Empty);
				return;
			}
			
			Screenshot shot = Screens.Items.FirstOrDefault(item => item.MatchesParameters(width, height, quality));
			if (shot == null)
			{
				shot = new Screenshot(width, height, quality);
				Screens.Add(shot);
			}

			shot.Get(force);

			actionHub!.Invoke<string>("screen", string.Empty);
		}
		#endregion

		#region Priority 3: Lifecycle of application
		/// <summary>
		/// Forwards to the Reload overload that takes a string, so drawing is treated as an item id
		/// or drawing number.
		/// </summary>
		[WebMethod]
		private static void RefreshApplication(long commandId, string drawing)
		{
			Reload(commandId, drawing);
		}
		/// <summary>
		/// Requires a fresh command and a loaded app. It records the id in lastServerCheck and
		/// restarts the loaded app, passing both flags as true.
		/// </summary>
		[WebMethod]
		private static void Reload(long commandId)
		{
			if (!AllowedToExecute(commandId))
				return;

			if (AppData.MitaDex.DreamApp == null)
				return;

			lastServerCheck = commandId;
			stats[(int)Stats.Reload]++;
			RuntimeBase.StartApplication(AppData.MitaDex.DreamApp, true, true);
		}
		/// <summary>
		/// Picks the start location before restarting. It defaults to the current StartLocation; a
		/// Guid string replaces it, and a valid drawing number uses the current item's id so the
		/// restart lands on the current screen. Example: a value that is neither a Guid nor a valid
		/// drawing number keeps the previous StartLocation.
		/// </summary>
		[WebMethod]
		private static void Reload(long commandId, string applicationItemId)
		{
			if (!AllowedToExecute(commandId))
				return;

			lastServerCheck = commandId;
			stats[(int)Stats.Reload]++;

			Guid before = Runtime.Instance.StartLocation;
			Guid guid = Guid.Empty;
			if (Guid.TryParse(applicationItemId, out guid))
				before = guid;
			else if (Validation.IsValidDrawingNo(applicationItemId))
				before = AppData.CurrentItem.Id;
			Runtime.Instance.SetStartLocation(before);

			RuntimeBase.StartApplication(AppData.MitaDex.DreamApp, true, true);
		}
		/// <summary>
		/// Sets the given item as the start location and restarts the loaded app with both flags
		/// true.
		/// </summary>
		[WebMethod]
		private static void Reload(long commandId, Guid applicationItemId, string drawingno)
		{
			if (!AllowedToExecute(commandId))
				return;

			lastServerCheck = commandId;
			stats[(int)Stats.Reload]++;

			Runtime.Instance.SetStartLocation(applicationItemId);
			RuntimeBase.StartApplication(AppData.MitaDex.DreamApp, true, true);
		}

		/// <summary>
		/// Has no command check. If the same options and drawing number are already running, it
		/// logs and stops. Otherwise it stores the options and copies selected keys into
		/// Configuration; language falls back to lang. Optional coordinates are validated and
		/// applied, and the start location is taken from applicationItemId or else selectAppItemId.
		/// Any exception clears StartLocation, and the app is started either way.
		/// </summary>
		[WebMethod]
		private static void StartApplicationWithOptions(long commandId, string drawingNumber, string options)
		{
			if (Runtime.Instance.Options == options && (Runtime.Instance.DrawingNo ?? string.Empty).Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
			{
				Log.Info("{0} already started. Abort.", drawingNumber);
				return;
			}

			Runtime.Instance.Options = options;
			PropertyBag bag = PropertyBag.From(Runtime.Instance.Options);
			try
			{
				Runtime.Instance.Configuration["splashscreen"] = bag["splashscreen"];
				Runtime.Instance.Configuration["language"] = bag["language"] ?? bag["lang"];
				Runtime.Instance.Configuration["selecteditem"] = bag["appitemid"];

				Runtime.Instance.Configuration["appname"] = bag["appName"];

				if (bag.ContainsKey("latitude"))
				{
					// A present but empty latitude becomes "53.0" and longitude "52.0". Commas
					// become dots, so "52,37" is read as "52.37".
					var latitude = bag["latitude"].OrWhenNullOrEmpty("53.0").Replace(',', '.');
					var longitude = bag["longitude"].OrWhenNullOrEmpty("52.0").Replace(',', '.');
					// Validate
					double lat = MitaDex.Global.DBDouble((latitude));
					double lon = MitaDex.Global.DBDouble((longitude));
					// Coordinates are rejected when both are within 0.000001 of zero or either is
					// out of range. Example: (0,0) and (91,5) are only logged, while (52.37,4.89)
					// is stored.
					if ((Math.Abs(lat) < 0.000001 && Math.Abs(lon) < 0.000001) ||
						Math.Abs(lat) > 90 || Math.Abs(lon) > 180)
					{
						Log.Info("Invalid geo:({0},{1})", latitude, longitude);
					}
					else
					{
						Runtime.Instance.Configuration["latitude"] = latitude;
						Runtime.Instance.Configuration["longitude"] = longitude;
						// Invariant "F" formatting always writes a dot and two decimals, for
						// example 4.9 becomes "4.90", so the comma in scriptargs separates the two
						// values unambiguously.
						RemoteViewerBase.SendHostCommand("script", PropertyBag.From(string.Format(System.Globalization.CultureInfo.InvariantCulture, "script=location.sh;scriptargs={0:F},{1:F}", lat, lon)));
					}
				}



				if (bag.ContainsKey("applicationItemId"))
					Runtime.Instance.StartLocation = MitaDex.Global.DBGuid((bag["applicationItemId"]));
				else
					Runtime.Instance.StartLocation = MitaDex.Global.DBGuid((bag["selectAppItemId"]));

			}
			catch (Exception exc)
			{
				// StartLocation is assigned last in the try block, so clearing it here keeps an
				// earlier value from being reused after a failed parse.
				Log.Warning("Error when starting app: {0}", exc.Message);
				Runtime.Instance.StartLocation = Guid.Empty;
			}

			RuntimeBase.StartApplication(drawingNumber);
		}
		/// <summary>
		/// Requires a fresh command. It acts only when no app, the empty app or a different drawing
		/// number is loaded: it starts the app from the current activity, then opens
		/// LoadAppActivity. If the same app is already loaded, only the counters change.
		/// </summary>
		[WebMethod]
		private static void StartApplication(long commandId, string drawingNumber)
		{
			if (!AllowedToExecute(commandId))
				return;
			
			lastServerCheck = commandId;
			stats[(int)Stats.StartApp]++;

			if (AppData.MitaDex.DreamApp == null 
				|| AppData.MitaDex.DreamApp == ApplicationInfo.Empty
				|| !AppData.MitaDex.DreamApp.DrawingNo.Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
			{
				// The activity is captured before the start call, so the intent is built from and
				// launched on the activity that was current on entry.
				var context = Runtime.ApplicationInstance.CurrentActivity;
				Runtime.StartApplication(drawingNumber, Runtime.ApplicationInstance.CurrentActivity);
				var intent = new global::Android.Content.Intent(context, typeof(LoadAppActivity));
				context.StartActivity(intent);
			}
		}
		#endregion

		#region Setup calls

		/// <summary>
		/// Performs only the duplicate and app checks; an accepted id still advances commandID, so
		/// later commands with lower ids are refused.
		/// </summary>
		[WebMethod]
		private static void ChangeTheme(long commandId, string type, string key, string value, string drawingNo)
		{
			if (!AllowedToExecute(commandId))
				return;
			if (!ForCurrentApp(drawingNo))
				return;
		}

		/// <summary>
		/// Collects runtime, command, screenshot, device and app details into a dictionary and
		/// serializes it. The reply goes to the context, wrapped in JSONP when a callback is named.
		/// The same text is always sent to RemoteViewer.SendDebugInfo, even when there is no
		/// context.
		/// </summary>
		[WebMethod]
		private static void DebugInfo(long commandId, HttpListenerContext context)
		{
			if (!AllowedToExecute(commandId))
				return;
			stats[(int)Stats.DebugInfo]++;

			// All relevant info for the designer.
			// app.*, designer.*, device.*, pelvedor.*, 
			// mirror, shadow,...
			var ds = Pelvedor.IoC.ServiceLocator.Default.Resolve<IApplicationService>();

			// app.drawingno starts as a placeholder that the app block overwrites. Uptime divides
			// tick differences by 10000 ticks per millisecond, so 5 seconds (50,000,000 ticks)
			// reports 5000.
			var all = new Dictionary<string, object>
			{
				{"app.drawingno", "Geen"},
				{"designer.user", Session.Current.User == null ? "Not logged in" : Session.Current.User.EmailAddress ?? "No email"},
				{"designer.previewer", AppData.IsPreviewer},
				{"shadow.commands.last", commandID},
				{"shadow.commands.server", lastServerCheck},
				{"shadow.commands.count", stats[(int)Stats.Commands]},
				{"shadow.commands.duplicates", stats[(int)Stats.Skipped]},
				{"shadow.commands.navigate", stats[(int)Stats.NavigateTo]},
				{"shadow.commands.theme", stats[(int)Stats.Theme]},
				{"shadow.commands.reload", stats[(int)Stats.Reload]},
				{"shadow.commands.startapp", stats[(int)Stats.StartApp]},
				{"mirror.screens.requests", stats[(int)Stats.Screenshot]},
				{"mirror.screens.count", stats[(int)Stats.Screenshot]},
				{"mirror.screens.bytes", bytessent},
				{"mirror.local.count", stats[(int)Stats.Screenshot]},
				{"mirror.local.bytes", bytessent},
				{"mirror.signalr.local", stats[(int)Stats.Screenshot]},
				{"mirror.signalr.bytes", stats[(int)Stats.Screenshot]},
				{"device.platform", SystemInfo.Platform},
				{"device.os", SystemInfo.PlatformOS},
				{"device.country", SystemInfo.Country},
				{"device.id", SystemInfo.DeviceID},
				{"device.language", SystemInfo.Language},
				{"device.time", DateTime.UtcNow},
				{"device.emulated", AppData.RunningInEmulator},
				{"pelvedor.runtime", SystemInfo.AppTitle},
				{"pelvedor.uptime", (int)((DateTime.UtcNow.Ticks-AppData.BootTime)/10000)},
				{"pelvedor.version", SystemInfo.AppName},
				{"pelvedor.buildconfiguration", SystemInfo.BuildConfiguration},
				{"pelvedor.apps.installed", ds.InstalledApplications.Count},
			};

			// Screener info
			if (AppData.IsHosted)
			{
				// Hosted-only keys come from SimulatorConfiguration. screener is added only when
				// it is non-empty, and the others default to an empty string.
				string screener = RuntimeBase.Base.SimulatorConfiguration["screener"];
				if (!string.IsNullOrEmpty(screener))
					all.Add("screener", screener);
				all.Add("mirror.mjpeg", RuntimeBase.Base.SimulatorConfiguration["guardian.mjpeg"] ?? string.Empty);
				all.Add("mirror.guardian", RuntimeBase.Base.SimulatorConfiguration["guardian"] ?? string.Empty);
				all.Add("mirror.cache", RuntimeBase.Base.SimulatorConfiguration["cachefolder"] ?? string.Empty);
				all.Add("mirror.usercache", RuntimeBase.Base.SimulatorConfiguration["usercachefolder"] ?? string.Empty);
			}
			
			// App info
			if (AppData.MitaDex.DreamApp != null &&
				AppData.MitaDex.DreamApp != ApplicationInfo.Empty)
			{
				ApplicationInfo rtApp = AppData.MitaDex.DreamApp;
				all["app.id"] = rtApp.Id;
				all["app.drawingno"] = rtApp.DrawingNo;
				all["app.name"] = rtApp.Name;
				all["app.laststarted"] = rtApp.LastStarted; 
				all["app.deployment"] = rtApp.DeploymentId;
				all["app.cmslists"] = rtApp.CmsData == null ? 0 : rtApp.CmsData.Keys.Count;
				all["app.items"] = rtApp.Items == null ? 0 : rtApp.Items.Count;
				all["app.userid"] = rtApp.UserId;
				if (AppData.CurrentItem != null)
				{
					all["app.location"] = AppData.CurrentItem.Id;
					all["app.location.server"] = AppData.CurrentItem.ServerId;
				}
				// counters[0] counts data-source items and counters[1] counts items whose WidgetId
				// equals the Entity widget's string form.
				int[] counters = new int[2];
				rtApp.Items.ForEach((item)=>
				                    {
					if (item.IsDataSource)
						counters[0] ++;
					if (item.WidgetId == Environment.Widgets.Entity.ToString())
						counters[1] ++;
				});
				all["app.entities"] = counters[1];
				all["app.datasources"] = counters[0];

			}

			// Dots in keys become underscores before serialization, for example "app.drawingno"
			// becomes "app_drawingno".
			string info = JsonConvert.SerializeObject(all.ToDictionary(kvp => kvp.Key.Replace(".", "_"), kvp => kvp.Value), Formatting.Indented);

			// Return the info
			if (context != null)
			{
				// Detect if the page is called from a script and use JSONP transport: http://en.wikipedia.org/wiki/JSONP
				string query = GetJsonpCallback(context);

				if (!string.IsNullOrEmpty(query))
					info = string.Format("{0}({1});", query, info);

				try {
					context.Response.ContentType = string.IsNullOrEmpty (query) ? "text/plain" : "application/json";
					context.Response.KeepAlive = false;
					context.Response.StatusCode = (int)HttpStatusCode.OK;
					context.Response.ContentLength64 = System.Text.Encoding.UTF8.GetByteCount(info);

					byte[] m2 = System.Text.Encoding.UTF8.GetBytes(info);
					context.Response.OutputStream.Write(m2, 0, m2.Length);
					context.Response.OutputStream.Close();
				}
				catch (System.IO.IOException)
				{
					// ignore
				}
				catch (System.ObjectDisposedException)
				{
					// ignore
				}
			}

			AppData.RemoteViewer.SendDebugInfo(info);
		}

		/// <summary>
		/// After the duplicate check, opens the design widget with an empty id; no app check is
		/// made.
		/// </summary>
		[WebMethod]
		private static void ShowDesign(long commandId, string drawingNumber)
		{
			if (!AllowedToExecute(commandId))
				return;

			UIManager.NavigateToDesignWidget(Guid.Empty);
		}


		/// <summary>
		/// Opens the detail view for the item after only the duplicate check; the item is not
		/// verified against the loaded app.
		/// </summary>
		[WebMethod]
		private static void ShowDetailView(long commandId, string drawingNumber, Guid applicationItemId)
		{
			if (!AllowedToExecute(commandId))
				return;

			UIManager.ShowDetailView(applicationItemId);
		}

		[WebMethod]
		private static void HideDetailView(long commandId, string drawingNumber)
		{
			if (!AllowedToExecute(commandId))
				return;
        UIManager.HideDetailView(); 
		}
		/// <summary>
		/// Counted as a navigation. For another app it starts that app and stops. Otherwise it
		/// navigates to the first VisualRoot child whose Widget equals "menu", case-insensitively,
		/// and does nothing if there is none.
		/// </summary>
		[WebMethod]
		private static void ShowRoot(long commandId, string drawingNumber)
		{
			if (!AllowedToExecute(commandId))
				return;

			stats[(int)Stats.NavigateTo]++;

			if (!ForCurrentApp(drawingNumber))
			{
				RuntimeBase.StartApplication(drawingNumber);
				return;
			}

			if (AppData.MitaDex.DreamApp != null && AppData.MitaDex.DreamApp.VisualRoot != null)
			{
				ApplicationItem menu = AppData.MitaDex.DreamApp.VisualRoot.Children.FirstOrDefault(item => item.Widget.Equals("menu", StringComparison.OrdinalIgnoreCase));

				if (menu != null)
					UIManager.NavigateTo(menu.Id);
			}
		}

		/// <summary>
		/// Both branches send the same acknowledgement; the non-hosted branch also logs that
		/// returning to the app list is unsupported.
		/// </summary>
		[WebMethod]
		private static void ShowMyApps(long commandId, HttpListenerContext context)
		{
			if (!AllowedToExecute(commandId))
				return;

			if (AppData.IsHosted)
			{
				SendOK(context);
				return;
			}

			Log.Info("Return to my apps not supported.");
			SendOK(context);
		}

		/// <summary>
		/// Echoes the start time so the caller can measure the round trip. Example: 1700 produces
		/// callback("{'startTime' : 1700}"), which a JSONP callback wraps again.
		/// </summary>
		[WebMethod]
		private static void PingLocal(long commandId, long starttime, HttpListenerContext context)
		{
			if (!AllowedToExecute(commandId))
				return;
			SendString(context, string.Format("callback(\"{{'startTime' : {0:D}}}\")", starttime));
		}

		[WebMethod]
		private static void GetGuardianLog(long commandid, HttpListenerContext context)
		{
			// No command check; the guardian log text is returned as is.
			SendString(context, RemoteViewerBase.GetGuardianLog());
		}

		[WebMethod]
		private static void GetScreenerLog(long commandid, HttpListenerContext context)
		{
			// Sends an empty body; info is empty rather than null, so SendString still replies.
			SendString(context, string.Empty);
		}

		/// <summary>
		/// No command check. An id below 1 returns the whole live log joined with newlines; any
		/// other id gets two spaces as an acknowledgement.
		/// </summary>
		[WebMethod]
		private static void GetLog(long commandid, HttpListenerContext context)
		{
			if (commandid < 1)
			{
				string log = string.Join("\n", Log.LiveLog);
				SendString(context, log);
				return;
			}

			// send increment, not used at this moment, could be possible
			// do not return but log readout as ack
			SendString(context, "  ");
		}
		/// <summary>
		/// Same pattern as GetLog: an id below 1 returns a fixed text, and any other id gets two
		/// spaces.
		/// </summary>
		[WebMethod]
		private static void GetProfileData(long commandid, HttpListenerContext context)
		{
			string info = string.Empty;
			if (commandid < 1)
			{
				var sb = new StringBuilder();
				sb.Append("No profiler installed");
				info = sb.ToString();
				SendString(context, info);
				return;
			}

			// send increment, not used at this moment, could be possible
			// do not return but log readout as ack
			SendString(context, "  ");
		}

		/// <summary>
		/// Returns the analytics JSON through SendString, wrapped in JSONP when a callback is
		/// named.
		/// </summary>
		[WebMethod]
		private static void Analytics(long commandId, HttpListenerContext context)
		{
			if (!AllowedToExecute(commandId))
				return;

			SendString(context, Pelvedor.Analytics.AsJson());
		}

		#endregion

		#region Runtime operations

		/// <summary>
		/// newTree is a list of child=parent pairs joined by '&amp;'; an empty parent means the
		/// main menu. Items are grouped by parent in the order they appear, and their list index
		/// becomes their new Order. Example: "A=P&amp;B=P&amp;C=" gives P the list [A,B] with
		/// orders 0 and 1, and the main menu [C] with order 0. Items are reparented where needed,
		/// children are re-sorted, custom blocks are trimmed, and the view is reloaded.
		/// </summary>
		[WebMethod]
		private static void NewTree(long commandId, string drawingNumber, string newTree)
		{
			// Check duplicate command
			if (!AllowedToExecute(commandId))
				return;

			// Check whether we're for the right app
			if (!ForCurrentApp(drawingNumber))
				return;

			var splitnewTree = newTree.Split('&').ToList();
			if (splitnewTree == null || splitnewTree.Count < 1)
				return;

			// Sanity check.
			var ds = ServiceLocator.Default.Resolve<IApplicationService>();
			// The service's current application must also match drawingNumber, independently of
			// the AppData check above.
			var currApp = ds.CurrentApplication; 
			if (currApp == null || !currApp.DrawingNo.Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
				return;

			Log.TraceWithCategory("LiveView", "Start reorder tree: {0}(s:{1})", currApp.DrawingNo, currApp.StructureModifiedNew);

			var itemSource = currApp.Items;
			// The default parent is the first VisualRoot child carrying this fixed widget id;
			// without it nothing is reordered.
			var mainMenu = currApp.VisualRoot.Children.FirstOrDefault(child => !string.IsNullOrEmpty(child.WidgetId) && 
			                                                           child.WidgetId.Equals("962C102E-FBD6-E111-BE16-00155D130A1E",
			                                                                                 StringComparison.OrdinalIgnoreCase));

			if (mainMenu == null)
			{
				Log.Warning("Can't reorder items, the main menu is missing...");
				return;
			}

			var newOrderByParent = new Dictionary<ApplicationItem, List<ApplicationItem>>();

			// Redirects a custom block definition's server id to the server id of the item built
			// from it. ToDictionary throws if two items share a definition id.
			var serverIdMapping = itemSource.Where(item => item.CustomBlockDefinition != null).
				ToDictionary(item => item.CustomBlockDefinition.ServerId.Value, item => item.ServerId.Value);

			foreach (var order in splitnewTree)
			{
				var temp = order.Split('=');

				var target = MitaDex.Global.DBGuid(temp[0]);

				if (serverIdMapping.ContainsKey(target))
					target = serverIdMapping[target];

				// First create a mapping of new order per parent.
				var item = itemSource.FirstOrDefault(item2 => item2.Id == target);
				if (item == null)
				{
					Log.Warning("Application item could not be found.");
					continue;
				}

				var parentID = MitaDex.Global.DBGuidNull(temp[1]);
				// A null parent id falls back to the main menu's id before the lookup.
				var parent = itemSource.FirstOrDefault(item2 => item2.Id == (parentID.HasValue ? parentID.Value : mainMenu.Id));
				if (parent == null)
				{
					Log.Warning("Cannot apply new order for application items because the parent with id '{0}' is missing...", parentID.Value);
					continue;
				}

				if (newOrderByParent.ContainsKey(parent))
					newOrderByParent[parent].Add(item);
				else
					newOrderByParent.Add(parent, new List<ApplicationItem> { item });
			}

			var affectedApps = new List<ApplicationItem>();

			// Moving any item whose widget id is in this set makes MoveLockContentWidgets run once
			// after all moves.
			var lockWidgetsCollections = new string[] { "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD", "153C2BC1-DFB6-44EB-BD6E-34E059E50242" };

			var moveLockWidgets = false;

			foreach (var kvp in newOrderByParent)
			{
				var parent = kvp.Key;
				var items = kvp.Value;

				for (int i = 0; i < items.Count; i++)
				{
					var item = items[i];
					item.Order = i;

					if (!string.IsNullOrEmpty(item.WidgetId) && lockWidgetsCollections.Contains(item.WidgetId, StringComparer.OrdinalIgnoreCase))
						moveLockWidgets = true;

					// An item with a different parent is detached, its Parent and ParentID are
					// updated, and it is appended to the new parent. An item with no parent is
					// only appended. An item already under this parent just gets its new Order.
					if (item.Parent != null && item.Parent != parent)
					{
						item.Parent.Children.Remove(item);
						item.Parent = parent;
						item.ParentID = parent.Id;
						parent.Children.Add(item);
					}
					else if (item.Parent == null)
					{
						parent.Children.Add(item);
					}
				}

				// OrderBy is stable, so children not named in the list keep their old Order values
				// and interleave with the reordered ones.
				parent.Children = parent.Children.OrderBy(child => child.Order).ToList();
			}
			// Remove all client libs from app and from blocks

			List<string> moveToParents = new List<string> { "962C102E-FBD6-E111-BE16-00155D130A1E" };

			// All is used only to visit every item with this widget id, since the lambda always
			// returns true. Children with a non-empty CreatedFromTemplate are gathered before
			// client-only children are removed.
			var customBlocks = currApp.Items.Where(item => string.Equals(item.WidgetId, "8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
				.All(item =>
				{
					item.Children.ForEach(child =>
					{
						if (MitaDex.Global.DBString(child["CreatedFromTemplate"]).Length > 0 && !affectedApps.Contains(child))
							affectedApps.Add(child);
					});
					item.Children.RemoveAll(child => child.IsClientOnly);

					return true;
				});

			// Affected app items for api call
			foreach (var item in newOrderByParent.Keys)
			{
				// A reordered parent is recorded when its own parent carries a widget id listed in
				// moveToParents, and only once.
				if (item.ParentID.HasValue && item.Parent != null && item != currApp.VisualRoot && moveToParents.Contains(item.Parent.WidgetId, StringComparer.OrdinalIgnoreCase) && !affectedApps.Contains(item.Parent))
					affectedApps.Add(item.Parent);
			}

			if (moveLockWidgets)
				ds.MoveLockContentWidgets(currApp);

			Log.TraceWithCategory("LiveView", "Finish reorder tree: {0}(s:{1}), da:{2}(s:{3})\n{4}",
				currApp.DrawingNo, currApp.StructureModifiedNew, AppData.MitaDex.DreamApp.DrawingNo, AppData.MitaDex.DreamApp.StructureModifiedNew,
				DebugUtil.DumpTree(currApp.MainMenu, 0));
            
            // Reloads the view at StartLocation when it is set, otherwise at the current item.
            UIManager.NavigateTo(RuntimeBase.Base.StartLocation != Guid.Empty
				? RuntimeBase.Base.StartLocation : AppData.CurrentItem.Id, true, true);
		}

        /// <summary>
        /// No command check. The three values are stored under fixed keys through
        /// SaveAuthorizationParamters.
        /// </summary>
        [WebMethod]
        private static void TransferTokens(long commandId, string accessToken, string refreshToken, string instanceUrl)
        {
            SFServiceProvider.SaveAuthorizationParamters(new Dictionary<string, string>
            {
                { "AccessToken", accessToken },
                { "RefreshToken", refreshToken },
                { "InstanceUrl", instanceUrl },
            });
        }

		/// <summary>
		/// Applies live edits to one item, or app-wide when appitem is Guid.Empty. Each key's first
		/// character picks the target: 'a' for an item property, 'm' for menu styling, 's' for
		/// theme styling. The name starts at index 2, so "s.BackgroundColor" gives 's' and
		/// "BackgroundColor". Keys shorter than 3 characters are skipped. The bag gets
		/// targetAppItem before the refresh, and the call always replies OK.
		/// </summary>
		[WebMethod]
		private static void ChangeApplicationItem(long commandId, string drawingNo, string appitem, string changes, HttpListenerContext context)
		{
			// Check duplicate command
			if (!AllowedToExecute(commandId))
				return;

			// Check whether we're for the right app
			if (!ForCurrentApp(drawingNo))
				return;

			Guid item;
			if (!Guid.TryParse(appitem, out item))
				return;

            bool AppWideChange = item == Guid.Empty;
			ApplicationItem container = (AppWideChange)? AppData.MitaDex.DreamApp.VisualRoot : AppData.MitaDex.DreamApp.FindById(item);

			PropertyBag bag;

			// Template and text values may contain ';' and '=', so these are kept whole and split
			// only at the first '='.
			if (changes.StartsWith("a.itemtemplate", StringComparison.OrdinalIgnoreCase) ||
			    changes.StartsWith("a.detailtemplate", StringComparison.OrdinalIgnoreCase) ||
                changes.StartsWith("a.template", StringComparison.OrdinalIgnoreCase) ||
                changes.StartsWith("a.text", StringComparison.OrdinalIgnoreCase))
			{
				int eq = changes.IndexOf('=');
				bag = new PropertyBag().Add(changes.Substring(0, eq), changes.Substring(eq+1));
			}
			else
				bag = PropertyBag.From(changes, ";", "=");

			// Styling-only means a non-empty bag with no 'a' keys; any 'a' key switches to an
			// immediate refresh.
			bool justStyling = bag.Count > 0;

			bag.All(change => {

				if (change.Key.Length < 3)
					return true;

				char direction = change.Key.ToLower()[0];
				string key = change.Key.Substring(2);

				Log.InfoWithCategory("LiveView", "{0}={1}", change.Key, change.Value);

				switch(direction)
				{
				case 'a':
					// Set a property in the application item
					justStyling = false;
					change = ChangeApplicationItemProperty (container, change, key);
					break;

				case 'm':
					change = ChangeMenuStyling (container, change, key);
					break;
					
                case 's':
					// Set a style in section level (global/app/menu)
					change = ChangeStyling (AppWideChange, container, change, key);
					break;
				}
				return true;
			});

			bag.Add("targetAppItem", appitem);

			// Only styling changes, must be applied at once
			if (justStyling)
			{
				// Throttles styling refreshes. Once the earlier window has passed and no timer is
				// pending, it refreshes immediately, opens a 250 ms window and schedules
				// RefreshStyle. Changes inside the window, or while a timer is pending, do not
				// refresh now.
				DateTime until = Session.Current.Get<DateTime>("styler.when", DateTime.MinValue);
				PulseTimer timer = Session.Current.Get<PulseTimer>("styler", null);
				if (until <= DateTime.UtcNow)
				{
					var fixateUntil = DateTime.UtcNow.AddMilliseconds(250);
					if (timer == null)
					{
						Session.Current["styler"] = PulseTimerManager.CreateDelayedAction(250, RefreshStyle);
						Session.Current["styler.when"] = fixateUntil;
						Log.InfoWithCategory("LiveView", "Block style update {0} for 250ms.", AppData.CurrentItem);
                        UIManager.Refresh(bag);
                    }
				}
			}
			else
			{
				// Clearing the window makes a pending RefreshStyle skip its refresh, because this
				// path has already refreshed.
				Session.Current["styler.when"] = DateTime.MinValue;

                UIManager.Refresh(bag);
			}
			
			SendOK(context);
		}

		/// <summary>
		/// Clears the stored timer, then skips when the window was cleared or still ends more than
		/// 10 ms from now. Otherwise it performs a full refresh with a null bag. Example: when it
		/// fires about 250 ms after scheduling, the deadline has passed and the refresh runs.
		/// </summary>
		private static void RefreshStyle()
		{
			DateTime until = Session.Current.Get<DateTime>("styler.when", DateTime.MinValue);
			Session.Current["styler"] = null;
			if (until == DateTime.MinValue || until > DateTime.UtcNow.AddMilliseconds(10))
			{
				Log.InfoWithCategory("LiveView", "Item no longer needed");
				return;
			}
			Log.InfoWithCategory("LiveView", "Start delayed style refresh.");

            UIManager.Refresh((PropertyBag)null);
		}

		/// <summary>
		/// An app-wide change passes a null container. A value that parses as a Guid sets an image.
		/// Two named keys store the raw value, and DetailPageNavigation also previews the
		/// transition with its integer value. Other values are treated as colors: item-level values
		/// shorter than 2 characters remove the style, font properties store the raw value, and
		/// everything else is parsed as hex. Example: "ff0000" becomes "#ff0000".
		/// </summary>
		private static KeyValuePair<string, string> ChangeStyling(bool AppWideChange, ApplicationItem container, KeyValuePair<string, string> change, string key)
		{
			if (AppWideChange)
				container = null;

			if (MitaDex.Global.DBGuidNull(change.Value).HasValue)
			{
				Theme.SetImage(key, change.Value, container);
			}
			else if (string.Equals(key, "BackgroundOverlayGradient", StringComparison.OrdinalIgnoreCase))
			{
				Theme.SetValue(key, change.Value, container);
			}
			else if (string.Equals(key, "DetailPageNavigation", StringComparison.OrdinalIgnoreCase))
			{
				Theme.SetValue(key, change.Value, container);
                UIManager.ShowDetailTransitionInDesignWidget(MitaDex.Global.DBInt(change.Value));
            }
			else
			{
				// Automaticly, if missing prepend with the hash.
				string color = change.Value;
				if (!color.StartsWith("#"))
					color = "#" + color;

				// Clear when empty
                if (!AppWideChange && change.Value.Length < 2)
                {
                    Theme.RemoveValue(key, container);
                }
                // Apply font settings
				else if (Theme.IsFontProperty(key))
				{
					Theme.SetValue(key, change.Value, container);
				}
				else Theme.SetColor(key, ColorUtil.FromHex(color), container, !AppWideChange);
			}
			return change;
		}

		/// <summary>
		/// Writes the value into the first data source whose Widget is "MenuStyling"; nothing
		/// changes when there is none.
		/// </summary>
		private static KeyValuePair<string, string> ChangeMenuStyling(ApplicationItem container, KeyValuePair<string, string> change, string key)
		{
			if (container.DataSources.Count >= 0)
			{
				var ds = container.DataSources.FirstOrDefault(item => item.Widget == "MenuStyling");
				if (ds != null)
					ds[key] = change.Value;
			}
			return change;
		}

		/// <summary>
		/// A key is applied only when it contains one of the listed names as a case-insensitive
		/// substring; all others are logged and skipped. Example: "subtitle" contains "title" and
		/// is set, "ViewPortLatitude" contains "ViewPortLat" and is set, while "ItemColor" is
		/// skipped. The container must be non-null for the value to be written.
		/// </summary>
		private static KeyValuePair<string, string> ChangeApplicationItemProperty(ApplicationItem container, KeyValuePair<string, string> change, string key)
		{
			if (!(new[] {
				"weergave", "itemtemplate", "detailtemplate", "template", "topimage", "text", "caption", "title", 
				"intro", "description", "name", "naam", "email", "phone", "ViewPortLat", 
				"ListLayout", "DetailLayout", "publishedproperties", "src"})
			.Any (prop => key.IndexOf (prop, StringComparison.OrdinalIgnoreCase) >= 0)) {
				Log.Info ("Property {0} cannot be changed realtime.", key);
			} else if (container != null)
				container[key] = change.Value;
			
			return change;
		}

		[WebMethod]
		private static void JSDebug(long commandId, Guid appitem, string cmd, HttpListenerContext context)
		{
			// Check duplicate command
			if (!AllowedToExecute(commandId))
				return;

			// Check whether we're for the right app
			if (!ForCurrentApp(appitem))
				return;

			// ForCurrentApp matched appitem against item Ids; this check compares it with the
			// current item's ServerId, where a null ServerId counts as Guid.Empty.
			if (AppData.CurrentItem == null || (AppData.CurrentItem.ServerId ?? Guid.Empty) != appitem)
			{
				SendString(context, "Pelvedor.JDB.onError('CustomJS widget not on screen.')", "text/javascript");
				return;
			}

			SendString(context, "No customjs widget on Android yet.");
		}

		/// <summary>
		/// Returns "null" for null and otherwise a single-quoted literal with single quotes
		/// escaped, for example it's becomes 'it\'s'.
		/// </summary>
		private static string ToJavascript(string value)
		{
			if (value == null)
				return "null";
			return "'" + value.Replace("'", "\\'") + "'";
		}
        
		/// <summary>
		/// After the checks, a refresh or reload operation reloads the custom JS host. Any other
		/// operation updates the URL-decoded file, with null content for delete-style words and the
		/// decoded download otherwise. The reply is onSuccess with an empty string, also when no
		/// controller is found; any exception replies onError('system').
		/// </summary>
		[WebMethod]
		private static void JSFileIO(long commandId, string operation, Guid appitem, string filename, string mimetype, string download, HttpListenerContext context)
		{
            string[] deleters = { "del", "delete", "remove", "kill", "zap", "purge" };
            string[] refreshers = { "refresh", "reload" };
                                
			// Check duplicate command
			if (!AllowedToExecute(commandId))
				return;

			// Check whether we're for the right app
			if (!ForCurrentApp(appitem))
				return;

			if (AppData.CurrentItem == null || (AppData.CurrentItem.ServerId ?? Guid.Empty) != appitem)
			{
				SendString(context, "Pelvedor.JDB.onError('CustomJS widget not on screen.')", "text/javascript");
				return;
			}

			try
			{
                CustomJSViewController customjs = UIManager.GetReference<CustomJSViewController>(AppData.CurrentItem.Id);

				string response = string.Empty;
				if (customjs != null)
				{
					// Operation matching is case-insensitive, so "Reload" and "RELOAD" both take
					// the reload branch.
					if (refreshers.IndexOf(operation, StringComparison.OrdinalIgnoreCase) >= 0)
						customjs.Host.Reload(true);
					else
						customjs.Host.UpdateFile(filename.UrlDecode(), deleters.IndexOf(operation, StringComparison.OrdinalIgnoreCase) < 0 ? download.UrlDecode() : null);
				}
				SendString(context, string.Format("Pelvedor.JDB.onSuccess({0})", ToJavascript(response)), "text/javascript");
			}
			catch 
			{
				SendString(context, "Pelvedor.JDB.onError('system')", "text/javascript");
				return;
			}
		}

		[WebMethod]
		private static void SetDebug(long commandId, string settings, HttpListenerContext context)
		{
			// No command check; settings are parsed into a bag and passed on as a "debug" host
			// command before the acknowledgement.
			RemoteViewerBase.SendHostCommand("debug", PropertyBag.From(settings));

			SendOK(context);
		}

		[WebMethod]
		private static void MouseEvent(long commandId, string type, int x, int y, HttpListenerContext context)
		{
			if (!AllowedToExecute(commandId))
				return;
			// Maps type to an index: click 0, move 1, mousedown 2, mouseup 3, scroll 4. An unknown
			// type returns without any reply.
			int t = new[] { "click", "move", "mousedown", "mouseup", "scroll" }.IndexOf(type, StringComparison.OrdinalIgnoreCase);
			if (t < 0)
				return;

			PropertyBag bag = new PropertyBag().
				Add("x", x).
				Add("y", y).
				Add("t", t);

			RemoteViewerBase.SendHostCommand("mouse", bag);
			SendOK(context);
		}

		[WebMethod]
		private static void ScrollEvent(long commandId, int x, int y, int angle, int distance, HttpListenerContext context)
		{
			// No command check; t is fixed at 4, the same index MouseEvent gives "scroll", and
			// angle and distance are added as "a" and "d".
			PropertyBag bag = new PropertyBag().
				Add("t", 4).
				Add("x", x).
				Add("y", y).
				Add("a", angle).
				Add("d", distance);

			RemoteViewerBase.SendHostCommand("mouse", bag);
			SendOK(context);
		}

		[WebMethod]
		private static void KeyboardEvent(long commandId, string text, string keys, HttpListenerContext context)
		{
			if (!AllowedToExecute(commandId))
				return;

			// The keys value is forwarded under "k" as a "keyboard" host command, followed by an
			// acknowledgement.
			PropertyBag bag = new PropertyBag().Add("k", keys);

			RemoteViewerBase.SendHostCommand("keyboard", bag);
			SendOK(context);
		}
		#endregion
		#endregion /* Native application functions */
	}
}
