using Log = Android.Util.Log;
using Android.OS;
using Android.Util;
using Pelvedor.IO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Environment = System.Environment;
using A;


namespace Pelvedor
{
    internal sealed class DebugLog
    {
        #region Inner Class
        [Serializable]
        internal sealed class LogItem
        {
            public string Session { get; set; }
            public int VolgNr { get; set; }
            public Level Level { get; set; }
            public long Timestamp { get; set; }
            public string ThreadID { get; set; }
            public string Message { get; set; }

            public override string ToString()
            {
                // Alignment "{0,06}" right-aligns VolgNr in six characters, so 7 becomes "     7",
                // and "{1,-14}" left-pads the level name to fourteen characters. This keeps the
                // columns lined up when items are rendered as text.
                string result = string.Format("{0,06}|{1,-14}|{2}|TE-ID: {3}{5}{4}{5}{5}",
                                            this.VolgNr,
                                            Enum.GetName(typeof(Level), this.Level),
                                            this.Timestamp,
                                            this.Message,
                                            Environment.NewLine,
                                            this.ThreadID);
                return result;
            }
        }
        #endregion
        /// <summary>
        /// The order of the members matters: OnLogged, OnEcho and Write compare levels with &gt;=
        /// and &lt;, so Trace is the lowest and Critical the highest.
        /// </summary>
        public enum Level
        {
            Trace,
            Debug,
            Info,
            Warning,
            Error,
            Critical,
        }

        /// <summary>
        /// Static fields are initialised in text order, so this constructor runs before
        /// echoToConsole, syncRoot and Separator get their initialisers. During construction
        /// echoToConsole therefore still reads false.
        /// </summary>
        internal static DebugLog Instance = new DebugLog();

        internal List<string> Entries = new List<string>();

        /// <summary>
        /// Starts at -1 so the first item Write keeps gets number 0. Messages that Write drops do
        /// not use up a number.
        /// </summary>
        private int sequenceNumber = -1;

        internal string[] Categories { get; private set; }

        /// <summary>
        /// Inmemory random access file
        /// </summary>
        private IMI<DebugLog.LogItem> logBuffer;

        /// <summary>
        /// Inmemory warning access file
        /// </summary>
        private IMI<DebugLog.LogItem> warningBuffer;

        /// <summary>
        /// Inmemory log file
        /// </summary>
        private IMI<DebugLog.LogItem> errorBuffer;

        private static object syncRoot = new object();
        /// <summary>
        /// Has no initialiser, so the value the constructor sets is not overwritten later. Each new
        /// DebugLog replaces it with a fresh GUID.
        /// </summary>
        private static string sessionId;
        private readonly string versionPrefix;

        private static readonly char[] Separator = "|".ToCharArray();
        private static bool echoToConsole = false;

        /// <summary>
        /// Miminum level to output. Used for debugging purposes only;
        /// </summary>
        internal static Level MinOutputLevel { get; set; }

        internal static List<LogItem> LogItems
        {
            get
            {
                lock (syncRoot)
                {
                    return Instance.logBuffer.R(0);
                }
            }
        }

        internal static string SessionId
        {
            get
            {
                return DebugLog.sessionId;
            }
        }
        internal static List<LogItem> Warnings
        {
            get
            {
                // The lock covers both the read and the de-duplication pass. The Info call inside
                // it goes through Write, which does not take syncRoot.
                lock (syncRoot)
                {
                    List<LogItem> result = Instance.warningBuffer.R(0);
                    List<LogItem> result2 = new List<LogItem>();
                    //New list to count occurences
                    LogItem prev = null;    //for skipping duplicates
                    int skipped = 0;
                    // Only consecutive messages are compared, ignoring case. For example A, a, B,
                    // A yields A, B, A with skipped = 1. Message is never null for items built by
                    // Write, because Write always prefixes it with the version.
                    foreach (LogItem item in result)
                    {
                        if (prev != null)
                        {
                            if (prev.Message.Equals(item.Message, StringComparison.OrdinalIgnoreCase))
                            {
                                skipped++;
                                continue;
                            }

                        }
                        result2.Add(item);

                        prev = item;
                    }

                    if (skipped > 0)
                    {
                        // Logged at Info, which is below both thresholds OnLogged uses, so this
                        // notice never lands in warningBuffer itself.
                        DebugLog log = Info("Deze lijst bevat {0} onderdrukte dubbele meldingen om de lijst beter leesbaar te maken.", skipped);
                    }
                    return result2;
                }
            }
        }

        internal static List<LogItem> AllLogItems
        {
            get
            {
                lock (syncRoot)
                {
                    return Instance.logBuffer.R(0);
                }
            }
        }



