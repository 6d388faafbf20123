/*
 * Collects the app's log lines in memory and passes them on to the Android log, a filtered list
 * and an error list. Every static level helper that writes goes through Instance.Write, which
 * formats the text, numbers it and adds it to _items. Handlers registered in the constructor copy
 * entries at or above an environment-dependent level into _importantItems and may echo lines to
 * the console, while Write itself copies Error and Critical entries to _debugItems and starts a
 * background SaveLogs. Readers such as AllItems, LogItems and FilteredItems take their copies
 * under _lock. Categories is a separate, duplicate-free list changed only by the category methods.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Data;
	using System.IO;
	using System.Threading;

	/// <summary>
	///		Centrale logging van de app.
	/// </summary>
	internal partial class Logger
	{
		/// <summary>
		/// Starts as an empty array, not null, so readers of Categories and the List copies in
		/// AddCategories and RemoveCategories never see null.
		/// </summary>
		private string[] _categories = new string[0];

		/// <summary>
		///		In welke categorie moet er gelogt worden?
		/// </summary>
		internal string[] Categories
		{
			get { return _categories; }
			private set { this._categories = value; }
		}

		/// <summary>
		///		Output in debuggingconsoles. Instellen op de laagst toegestane niveau. 
		/// </summary>
		internal static Logger.Level MinOutputLevel { get; set; } = Level.Trace;
		internal List<string> Notes = new List<string>();

		/// <summary>
		/// Sets up the three item buffers with the arguments 100, 10 and 10, attaches the handlers,
		/// builds the per-run prefix and session id, and logs the session start as an Info entry.
		/// </summary>
		public Logger()
		{

			// Starts at -1 so the pre-increment in Write gives the first entry VolgNr 0.
			this._sequenceNumber = -1;
			Categories = new string[0];
			_items = new JUB<Logger.LogItem>(100);
			_importantItems = new JUB<Logger.LogItem>(10);
			_debugItems = new JUB<Logger.LogItem>(10);

			this._items.H += OnItemAdded;
			// This runs from the static Instance initializer, before the initializer of
			// _debugConsole, so it reads the default false; console output is switched on later
			// through the DebugConsole setter.
			if (DebugConsole)
				this._items.H += WriteItemToConsole;

			// Debug console
			if (Pelvedor.AppData.IsSimulator)
				this._debugItems.H += OnDebugItemAdded;

			// Memory
			this._debugItems.H += MJB.D;

			// Falls back to an empty Version when AppVersion is null, so the prefix format always
			// gets an argument.
			_prefix = string.Format(KOZ.Z(489897), Pelvedor.SystemInfo.AppVersion ?? new Version());
			Guid g = Guid.NewGuid();
			// The session id is static but set by each constructed Logger, and Write stamps it on
			// every LogItem.
			_session = g.ToString();
			Write(Level.Info, KOZ.Z(489946), new System.Object[]{_session, DateTime.UtcNow});
		}

		static readonly char[] _fixLineBreak = KOZ.Z(489971).ToCharArray();

		/// <summary>
		/// Static initializers run in textual order, so _lock, _debugConsole and _session's readers
		/// after this line are only ready once this constructor has returned.
		/// </summary>
		internal static Logger Instance = new Logger();
		static Object _lock = new object();

		private readonly string _prefix;
		private static string _session;
		private static Pelvedor.BootLoader.WorkActionDelegate _refreshCallback;
		private static Pelvedor.BootLoader.WorkActionDelegate _debugRefreshCallback;

		internal static List<Logger.LogItem> AllItems
		{
			get
			{
				// Returns the same snapshot as LogItems; the lock keeps readers of _items from
				// running at the same time.
				lock (_lock)
				{
					return Instance._items.Y(0);
				}
			}
		}
		internal static string Session => _session;

		internal static List<Logger.LogItem> FilteredItems
		{
			get
			{
				lock (_lock)
				{
					var raw = Instance._importantItems.Y(0);
					var result = new List<LogItem>();
					LogItem pLast = null;
					int dups = 0;
					// Drops an entry whose message equals the last kept one, ignoring case, so
					// only runs of repeats collapse: messages A, a, B, A give A, B, A with dups =
					// 1.
					foreach (var logitem in raw)
					{
						// kijk of logitem hetzelfde is als het vorige
						// is dat zo, dan hebben we een dup.
						// in dat geval tellen (zie dups)
						// en continuen, en deze NIET toevoegen
						if (pLast != null)
						{
							if (pLast.Message.Equals(logitem.Message, StringComparison.OrdinalIgnoreCase))
							{
								dups++;
								continue;
							}
						}
						result.Add(logitem);
						pLast = logitem;
					}
					if (dups > 0)
					{
						// Reports how many repeats were hidden, as a new Info entry written after
						// the snapshot was taken.
						Info(KOZ.Z(489277), new System.Object[]{dups});
					}
					return result;
				}
			}
		}

		/// <summary>
		///		De <see cref="LogItem"/> lijst (thread-safe).
		/// </summary>
		internal static List<Logger.LogItem> LogItems
		{
			get
			{
				lock (_lock)
				{
					return Instance._items.Y(0);
				}
			}
		}

		private static void OnItemAdded(Object sender, Logger.LogItem item)
		{
			// Minimaal level
			var minlvl = Pelvedor.AMEnvironment.Production == Pelvedor.AppData.Environment ? Level.Error : Level.Warning;

			if (item.Level >= minlvl)
			{
				// Eventueel echt wegschrijven (op dit moment vooral debug consoles)
				if (Pelvedor.AppData.IsSimulator)
				{
					// Zie de log-viewer
					var msg = string.Format(KOZ.Z(489332), item.VolgNr, System.Enum.GetName(typeof(Level), item.Level), item.Timestamp, item.Message, System.Environment.UserName);
					WriteDebugLine(msg);
				}
				// Toevoegen aan de lijst
				Instance._importantItems.ark(item);
			}
		}

		private static void OnDebugItemAdded(Object sender, Logger.LogItem item)
		{
			var trigger = Pelvedor.AppData.IsSimulator;
		}

		private static void WriteItemToConsole(Object sender, Logger.LogItem item)
		{
			if (item != null)
			{
				// Eventueel echt wegschrijven (op dit moment vooral debug consoles)
				if ((MinOutputLevel == Level.Trace) ||
					(item.Level >= MinOutputLevel))
				{
					// Zie de log-viewer
					var msg = string.Format(KOZ.Z(489391), item.VolgNr, Enum.GetName(typeof(Level), item.Level)[0], item.Message.Remove(0, (Instance._prefix.Length + 1)), (item.Level >= Level.Warning) ? KOZ.Z(489428) : string.Empty);
					WriteDebugLine(msg);
				}
			}
			else
				WriteDebugLine(KOZ.Z(489435));
		}

		private static void OnRefreshRequested(Object sender, Logger.LogItem item)
		{
			if (Pelvedor.AppData.MitaDex != null)
			{
				var refresh = new Pelvedor.BootLoader();
				if (_refreshCallback == null)
					_refreshCallback = new Pelvedor.BootLoader.WorkActionDelegate(Refresh);
				refresh.Start(_refreshCallback, null);
			}
		}

		internal static Boolean DebugConsole
		{
			get
			{
				return _debugConsole;
			}
			set
			{
				// Only a real change touches the handlers; detaching before re-attaching keeps
				// WriteItemToConsole from being registered twice.
				if (value != _debugConsole)
				{
					_debugConsole = value;
					Instance._items.H -= WriteItemToConsole;
					if (value)
						Instance._items.H += WriteItemToConsole;
				}
			}
		}
		static Boolean _debugConsole = false;

		/// <summary>
		///		Uitsluitend een writeline in een (eventuele) debug-console.
		/// </summary>
		/// <param name="line">The line.</param>
		internal static void WriteDebugLine(String line)
		{
			// Null or empty lines are dropped before they reach the platform log.
			if (string.IsNullOrEmpty(line))
				return;

			// Any failure of the Android log call is swallowed, so debug output never throws into
			// the caller.
			try
			{
				var tag = KOZ.Z(489472);
				var trc = Android.Util.Log.Info(tag, line);
			}
			catch {}
		}

		public void AddCategory(String category)
		{
			// Wraps the single name in an array so the same filtering and logging apply.
			AddCategories(new System.String[] {category});
		}

		public void RemoveCategory(String category)
		{
			RemoveCategories(new System.String[] {category});
		}

		public void AddCategories(params String[] categories)
		{
			// Null or empty input leaves the list untouched and logs nothing.
			if ((categories == null) || (categories.Length < 1)) return;

			// Een r/o naar een r/w
			List<String> mutable = new List<String>(Categories);

			// Toevoegen
			bool add = categories.All(delegate (String s)
			{
				if (String.IsNullOrEmpty(s))
					return true;

				if (!mutable.Contains(s))
					mutable.Add(s);

				return true;
			});

			// Om duplicaten te voorkomen
			Categories = mutable.ToArray();
			// Logs the whole resulting list, not just the names that were added.
			System.String messageToLog = string.Join(KOZ.Z(133534), Categories);
			Info(KOZ.Z(489493), messageToLog);
		}

		public void RemoveCategories(params String[] categories)
		{
			if ((categories == null) || (categories.Length < 1)) return;

			// Een r/o naar een r/w
			List<String> mutable = new List<String>(Categories);

			// Verwijderen
			bool rem = categories.All(delegate (String s)
			{
				if (String.IsNullOrEmpty(s))
					return true;

				// List.Remove drops only the first match, which is enough because AddCategories
				// never stores a name twice.
				if (mutable.Contains(s))
					mutable.Remove(s);

				return true;
			});

			Categories = mutable.ToArray();
			System.String messageToLog = string.Join(KOZ.Z(133534), Categories);
			Info(KOZ.Z(489493), messageToLog);
		}

		public void ClearCategories()
		{
			// The message is logged before the list is emptied.
			Info(KOZ.Z(489532));
			Categories = new string[0];
		}

		private Logger WriteCategory(String category, Logger.Level level, String format, params System.Object[] args)
		{
			return Instance;
		}

		private Int32 _sequenceNumber;
		private JUB<Logger.LogItem> _items;

		/// <summary>
		///		Schrijf naar het 'log' zelf uit
		/// </summary>
		private Logger Write(Logger.Level level, String format, params System.Object[] args)
		{
			// Nothing is logged while RuntimeBase.Base is null, and in SingleAppMode only Error
			// and Critical get through.
			if ((Pelvedor.RuntimeBase.Base == null) || ((Pelvedor.RuntimeBase.Base.SingleAppMode) && (level < Logger.Level.Error))) return this;

			// Standard tickcount
			Int64 tix = System.Environment.TickCount;

			// Tekstuele content (met eventuele format-parameters
			var logtxt = format;
			// Without arguments the format is used as is, braces included; with arguments a bad
			// placeholder or format error is swallowed and the raw format is logged instead.
			if ((args != null) && (args.Length > 0))
			{
				try
				{
					logtxt = string.Format(format, args);
				}
				catch (ArgumentOutOfRangeException) {}
				catch (FormatException) {}
			}
			// Empty text returns before the counter moves, so it never uses up a sequence number.
			if (String.IsNullOrEmpty(logtxt)) return this;

			// Het eigenlijke loggen
			++_sequenceNumber;
			// ThreadID joins the managed thread id and the thread object's hash code; Timestamp is
			// Environment.TickCount, milliseconds since system start, not wall-clock time.
			var lI = new LogItem() { Level = level, Message = string.Format(KOZ.Z(100543), _prefix, logtxt), Session = _session, ThreadID = string.Format(KOZ.Z(489565), Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetHashCode().ToString()), Timestamp = tix, VolgNr = _sequenceNumber };
			// Toevoegen aan de lijst
			_items.ark(lI);

			// En debug-lijst
			if (level >= Level.Error)
			{
				// Only Error and Critical reach _debugItems.
				_debugItems.ark(lI);
			}

			// Verversen
			if (level >= Level.Error)
				if (Pelvedor.AppData.MitaDex != null)
				{
					Console.WriteLine(KOZ.Z(489600));
					// Each Error or Critical entry starts a new BootLoader run of RefreshDebug,
					// which calls MitaDex.SaveLogs; the delegate is created once and kept in the
					// static field.
					var refresh = new Pelvedor.BootLoader();
					if (_debugRefreshCallback == null)
						_debugRefreshCallback = new Pelvedor.BootLoader.WorkActionDelegate(RefreshDebug);
					refresh.Start(_debugRefreshCallback, null);
				}

			return this;
		}

		private JUB<Logger.LogItem> _debugItems;
		private JUB<Logger.LogItem> _importantItems;

		/// <summary>
		///		Schrijft de logregels vanaf het opgegeven niveau weg naar een bestand en geeft de bestandsnaam terug (leeg: geen regels)
		/// </summary>
		internal static String SaveToFile(Logger.Level level)
		{
			// Works on a snapshot taken under the lock; an empty log returns an empty name without
			// writing anything.
			List<Logger.LogItem> ura = AllItems;
			if (ura.Count <= 0)
			{
				return string.Empty;
			}
			// Keeps entries at or above level; if none match, a file is still written.
			ura = System.Linq.Enumerable.ToList<Logger.LogItem>(System.Linq.Enumerable.Where<Logger.LogItem>(ura, item => item.Level >= level));

			// Complete database
			DataSet xmlLogTableSet = new DataSet();
			String entryname;
			// dA and xmlLogTableSet are the same object, so this using disposes the DataSet.
			using (DataSet dA = xmlLogTableSet)
			{
				dA.Tables.Add(global::MitaDex.DBHelper.ConvertToDataTable<Logger.LogItem>(ura, KOZ.Z(220282)));
				string logtxt = KOZ.Z(489713);
				// The entry name comes from a template filled with the local time.
				entryname = string.Format(logtxt, DateTime.Now.ToString(KOZ.Z(489732)));
				using (MemoryStream logStream = new MemoryStream())
				{
					global::MitaDex.DataStreamConverter.DataTableToStream(xmlLogTableSet, logStream, true);

					// Post-Flush het geheel
					logStream.Position = 0;
					Pelvedor.ApplicationInfo application = null;
					var logata = logStream.ToArray();
					// The serialized bytes are written to cache storage under entryname, which is
					// also the return value.
					Pelvedor.Storage.CacheStorage.WriteFile(application, entryname, logata, false);
				}
				return entryname;
			}
		}

		/// <summary>
		/// Each level has a format overload and an exception overload, and the ones shown here all
		/// go to Instance.Write.
		/// </summary>
		internal static Logger Error(String format, params Object[] args)
		{
			return Instance.Write(Logger.Level.Error, format, args);
		}

		internal static Logger Error(Exception exception)
		{
			// The exception is wrapped in DebuggableException and passed as the only format
			// argument; the Debug and Info exception overloads pass the raw exception instead.
			return Instance.Write(Logger.Level.Error, KOZ.Z(184024), new System.DebuggableException(exception));
		}

		internal static Logger Warning(String format, params Object[] args)
		{
			return Instance.Write(Logger.Level.Warning, format, args);
		}

		internal static Logger Warning(Exception exception)
		{
			return Instance.Write(Logger.Level.Warning, KOZ.Z(184024), new System.DebuggableException(exception));
		}

		internal static Logger Debug(String format, params Object[] args)
		{
			return Instance.Write(Logger.Level.Debug, format, args);
		}

		internal static Logger Debug(Exception exception)
		{
			return Instance.Write(Logger.Level.Debug, KOZ.Z(184024), exception);
		}

		internal static Logger CategoryDebug(String category, String format, params Object[] args)
		{
			return Instance.WriteCategory(category, Logger.Level.Debug, format, args);
		}

		internal static Logger CategoryDebug(String category, Exception exception)
		{
			return Instance.WriteCategory(category, Logger.Level.Debug, KOZ.Z(184024), exception);
		}

		internal static Logger Trace(Exception exception)
		{
			return Instance.Write(Logger.Level.Trace, KOZ.Z(184024), new System.DebuggableException(exception));
		}

		internal static Logger Trace(String format, params Object[] args)
		{
			return Instance.Write(Logger.Level.Trace, format, args);
		}

		internal static Logger CategoryTrace(String category, Exception exception)
		{
			return Instance.WriteCategory(category, Logger.Level.Trace, KOZ.Z(184024), exception);
		}

		internal static Logger CategoryTrace(String category, String format, params Object[] args)
		{
			return Instance.WriteCategory(category, Logger.Level.Trace, format, args);
		}

		internal static Logger Info(Exception exception)
		{
			return Instance.Write(Logger.Level.Info, KOZ.Z(184024), exception);
		}

		internal static Logger Info(String format, params Object[] args)
		{
			return Instance.Write(Logger.Level.Info, format, args);
		}

		internal static Logger CategoryInfo(String category, Exception exception)
		{
			return Instance.WriteCategory(category, Logger.Level.Info, KOZ.Z(184024), exception);
		}

		internal static Logger CategoryInfo(String category, String format, params Object[] args)
		{
			return Instance.WriteCategory(category, Logger.Level.Info, format, args);
		}

		internal static Logger Critical(String format, params Object[] args)
		{
			if (args != null)
			{
				if (args.Length > 0)
				{
					try
					{
						var logtxt = string.Format(format, args);
					}
					catch (ArgumentOutOfRangeException) {}
					catch (FormatException) {}
				}
			}
			return Instance.Write(Logger.Level.Critical, format, args);
		}

		internal static Logger Critical(Exception exception)
		{
			return Instance.Write(Logger.Level.Critical, KOZ.Z(184024), new System.DebuggableException(exception));
		}

		internal static String ReadLogFiles()
		{
			var sb = new StringBuilder();
			try
			{
				// Reads each matching file at the top level of DataFolder as UTF-8 and puts a
				// header with its name before it and a trailer line after it.
				var binFiles = Directory.GetFiles(Pelvedor.SystemInfo.DataFolder, KOZ.Z(489761), SearchOption.TopDirectoryOnly);
				foreach (var binFile in binFiles)
				{
					sb.AppendLine(string.Format(KOZ.Z(489772), Path.GetFileNameWithoutExtension(binFile)));
					sb.AppendLine();

					// De actuele inhoud
					sb.Append(File.ReadAllText(binFile, Encoding.UTF8));

					sb.AppendLine(KOZ.Z(489789));
					sb.AppendLine();
				}
			}
			catch
			{
				// On any failure a marker line is appended after whatever was read so far, and
				// that partial text is still returned.
				sb.AppendLine(KOZ.Z(489846));
			}
			return sb.ToString();
		}

		private static void Refresh(Pelvedor.ProgressCallback progress, object state)
		{
			Pelvedor.AppData.MitaDex.SaveLogs();
		}

		private static void RefreshDebug(Pelvedor.ProgressCallback progress, object state)
		{
			Pelvedor.AppData.MitaDex.SaveLogs();
		}

		/// <summary>
		/// The numeric order matters because all filtering compares levels with &gt;=: Trace is the
		/// lowest and Critical the highest.
		/// </summary>
		public enum Level
		{
			Trace = 0,
			Debug = 1,
			Info = 2,
			Warning = 3,
			Error = 4,
			Critical = 5,
		}
	}
}
