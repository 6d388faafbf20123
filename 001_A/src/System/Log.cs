/*
 * Keeps a process-wide log in memory. Static helpers format a message and stamp it with a sequence
 * number, session id, thread and tick count. The entry is then appended to the 100-entry live list
 * of Log.Current. Handlers on that list's Changed event copy entries at or above an
 * environment-dependent level into a server list, and can echo entries to Android logcat. Error
 * and Critical entries also go into an errors list and trigger MitaDex.SaveLogs. Readers receive
 * clones taken under loglock: ServerLog drops consecutive repeats, and DumpLogToDisk serializes a
 * level-filtered snapshot to a file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Pelvedor;

namespace System
{
	internal partial class Log
	{
		private static readonly char[] SEPARATORS = ("|,;").ToCharArray();
		/// <summary>
		/// The single instance behind every static helper. It is built when the class is first
		/// used, and its constructor writes the first entry.
		/// </summary>
		internal static Log Current = new Log();
		int counter;
		CyclicList<LogItem> log;
		CyclicList<LogItem> server;
		CyclicList<LogItem> errors;

		internal string[] Categories { get; private set; }

		internal List<string> AllCategories = new List<string>();

		private static string session;
		private static object loglock = new object();
		private static bool _echoToConsole = false;

		private readonly string prefix;

		public Log()
		{
			// Starts at -1 because Write increments before use, so the constructor's own entry
			// gets VolgNr 0.
			counter = -1;
			Categories = new string[] { };

			log = new CyclicList<LogItem>(100);
			log.Changed += WriteToServerLog;
			// _echoToConsole is still false at this point, so console echo is normally attached
			// later through the EchoToConsole setter.
			if (EchoToConsole)
			{
				log.Changed += WriteToConsole;
			}

			server = new CyclicList<LogItem>(10);
			
			errors = new CyclicList<LogItem>(10);

			if (AppData.IsHosted)
			{
				errors.Changed += WriteToGuardian;
			}

			// Every entry that reaches the errors list is also passed to
			// LogReporter.AppendLogFile.
			errors.Changed += LogReporter.AppendLogFile;

			// Each stored message starts with this prefix and a space. When SystemInfo.AppVersion
			// is null, new Version() formats as 0.0.
			prefix = $"[Pelvedor.Android.{(SystemInfo.AppVersion ?? new Version())}]";

			session = Guid.NewGuid().ToString();
			Write(Level.Info, "Log({0}) {1}", session, DateTime.UtcNow);
		}

		/// <summary>
		/// Writes to Android logcat at Info level under the PELVEDOR tag. Empty text is skipped and
		/// any exception from the platform call is swallowed.
		/// </summary>
		internal static void SafeWrite(string msg)
		{
			if (String.IsNullOrEmpty(msg))
			{
				return;
			}
			try {
			    Android.Util.Log.Info("PELVEDOR", msg);
			} catch { }
		}

		public void AddCategory(string value)
		{
			AddCategory(new string[] { value });
		}

		public void RemoveCategory(string value) 
		{
			RemoveCategory(new string[] { value });
		}

		public void AddCategory(params string[] values)
		{
			if (values == null || values.Length < 1)
			{
				return;
			}

			// The list is rebuilt and the Categories array is replaced rather than changed in
			// place. Null, empty and already present names are ignored.
			var arr = new List<string>(Categories);

			values.All(value => { 
				if (!string.IsNullOrEmpty(value) && !arr.Contains(value)) { 
					arr.Add(value); 
				}
				return true;
			});

			Categories = arr.ToArray();

			// The new category set is logged at Info level.
			Info("Log categories: {0}", string.Join(",", Categories));
		}

		public void RemoveCategory(params string[] values)
		{
			if (values == null || values.Length < 1)
			{
				return;
			}

			var arr = new List<string>(Categories);

			values.All(value => { 
				if (!String.IsNullOrEmpty(value) && arr.Contains(value)) {
					arr.Remove(value);
				}
				return true;
			});

			Categories = arr.ToArray();

			Info("Log categories: {0}", string.Join(",", Categories));
		}

		public void ClearCategories()
		{
			Info("Clear categories");
			Categories = new string[] { };
		}

		[Serializable]
		internal class LogItem 
		{
			#pragma warning disable CS0649
			public string Session { get; set; }
			public int VolgNr { get; set; }
			#pragma warning restore CS0649
			public Level Level { get; set; }
			public long Timestamp { get; set; }
			public string	ThreadID  { get; set; }
			public string Message { get; set; }

			public override string ToString()
			{
				// Prints VolgNr padded to four digits, so 7 becomes 0007, then the full level name
				// and the tick count, and finally the message on its own line between two line
				// breaks.
				return String.Format("[{0:D4}][{1}][{2:D}][Thread: {5}]{4}{3}{4}", 
					VolgNr, 
					Enum.GetName(typeof(Level), Level), 
					Timestamp, 
					Message, 
					Environment.NewLine,
					ThreadID);
			}
		}

		static void WriteToServerLog(CyclicList<LogItem> log, LogItem item)
		{
			// In Production only Error and Critical qualify. Elsewhere Warning also qualifies, so
			// a Warning entry reaches the server list outside Production and an Info entry never
			// does.
			Level serverLevel = (AppData.Environment == AMEnvironment.Production)
				? Level.Error
				: Level.Warning;

			if (item.Level >= serverLevel)
			{
				if (AppData.IsHosted) {
					SafeWrite(string.Format("[{4}][{0:D4}][{1}][{2:D}] {3}", item.VolgNr, Enum.GetName(typeof(Level), item.Level), item.Timestamp, item.Message, Environment.UserName));
				}
				Current.server.Add(item);
			}
		} // End func WriteToServerLog

		static void WriteToGuardian(CyclicList<LogItem> log, LogItem item)
		{
			if (AppData.IsHosted ) {
			}
		}

		static void WriteToConsole(CyclicList<LogItem> log, LogItem item)
		{	
			if (item != null) {
				// MinOutputLevel defaults to Trace, the lowest level, so every entry is echoed
				// until it is raised.
				if (MinOutputLevel == Level.Trace || item.Level >= MinOutputLevel)
				{
					// Strips the prefix and its trailing space that Write added, and shows only
					// the first letter of the level name. For example, Warning entry 7 prints as
					// >>>[W0007] text, and entries below Warning get no >>> marker.
					SafeWrite(string.Format("{3}[{1}{0:D4}] {2}", item.VolgNr, Enum.GetName(typeof(Level), item.Level) [0], item.Message.Remove(0, Current.prefix.Length + 1), item.Level >= Level.Warning ? ">>>" : string.Empty));
				}
			} else {
				// A null item is treated as the log having been cleared.
				SafeWrite("[----] Log cleared");
			}
		}

		static void SendToUsage(CyclicList<LogItem> log, LogItem item)
		{
			if (AppData.MitaDex != null)
			{
				// The save is handed to a new BootLoader as a delegate rather than being called
				// directly.
				new BootLoader().Start( delegate( ProgressCallback progress, object state ) {
					AppData.MitaDex.SaveLogs();		// server.
				}, null );
			}
		}

		internal static Level MinOutputLevel { get; set; }

		internal static bool EchoToConsole
		{
			get { return _echoToConsole; }
			set
			{
				// The handler is always removed before it is added again, so repeated sets never
				// subscribe it twice.
				if (value != _echoToConsole)
				{
					_echoToConsole = value;
					Log.Current.log.Changed -= WriteToConsole;
					if (value)
					{
						Log.Current.log.Changed += WriteToConsole;
					}
				}
			}
		}

		//-----| Enumaration |--------------------------------
		public enum Level
		{
			Trace,
			Debug,
			Info,
			Warning,
			Error,
			Critical
		}

		/// <summary>
		/// Returns the current log.
		/// </summary>
		/// <value>The current log.</value>
		internal static List<LogItem> CurrentLog
		{
			get
			{
				lock ( loglock ) {
					// Returns a copy, so callers can enumerate it while new entries are being
					// added.
					return Current.log.Clone();
				}
			}
		} // End func CurrentLog

		internal static string AppSession
		{
			get { return session; }
		}

		/// <summary>
		/// Returns the server log.
		/// </summary>
		/// <value>The server log.</value>
		internal static List<LogItem> ServerLog
		{
			get
			{
				lock ( loglock ) {
					var srv = Current.server.Clone();
				    var result = new List<LogItem>();
				    LogItem previous = null;
					int dups = 0;
				    foreach (var item in srv) {
				        // Only adjacent entries are compared, ignoring case. For example, messages
				        // A, a, B, A become A, B, A with dups = 1.
				        if (previous == null || !previous.Message.Equals(item.Message, StringComparison.OrdinalIgnoreCase)) {
				            result.Add(item);
				            previous = item;
				        } else {
                            dups++;
				        }
				    }
					if (dups > 0) {
					    // This note is logged at Info level, which is below both server
					    // thresholds, so it never re-enters the server list.
					    Log.Info("Removed {0:D} duplicate(s).", dups);
					}
				    return result;
				}
			}
		} // End func ServerLog

		/// <summary>
		/// Gets the live log.
		/// </summary>
		/// <value>The live log.</value>
		internal static List<LogItem> LiveLog
		{
			get
			{
				lock ( loglock ) {
						return Current.log.Clone();
				}
			}
		}

		private Log WriteWithCategory(string category, Level level, string fmt, params object[] args)
		{
			// The category only becomes a [category] prefix on the format string. The arguments
			// are formatted afterwards as usual.
			return Write(level, "[" + category + "] " + fmt, args);
		}

		private Log Write (Log.Level level, string fmt, params object[] args)
		{

			// Nothing is recorded until RuntimeBase.Base exists. The instance is returned so calls
			// can still be chained.
			if (RuntimeBase.Base == null)
			{
				return this; // Can't do anything (Embedded environment?)
			}

			// Environment.TickCount counts milliseconds since the system started and is widened to
			// long.
			long t = Environment.TickCount;

			string text = fmt;
			
			// Without arguments fmt is used verbatim, so braces in it are kept. If formatting
			// fails on a bad placeholder or index, the raw fmt is logged instead.
			if (args != null && args.Length > 0) {
				try {
						text = string.Format(fmt, args);
				} catch (ArgumentOutOfRangeException) {
				} catch (FormatException) {
				}
			}

			// An empty result is dropped before the counter moves, so sequence numbers stay
			// contiguous.
			if (string.IsNullOrEmpty(text)) {
				return this; // Can't log empty message.
			}

			counter++;
			var item = new LogItem
			{
				Level = level, 
				Message = $"{prefix} {text}", 
				Session = session, 
                ThreadID = $"Thread: {Thread.CurrentThread.ManagedThreadId} ({Thread.CurrentThread.GetHashCode().ToString()})",
				Timestamp = t, 
				VolgNr = counter 
			};

			// Adding to the live list raises its Changed handlers, which feed the server list and,
			// when enabled, logcat.
			log.Add(item);
			
			if (level >= Level.Error)
			{
				errors.Add(item);
			}

			if (level >= Level.Error && AppData.MitaDex != null)
			{
				Console.WriteLine("Error or critical error occured, writing to service now!\n" + item.Message);
				new BootLoader().Start( delegate( ProgressCallback progress, object state ) {
				    AppData.MitaDex.SaveLogs();		// server.
                }, null );
			}

			return this;
		} // End func Write

		/// <summary>
		/// Dumps the log to disk.
		/// </summary>
		internal static string DumpLogToDisk(Log.Level minLevel)
		{
			// Works on a snapshot, so entries written during the dump are not included.
			var srv = CurrentLog;

			if (srv.Count <= 0)
			{
				return string.Empty;
			}

			// The file is still written when no entry reaches minLevel, as long as the log itself
			// was not empty.
			srv = srv.Where(entry => entry.Level >= minLevel).ToList();

			using (var tbl = new DataSet())
			{
			    tbl.Tables.Add(MitaDex.DBHelper.ConvertToDataTable(srv, "Log"));
				// The name uses local time in yyyyMMddHHmmss form with the .amlog extension, and
				// it is what the method returns.
				string fnm = string.Format("{0}.amlog", DateTime.Now.ToString("yyyyMMddHHmmss"));
				using (var ms = new MemoryStream())
				{
				    MitaDex.DataStreamConverter.DataTableToStream(tbl, ms, true);
					ms.Position = 0;
					FileManager.SaveBlob(null, fnm, ms.ToArray());
				}
				
				return fnm;
			}
		} // End if Static void DumpLogToDisk

		internal static Log Error(string fmt, params object[] args)
		{
			return Current.Write(Level.Error, fmt, args);
		}

		internal static Log Error(Exception ex)
		{
			// Error, Warning and Critical wrap the exception in DebuggableException before
			// formatting it. The Debug, Trace and Info overloads format the exception itself.
			return Current.Write(Level.Error, string.Format("{0}", new DebuggableException(ex)));
		}

		internal static Log Warning(string fmt, params object[] args)
		{
			return Current.Write(Level.Warning, fmt, args);
		}

		internal static Log Warning(Exception ex)
		{
			return Current.Write(Level.Warning, string.Format("{0}", new DebuggableException(ex)));
		}

		internal static Log Debug(string fmt, params object[] args)
		{
			return Current.Write(Level.Debug, fmt, args);
		}

		internal static Log Debug(Exception ex)
		{
			return Current.Write(Level.Debug, string.Format("{0}", ex));
		}

		internal static Log DebugWithCategory(string category, string fmt, params object[] args)
		{
			return Current.WriteWithCategory(category, Level.Debug, fmt, args);
		}

		internal static Log DebugWithCategory(string category, Exception ex)
		{
			return Current.WriteWithCategory(category, Level.Debug, string.Format("{0}", ex));
		}

		internal static Log Trace(Exception ex)
		{
			return Current.Write(Level.Trace, string.Format("{0}", ex));
		}

		internal static Log Trace(string fmt, params object[] args)
		{
			return Current.Write(Level.Trace, fmt, args);
		}

		// The name other versions give the most detailed level.
		internal static Log Verbose(string fmt, params object[] args)
		{
			return Trace(fmt, args);
		}

		internal static Log TraceWithCategory(string category, Exception ex)
		{
			return Current.WriteWithCategory(category, Level.Trace, string.Format("{0}", ex));
		}

		internal static Log TraceWithCategory(string category, string fmt, params object[] args)
		{
			return Current.WriteWithCategory(category, Level.Trace, fmt, args);
		}
	
		internal static Log Info(Exception ex)
		{
			// Passes the exception as an argument, so Write formats it through {0}.
			return Current.Write(Level.Info, "{0}", ex);
		}

		internal static Log Info(string fmt, params object[] args)
		{
			return Current.Write(Level.Info, fmt, args);
		}

		internal static Log InfoWithCategory(string category, Exception ex)
		{
			return Current.WriteWithCategory(category, Level.Info, string.Format("{0}", ex));
		}

		internal static Log InfoWithCategory(string category, string fmt, params object[] args)
		{
			return Current.WriteWithCategory(category, Level.Info, fmt, args);
		}

		/// <summary>Writes a diagnostic line (Debug level).</summary>
		internal static Log Write(string fmt, params object[] args)
		{
			return Current.Write(Level.Debug, fmt, args);
		}

		internal static Log Write(Exception ex)
		{
			return Current.Write(Level.Debug, string.Format("{0}", ex));
		}

		internal static Log Critical(string fmt, params object[] args)
		{
			if (args != null && args.Length > 0) {
				try {
					string.Format(fmt, args);
				} catch (ArgumentOutOfRangeException) {
				} catch (FormatException) {
				}
			}
			return Current.Write(Level.Critical, fmt, args);
		}

		internal static Log Critical(Exception ex)
		{
			return Current.Write(Level.Critical, string.Format("{0}", new DebuggableException(ex)));
		}

		internal static string CollectLogFiles()
		{
			StringBuilder rep = new StringBuilder();
			try {
				// Concatenates every .log file in the data folder, each one under a header line
				// and followed by an end marker. If any step throws, an error line is appended
				// after whatever text was already gathered.
				foreach (var file in Directory.GetFiles(SystemInfo.DataFolder, "*.log")) {
					rep.AppendLine(string.Format("Log: {0}", Path.GetFileNameWithoutExtension(file)));
					rep.AppendLine();
					rep.Append(File.ReadAllText(file, Encoding.UTF8));
					rep.AppendLine("-------- End of Log --------");
					rep.AppendLine();
				}
			} catch {
				rep.AppendLine("Error collection log fils");
			}
			return rep.ToString();
		}

	} // End class Log
}