        public DebugLog()
        {
            this.Categories = new string[] { };
            this.logBuffer = new IMI<DebugLog.LogItem>(100);
            this.logBuffer.I += DebugLog.OnLogged;
            // While Instance is being built this reads the not-yet-initialised static field and is
            // false. In practice echo is switched on through the EchoToConsole setter.
            if (EchoToConsole)
            {
                this.logBuffer.I += DebugLog.OnEcho;
            }

            warningBuffer = new IMI<DebugLog.LogItem>(10);

            errorBuffer = new IMI<DebugLog.LogItem>(10);

            if (AJI.WU)
            {
                this.errorBuffer.I += DebugLog.OnError;
            }

            this.errorBuffer.I += TWI.G;

            // If AppVersion is null, an empty Version is used, which formats as "0.0", giving the
            // prefix "[Vs. 0.0]". OnEcho later strips this prefix by its length.
            this.versionPrefix = string.Format("[Vs. {0}]", USI.AppVersion ?? new Version());

            Guid guid = Guid.NewGuid();
            DebugLog.sessionId = guid.ToString();
            // This start entry is kept only if Write's gate passes at construction time. It needs
            // VV.SB to be set, and not in SingleAppMode, because Info is below Error.
            DebugLog log = this.Write(Level.Info, "Session '{0}' started at'{1}' UTC", DebugLog.sessionId, DateTime.UtcNow);
        }

        private static void OnLogged(object sender, DebugLog.LogItem item)
        {
            // Outside Production, Warning and above pass. In Production only Error and Critical
            // do, so a Warning item there reaches neither the system log nor warningBuffer.
            Level threshold = Level.Warning;
            if (AJI.EU == AMEnvironment.Production)
            {
                threshold = Level.Error;
            }

            if (item.Level >= threshold)
            {

                if (AJI.WU)
                {
                    // Six placeholders, six arguments; the thread id goes in the brackets.
                    string text = string.Format("{0}--{1}--{2}--{3}--{4}[{5}]"
                        , item.VolgNr, Enum.GetName(typeof(Level), item.Level), item.Timestamp, item.Message, Environment.UserName, item.ThreadID);
                    WriteToSystemLog(text);
                }
                var buffer = Instance.warningBuffer.arl(item);
            }
        }

        private static void OnError(object sender, DebugLog.LogItem item)
        {
            var enabled = AJI.WU;
        }

        private static void OnEcho(object sender, DebugLog.LogItem item)
        {
            if (item != null)
            {
                // A Warning item is echoed when MinOutputLevel is Trace, Debug, Info or Warning,
                // and skipped when it is Error or Critical.
                if (MinOutputLevel == Level.Trace || (item.Level >= MinOutputLevel))
                {
                    // Only the first letter of the level name is shown, for example "E" for Error,
                    // after the six-digit zero-padded sequence number.
                    string formattedMessage = string.Format("{0:000000} | {1} | {2}", item.VolgNr, Enum.GetName(typeof(Level), item.Level)[0], item.Message.Remove(0, Instance.versionPrefix.Length + 1), (item.Level >= Level.Warning) ? "/r/n" : string.Empty);
                    WriteToSystemLog(formattedMessage);
                }
            }
            else
            {
                WriteToSystemLog("<null>");
            }
        }

        private static void OnCriticalLogged(object sender, DebugLog.LogItem item)
        {
            if (AJI.MitaDex != null)
            {
                YCU handler = new YCU();
                bool succes = handler.O(RefreshMitaDex, null);
            }
        }

        internal static bool EchoToConsole
        {
            get
            {
                return DebugLog.echoToConsole;
            }
            set
            {
                // Assigning the current value does nothing. On a change the handler is removed
                // first and added back only for true, so OnEcho is never attached twice.
                if (value != DebugLog.echoToConsole)
                {
                    DebugLog.echoToConsole = value;
                    DebugLog.Instance.logBuffer.I -= DebugLog.OnEcho;
                    if (value)
                    {
                        DebugLog.Instance.logBuffer.I += DebugLog.OnEcho;
                    }
                }
            }
        }

        internal static void WriteToSystemLog(string message)
        {
            // Null and empty messages are dropped before Android's Log.Info is called.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // Exceptions from the Android logger are swallowed, so logging never throws back into
            // the caller.
            try
            {
                string tag = "[OldLog]";
                int succes = Log.Info(tag, message);
            }
            catch
            {
            }
        }

        public void AddCategory(string category)
        {
            this.AddCategories(new string[]
            {
                category
            });
        }

        public void RemoveCategory(string category)
        {
            this.RemoveCategories(new string[]
            {
                category
            });
        }

