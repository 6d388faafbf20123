/*
 * Records in-app navigation and media events as rows of an in-memory DataTable, saves that table
 * to a ".sa" blob named by the UTC hour plus a numeric suffix, and later uploads the collected
 * files for each installed application. Static entry points such as Mark, Pause, ResumeAll and
 * ClearUsage forward to one shared instance and return at once when AppData.IsHosted is set. Block
 * enter and leave are tracked on a usage stack whose entries build up time, while music, video and
 * content durations live in per-category lists keyed by a string. Both paths end in AddAtomic,
 * which appends a row and asks for a throttled Flush. Uploads go through a static queue of drawing
 * numbers that UploadPending drains after a 100 ms delayed action, deleting the files once a send
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text;
using System.Data;
using System.Dynamic;
using MitaDex;
using Pelvedor.Services;
using Pelvedor.IoC;

namespace Pelvedor
{
	internal class Analytics
	{
		/// <summary>
		/// Tick offset added to UtcNow to fill the ServerTime column of every row.
		/// </summary>
		public long TimeOffsetServer { get; set; }
		/// <summary>
		/// Rows logged since the current log file was started; it is written out whole on each
		/// flush and cleared only when NewLogFile picks a different file name.
		/// </summary>
		private DataTable dt;
		private int sessionId;
		/// <summary>
		/// Guards dt and lastFlushed between AddAtomic, Flush, NewLogFile and the Json dump.
		/// </summary>
		private Object TableLock = new Object();
		private PulseTimer uploadTask;
		/// <summary>
		/// Entered blocks, most recent on top; it is also used as its own lock object.
		/// </summary>
		private Stack<UsageInfo> usage = new Stack<UsageInfo>();
		/// <summary>
		/// Open timed items per category ("music", "video", "content"), with category lookup
		/// ignoring case.
		/// </summary>
		private IDictionary<string, List<DurationInfo>> stacks = new Dictionary<string, List<DurationInfo>>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Row count at the last write, so Flush can skip when no rows were added since then.
		/// </summary>
		private int lastFlushed;
		private string currentlog;
		private ExternalAnalytics externals;

		/// <summary>
		/// Shared by every instance: UploadLock guards pendingUploads, which holds drawing numbers
		/// in FIFO order without duplicates.
		/// </summary>
		static object UploadLock = new object();
		static List<string> pendingUploads = new List<string>();
		/// <summary>
		/// Counters shown by Json: [0] queued, [1] non-empty batches, [2] sent, [3] send refused,
		/// [4] exceptions, [5] pulses.
		/// </summary>
		static int[] stats = new int[6];
		/// <summary>
		/// Created on first use of the class, so its constructor resolves the application service
		/// and subscribes to item changes before any static call runs.
		/// </summary>
		static Analytics Current = new Analytics();
		static IApplicationService applicationService;
		internal enum ActionGroups
		{
			InApp = 0,
			Youtube = 1,
			Facebook = 2,
			Twitter = 3,
			Mail = 4,
			Functionality = 5,
			Update = 6,
			// A widget's own events (a web page starting to load); follows the groups above.
			Widget = 7,
		}

		internal enum Actions
		{
			Unknown = 0,
			AppItemEnter = 1,
			AppItemLeave = 2,
			ViewContentStart = 3,
			ViewContentStop = 4,
			ListenMusicStart = 5,
			ListenMusicStop = 6,
			ViewVideoStart = 7,
			ViewVideoStop = 8,
			ClickBuy = 9,
			Comment = 10,
			UserAdd = 11,
			ShowRoute = 12,
			URL = 13,
			Follow = 14,
			Like = 15,
			Share = 16,
			// A web widget starts loading a page of an outside server; follows the actions above.
			VisitExternalServerBeginLoad = 17,
		}

		/// <summary>
		/// Slash-joined captions of the entered items that still exist in the current app, root
		/// first, handed to external providers on each enter.
		/// </summary>
		string UsagePath
		{
			get
			{
				lock (usage)
				{
					if (AppData.MitaDex.DreamApp == null)
						return string.Empty;
					// Entries whose item cannot be found are dropped, so the path skips local or
					// removed items.
					var resultset = from item in usage
									where AppData.MitaDex.DreamApp.FindById(item.ApplicationItemId) != null
									select item;

					var mapped = resultset.ToArray().Select(new Func<UsageInfo, string>((UsageInfo item) =>
															 {
																 ApplicationItem ai = AppData.MitaDex.DreamApp.FindById(item.ApplicationItemId);
																 if (!string.IsNullOrEmpty(ai.KeyValue))
																	 return string.Format("{0}/{1}", ai.Caption.Replace("/", "_"), ai.KeyValue.Replace("/", "_"));
																 return ai.Caption.OrWhenNullOrEmpty(string.Empty).Replace("/", "_");
															 }));
					// A Stack enumerates from the top, so Reverse puts the root first: entering
					// "Home" and then "News/Sport" with key "a/b" yields "Home/News_Sport/a_b".
					return string.Join("/", mapped.Reverse());
				}
			}
		}

		/// <summary>
		/// Opens a timed entry under a category; the optional factory can supply the entry or
		/// return null to record nothing.
		/// </summary>
		private void StartItem(string category, string key, Guid? ApplicationItemId = null, Func<DurationInfo> create = null)
		{
			List<DurationInfo> stack;
			lock (stacks)
			{
				if (!stacks.ContainsKey(category))
					stacks.Add(category.ToLowerInvariant(), stack = new List<DurationInfo>());
				else
					stack = stacks[category];
			}

			DurationInfo info;
			if (create != null)
				info = create();
			else
				info = new DurationInfo(key);
			if (info == null)
				return;

			if (ApplicationItemId.HasValue)
				info.ApplicationItemId = ApplicationItemId.Value;
			lock (stack)
			{
				stack.Add(info);
			}
		}

		/// <summary>
		/// Adds the milliseconds since LastSeen to the newest entry with this key and restarts
		/// LastSeen; a callback replaces that default handling.
		/// </summary>
		private void PauseItem(string category, string key, Action<DurationInfo> pausing = null)
		{
			List<DurationInfo> stack;
			lock (stacks)
			{
				if (!stacks.ContainsKey(category))
					return;
				stack = stacks[category];
			}

			DurationInfo info;
			lock (stack)
			{
				// LastOrDefault picks the most recently started entry, so repeated starts with the
				// same key are paused, resumed and stopped newest first.
				info = stack.LastOrDefault((entry) => { return entry.Key == key; });
			}
			if (info == null)
				return;

			if (pausing != null)
			{
				pausing(info);
				return;
			}
			// Ticks over TicksPerMillisecond gives milliseconds: 2.5 s is 25,000,000 / 10,000 =
			// 2500.
			info.TimeSpent += (int)(((DateTime.UtcNow - info.LastSeen).Ticks) / TimeSpan.TicksPerMillisecond);
			info.LastSeen = DateTime.UtcNow;
		}

		/// <summary>
		/// Restarts the clock of the newest matching entry without adding time, so the paused
		/// interval is not counted.
		/// </summary>
		private void ResumeItem(string category, string key, Action<DurationInfo> resuming = null)
		{
			List<DurationInfo> stack;
			lock (stacks)
			{
				if (!stacks.ContainsKey(category))
					return;
				stack = stacks[category];
			}

			DurationInfo info;
			lock (stack)
			{
				info = stack.LastOrDefault((entry) => { return entry.Key == key; });
			}
			if (info == null)
				return;

			if (resuming != null)
			{
				resuming(info);
				return;
			}
			info.LastSeen = DateTime.UtcNow;
		}

		/// <summary>
		/// Ends the newest entry with this key: the callback writes its row, and the entry is
		/// removed even if the callback throws.
		/// </summary>
		private void StopItem(string category, string key, Action<DurationInfo> close = null)
		{
			List<DurationInfo> stack;
			lock (stacks)
			{
				if (!stacks.ContainsKey(category))
					return;
				stack = stacks[category];
			}

			lock (stack)
			{
				var info = stack.LastOrDefault((entry) => { return entry.Key == key; });
				if (info == null)
					return;
				try
				{
					if (close != null)
						close(info);
				}
				finally
				{
					stack.Remove(info);
				}
				// An emptied category is dropped, so later Pause, Resume or Stop calls for it
				// return early until the next Start.
				if (stack.Count < 1)
					lock (stacks)
					{
						stacks.Remove(category);
					}
			}
		}

		/// <summary>
		/// Starts one day in the past so the first non-forced Flush is not held back.
		/// </summary>
		DateTime nextFlush = DateTime.UtcNow.AddDays(-1);

		/// <summary>
		/// One open music, video or content item; TimeSpent holds milliseconds from earlier
		/// intervals and LastSeen marks the start of the current one.
		/// </summary>
		class DurationInfo
		{
			public Guid ApplicationItemId { get; set; }

			public int TimeSpent { get; set; }

			public string Info { get; set; }

			public string Key { get; private set; }

			public DateTime LastSeen { get; set; }

			public bool IsClick { get; set; }

			internal DurationInfo(string key, Guid? appitem)
				: this(key)
			{
				if (appitem.HasValue)
					ApplicationItemId = appitem.Value;
			}

			internal DurationInfo(string key)
			{
				Key = key;
				TimeSpent = 0;
				ApplicationItemId = Guid.Empty;
				LastSeen = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// One entered block on the usage stack; LocalAppItemId keeps the source id passed to Mark,
		/// which Json uses when ApplicationItemId is not found.
		/// </summary>
		class UsageInfo
		{
			public Guid ApplicationItemId { get; set; }
			public Guid LocalAppItemId { get; set; }

			public int TimeSpent { get; set; }

			public DateTime LastSeen { get; set; }
			public bool IsClick { get; set; }

			public UsageInfo(Guid? appitem)
				: this(appitem.HasValue ? appitem.Value : Guid.Empty)
			{
			}

			public UsageInfo(Guid appitem)
			{
				ApplicationItemId = appitem;
				TimeSpent = 0;
				// Starts as a click; PauseUsage clears it so time logged after a resume is not
				// flagged as one.
				IsClick = true;
				LastSeen = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Builds the table and chooses the first log file; the static applicationService is
		/// assigned here, so static methods depend on Current having been created.
		/// </summary>
		public Analytics()
		{
			externals = new ExternalAnalytics();
			applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
			applicationService.CurrentApplicationItemChanged += HandleApplicationItemChanged;
			TimeOffsetServer = 0;
			sessionId = 0;
			dt = CreateDataTable();
			NewLogFile();
		}

		static bool HasCustomBlockDefinition(ApplicationItem block)
		{
			return block.CustomBlockDefinition != null;
		}

		/// <summary>
		/// Maps the old and new items to their enclosing custom block definition, or to the items
		/// themselves when none is found, and logs a leave and an enter only when the block's
		/// ServerId changes.
		/// </summary>
		void HandleApplicationItemChanged(object sender, ApplicationItemChangedEventArgs e)
		{
			var currentblock = e.OldApplicationItem.FindParent(HasCustomBlockDefinition) is ApplicationItem oldBlock ? oldBlock.CustomBlockDefinition : e.OldApplicationItem;
			var newblock = e.NewApplicationItem.FindParent(HasCustomBlockDefinition) is ApplicationItem newBlock ? newBlock.CustomBlockDefinition : e.NewApplicationItem;

			var lastBlockId = currentblock?.ServerId;
			var newBlockId = newblock?.ServerId;
			if (lastBlockId != newBlockId)
			{
				// When the new block is a direct child of the old one, no leave is written, so the
				// parent stays open on the usage stack beneath the child.
				var isSubBlock = newblock != null && currentblock != null && currentblock.Children.FirstOrDefault((child) => child == newblock) != null;

				if (lastBlockId.HasValue && !isSubBlock)
					Mark(ActionGroups.InApp, Actions.AppItemLeave, lastBlockId, null, currentblock.KeyValue, null, newBlockId);

				if (newBlockId.HasValue)
					Mark(ActionGroups.InApp, Actions.AppItemEnter, newBlockId, null, newblock.KeyValue, newblock.Id);
			}
		}

		/// <summary>
		/// Drains the queue one drawing number at a time, merging that app's collected ".sa" files
		/// into one table and sending it.
		/// </summary>
		void UploadPending()
		{
			bool empty = true;
			do
			{
				string drawingno;
				lock (UploadLock)
				{
					if (pendingUploads.Count < 1)
						break;
					drawingno = pendingUploads[0];
					pendingUploads.RemoveAt(0);
				}

				try
				{
					if (!applicationService.InstalledApplications.ContainsKey(drawingno))
						continue;
					ApplicationInfo app = applicationService.InstalledApplications[drawingno];
					if (app == null)
						continue;
					// If the app being uploaded is the one now logging, a new log file is started
					// before collecting.
					var collectedanalytics = FileManager.CollectFiles(app, "*.sa", 8, false, 3);
					using (DataSet collectedset = new DataSet())
					{
						if (AppData.MitaDex.DreamApp == app)
							NewLogFile();
						DataTable collected = CollectFromFiles(app, collectedanalytics);
						// Empty batches are skipped and their files stay on disk.
						if (collected.Rows.Count < 1)
							continue;
						stats[1]++;
						collectedset.Tables.Add(collected);
						if (AppData.MitaDex.SaveAnalytics(app, collectedset))
						{
							// Files are deleted only after SaveAnalytics reports success, so a
							// failed send leaves them for a later pass.
							collectedanalytics.ForEach((file) => { FileManager.DeleteBlob(app, file); });
							stats[2]++;
						}
						else
						{
							Log.Info("Could not send analytics.");
							stats[3]++;
						}
					}
				}
				catch (Exception e)
				{
					stats[4]++;
					Log.Error(e);
				}
				finally
				{
					lock (UploadLock)
					{
						empty |= (pendingUploads.Count > 0);
					}
				}
			} while (empty);
		}

		/// <summary>
		/// Ignores null and drawing numbers already waiting, then schedules a drain.
		/// </summary>
		public void QueueUpload(string drawingno)
		{
			if (drawingno == null)
				return;
			lock (UploadLock)
			{
				if (pendingUploads.Contains(drawingno))
				{
					Log.Info("Upload already in queue.");
					return;
				}
				pendingUploads.Add(drawingno);
				stats[0]++;
			}
            PulseUploader();
		}

		/// <summary>
		/// Each call replaces uploadTask with a new 100 ms delayed run of UploadPending.
		/// </summary>
		internal void PulseUploader()
		{
			stats[5]++;
			uploadTask = PulseTimerManager.CreateDelayedAction(100, UploadPending);
		}

		public void PauseUserInterface()
		{
			PauseUsage();
		}

		public void ResumeUserInterface()
		{
			ResumeUsage();
		}

		/// <summary>
		/// Closes the open usage intervals and writes them out before the session id goes up, so
		/// those rows carry the old id.
		/// </summary>
		public void NewSession()
		{
			PauseUsage();
			Flush(true);
			sessionId++;
		}

		/// <summary>
		/// Picks the first unused ".sa" name for the current UTC hour, trying at most 200 suffixes.
		/// </summary>
		public void NewLogFile()
		{
			DateTime now = DateTime.UtcNow;
			string filename = currentlog;
			for (int entry = 0; entry < 200; ++entry)
			{
				filename = String.Format("{0:yyyyMMddHH}{1:D3}.sa", now, ++entry);
				if (!FileManager.BlobExists(AppData.MitaDex.DreamApp, filename))
					break;
			}
			// On a real switch the old file is flushed first and the table is emptied, so rows are
			// not written into the new file again.
			if (!string.IsNullOrEmpty(currentlog) && currentlog != filename)
			{
				Flush(true);
				lock (TableLock)
				{
					dt.Rows.Clear();
					lastFlushed = 0;
				}
			}
			currentlog = filename;
		}

		/// <summary>
		/// Writes the whole table to the current log blob, replacing its content.
		/// </summary>
		public void Flush(bool force = false)
		{
			// Nothing to write when there are no rows, no rows were added since the last write, or
			// no file name is set.
			if (dt.Rows.Count < 1 || dt.Rows.Count == lastFlushed || string.IsNullOrEmpty(currentlog))
				return;
			if (!force && nextFlush > DateTime.UtcNow)
				return;

			// Non-forced calls, such as those from AddAtomic, write at most once every five
			// seconds; forced calls skip that wait but still move the next slot.
			nextFlush = DateTime.UtcNow.AddSeconds(5);
			FileManager.SaveBlob(AppData.MitaDex.DreamApp, currentlog, (filename) =>
			{
				lock (TableLock)
				{
					using (var stream = File.Open(filename, FileMode.Create))
					{
						MitaDex.DataStreamConverter.DataTableToStream(dt, stream, false);
                        stream.Close();
					}
					// Records the row count under the same lock as the write, so rows added later
					// trigger the next flush.
					lastFlushed = dt.Rows.Count;
				}
			}, false);
		}

		/// <summary>
		/// Column order matters: AddAtomic fills rows positionally in this order, and
		/// CollectFromFiles reads files into tables with the same layout.
		/// </summary>
		public DataTable CreateDataTable()
		{
			DataTable table = new DataTable("Analytics");
			table.BeginInit();
			table.Columns.AddRange(new DataColumn[]
							{
								new DataColumn("ActionId", typeof(Byte)),
								new DataColumn("ActionGroupId", typeof(Byte)),
								new DataColumn("Duration", typeof(Int32)),
								new DataColumn("LocalTime", typeof(DateTime)),
								new DataColumn("ServerTime", typeof(DateTime)),
								new DataColumn("ApplicationItemId", typeof(Guid)),
								new DataColumn("Extra", typeof(string)),
								new DataColumn("SessionId", typeof(Int32)),
								new DataColumn("WidgetId", typeof(Guid)),
								new DataColumn("KeyValue", typeof(string)),
								new DataColumn("IsClick", typeof(bool))
							});
			table.EndInit();
			return table;
		}

		/// <summary>
		/// Used when the interface pauses; the table is flushed right after the leave rows are
		/// added.
		/// </summary>
		private void PauseUsage()
		{
			lock (usage)
			{
				if (usage.Count < 1)
					return;
				// Pausing writes a leave row for every open item with its TimeSpent plus the time
				// since its LastSeen, then zeroes TimeSpent, restarts LastSeen and clears IsClick,
				// so a later real leave counts only time after resume and is not flagged as a click.
				usage.All((info) =>
				{
					AddAtomic(ToServerAction(Actions.AppItemLeave), (byte)ActionGroups.InApp, info.ApplicationItemId, null, null, null, info.TimeSpent + (int)((DateTime.UtcNow - info.LastSeen).Ticks / TimeSpan.TicksPerMillisecond));
					info.TimeSpent = 0;
					info.LastSeen = DateTime.UtcNow;
					info.IsClick = false;
					return true;
				});
			}
			Flush(true);
		}

		/// <summary>
		/// Only the top entry's clock restarts, since that is the one LeaveItem reads the elapsed
		/// time from.
		/// </summary>
		private void ResumeUsage()
		{
			lock (usage)
			{
				if (usage.Count < 1)
					return;
				usage.Peek().LastSeen = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Entering the item already on top only refreshes its LastSeen; otherwise a new entry is
		/// pushed and external providers get the new path.
		/// </summary>
		private void EnterItem(Guid item, Guid? src = null)
		{
			lock (usage)
			{
				if (usage.Count > 0 && usage.Peek().ApplicationItemId == item)
				{
					usage.Peek().LastSeen = DateTime.UtcNow;
					return;
				}
				usage.Push(new UsageInfo(item) { LocalAppItemId = (src.HasValue ? src.Value : Guid.Empty) });
			}
			externals.EnterWidget(UsagePath);
		}

		/// <summary>
		/// Pops the left item and writes its leave row, crediting the time since the top entry's
		/// LastSeen to every entry still on the stack.
		/// </summary>
		private void LeaveItem(Guid item, string KeyValue = null, string Extra = null, Guid? popToId = null)
		{
			lock (usage)
			{
				if (usage.Count < 1)
					return;

				UsageInfo lastEntered = usage.Peek();
				// Taken from the entry on top before any repair, so entries popped below are not
				// credited.
				int timespent = (int)((DateTime.UtcNow.Ticks - lastEntered.LastSeen.Ticks) / TimeSpan.TicksPerMillisecond);

				if (lastEntered.ApplicationItemId != item)
				{
					Log.Info("Usage stack inconsistent: expect {0}, got: {1}.", lastEntered.ApplicationItemId, item);
					int popped = 0;
					// If the item is deeper in the stack, the entries above it are discarded
					// without rows; if it is absent, nothing changes.
					if (usage.FirstOrDefault((info) => { return info.ApplicationItemId == item; }) != null) {
						while (usage.Peek().ApplicationItemId != item) {
							usage.Pop();
							++popped;
						}
						Log.Info("Popped {0} item(s) to repair.", popped);
					}
					else
					{
						Log.Info("Guid '{0}' not in stack, aborting leave.", item);
						return; // don't do anything, we cannot restore, so avoid seting wrong timespent for the element
					}
				}

				// current context gain spent time
				usage.All((info) =>
				{
					info.TimeSpent += timespent;
					info.LastSeen = DateTime.UtcNow;
					return true;
				});

				lastEntered = usage.Pop();

				// After the pop, entries above popToId are discarded too, but only when that id is
				// actually on the stack.
				if (popToId.HasValue)
				{
					var target = popToId.Value;
					if (usage.FirstOrDefault((info) => { return info.ApplicationItemId == target; }) != null)
						while (usage.Peek().ApplicationItemId != target)
							usage.Pop();
				}
				// The row duration is the popped entry's accumulated TimeSpent, which already
				// includes the time just added.
				AddAtomic(ToServerAction(Actions.AppItemLeave), (byte)ActionGroups.InApp, item, null, KeyValue, Extra, lastEntered.TimeSpent, lastEntered.IsClick);
			}
		}

		/// <summary>
		/// Appends one row stamped with local and server time and the session id, then requests a
		/// throttled flush.
		/// </summary>
		private void AddAtomic(byte action, byte actiongroup, Guid? ApplicationItemId = null, Guid? WidgetId = null, string KeyValue = null, string Extra = null, int duration = 0, bool isClick = false)
		{
			// Nothing is logged while the current app is ApplicationInfo.Empty.
			if (AppData.MitaDex.DreamApp == ApplicationInfo.Empty)
				return; // ignoring items with no owner

			var wid = Guid.Empty; var kv = null as string;
			// Widget id and key value are filled from the item when the caller gives none; an
			// unparsable WidgetId leaves Guid.Empty.
			if (ApplicationItemId.HasValue && AppData.MitaDex.DreamApp != null)
			{
				var item = AppData.MitaDex.DreamApp.FindById(ApplicationItemId.Value);
				if (item != null) {
					Guid.TryParse(item.WidgetId, out wid);
					kv = item.KeyValue;
				}
			}
			lock (TableLock)
			{
				dt.Rows.Add(action, actiongroup, duration, DateTime.UtcNow, DateTime.UtcNow.AddTicks(TimeOffsetServer), ApplicationItemId, Extra, sessionId, WidgetId.HasValue ? WidgetId.Value : wid, KeyValue ?? kv, isClick);
			}
			Flush(false);
		}

		/// <summary>
		/// Converts an action to the byte stored in ActionId; start and stop pairs share one code,
		/// and 0 means the action is not logged.
		/// </summary>
		private byte ToServerAction(Actions action)
		{
			switch (action)
			{
				case Actions.ShowRoute:
					return 16;
				case Actions.AppItemEnter: // maps to usage
					return 7;
				case Actions.AppItemLeave: // maps to usage
					return 7;
				case Actions.ViewContentStart: // maps to ViewCmsContent
					return 8;
				case Actions.ViewContentStop: // maps to ViewCmsContent
					return 8;
				case Actions.ListenMusicStart:
					return 9;
				case Actions.ListenMusicStop:
					return 9;
				case Actions.ViewVideoStart:
					return 10;
				case Actions.ViewVideoStop:
					return 10;
				case Actions.ClickBuy:
					return 11;
				case Actions.Comment:
					return 14;
				case Actions.UserAdd:
					return 15;
				case Actions.URL: // maps to url
					return 17;
				case Actions.Follow:
					return 18;
				case Actions.Like:
					return 13;
                case Actions.Share:
					return 12;
				default: // ignore unknown and not maintained actions
					break;
			}
			return 0;
		}

		/// <summary>
		/// Routes each action: block enter and leave go to the usage stack, media and content to
		/// timed categories keyed by Extra, and the rest straight to a row.
		/// </summary>
		private void Add(Guid? ApplicationItemId, ActionGroups group, Actions action, string Extra, string KeyValue, Guid? src = null, Guid? popToId = null)
		{
			if (action == Actions.AppItemEnter)
			{
				// Enter and leave need a non-null ApplicationItemId, since .Value throws on null.
				EnterItem(ApplicationItemId.Value, src);
				return;
			}
			if (action == Actions.AppItemLeave)
			{
				LeaveItem(ApplicationItemId.Value, KeyValue, Extra, popToId);
				return;
			}
			if (action == Actions.ListenMusicStart)
			{
				StartItem("music", Extra);
				return;
			}
			if (action == Actions.ListenMusicStop)
			{
				StopItem("music", Extra, (info) =>
				{
					// The duration is the stored time plus the open interval; group byte 0 is
					// InApp and Extra carries the track key.
					AddAtomic(ToServerAction(Actions.ListenMusicStop), 0, null, null, null, info.Key, info.TimeSpent + (int)((DateTime.UtcNow.Ticks - info.LastSeen.Ticks) / TimeSpan.TicksPerMillisecond), info.IsClick);
				});
				return;
			}
			if (action == Actions.ViewVideoStart)
			{
				StartItem("video", Extra, ApplicationItemId);
				return;
			}
			if (action == Actions.ViewVideoStop)
			{
				StopItem("video", Extra, (info) =>
				{
					AddAtomic(ToServerAction(Actions.ViewVideoStop), 0, info.ApplicationItemId, null, info.Key, info.Key, info.TimeSpent + (int)((DateTime.UtcNow.Ticks - info.LastSeen.Ticks) / TimeSpan.TicksPerMillisecond), info.IsClick);
				});
				return;
			}
			if (action == Actions.ViewContentStart)
			{
				StartItem("content", Extra, ApplicationItemId);
				return;
			}
			if (action == Actions.ViewContentStop)
			{
				StopItem("content", Extra, (info) =>
				{
					AddAtomic(ToServerAction(Actions.ViewContentStop), 0, info.ApplicationItemId, null, info.Key, info.Key, info.TimeSpent + (int)((DateTime.UtcNow.Ticks - info.LastSeen.Ticks) / TimeSpan.TicksPerMillisecond), info.IsClick);
				});
				return;
			}

			// generic handling of remaining actions
			if (ToServerAction(action) > 0)
			{
				AddAtomic(ToServerAction(action), (byte)group, src, null, KeyValue, Extra);
				return;
			}
		}

		/// <summary>
		/// Merges the given blobs into one table with the layout of CreateDataTable; null or empty
		/// input yields an empty table.
		/// </summary>
		internal DataTable CollectFromFiles(ApplicationInfo app, IEnumerable<string> files)
		{
			DataTable result = CreateDataTable();
			if (files == null)
				return result;
			List<string> realized = files.ToList();
			if (realized.Count < 1)
				return result;

			realized.ForEach((file) =>
			{
				FileManager.LoadBlob(app, file, (content) =>
				{
					try
					{
						using (DataTable collected = CreateDataTable())
						{
							using (var stream = File.Open(content, FileMode.Open))
								DataStreamConverter.StreamToDataTable(stream, collected);
							DBHelper.AppendTable(result, collected);
						}
					}
					catch (Exception ex)
					{
						Log.Info(ex.Message);
					}
				});
			});
			return result;
		}

		/// <summary>
		/// Renders a stored row as one readable line, mapping the server action codes back to
		/// names; unknown codes show "???".
		/// </summary>
		private string ToHrn(DataRow row)
		{
			string group = string.Empty;
			string action = string.Empty;

			switch ((byte)Global.DBInt(row["ActionGroupId"]))
			{
				case (byte)ActionGroups.Facebook:
					group = "facebook";
					break;
				case (byte)ActionGroups.Functionality:
					group = "functionality";
					break;
				case (byte)ActionGroups.InApp:
					group = "app";
					break;
				case (byte)ActionGroups.Mail:
					group = "mail";
					break;
				case 98:
					group = "pushmessage";
					break;
				case (byte)ActionGroups.Twitter:
					group = "twitter";
					break;
				case (byte)ActionGroups.Update:
					group = "update";
					break;
				case 99:
					group = "website";
					break;
				case (byte)ActionGroups.Youtube:
					group = "youtube";
					break;
				default:
					group = "???";
					break;
			}
			switch ((byte)Global.DBInt(row["ActionId"]))
			{
				case 11:
					action = "clickbuy";
					break;
				case 14:
					action = "comment";
					break;
				case 18:
					action = "follow";
					break;
				case 13:
					action = "like";
					break;
				case 9:
					action = "listen";
					break;
				case 21:
					action = "open";
					break;
				case 19:
					action = "redirect";
					break;
				case 22:
					action = "send";
					break;
				case 12:
					action = "share";
					break;
				case 16:
					action = "showroute";
					break;
				case 20:
					action = "store";
					break;
				case 17:
					action = "url";
					break;
				case 7:
					action = "usage";
					break;
				case 15:
					action = "useradd";
					break;
				case 8:
					action = "viewcmscontent";
					break;
				case 10:
					action = "viewvideo";
					break;
				default:
					action = "???";
					break;
			}
			Guid? WidgetId = Global.DBGuidNull(row["WidgetId"]);
			string KeyValue = Global.DBString(row["KeyValue"]);
			Guid? ApplicationItemId = Global.DBGuidNull(row["ApplicationItemId"]);
			bool isClick = Global.DBBool(row["IsClick"]);
			ApplicationItem item = null;
			if (ApplicationItemId.HasValue)
				item = AppData.MitaDex.DreamApp.FindById(ApplicationItemId.Value);
			int duration = Global.DBInt(row["Duration"]);
			// A click row is prefixed "*", and durations are padded to ten digits, e.g.
			// "*app/usage 0000002500ms ...", or shown as "[-]" when negative.
			return string.Format("{4}{0}/{1} {2} {3}",
				  group, action
				, duration >= 0 ? string.Format("{0:d10}ms", duration) : "[-]"
				, (item != null) ? string.Format("{2}('{3}', {1}) {0}", item.Caption, item.Id, item.Widget, KeyValue) : string.Format("{0}({1})", WidgetId.HasValue ? WidgetId.ToString() : "???", KeyValue)
				, isClick ? "*" : " ");
		}

		/// <summary>
		/// Builds a plain-text diagnostic report: upload counters, the queue, the usage stack top
		/// first, open timed items, logged rows and pending files per app.
		/// </summary>
		string Json
		{
			get
			{
				var builder = new StringBuilder();
				builder.AppendLine("Uploader");
				builder.AppendFormat("Sessions: {0:D}, uploads: {1:D} (ok:{2:D},servererror:{3:D},clienterror:{4:D}), pulsed: {5:D}, slept: {6:D}.\r\n", sessionId, stats[1], stats[2], stats[3], stats[4], stats[5], stats[0]);
				lock (UploadLock)
				{
					builder.AppendFormat("Waiting ({0:D}): {1}.\r\n", pendingUploads.Count, string.Join(",", pendingUploads));
				}
				builder.AppendLine();
				builder.AppendLine("Viewstack (keys are set on leave!)");
				var localItem = new ApplicationItem(Guid.Empty, "[local]", null) { Widget = string.Empty };
				lock (usage)
				{
					for (int index = 0; index < usage.Count; index++)
					{
						var info = usage.ElementAt(index);
						var item = AppData.MitaDex.DreamApp.FindById(info.ApplicationItemId);
						bool isLocal = item == null;
						if (isLocal)
							item = AppData.MitaDex.DreamApp.FindById(info.LocalAppItemId);
						if (item == null)
							item = localItem;
						// A trailing "*" marks an entry resolved through LocalAppItemId or not
						// found at all, and "+" marks a click.
						builder.AppendFormat("{0:D} {1:D8} {2} {4} '{3}'{5}{6}\r\n", index, info.TimeSpent, info.ApplicationItemId, item.Caption, item.Widget ?? "???", isLocal ? "*" : string.Empty, info.IsClick ? "+" : string.Empty);
					}
				}
				stacks.All((kvp) =>
				{
					builder.AppendLine();
					builder.AppendLine(kvp.Key);
					kvp.Value.ForEach((di) =>
					{
						builder.AppendFormat("{0} {1} {2} {3}", di.Key, di.Info, di.TimeSpent, di.LastSeen);
					});
					return true;
				});
				var logged = new List<string>();
				var database = new List<string>();
				lock (TableLock)
				{
					foreach (DataRow row in dt.Rows)
					{
						database.Add(DBHelper.DumpRow(row));
						logged.Add(ToHrn(row));
					}
				}
				builder.AppendLine();
				builder.AppendLine("Logged");
				logged.ForEach((line) => { builder.AppendLine(line); });
				builder.AppendLine();
				builder.AppendLine("Database");
				database.ForEach((line) => { builder.AppendLine(line); });
				builder.AppendLine();
				builder.AppendLine("Pending");
				applicationService.InstalledApplications.All((kvp) =>
				{
					var files = FileManager.CollectFiles(kvp.Value, "*.sa", 8, true, 3);
					if (files.Count > 0)
						builder.AppendFormat("{0} pending({1:D}): {2}.\r\n", kvp.Key, files.Count, string.Join(",", files.Select((file) => file.Replace(SystemInfo.CacheFolder, string.Empty))));
					return true;
				});
				return builder.ToString();
			}
		}

		/// <summary>
		/// Main entry for logging an event; it does nothing when hosted.
		/// </summary>
		internal static void Mark(ActionGroups group, Actions action, Guid? applicationItemId = null, string extra = null, string key = null, Guid? src = null, Guid? popToId = null)
		{
			if (AppData.IsHosted)
				return;
			Current.Add(applicationItemId, group, action, extra, key, src, popToId);
		}

		internal static string AsJson()
		{
			return Current.Json;
		}

		/// <summary>
		/// Closes open usage intervals, then queues the current app's files for upload.
		/// </summary>
		internal static void Pause() {
			if (AppData.IsHosted)
				return;
			Current.PauseUserInterface();
			if (AppData.MitaDex.DreamApp != null)
				Current.QueueUpload(AppData.MitaDex.DreamApp.DrawingNo);
		}

		/// <summary>
		/// Restarts usage timing and scans installed apps for pending files on a thread-pool
		/// thread.
		/// </summary>
		internal static void ResumeAll() {
			if (AppData.IsHosted)
				return;
			Current.ResumeUserInterface();
			ThreadPool.QueueUserWorkItem((state) => { Analytics.ProcessPendingUploads(); }, null);
		}

		/// <summary>
		/// Ends the session, starts a new log file, empties the usage stack, pulses the uploader
		/// and reconfigures external providers for the current app.
		/// </summary>
		internal static void ClearUsage()
		{
			if (AppData.IsHosted)
				return;
			Current.NewSession();
			Current.NewLogFile();
			lock (Current.usage)
			{
				Current.usage.Clear();
			}
			Current.PulseUploader();
			if (AppData.MitaDex.DreamApp != null)
				Current.Setup(AppData.MitaDex.DreamApp);
		}
		/// <summary>
		/// Queues every installed app that has ".sa" blobs, skipping numbers already queued, then
		/// pulses once if anything is waiting.
		/// </summary>
		internal static void ProcessPendingUploads()
		{
			if (AppData.IsHosted)
				return;
			try
			{
                applicationService.InstalledApplications.All((kvp) =>
                {
                    if (FileManager.BlobExists(kvp.Value, "*.sa"))
                        lock (UploadLock)
                        {
                            if (!pendingUploads.Contains(kvp.Value.DrawingNo))
                                pendingUploads.Add(kvp.Value.DrawingNo);
                        }
					return true;
				});
			} catch
			{
				Log.Info("Upload collection failed");
			}
			try
			{
				if (pendingUploads.Count > 0)
					Current.PulseUploader();
			} catch
			{
				// Timer Registration of UploadPending failed
			}
		}
		/// <summary>
		/// Registers an external provider for each non-empty key on the app's analytics item,
		/// passing its prefixed custom properties plus that key.
		/// </summary>
		private void Setup(ApplicationInfo app)
		{
			var analyticsitem = app.Items.FirstOrDefault((item) => item.WidgetId.Equals("6C2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.InvariantCultureIgnoreCase));
			if (analyticsitem == null)
				return; // no analytics to setup
			// Existing registrations are cleared only when an analytics item exists; without one,
			// earlier providers stay registered.
			externals.Clear();
			if (!string.IsNullOrEmpty(analyticsitem["googleanalytics"]))
			{
				var ga = DataManager.CreateInstance<IAnalytics>(Environment.Widgets.GoogleAnalyticsProvider);
				if (ga != null)
				{
					ga.Setup(PropertyBag.From(analyticsitem.CustomProperties, "GA.").Add("TrackingCode", analyticsitem["googleanalytics"]));
					externals.Register(ga);
				}
			}
			if (!string.IsNullOrEmpty(analyticsitem["flurryanalytics"]))
			{
				var fa = DataManager.CreateInstance<IAnalytics>(Environment.Widgets.FlurryAnalyticsProvider);
				if (fa != null)
				{
					fa.Setup(PropertyBag.From(analyticsitem.CustomProperties, "FA.").Add("ApiKey", analyticsitem["flurryanalytics"]));
					externals.Register(fa);
				}
			}
			if (!string.IsNullOrEmpty(analyticsitem["segmentio"]))
			{
				var sio = DataManager.CreateInstance<IAnalytics>(Environment.Widgets.SegmentioAnalyticsProvider);
				if (sio != null) {
					sio.Setup(PropertyBag.From(analyticsitem.CustomProperties, "SIO.").Add("ApiKey", analyticsitem["segmentio"]));
					externals.Register(sio);
				}
			}
		}

	}
}
