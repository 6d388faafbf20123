using System;
using Pelvedor.Services;
using Pelvedor.IoC;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// Log reporter. Will queue, store and upload log files.
	/// </summary>
	class LogReporter
	{
		/// <summary>
		/// Single shared instance; AppendLogFile and Startup always go through it.
		/// </summary>
		static internal LogReporter Current = new LogReporter();

		private List<string> pending = new List<string>();
		private DateTime nextCheck = DateTime.UtcNow.AddDays(-1);
		readonly TimeSpan LogUploadCheckInterval = new TimeSpan(0, 5, 0);
		/// <summary>
		/// Counters shown by Status: index 0 counts collected log files, index 1 counts appended
		/// log events.
		/// </summary>
		int[] stats = new int[2];
		IApplicationService applicationService;

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.LogReporter"/> class.
		/// </summary>
		public LogReporter()
		{
			applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
		}

		/// <summary>
		/// Appends the log file.
		/// </summary>
		/// <param name="log">The log.</param>
		/// <param name="item">The item.</param>
		static internal void AppendLogFile(object log, Log.LogItem item)
		{
			// Logging must never throw back into the caller, so every failure here is swallowed.
			try
			{
				LogReporter.Current.stats [1]++;
				FileManager.AppendBlob (
					AppData.MitaDex.DreamApp,
					string.Format ("log/{0:yyMMddHH}_{1}.log",
						DateTime.UtcNow,
						(item.Session??string.Empty).Replace("-", string.Empty)),
					(filename) => {
						File.AppendAllText (filename, item.ToString());
					},
					(filename) => {
						File.AppendAllText (filename, string.Format ("File created: {0:dd/MM/yyyy HH:mm.ss.fff}, session: {1}, app: {2} {3}\n\n", DateTime.UtcNow, item.Session??"nosession", SystemInfo.AppTitle, SystemInfo.BuildConfiguration));
					});
			} catch {
			}
		}

		/// <summary>
		/// Status of the uploader, for debug panel.
		/// </summary>
		internal string Status()
		{
			var stat = new StringBuilder();

			try {
				stat.AppendFormat ("Uploads: {0:D}, nextCheck: {1: dd/MM/yyyy HH:mm:ss.fff}", pending.Count, nextCheck);
				stat.AppendFormat ("\nFiles: {0:D}, Events: {1:D}", stats [0], stats [1]);
			} catch (Exception ex) {
				stat.AppendFormat ("\nErrored: {0}", ex);
			}
			return stat.ToString ();
		}

		/// <summary>
		/// Queues an upload; currently does nothing.
		/// </summary>
		public void QueueUpload()
		{
		}

		/// <summary>
		/// Pulses the uploader; currently does nothing.
		/// </summary>
		public void PulseUploader()
		{
		}

		/// <summary>
		/// Startup this reporter, in a resilliant manner.
		/// </summary>
		public void Startup()
		{
			try {
				// Collection of pending log files only happens when the device is online;
				// otherwise startup does nothing.
				if (NetworkManager.IsOnline) {
					Current.Initialize();
					Current.PulseUploader ();
				}
			} catch (Exception ex) {
				Log.Info ("Unable to start uploader: {0}", ex);
			}
		}

		/// <summary>
		/// Initialize by reading local data.
		/// </summary>
		private void Initialize()
		{
			// Guards pending and stats against concurrent initialisation.
			lock (this) {
				var foundBefore = pending.Count;

				FileManager.CollectFiles (ApplicationInfo.Empty, "log/*.log", 480, false, 3);
				applicationService.InstalledApplications.All (kvp => {
					var files = FileManager.CollectFiles (kvp.Value, "log/*.log", 480, true, 3);
					if (files.Count > 0)
						this.pending.AddRange (files);
					return true;
				});

				// Adds only the files found in this pass, so repeated calls accumulate correctly.
				stats [0] += pending.Count - foundBefore;
			}
		}

		/// <summary>
		/// Read pending uploads from file.
		/// </summary>
		private void ProcessPendingUploads()
		{
			// Runs at most once per check interval; the starting value one day in the past makes
			// the first call proceed.
			if (nextCheck >= DateTime.UtcNow)
				return;
			try {
				AppData.MitaDex.SaveLogs ();
				return;
			} catch (System.Threading.ThreadAbortException) {
				return;
			} catch (Exception ex) {
				Log.SafeWrite (string.Format ("Loguploader caught error: {0}", ex.Message));
			} finally {
				// The next check is pushed back even after a failure so errors do not retry on
				// every call.
				nextCheck = DateTime.UtcNow.Add (LogUploadCheckInterval);
			}
		}

	}
}