        public void AddCategories(params string[] categories)
        {
            if (categories == null || categories.Length < 1)
            {
                return;
            }
            List<string> current = new List<string>(this.Categories);
            // The lambda always returns true, so All visits every element and serves as a loop.
            // Null or empty names are skipped and names already present are not added again. For
            // example, ["ui"] plus ["ui", "", "net"] gives ["ui", "net"].
            bool b = categories.All(category =>
            {
                if (string.IsNullOrEmpty(category))
                {
                    return true;
                }

                if (!current.Contains(category))
                {
                    current.Add(category);
                }
                return true;
            });
            // A new array replaces Categories instead of changing the old one, so callers holding
            // the earlier array see no change.
            this.Categories = current.ToArray();
            DebugLog log = Info("Voeg categ(o)rien toe {0}", new object[]
            {
                string.Join("|",Categories)
            });
        }

        public void RemoveCategories(params string[] categories)
        {
            if (categories == null || categories.Length < 1)
            {
                return;
            }
            List<string> current = new List<string>(this.Categories);
            bool b = categories.All(category =>
            {
                if (string.IsNullOrEmpty(category))
                {
                    return true;
                }

                // List.Remove drops only the first match. That is enough because AddCategories
                // never stores a name twice.
                if (current.Contains(category))
                {
                    bool removed = current.Remove(category);
                }
                return true;
            });
            this.Categories = current.ToArray();
            DebugLog log = Info("Voeg categ(o)rien toe {0}", new object[]
            {
                string.Join("|",Categories)
            });
        }

        public void ClearCategories()
        {
            // The notice is logged before the list is emptied.
            DebugLog log = Info("Alle categ(o)rien verwijderd");
            this.Categories = new string[]
            {
            };
        }

        private DebugLog LogCategory(string category, DebugLog.Level level, string format, params object[] args)
        {
            return DebugLog.Instance;
        }

        private DebugLog Write(Level level, string format, params object[] args)
        {
            // When VV.SB is null nothing is recorded at all. In SingleAppMode only Error and
            // Critical are recorded. Both cases return this without using up a sequence number.
            if (VV.SB == null || (VV.SB.SingleAppMode && level < Level.Error))
            {
                return this;
            }

            // TickCount counts milliseconds since system start, so Timestamp orders items within
            // one run but is not a wall-clock time.
            long timestamp = System.Environment.TickCount;

            string message = format;
            // Without arguments the format string is used as is, so literal braces survive. With
            // arguments, a bad format is caught and the raw format text is kept rather than the
            // call failing.
            if (args != null && args.Length > 0)
            {
                try
                {
                    message = string.Format(format, args);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (FormatException)
                {
                }
            }

            // Empty results are dropped here, after formatting and before numbering.
            if (string.IsNullOrEmpty(message))
            {
                return this;
            }

            this.sequenceNumber++;
            // Example: message "hello" with AppVersion 1.2 gives Message "[Vs. 1.2]hello".
            // ThreadID reads like "5-5": the managed thread id, then the Thread object's hash
            // code.
            DebugLog.LogItem logItem = new DebugLog.LogItem
            {
                Level = level,
                Message = string.Format("{0}{1}", this.versionPrefix, message),
                Session = DebugLog.sessionId,
                ThreadID = String.Format("{0}-{1}", Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetHashCode()),
                Timestamp = timestamp,
                VolgNr = this.sequenceNumber
            };

            var logged = this.logBuffer.arl(logItem);
            // Error and Critical items are stored in errorBuffer in addition to logBuffer, so
            // these items reach errorBuffer's handlers, TWI.G among them.
            if (level >= Level.Error)
            {
                var errorLogged = this.errorBuffer.arl(logItem);
            }

            if (level >= Level.Error)
            {
                // Every Error or Critical entry starts a refresh through the handler when
                // AJI.MitaDex is set.
                if (AJI.MitaDex != null)
                {
                    Console.WriteLine("Telegram into handler");
                    YCU handler = new YCU();
                    bool succes = handler.O(RefreshMitaDexOnError, null);
                }
            }

            return this;
        }

        internal static string ExportLog(DebugLog.Level level)
        {
            // The filter is applied after the read, so passing Level.Warning keeps Warning, Error
            // and Critical items.
            var items = LogItems;
            // With no items at all, no file is written and an empty string is returned instead of
            // a name.
            if (items.Count <= 0)
            {
                return string.Empty;
            }
            items = items.Where(item => item.Level >= level).ToList<LogItem>();
            using (DataSet dataSet = new DataSet())
            {
                dataSet.Tables.Add(OII.UU(items, "AppLog"));
                // Local time to the minute: two exports in the same minute get the same name. Only
                // the name is returned, not a full path.
                string text = string.Format("Pelvedor_Log_{0}.xml", DateTime.Now.ToString("yyyy_MM_dd_HH_mm"));
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    GBI.X(dataSet, memoryStream, true);
                    memoryStream.Position = 0L;
                    DRI.T(null, text, memoryStream.ToArray(), false);
                }
                return text;
            }
        }

