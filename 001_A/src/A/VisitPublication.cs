/*
 * Records how a user moves through application items and areas, stores those records as rows of a
 * DataTable, and publishes the rows for each drawing number. Trace is the single static entry
 * point: enter and leave events push and pop a stack of StackVisit entries, begin and end events
 * open and close AreaVisit entries grouped by category, and other trace types write a row straight
 * away. Rows are written to a per-session ".vis" file at most every five seconds unless a save is
 * forced. Log and QueuePendingLogs queue drawing numbers under publishLock, and PublishPending
 * later drains that queue on a delayed action, loads the files, and deletes them after a
 * successful SaveAnalytics call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

using Pelvedor;

namespace A
{
	/// <summary>
	/// Visit Publication
	/// </summary>
	internal sealed partial class VisitPublication
	{
		/// <summary>
		/// Rows recorded since the current visit file was chosen; guarded by visitsLock and cleared
		/// when DetermineVisitFile switches to a new file name.
		/// </summary>
		private System.Data.DataTable visits;
		/// <summary>
		/// Items the user has entered, with the most recent on top; the stack object itself is used
		/// as the lock for every read and change.
		/// </summary>
		private System.Collections.Generic.Stack<VisitPublication.StackVisit> visitStack = new System.Collections.Generic.Stack<VisitPublication.StackVisit>();
		/// <summary>
		/// Guards visits and savedRowCount together, so a write to file and the row count it
		/// records always match.
		/// </summary>
		private object visitsLock = new object();
		/// <summary>
		/// Written into every row; Launch increments it, so rows after a launch carry the next
		/// session number.
		/// </summary>
		private int sessionCount;
		private Pelvedor.PulseTimer publishTask;
		/// <summary>
		/// Row count at the last file write; Save skips writing while the table still has this many
		/// rows.
		/// </summary>
		private int savedRowCount;
		/// <summary>
		/// Open area visits keyed by category ("asc", "aduc", "ifc"), compared case-insensitively;
		/// each list may hold several entries with the same key, and the last one wins on lookup.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VisitPublication.AreaVisit>> areaVisits = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VisitPublication.AreaVisit>>(System.StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Starts one day in the past so that the first non-forced Save is not held back by the
		/// five-second throttle.
		/// </summary>
		private System.DateTime nextSave = System.DateTime.UtcNow.AddDays(-1.0);
		private string visitFileName;
		private KBL pathRecorder;
		/// <summary>
		/// Static, but assigned by each constructor call; PublishPending, StateReport and
		/// QueuePendingLogs read its Z map of applications by drawing number.
		/// </summary>
		private static QIN applicationService;
		/// <summary>
		/// Guards pendingDrawingNumbers; it is held only briefly, never across file or network
		/// work.
		/// </summary>
		private static object publishLock = new object();
		private static System.Collections.Generic.List<string> pendingDrawingNumbers = new System.Collections.Generic.List<string>();
		/// <summary>
		/// Indexes: 0 drawing numbers added by Log, 1 publish attempts with rows, 2 successes, 3
		/// failures, 4 exceptions, 5 SchedulePublish calls; StateReport prints them in a different
		/// order.
		/// </summary>
		private static int[] counters = new int[6];
		/// <summary>
		/// Single shared instance used by all static entry points.
		/// </summary>
		private static readonly VisitPublication Instance = new VisitPublication();
		/// <summary>
		/// Subscribes to item changes on the resolved QIN service and picks a file name;
		/// visitFileName is still null here, so DetermineVisitFile neither saves nor clears rows.
		/// </summary>
		public VisitPublication()
		{
			this.pathRecorder = new KBL();
			VisitPublication.applicationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
			VisitPublication.applicationService.W += new System.EventHandler<EJN>(this.OnApplicationItemChanged);
			this.TimeOffsetServer = 0L;
			this.sessionCount = 0;
			this.visits = this.CreateVisitTable();
			this.DetermineVisitFile();
		}
		private string VisitPath
		{
			get
			{
				lock (this.visitStack)
				{
					if (UBL.MitaDex.QN == null)
					{
						return string.Empty;
					}
					// Stack enumerates top first, so Reverse gives root-to-top order; items QN.OT
					// cannot resolve are skipped and "/" inside names is escaped. Example: a
					// bottom entry captioned "Home" and a top entry "Order" with key "42" give
					// "Home/Order-42".
					return string.Join("/", System.Linq.Enumerable.Select<VisitPublication.StackVisit, string>(System.Linq.Enumerable.Reverse<VisitPublication.StackVisit>(System.Linq.Enumerable.ToArray<VisitPublication.StackVisit>(System.Linq.Enumerable.Where<VisitPublication.StackVisit>(this.visitStack, (VisitPublication.StackVisit c) => UBL.MitaDex.QN.OT(c.ApplicationItemId) != null))), (VisitPublication.StackVisit c) =>
					{
						GPL item = UBL.MitaDex.QN.OT(c.ApplicationItemId);
						if (!string.IsNullOrEmpty(item.KeyValue))
						{
							return $"{item.Caption.Replace("/", "&#47;")}-{item.KeyValue.Replace("/", "&#47;")}";
						}
						return GSL.Q(item.Caption, string.Empty).Replace("/", "&#47;");
					}));
				}
			}
		}

		/// <summary>
		/// Looks up or creates the list for the category under the dictionary lock, then adds the
		/// new entry under the list lock; a factory that returns null adds nothing.
		/// </summary>
		private void BeginArea(string category, string key, System.Guid? itemId = null, System.Func<VisitPublication.AreaVisit> factory = null)
		{
			System.Collections.Generic.List<VisitPublication.AreaVisit> list;
			lock (this.areaVisits)
			{
				if (this.areaVisits.ContainsKey(category))
				{
					list = this.areaVisits[category];
				}
				else
				{
					list = new System.Collections.Generic.List<VisitPublication.AreaVisit>();
					// The dictionary ignores case, so the lowered key still matches later lookups
					// made with any casing.
					this.areaVisits.Add(category.ToLowerInvariant(), list);
				}
			}
			VisitPublication.AreaVisit areaVisit = (factory != null) ? factory() : new VisitPublication.AreaVisit(key);
			if (areaVisit != null)
			{
				if (itemId.HasValue)
				{
					areaVisit.ApplicationItemId = itemId.Value;
				}
				lock (list)
				{
					list.Add(areaVisit);
				}
			}
		}

		/// <summary>
		/// Without a callback, adds the milliseconds since LastSeen to TimeSpent and restarts the
		/// clock; with a callback, the callback alone decides what changes.
		/// </summary>
		private void UpdateArea(string category, string key, System.Action<VisitPublication.AreaVisit> onUpdate = null)
		{
			List<VisitPublication.AreaVisit> list;
			lock (this.areaVisits)
			{
				if (!this.areaVisits.ContainsKey(category))
				{
					return;
				}
				list = this.areaVisits[category];
			}
			VisitPublication.AreaVisit areaVisit;
			lock (list)
			{
				areaVisit = list.LastOrDefault((VisitPublication.AreaVisit c) => c.Key == key);
			}
			if (areaVisit == null)
			{
				return;
			}
			if (onUpdate != null)
			{
				onUpdate(areaVisit);
				return;
			}
			// Ticks are 100 ns, so dividing by 10000 gives milliseconds: 2.5 seconds is 25,000,000
			// ticks, which adds 2500.
			areaVisit.TimeSpent += (int)((DateTime.UtcNow.Ticks - areaVisit.LastSeen.Ticks) / 10000);
			areaVisit.LastSeen = DateTime.UtcNow;
		}

		/// <summary>
		/// Like UpdateArea but, without a callback, only resets LastSeen, so time since the
		/// previous LastSeen is dropped rather than added.
		/// </summary>
		private void TouchArea(string category, string key, System.Action<VisitPublication.AreaVisit> onTouch = null)
		{
			List<VisitPublication.AreaVisit> list;
			lock (this.areaVisits)
			{
				if (!this.areaVisits.ContainsKey(category))
				{
					return;
				}
				list = this.areaVisits[category];
			}
			VisitPublication.AreaVisit areaVisit;
			lock (list)
			{
				areaVisit = list.LastOrDefault((VisitPublication.AreaVisit c) => c.Key == key);
			}
			if (areaVisit == null)
			{
				return;
			}
			if (onTouch != null)
			{
				onTouch(areaVisit);
				return;
			}
			areaVisit.LastSeen = DateTime.UtcNow;
		}

		/// <summary>
		/// Closes the most recent entry with this key: the callback writes its row, then the entry
		/// is removed, and an empty category is dropped from the dictionary.
		/// </summary>
		private void EndArea(string category, string key, System.Action<VisitPublication.AreaVisit> onEnd = null)
		{
			List<VisitPublication.AreaVisit> list;
			lock (this.areaVisits)
			{
				if (!this.areaVisits.ContainsKey(category))
				{
					return;
				}
				list = this.areaVisits[category];
			}
			lock (list)
			{
				VisitPublication.AreaVisit areaVisit = list.LastOrDefault((VisitPublication.AreaVisit c) => c.Key == key);
				if (areaVisit == null)
				{
					return;
				}
				try
				{
					if (onEnd != null)
					{
						onEnd(areaVisit);
					}
				}
				finally
				{
					// Removal is in finally, so an exception in the callback still closes the
					// entry before it propagates.
					list.Remove(areaVisit);
				}
				if (list.Count < 1)
				{
					lock (this.areaVisits)
					{
						this.areaVisits.Remove(category);
					}
				}
			}
		}
		/// <summary>
		/// Time offset from server time
		/// </summary>
		public long TimeOffsetServer
		{
			get;
			set;
		}

		/// <summary>
		/// Predicate given to TZL.Q to find an item that carries a custom block definition.
		/// </summary>
		private static bool HasCustomBlock(GPL item)
		{
			return item.CustomBlockDefinition != null;
		}

		/// <summary>
		/// When an item with a custom block definition is found, that definition is traced in place
		/// of the item, so both sides are compared by the same kind of item.
		/// </summary>
		private void OnApplicationItemChanged(object sender, EJN args)
		{
			GPL oldBlock = TZL.Q(args.OldApplicationItem, new System.Func<GPL, bool>(VisitPublication.HasCustomBlock));
			GPL oldItem = oldBlock != null ? oldBlock.CustomBlockDefinition : args.OldApplicationItem;
			GPL newBlock = TZL.Q(args.NewApplicationItem, new System.Func<GPL, bool>(VisitPublication.HasCustomBlock));
			GPL newItem = newBlock != null ? newBlock.CustomBlockDefinition : args.NewApplicationItem;
			System.Guid? oldId;
			if (oldItem == null)
			{
				oldId = default(System.Guid?);
			}
			else
			{
				oldId = oldItem.OT;
			}
			System.Guid? newId;
			if (newItem == null)
			{
				newId = default(System.Guid?);
			}
			else
			{
				newId = newItem.OT;
			}
			// True when exactly one side has an id, or both have ids that differ; moving between
			// two null items or to the same id traces nothing.
			if (oldId.HasValue != newId.HasValue || (oldId.HasValue && oldId.GetValueOrDefault() != newId.GetValueOrDefault()))
			{
				// Moving into one of the old item's direct children (matched by reference) keeps
				// the old item open, so the child is pushed on top of it instead of replacing it.
				bool isChild = newItem != null && oldItem != null && oldItem.Children.FirstOrDefault((GPL c) => object.ReferenceEquals(c, newItem)) != null;
				if (oldId.HasValue && !isChild)
				{
					// newId is passed as returnToItemId, so PopItem can unwind the stack down to
					// the item being entered if it is already open.
					VisitPublication.Trace(VisitPublication.VisitAction.New, VisitPublication.TraceType.Leave, oldId, null, oldItem.KeyValue, null, newId);
				}
				if (newId.HasValue)
				{
					// The new item's Id goes in as localItemId; StateReport uses it when the OT id
					// no longer resolves.
					VisitPublication.Trace(VisitPublication.VisitAction.New, VisitPublication.TraceType.Enter, newId, null, newItem.KeyValue, new System.Guid?(newItem.Id), null);
				}
			}
		}

		/// <summary>
		/// Takes drawing numbers from the front of the queue one at a time, loads that
		/// application's visit files, and saves them as analytics; each item is handled in its own
		/// try, so one failure does not stop the rest.
		/// </summary>
		private void PublishPending()
		{
			// Starts true and is only ever ORed, so the loop ends only through the break when the
			// queue is empty; continue jumps to that check after finally runs.
			bool morePending = true;
			do
			{
				try
				{
					string drawingNo;
					lock (VisitPublication.publishLock)
					{
						if (VisitPublication.pendingDrawingNumbers.Count < 1)
						{
							break;
						}
						drawingNo = VisitPublication.pendingDrawingNumbers[0];
						VisitPublication.pendingDrawingNumbers.RemoveAt(0);
					}
					// Drawing numbers that no longer map to a known, non-null application are
					// dropped without retry.
					if (!VisitPublication.applicationService.Z.ContainsKey(drawingNo))
					{
						continue;
					}
					global::Pelvedor.ApplicationInfo application = VisitPublication.applicationService.Z[drawingNo];
					if (application == null)
					{
						continue;
					}
					// RIL.J gives the visit file paths for this application; the same list is
					// later used to delete exactly those files after a successful save.
					List<string> files = RIL.J(application, "/", 8, false, 3);
					using (System.Data.DataSet dataSet = new System.Data.DataSet())
					{
						// For the current application, DetermineVisitFile moves writing to a new
						// file name, saving and clearing the rows of the old one.
						if (UBL.MitaDex.QN == application)
						{
							this.DetermineVisitFile();
						}
						System.Data.DataTable dataTable = this.LoadVisits(application, files);
						// No rows means nothing to publish; the files are left in place.
						if (dataTable.Rows.Count < 1)
						{
							continue;
						}
						VisitPublication.counters[1]++;
						dataSet.Tables.Add(dataTable);
						if (!AppData.MitaDex.SaveAnalytics(application, dataSet))
						{
							YK.QL("Failed to publish visit", new object[0]);
							VisitPublication.counters[3]++;
						}
						else
						{
							// Files are deleted only after SaveAnalytics reports success; on
							// failure they stay and can be queued again by QueuePendingLogs.
							files.ForEach((string path) => RIL.anh(application, path));
							VisitPublication.counters[2]++;
						}
					}
				}
				catch (System.Exception exception)
				{
					VisitPublication.counters[4]++;
					YK.G(exception);
				}
				finally
				{
					lock (VisitPublication.publishLock)
					{
						// Read under the lock so a drawing number added by Log while this item was
						// handled is seen.
						morePending = (morePending | VisitPublication.pendingDrawingNumbers.Count > 0);
					}
				}
			}
			while (morePending);
		}
		/// <summary>
		/// Log visit publication for specified drawingno
		/// </summary>
		/// <param name="drawingNo">Drawing number</param>
		public void Log(string drawingNo)
		{
			// Null is ignored and a drawing number already queued is only logged, so each drawing
			// number is queued at most once at a time.
			if (drawingNo == null)
			{
				return;
			}
			lock (VisitPublication.publishLock)
			{
				if (VisitPublication.pendingDrawingNumbers.Contains(drawingNo))
				{
					YK.QL("Visit log already has drawing number", new object[0]);
					return;
				}
				VisitPublication.pendingDrawingNumbers.Add(drawingNo);
				VisitPublication.counters[0]++;
			}
			this.SchedulePublish();
		}

		internal void SchedulePublish()
		{
			VisitPublication.counters[5]++;
			// Each call creates a new delayed action with delay 100 and keeps only the latest one
			// in publishTask; PublishPending drains the whole queue, so extra runs find it empty.
			this.publishTask = Pelvedor.PulseTimerManager.CreateDelayedAction(100, new System.Action(this.PublishPending));
		}
		/// <summary>
		/// Add open to trace
		/// </summary>
		public void Open()
		{
			this.FlushStack();
		}

		/// <summary>
		/// Only refreshes the top entry's LastSeen; no row is written and the stack is kept.
		/// </summary>
		public void Close()
		{
			this.MarkTopSeen();
		}
		/// <summary>
		/// Add launch to trace
		/// </summary>
		public void Launch()
		{
			this.FlushStack();
			this.Save(true);
			// Flush and save come before the increment, so the flushed rows still carry the
			// previous session number.
			this.sessionCount++;
		}
		/// <summary>
		/// Determine where to store visit data
		/// </summary>
		public void DetermineVisitFile()
		{
			System.DateTime utcNow = System.DateTime.UtcNow;
			string fileName = this.visitFileName;
			// i is incremented both in the body and by the loop, so the suffixes tried are 001,
			// 003, 005 up to 199; if RIL.ang is true for all of them, the last name tried is used.
			for (int i = 0; i < 200; i++)
			{
				i++;
				fileName = $"{utcNow:HHmm}-{i:000}.vis";
				if (!RIL.ang(UBL.MitaDex.QN, fileName))
				{
					break;
				}
			}
			// The old rows are force-saved while visitFileName still names the old file, and only
			// then cleared; reversing the order would put them into the new file or lose them.
			if (!string.IsNullOrEmpty(this.visitFileName) && this.visitFileName != fileName)
			{
				this.Save(true);
				lock (this.visitsLock)
				{
					this.visits.Rows.Clear();
					this.savedRowCount = 0;
				}
			}
			this.visitFileName = fileName;
		}

		public void Save(bool force = false)
		{
			// Nothing is written when there are no rows, no rows have been added since the last
			// write, or no file name has been chosen.
			if (this.visits.Rows.Count < 1 || this.visits.Rows.Count == this.savedRowCount || string.IsNullOrEmpty(this.visitFileName))
			{
				return;
			}
			// Non-forced saves, such as the one after each added row, run at most once every five
			// seconds.
			if (!force && this.nextSave > System.DateTime.UtcNow)
			{
				return;
			}
			this.nextSave = System.DateTime.UtcNow.AddSeconds(5.0);
			// RIL.J calls WriteVisits with the path to write for this file name in the current
			// application.
			RIL.J(UBL.MitaDex.QN, this.visitFileName, new System.Action<string>(this.WriteVisits), false);
		}
		/// <summary>
		/// Create visit data table
		/// </summary>
		/// <returns></returns>
		public System.Data.DataTable CreateVisitTable()
		{
			System.Data.DataTable dataTable = new System.Data.DataTable("ApplicationVisit");
			dataTable.BeginInit();
			// AddVisit fills rows by position, so the order of these columns must match its value
			// array.
			dataTable.Columns.AddRange(new System.Data.DataColumn[]
			{
				new System.Data.DataColumn("Type", typeof(byte)),
				new System.Data.DataColumn("Action", typeof(byte)),
				new System.Data.DataColumn("TimeSpent", typeof(int)),
				new System.Data.DataColumn("RTCDateTime", typeof(System.DateTime)),
				new System.Data.DataColumn("AutoDateTime", typeof(System.DateTime)),
				new System.Data.DataColumn("UsernameGUID", typeof(System.Guid)),
				new System.Data.DataColumn("Username", typeof(string)),
				new System.Data.DataColumn("SessionCount", typeof(int)),
				new System.Data.DataColumn("ApplicationItemId", typeof(System.Guid)),
				new System.Data.DataColumn("Info", typeof(string)),
				new System.Data.DataColumn("IsClick", typeof(bool))
			});
			dataTable.EndInit();
			return dataTable;
		}
		/// <summary>
		/// Open
		/// </summary>
		private void FlushStack()
		{
			lock (this.visitStack)
			{
				if (this.visitStack.Count < 1)
				{
					return;
				}
				// FlushItem always returns true, so All visits every entry, top first, writing one
				// row per stack entry.
				this.visitStack.All(new System.Func<VisitPublication.StackVisit, bool>(this.FlushItem));
			}
			// Called outside the stack lock, so the file write does not hold it.
			this.Save(true);
		}

		private void MarkTopSeen()
		{
			lock (this.visitStack)
			{
				if (this.visitStack.Count < 1)
				{
					return;
				}
				this.visitStack.Peek().LastSeen = System.DateTime.UtcNow;
			}
		}

		private void PushItem(System.Guid itemId, System.Guid? localItemId = null)
		{
			lock (this.visitStack)
			{
				// Entering the item already on top only refreshes its LastSeen, so repeated enter
				// events for one item do not stack up.
				if (this.visitStack.Count > 0 && this.visitStack.Peek().ApplicationItemId == itemId)
				{
					this.visitStack.Peek().LastSeen = System.DateTime.UtcNow;
					return;
				}
				else
				{
					this.visitStack.Push(new VisitPublication.StackVisit(itemId)
					{
						LocalAppItemId = (localItemId.HasValue ? localItemId.Value : Guid.Empty)
					});
				}
			}
			// VisitPath takes the stack lock itself, so the path is built after this method's lock
			// is released.
			this.pathRecorder.X(this.VisitPath);
		}

		private void PopItem(System.Guid itemId, string info = null, string key = null, System.Guid? returnToItemId = null)
		{
			lock (this.visitStack)
			{
				if (this.visitStack.Count < 1)
				{
					YK.QL("Popping off empty visit stack", new object[0]);
					return;
				}
				VisitPublication.StackVisit top = this.visitStack.Peek();
				// Time since the top entry was last seen, in milliseconds, measured before any
				// unwinding.
				int elapsed = (int)((System.DateTime.UtcNow.Ticks - top.LastSeen.Ticks) / 10000L);
				if (top.ApplicationItemId != itemId)
				{
					YK.QL($"Visit log item in Ending is {top.ApplicationItemId} but should be {itemId}", new object[0]);
					int popped = 0;
					// If the item is deeper in the stack, every entry above it is discarded
					// without writing rows; if it is missing, nothing is popped or recorded.
					if (this.visitStack.FirstOrDefault((VisitPublication.StackVisit c) => c.ApplicationItemId == itemId) != null)
					{
						while (this.visitStack.Peek().ApplicationItemId != itemId)
						{
							this.visitStack.Pop();
							popped++;
						}
						YK.QL($"Popping off {popped} visit item(s)", new object[0]);
					}
					else
					{
						YK.QL($"Could not find visit for {itemId} item in stack", new object[0]);
						return;
					}
				}
				// The elapsed time is added to every remaining entry, not only the one being left,
				// and all clocks restart. Example: 1500 ms elapsed adds 1500 to each entry.
				this.visitStack.All((VisitPublication.StackVisit c) =>
				{
					c.TimeSpent += elapsed;
					c.LastSeen = DateTime.UtcNow;
					return true;
				});
				top = this.visitStack.Pop();
				// Pops down to the return item only when it is present; otherwise the stack stays
				// as it is after the pop.
				if (returnToItemId.HasValue)
				{
					System.Guid returnId = returnToItemId.Value;
					if (this.visitStack.FirstOrDefault((VisitPublication.StackVisit c) => c.ApplicationItemId == returnId) != null)
					{
						while (this.visitStack.Peek().ApplicationItemId != returnId)
						{
							this.visitStack.Pop();
						}
					}
				}
				// Writes one app row (type 7, action 0) with the popped entry's accumulated time;
				// key goes into the Username column.
				this.AddVisit(7, 0, itemId, null, info, key, top.TimeSpent, top.IsClick);
			}
		}

		private void AddVisit(byte type, byte action, System.Guid? itemId = null, System.Guid? applicationItemId = null, string info = null, string username = null, int timeSpent = 0, bool isClick = false)
		{
			// No rows are recorded while the current application is ApplicationInfo.Empty.
			if (UBL.MitaDex.QN == Pelvedor.ApplicationInfo.Empty)
			{
				return;
			}
			Guid widgetId = Guid.Empty;
			string keyValue = null;
			if (itemId.HasValue && UBL.MitaDex.QN != null)
			{
				GPL item = UBL.MitaDex.QN.OT(itemId.Value);
				if (item != null)
				{
					// If the widget id does not parse, Guid.TryParse leaves widgetId as
					// Guid.Empty.
					Guid.TryParse(item.WidgetId, out widgetId);
					keyValue = item.KeyValue;
				}
			}
			lock (this.visitsLock)
			{
				// Columns in order: an explicit applicationItemId wins over the item's widget id,
				// an explicit info wins over the item's key value, and AutoDateTime is UTC now
				// shifted by TimeOffsetServer ticks.
				this.visits.Rows.Add(new object[]
				{
					type,
					action,
					timeSpent,
					System.DateTime.UtcNow,
					System.DateTime.UtcNow.AddTicks(this.TimeOffsetServer),
					itemId,
					username,
					this.sessionCount,
					(applicationItemId ?? widgetId),
					(info ?? keyValue),
					isClick
				});
			}
			// Non-forced, so the row reaches the file at most five seconds later or on the next
			// forced save.
			this.Save(false);
		}
		/// <summary>
		/// Convert trace type to visit type code
		/// </summary>
		/// <param name="traceType">Trace type</param>
		/// <returns></returns>
		private byte GetVisitType(VisitPublication.TraceType traceType)
		{
			switch (traceType)
			{
			case VisitPublication.TraceType.ConTraceProcessor:
				return 16;
			case VisitPublication.TraceType.Enter:
				return 7;
			case VisitPublication.TraceType.Leave:
				return 7;
			case VisitPublication.TraceType.BeginAreaStats:
				return 8;
			case VisitPublication.TraceType.EndAreaStats:
				return 8;
			case VisitPublication.TraceType.BeginAreaDetail:
				return 9;
			case VisitPublication.TraceType.EndAreaDetail:
				return 9;
			case VisitPublication.TraceType.BeginFullscreen:
				return 10;
			case VisitPublication.TraceType.EndFullscreen:
				return 10;
			case VisitPublication.TraceType.Control:
				return 11;
			case VisitPublication.TraceType.Note:
				return 14;
			case VisitPublication.TraceType.MaterialList:
				return 15;
			case VisitPublication.TraceType.Observation:
				return 17;
			case VisitPublication.TraceType.Description:
				return 18;
			case VisitPublication.TraceType.Gallery:
				return 13;
			case VisitPublication.TraceType.Drawing:
				return 12;
			// Zero means HandleTrace writes no row for this trace type, which is the case for
			// None.
			default:
				return 0;
			}
		}

		/// <summary>
		/// Enter and Leave require a non-null itemId, since .Value throws on an empty Guid?. Begin
		/// and end events open or close area entries in one of three categories; any other mapped
		/// type writes one row at once.
		/// </summary>
		private void HandleTrace(System.Guid? itemId, VisitPublication.VisitAction action, VisitPublication.TraceType traceType, string key, string info, System.Guid? localItemId = null, System.Guid? returnToItemId = null)
		{
			if (traceType == VisitPublication.TraceType.Enter)
			{
				this.PushItem(itemId.Value, localItemId);
				return;
			}
			if (traceType == VisitPublication.TraceType.Leave)
			{
				this.PopItem(itemId.Value, info, key, returnToItemId);
				return;
			}
			if (traceType == VisitPublication.TraceType.BeginAreaDetail)
			{
				this.BeginArea("asc", key, null, null);
				return;
			}
			if (traceType == VisitPublication.TraceType.EndAreaDetail)
			{
				this.EndArea("asc", key, new System.Action<VisitPublication.AreaVisit>(this.WriteAreaDetailVisit));
				return;
			}
			if (traceType == VisitPublication.TraceType.BeginFullscreen)
			{
				this.BeginArea("aduc", key, itemId, null);
				return;
			}
			if (traceType == VisitPublication.TraceType.EndFullscreen)
			{
				this.EndArea("aduc", key, new System.Action<VisitPublication.AreaVisit>(this.WriteFullscreenVisit));
				return;
			}
			if (traceType == VisitPublication.TraceType.BeginAreaStats)
			{
				this.BeginArea("ifc", key, itemId, null);
				return;
			}
			if (traceType == VisitPublication.TraceType.EndAreaStats)
			{
				this.EndArea("ifc", key, new System.Action<VisitPublication.AreaVisit>(this.WriteAreaStatsVisit));
				return;
			}
			// The direct row uses localItemId, not itemId, as the item id.
			if (this.GetVisitType(traceType) != 0)
			{
				this.AddVisit(this.GetVisitType(traceType), (byte)action, localItemId, null, info, key, 0, false);
			}
		}

		/// <summary>
		/// Returns a new table holding the merged rows of every readable file; a null or empty file
		/// list gives an empty table.
		/// </summary>
		internal System.Data.DataTable LoadVisits(Pelvedor.ApplicationInfo application, System.Collections.Generic.IEnumerable<string> files)
		{
			System.Data.DataTable visitTable = this.CreateVisitTable();
			if (files == null)
			{
				return visitTable;
			}
			List<string> list = files.ToList<string>();
			if (list.Count < 1)
			{
				return visitTable;
			}
			// RIL.J hands each file to the callback; a file that fails to load is logged and
			// skipped, so the remaining files are still merged.
			list.ForEach((string path) => RIL.J(application, path, (string file) =>
			{
				try
				{
					using (System.Data.DataTable dataTable = this.CreateVisitTable())
					{
						SN.U(System.IO.File.Open(file, System.IO.FileMode.Open), dataTable);
						AN.D(visitTable, dataTable);
					}
				}
				catch (System.Exception exception)
				{
					YK.QL(exception.Message, new object[0]);
				}
			}));
			return visitTable;
		}

		/// <summary>
		/// Builds one debug line from a stored row; the item is looked up through the UsernameGUID
		/// column, which AddVisit fills with the item id.
		/// </summary>
		private string DescribeVisit(System.Data.DataRow row)
		{
			string actionText = string.Empty;
			switch ((byte)BN.aen(row["Action"]))
			{
			case 0:
				actionText = "new";
				break;
			case 1:
				actionText = "att";
				break;
			case 2:
				actionText = "beg";
				break;
			case 3:
				actionText = "end";
				break;
			case 4:
				actionText = "usr";
				break;
			case 5:
				actionText = "pau";
				break;
			case 6:
				actionText = "res";
				break;
			case 98:
				actionText = OJK.N(114359);
				break;
			case 99:
				actionText = "log";
				break;
			default:
				actionText = "unk";
				break;
			}
			string typeText = string.Empty;
			switch ((byte)BN.aen(row["Type"]))
			{
			case 7:
				typeText = "APP";
				break;
			case 8:
				typeText = "ASC";
				break;
			case 9:
				typeText = "AUA";
				break;
			case 10:
				typeText = "IFC";
				break;
			case 11:
				typeText = "Control";
				break;
			case 12:
				typeText = "Drawing";
				break;
			case 13:
				typeText = "Gallery";
				break;
			case 14:
				typeText = "Note";
				break;
			case 15:
				typeText = "MaterialList";
				break;
			case 16:
				typeText = "CTP";
				break;
			case 17:
				typeText = "Observation";
				break;
			case 18:
				typeText = "Description";
				break;
			case 20:
				typeText = "Gps";
				break;
			case 21:
				typeText = "Scanner";
				break;
			case 22:
				typeText = "Signature";
				break;
			case 19:
				typeText = "Measurement";
				break;
			default:
				typeText = "unk";
				break;
			}
			Guid? applicationItemId = BN.aem(row["ApplicationItemId"]);
			string info = BN.aeo(row["Info"]);
			Guid? itemId = BN.aem(row["UsernameGUID"]);
			bool isClick = BN.W(row["IsClick"]);
			GPL item = null;
			if (itemId.HasValue)
			{
				item = UBL.MitaDex.QN.OT(itemId.Value);
			}
			int timeSpent = BN.aen(row["TimeSpent"]);
			// Format: action - type - [ms] - details - C or P. Negative times show "[!]", and
			// unresolved items show the stored application item id or "unk".
			return $"{actionText} - {typeText} - {((timeSpent >= 0) ? $"[{timeSpent}]" : "[!]")} - {(item != null ? $"{item.Caption}-{item.Id}-{item.Widget}-{info}" : $"{(applicationItemId.HasValue ? applicationItemId.ToString() : "unk")}-{info}")}-{(isClick ? "C" : "P")}";
		}

		/// <summary>
		/// Text dump for diagnostics: counters, pending queue, stack entries, open areas, current
		/// rows with their serial form, and the visit files found for each application.
		/// </summary>
		private string StateReport
		{
			get
			{
				System.Text.StringBuilder report = new System.Text.StringBuilder();
				report.AppendLine("### VIS LOG STATE ###");
				// Counters are listed by label, not by index, so the order here differs from the
				// array.
				report.AppendFormat("--- Session: {0}, RequestPublicationCount: {1}, PublicationSuccessCount: {2}, PublicationFailCount: {3}, PublicationExceptionCount: {4}, PublicationUsageCount: {5}, ManualLogAddCount: {6}", new object[]
				{
					this.sessionCount,
					VisitPublication.counters[1],
					VisitPublication.counters[2],
					VisitPublication.counters[3],
					VisitPublication.counters[4],
					VisitPublication.counters[5],
					VisitPublication.counters[0]
				});
				lock (VisitPublication.publishLock)
				{
					report.AppendFormat(" {0}/{1}", VisitPublication.pendingDrawingNumbers.Count, string.Join("; ", VisitPublication.pendingDrawingNumbers));
				}
				report.AppendLine();
				report.AppendLine("-- Stack");
				GPL unknownItem = new GPL(System.Guid.Empty, "[UNKNOW VIS GUID]", default(System.Guid?))
				{
					Widget = string.Empty
				};
				lock (this.visitStack)
				{
					for (int i = 0; i < this.visitStack.Count; i++)
					{
						VisitPublication.StackVisit visit = this.visitStack.ElementAt(i);
						GPL item = UBL.MitaDex.QN.OT(visit.ApplicationItemId);
						// Marks entries whose OT id no longer resolves; the report then falls back
						// to LocalAppItemId and finally to a placeholder item.
						bool isMissing = item == null;
						if (isMissing)
						{
							item = UBL.MitaDex.QN.OT(visit.LocalAppItemId);
						}
						if (item == null)
						{
							item = unknownItem;
						}
						report.AppendFormat(" {0} T{1} {2} {3} [{4}{5}{6}]", new object[]
						{
							i,
							visit.TimeSpent,
							visit.ApplicationItemId,
							item.Caption,
							item.Widget ?? "[UNK]",
							isMissing ? "!" : string.Empty,
							visit.IsClick ? "C" : string.Empty
						});
					}
				}
				// The All callback returns true, so every category is printed.
				this.areaVisits.All((System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<VisitPublication.AreaVisit>> c) =>
				{
					report.AppendLine();
					report.AppendLine(c.Key);
					c.Value.ForEach((VisitPublication.AreaVisit v) => report.AppendFormat(" {0}:{1}:{2}:{3}", new object[]
					{
						v.Key,
						v.Info,
						v.TimeSpent,
						v.LastSeen
					}));
					return true;
				});
				System.Collections.Generic.List<string> descriptions = new System.Collections.Generic.List<string>();
				System.Collections.Generic.List<string> serials = new System.Collections.Generic.List<string>();
				lock (this.visitsLock)
				{
					foreach (System.Data.DataRow row in this.visits.Rows)
					{
						serials.Add(AN.D(row));
						descriptions.Add(this.DescribeVisit(row));
					}
				}
				report.AppendLine();
				report.AppendLine("-- Visits");
				descriptions.ForEach((string c) => report.AppendLine(c));
				report.AppendLine();
				report.AppendLine("-- Serials");
				serials.ForEach((string c) => report.AppendLine(c));
				report.AppendLine();
				report.AppendLine("-- Logs");
				// The cache folder prefix is removed from each path to keep the lines short.
				VisitPublication.applicationService.Z.All((System.Collections.Generic.KeyValuePair<string, global::Pelvedor.ApplicationInfo> c) =>
				{
					List<string> files = RIL.J(c.Value, "/", 8, true, 3);
					if (files.Count > 0)
					{
						report.AppendFormat(" {0} ({1}) [ {2} ]", c.Key, files.Count, string.Join("; ", files.Select((string f) => f.Replace(MOL.CacheFolder, string.Empty))));
					}
					return true;
				});
				return report.ToString();
			}
		}

		/// <summary>
		/// Static entry point for every trace event; it does nothing when UBL.GL is true.
		/// </summary>
		internal static void Trace(VisitPublication.VisitAction action, VisitPublication.TraceType traceType, System.Guid? itemId = null, string key = null, string info = null, System.Guid? localItemId = null, System.Guid? returnToItemId = null)
		{
			if (UBL.GL)
			{
				return;
			}
			VisitPublication.Instance.HandleTrace(itemId, action, traceType, key, info, localItemId, returnToItemId);
		}

		internal static string GetState()
		{
			return VisitPublication.Instance.StateReport;
		}

		/// <summary>
		/// Flushes the open stack entries to rows, then queues the current drawing number for
		/// publishing.
		/// </summary>
		internal static void OnActivated()
		{
			if (UBL.GL)
			{
				return;
			}
			VisitPublication.Instance.Open();
			if (UBL.MitaDex.QN != null)
			{
				VisitPublication.Instance.Log(UBL.MitaDex.QN.DrawingNo);
			}
		}

		/// <summary>
		/// Marks the top entry seen, then scans all applications for visit files on a thread-pool
		/// thread.
		/// </summary>
		internal static void OnDeactivated()
		{
			if (UBL.GL)
			{
				return;
			}
			VisitPublication.Instance.Close();
			// QueuePendingLogs runs off the calling thread.
			ThreadPool.QueueUserWorkItem((object state) =>
			{
				VisitPublication.QueuePendingLogs();
			});
		}

		/// <summary>
		/// Order matters: Launch saves the rows under the previous session, DetermineVisitFile may
		/// start a new file, and the stack is cleared before anything new is pushed.
		/// </summary>
		internal static void OnStarted()
		{
			if (UBL.GL)
			{
				return;
			}
			VisitPublication.Instance.Launch();
			VisitPublication.Instance.DetermineVisitFile();
			lock (VisitPublication.Instance.visitStack)
			{
				VisitPublication.Instance.visitStack.Clear();
			}
			// Schedules a run of PublishPending, which does nothing unless drawing numbers are
			// already queued.
			VisitPublication.Instance.SchedulePublish();
			if (UBL.MitaDex.QN != null)
			{
				VisitPublication.Instance.V(UBL.MitaDex.QN);
			}
		}

		/// <summary>
		/// Queues every application for which RIL.ang(app, "/") is true, skipping duplicates, and
		/// schedules publishing when the queue is not empty; errors are logged or swallowed so
		/// callers never see them.
		/// </summary>
		internal static void QueuePendingLogs()
		{
			if (UBL.GL)
			{
				return;
			}
			try
			{
				VisitPublication.applicationService.Z.All((System.Collections.Generic.KeyValuePair<string, global::Pelvedor.ApplicationInfo> c) =>
				{
					// The All callback returns true, so every application is checked.
					if (RIL.ang(c.Value, "/"))
					{
						lock (VisitPublication.publishLock)
						{
							if (!VisitPublication.pendingDrawingNumbers.Contains(c.Value.DrawingNo))
							{
								VisitPublication.pendingDrawingNumbers.Add(c.Value.DrawingNo);
							}
						}
					}
					return true;
				});
			}
			catch
			{
				YK.QL("Error finding visit directories for Drawing Numbers", new object[0]);
			}
			try
			{
				// Any failure here is swallowed with no log entry.
				if (VisitPublication.pendingDrawingNumbers.Count > 0)
				{
					VisitPublication.Instance.SchedulePublish();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Rewrites the whole file with every current row; FileMode.Create truncates an existing
		/// file, so each write replaces the previous one.
		/// </summary>
		private void WriteVisits(string path)
		{
			lock (this.visitsLock)
			{
				using (System.IO.FileStream fileStream = System.IO.File.Open(path, System.IO.FileMode.Create))
				{
					SN.U(this.visits, fileStream, false);
					fileStream.Close();
				}
				// Recorded under the same lock as the write, so Save can tell whether rows were
				// added since.
				this.savedRowCount = this.visits.Rows.Count;
			}
		}

		/// <summary>
		/// Writes the entry's pending time as a row and resets it; returns true so Enumerable.All
		/// in FlushStack keeps going through every entry.
		/// </summary>
		private bool FlushItem(VisitPublication.StackVisit visit)
		{
			// Milliseconds since LastSeen; LastSeen is reset here, so a later flush measures
			// from this point.
			int elapsed = (int)((DateTime.UtcNow.Ticks - visit.LastSeen.Ticks) / 10000L);
			// Accumulated time plus time since LastSeen, so nothing measured so far is lost when
			// the entry is reset.
			this.AddVisit(7, 0, visit.ApplicationItemId, null, null, null, visit.TimeSpent + elapsed, false);
			visit.TimeSpent = 0;
			visit.LastSeen = DateTime.UtcNow;
			visit.IsClick = false;
			return true;
		}

		/// <summary>
		/// Row for a closed "asc" area: no item id, key in the Username column, and time
		/// accumulated plus time since LastSeen.
		/// </summary>
		private void WriteAreaDetailVisit(VisitPublication.AreaVisit visit)
		{
			this.AddVisit(9, 0, null, null, null, visit.Key, visit.TimeSpent + (int)((DateTime.UtcNow.Ticks - visit.LastSeen.Ticks) / 10000L), visit.IsClick);
		}

		/// <summary>
		/// Row for a closed "aduc" area, with the area's item id and its key used as both info and
		/// username.
		/// </summary>
		private void WriteFullscreenVisit(VisitPublication.AreaVisit visit)
		{
			this.AddVisit(10, 0, visit.ApplicationItemId, null, visit.Key, visit.Key, visit.TimeSpent + (int)((DateTime.UtcNow.Ticks - visit.LastSeen.Ticks) / 10000L), visit.IsClick);
		}

		/// <summary>
		/// Row for a closed "ifc" area, written with type 8, with the same layout as the fullscreen
		/// row.
		/// </summary>
		private void WriteAreaStatsVisit(VisitPublication.AreaVisit visit)
		{
			this.AddVisit(8, 0, visit.ApplicationItemId, null, visit.Key, visit.Key, visit.TimeSpent + (int)((DateTime.UtcNow.Ticks - visit.LastSeen.Ticks) / 10000L), visit.IsClick);
		}

		/// <summary>
		/// One open area in areaVisits; its time is measured from LastSeen, which starts at
		/// creation.
		/// </summary>
		private sealed class AreaVisit
		{
			private System.Guid applicationItemId;

			private int timeSpent;

			private string info;

			private string key;

			private System.DateTime lastSeen;

			private bool isClick;
			/// <summary>
			/// A null applicationItemId keeps the Guid.Empty set by the key-only constructor.
			/// </summary>
			internal AreaVisit(string key, System.Guid? applicationItemId) : this(key)
			{
				if (applicationItemId.HasValue)
				{
					this.ApplicationItemId = applicationItemId.Value;
				}
			}

			internal AreaVisit(string key)
			{
				this.Key = key;
				this.TimeSpent = 0;
				this.ApplicationItemId = System.Guid.Empty;
				this.LastSeen = System.DateTime.UtcNow;
			}

			public Guid ApplicationItemId
			{
				get
				{
					return this.applicationItemId;
				}
				set
				{
					this.applicationItemId = value;
				}
			}

			public int TimeSpent
			{
				get
				{
					return this.timeSpent;
				}
				set
				{
					this.timeSpent = value;
				}
			}

			public string Info
			{
				get
				{
					return this.info;
				}
				set
				{
					this.info = value;
				}
			}

			public string Key
			{
				get
				{
					return this.key;
				}
				private set
				{
					this.key = value;
				}
			}

			public DateTime LastSeen
			{
				get
				{
					return this.lastSeen;
				}
				set
				{
					this.lastSeen = value;
				}
			}

			public bool IsClick
			{
				get
				{
					return this.isClick;
				}
				set
				{
					this.isClick = value;
				}
			}
		}

		/// <summary>
		/// One entered item on the visit stack; TimeSpent holds milliseconds already counted and
		/// LastSeen marks where uncounted time starts.
		/// </summary>
		private sealed class StackVisit
		{
			private System.Guid applicationItemId;

			private System.Guid localAppItemId;

			private int timeSpent;

			private System.DateTime lastSeen;

			private bool isClick;
			public StackVisit(System.Guid applicationItemId)
			{
				this.ApplicationItemId = applicationItemId;
				this.TimeSpent = 0;
				// New entries count as clicks; FlushItem clears the flag after their first flushed
				// row.
				this.IsClick = true;
				this.LastSeen = System.DateTime.UtcNow;
			}

			public Guid ApplicationItemId
			{
				get
				{
					return this.applicationItemId;
				}
				set
				{
					this.applicationItemId = value;
				}
			}

			public Guid LocalAppItemId
			{
				get
				{
					return this.localAppItemId;
				}
				set
				{
					this.localAppItemId = value;
				}
			}

			public int TimeSpent
			{
				get
				{
					return this.timeSpent;
				}
				set
				{
					this.timeSpent = value;
				}
			}

			public DateTime LastSeen
			{
				get
				{
					return this.lastSeen;
				}
				set
				{
					this.lastSeen = value;
				}
			}

			public bool IsClick
			{
				get
				{
					return this.isClick;
				}
				set
				{
					this.isClick = value;
				}
			}
		}

		/// <summary>
		/// Cast to byte for the Action column; values 0 to 6 match the labels DescribeVisit prints.
		/// </summary>
		internal enum VisitAction
		{
			New,
			Attach,
			Begin,
			End,
			User,
			Pause,
			Resume
		}

		/// <summary>
		/// GetVisitType maps each of these to a stored type code, and HandleTrace routes the enter,
		/// leave, begin and end values separately.
		/// </summary>
		internal enum TraceType
		{
			None,
			Enter,
			Leave,
			BeginAreaStats,
			EndAreaStats,
			BeginAreaDetail,
			EndAreaDetail,
			BeginFullscreen,
			EndFullscreen,
			Control,
			Note,
			MaterialList,
			ConTraceProcessor,
			Observation,
			Description,
			Gallery,
			Drawing
		}
	}
}