        internal static DebugLog Error(string format, params object[] args)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Error, format, args);
            return log;
        }

        internal static DebugLog Error(Exception exception)
        {
            // The exception text goes in as an argument, not as the format, so braces in it cannot
            // break string.Format. The Error, Warning and Critical overloads wrap it in
            // DebuggableException; Debug, Trace and Info use plain ToString.
            DebugLog log = Instance.Write(DebugLog.Level.Error, "Exception {0}", new DebuggableException(exception).ToString());
            return log;
        }

        internal static DebugLog Warning(string format, params object[] args)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Warning, format, args);
            return log;
        }

        internal static DebugLog Warning(Exception exception)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Warning, "Exception {0}", new DebuggableException(exception).ToString());
            return log;
        }

        internal static DebugLog Debug(string format, params object[] args)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Debug, format, args);
            return log;
        }

        internal static DebugLog Debug(Exception exception)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Debug, "Exception {0}", exception.ToString());
            return log;
        }

        internal static DebugLog DebugCategory(string category, string format, params object[] args)
        {
            return DebugLog.Instance.LogCategory(category, DebugLog.Level.Debug, format, args);
        }

        internal static DebugLog DebugCategory(string category, Exception exception)
        {
            DebugLog log = Instance.LogCategory(category, DebugLog.Level.Debug, "Exception {0}", exception.ToString());
            return log;
        }

        internal static DebugLog Trace(Exception exception)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Trace, "Exception {0}", exception.ToString());
            return log;
        }

        internal static DebugLog Trace(string format, params object[] args)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Trace, format, args);
            return log;
        }

        internal static DebugLog TraceCategory(string category, Exception exception)
        {
            DebugLog log = Instance.LogCategory(category, DebugLog.Level.Trace, "Exception {0}", exception.ToString());
            return log;
        }

        internal static DebugLog TraceCategory(string category, string format, params object[] args)
        {
            return DebugLog.Instance.LogCategory(category, DebugLog.Level.Trace, format, args);
        }

        internal static DebugLog Info(Exception exception)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Info, "Exception {0}", exception.ToString());
            return log;
        }

        internal static DebugLog Info(string format, params object[] args)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Info, format, args);
            return log;
        }

        internal static DebugLog InfoCategory(string category, Exception exception)
        {
            DebugLog log = Instance.LogCategory(category, DebugLog.Level.Info, "Exception {0}", exception.ToString());
            return log;
        }

        internal static DebugLog InfoCategory(string category, string format, params object[] args)
        {
            return DebugLog.Instance.LogCategory(category, DebugLog.Level.Info, format, args);
        }

        internal static DebugLog Critical(string format, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                try
                {
                    string value = string.Format(format, args);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (FormatException)
                {
                }
            }

            // Write catches format errors itself, so a Critical call with a bad format is still
            // recorded, using the raw format text.
            return Instance.Write(DebugLog.Level.Critical, format, args);
        }

        internal static DebugLog Critical(Exception exception)
        {
            DebugLog log = Instance.Write(DebugLog.Level.Critical, "Exception {0}", new DebuggableException(exception).ToString());
            return log;
        }

        internal static string ReadLogFiles()
        {
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                // Only *.log files directly in USI.DataFolder are read, each as UTF-8. Each is
                // framed by a banner with its name without extension, then an empty line, and a
                // closing line.
                string[] files = System.IO.Directory.GetFiles(USI.DataFolder, "*.log", System.IO.SearchOption.TopDirectoryOnly);
                string[] array = files;
                for (int i = 0; i < array.Length; i++)
                {
                    string path = array[i];
                    var header = stringBuilder.AppendLine(string.Format("******************************* {0} *******************************", System.IO.Path.GetFileNameWithoutExtension(path)));
                    var emptyLine = stringBuilder.AppendLine();
                    var content = stringBuilder.Append(System.IO.File.ReadAllText(path, Encoding.UTF8));
                    var footer = stringBuilder.AppendLine("********************************************************************");
                    var trailingLine = stringBuilder.AppendLine();

                }
            }
            catch
            {
                var failure = stringBuilder.AppendLine("!!!! Unable to load log files !!!!");
            }
            string result = stringBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Has the (ProgressCallback, object) shape that YCU.O takes, and ignores both arguments.
        /// </summary>
        private static void RefreshMitaDex(ProgressCallback callback, object state)
        {
            AJI.MitaDex.VI();
        }

        /// <summary>
        /// Write hands this to YCU.O for Error and Critical entries. It does the same work as
        /// RefreshMitaDex.
        /// </summary>
        private static void RefreshMitaDexOnError(ProgressCallback callback, object state)
        {
            AJI.MitaDex.VI();
        }


    }
}
