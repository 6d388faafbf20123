/*
 * Keeps a library of application records keyed by drawing number, ignoring case, and saves it to
 * and loads it from an XML list in the data folder. It also tracks the running application and the
 * current layout container, and raises events when either changes. EI turns a downloaded DataSet
 * into a full ApplicationInfo. It reads the header row, filters and flags items, applies
 * parameters and language, builds the parent/child tree, and then moves special widgets out of
 * that tree into their own lists. The other methods handle cache folders (size, age-based cleanup,
 * full removal) and a time-throttled update check. Changes to shared state happen under one lock
 * on syncRoot, which nested calls take again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;

namespace A
{
	/// <summary>
	/// Singleton implementation of ZAK. Its members lock syncRoot, and because Monitor locks are
	/// reentrant, methods such as V, II and PI can call Y, H or AI while already holding the lock.
	/// </summary>
	[PKK(typeof(ZAK), RegistrationType.Singleton)]
	internal sealed class EBK : ZAK
	{
		/// <summary>
		/// Shared by every BuildVisualTree call to sort children. It holds no state, so one static
		/// instance is enough.
		/// </summary>
		private static OrderComparer childOrderComparer = new OrderComparer();

		/// <summary>
		/// Resolved lazily through ServiceLocator, so IAK is looked up only when OI first reaches
		/// its single-app update path.
		/// </summary>
		private Lazy<IAK> libraryService;
		/// <summary>
		/// Written only by LI and read through H. Null until an application is set.
		/// </summary>
		private ApplicationInfo currentApplication;
		/// <summary>
		/// Written only by FI and read through J.
		/// </summary>
		private DPI currentLayoutContainer;
		/// <summary>
		/// Library of known applications keyed by DrawingNo. The case-insensitive comparer makes
		/// "AB1" and "ab1" the same entry.
		/// </summary>
		private readonly Dictionary<string, ApplicationInfo> applications;
		private readonly EAK appUpdateProvider;
		/// <summary>
		/// One serializer for List&lt;ApplicationInfo&gt;, shared by NI for loading and AI for
		/// saving, so both use the same XML shape.
		/// </summary>
		private readonly XmlSerializer serializer;
		/// <summary>
		/// Guards the library, the current application, the current container and the library file
		/// writes.
		/// </summary>
		private readonly object syncRoot;
		/// <summary>
		/// UTC time before which an unforced OI call returns without checking for updates.
		/// </summary>
		private DateTime nextUpdateCheck;
		/// <summary>
		/// Added to the current UTC time on each passing OI check. It stays at TimeSpan.Zero unless
		/// set.
		/// </summary>
		private TimeSpan nextUpdateCheckInterval;

		private EBK()
		{
			this.syncRoot = new object();
			this.serializer = new XmlSerializer(typeof(List<ApplicationInfo>));
			this.applications = new Dictionary<string, ApplicationInfo>(StringComparer.OrdinalIgnoreCase);
			// Starting at now means the first unforced OI call after construction is not held back
			// by the throttle.
			this.NextUpdateCheck = DateTime.UtcNow;
		}

		public EBK(EAK appUpdateProvider) : this()
		{
			BHI.Q(MBZ.I(214350), appUpdateProvider);
			this.appUpdateProvider = appUpdateProvider;
			this.libraryService = new Lazy<IAK>(() => ServiceLocator.Default.Resolve<IAK>());
		}

		/// <summary>
		/// The lock covers only fetching the reference. The dictionary itself is returned live, and
		/// the methods here that change it do so inside their own lock.
		/// </summary>
		public Dictionary<string, ApplicationInfo> Y
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.applications;
				}
			}
		}

		public ApplicationInfo H
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.currentApplication;
				}
			}
		}

		public DPI J
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.currentLayoutContainer;
				}
			}
		}

		/// <summary>
		/// Read and written without the lock. OI compares it against DateTime.UtcNow, so values are
		/// UTC.
		/// </summary>
		public DateTime NextUpdateCheck
		{
			get
			{
				return this.nextUpdateCheck;
			}
			set
			{
				this.nextUpdateCheck = value;
			}
		}

		public TimeSpan NextUpdateCheckInterval
		{
			get
			{
				return this.nextUpdateCheckInterval;
			}
			set
			{
				this.nextUpdateCheckInterval = value;
			}
		}

		/// <summary>
		/// Raised by LI on every call, with the previous and the new application, even when both
		/// are the same.
		/// </summary>
		public event EventHandler<DBK> X;

		/// <summary>
		/// Raised by FI only when the layout container actually changes.
		/// </summary>
		public event EventHandler<VBK> R;

		/// <summary>
		/// Groups parameters by ApplicationItemId and then writes each Key/Value into the matching
		/// item through its indexer. Parameters for ids not in Items are dropped. When an item gets
		/// two parameters with the same key, the later one in the list wins.
		/// </summary>
		private void ApplyItemParameters(ApplicationInfo appInfo, List<POK> parameters)
		{
			// Distinct keeps ToDictionary from throwing when the same item object appears twice.
			// Two different objects sharing an Id would still throw.
			IEnumerable<DPI> source = appInfo.Items.Distinct<DPI>();
			Dictionary<Guid, List<POK>> dictionary = source.ToDictionary((DPI dpiInfo) => dpiInfo.Id, (DPI _) => new List<POK>());
			foreach (POK parameter in parameters)
			{
				if (dictionary.ContainsKey(parameter.ApplicationItemId))
				{
					dictionary[parameter.ApplicationItemId].Add(parameter);
				}
			}
			foreach (DPI di in appInfo.Items)
			{
				if (dictionary.ContainsKey(di.Id))
				{
					foreach (POK parameter in dictionary[di.Id])
					{
						di[parameter.Key] = parameter.Value;
					}
				}
			}
		}

		/// <summary>
		/// Links items into a tree and returns the node for root. Each round attaches every item in
		/// the current set to its parent, if that parent is among the items, and collects those
		/// parents as the next set. The loop ends once a round finds no parent inside the item set,
		/// which happens at the top of the tree.
		/// </summary>
		private DPI BuildVisualTree(IEnumerable<DPI> items, DPI root)
		{
			// With no root there is nothing to return, so the method logs and returns null without
			// linking any items.
			if (root == null)
			{
				CZ.J(MBZ.I(210927), new object[0]);
				return null;
			}
			// ToDictionary throws ArgumentException if two items share an Id.
			Dictionary<Guid, DPI> dictionary = items.ToDictionary((DPI di) => di.Id, (DPI di) => di);
			HashSet<Guid> hashSet = new HashSet<Guid>(dictionary.Keys);
			HashSet<Guid> hashSet2 = new HashSet<Guid>();
			int num;
			do
			{
				hashSet2.Clear();
				foreach (Guid key in hashSet)
				{
					DPI dpi = dictionary[key];
					if (dpi.ParentID.HasValue)
					{
						Guid key2 = dpi.ParentID.Value;
						if (dictionary.ContainsKey(key2))
						{
							DPI dpi2 = dictionary[key2];
							dpi2.Children.Add(dpi);
							dpi.Parent = dpi2;
							if (!hashSet2.Contains(key2))
							{
								hashSet2.Add(key2);
							}
						}
					}
				}
				hashSet = hashSet2;
				num = hashSet.Count;
			}
			while (num > 0);
			// Children are added in dictionary order, so every list with more than one entry is
			// sorted by Order and then by Caption.
			foreach (DPI dpi3 in dictionary.Values)
			{
				if (dpi3.Children.Count > 1)
				{
					dpi3.Children.Sort(childOrderComparer);
				}
			}
			// Throws KeyNotFoundException if root is not one of the items.
			return dictionary[root.Id];
		}

		/// <summary>
		/// Wraps each matching widget that has a parent in an OEK and adds it to
		/// appInfo.Webservices. The widget's service provider Guid is matched against
		/// appInfo.ServiceProviders, so ExtractServiceProviders must run first. A null or unmatched
		/// id leaves ServiceProvider unset.
		/// </summary>
		private void ExtractWebservices(ApplicationInfo appInfo)
		{
			BHI.Q(MBZ.I(210992), appInfo);
			List<DPI> items = appInfo.Items;
			// All with a delegate that always returns true serves as a foreach. Only Children
			// lists are changed, not Items, so the lazy Where over Items keeps enumerating.
			items.Where((DPI widgetInfo) => !string.IsNullOrEmpty(widgetInfo.WidgetId) && widgetInfo.WidgetId.Equals(MBZ.I(199238), StringComparison.OrdinalIgnoreCase) && widgetInfo.Parent != null)
				.All(delegate (DPI widgetWithServiceProvider)
				{
					OEK webservice = new OEK(widgetWithServiceProvider);
					Guid? serviceProviderId = SK.ael(widgetWithServiceProvider[MBZ.I(107345)]);
					if (serviceProviderId.HasValue)
					{
						UFI serviceProvider = appInfo.ServiceProviders.FirstOrDefault((UFI _) => _.T == serviceProviderId.Value);
						if (serviceProvider != null)
						{
							webservice.ServiceProvider = serviceProvider;
						}
					}
					appInfo.Webservices.Add(webservice);
					// This takes the widget out of the visual tree. appInfo.Items keeps its entry.
					widgetWithServiceProvider.Parent.Children.Remove(webservice.ApplicationItem);
					return true;
				});
		}

		/// <summary>
		/// Moves each matching widget that has a parent from its parent's Children into
		/// appInfo.ServiceProviders as a UFI. Parent is not cleared, and Items keeps the entry.
		/// </summary>
		private void ExtractServiceProviders(ApplicationInfo appInfo)
		{
			BHI.Q(MBZ.I(210992), appInfo);
			List<DPI> items = appInfo.Items;
			items.Where((DPI widgetInfo) => !string.IsNullOrEmpty(widgetInfo.WidgetId) && widgetInfo.WidgetId.Equals(MBZ.I(519084), StringComparison.OrdinalIgnoreCase) && widgetInfo.Parent != null)
				.All(delegate (DPI _)
				{
					appInfo.ServiceProviders.Add(new UFI(_));
					_.Parent.Children.Remove(_);
					return true;
				});
		}

		/// <summary>
		/// Removes content-lock widgets from the tree and puts their children in their place.
		/// Children get consecutive Orders starting at the lock's Order and share one CEK. Later
		/// siblings are renumbered after them. For example, a lock at Order 2 with children A and
		/// B, and siblings C=3 and D=4, gives A=2, B=3, C=4, D=5.
		/// </summary>
		public void D(ApplicationInfo appInfo)
		{
			BHI.Q(MBZ.I(210992), appInfo);
			List<DPI> items = appInfo.Items;
			items.Where((DPI widgetInfo) => !string.IsNullOrEmpty(widgetInfo.WidgetId) && widgetInfo.WidgetId.Equals(MBZ.I(200995), StringComparison.OrdinalIgnoreCase) && widgetInfo.Parent != null)
				.All(delegate (DPI lockContentWidget)
				{
					appInfo.LockContentWidgets.Add(lockContentWidget);
					CEK contentLock = new CEK(lockContentWidget);
					// Collected before any renumbering, while the Orders still show which siblings
					// come after the lock. A null lock Order compares false, so the list is empty.
					List<DPI> list = lockContentWidget.Parent.Children
						.Where((DPI childDi) => childDi.Order > lockContentWidget.Order)
						.OrderBy((DPI _) => _.Order)
						.ToList<DPI>();
					int? num = lockContentWidget.Order;
					foreach (DPI current in lockContentWidget.Children)
					{
						current.ParentID = lockContentWidget.ParentID;
						current.Parent = lockContentWidget.Parent;
						current.ContentLock = contentLock;
						// With a null Order, the children keep their own Orders and the later
						// siblings are not renumbered.
						if (num.HasValue)
						{
							current.Order = num.Value;
							num = num + 1;
						}
						// A child already listed under the target parent is logged and removed
						// first, so the Add below never leaves it there twice.
						if (lockContentWidget.Parent.Children.Contains(current))
						{
							CZ.D(MBZ.I(572238), new object[]
								{
									lockContentWidget.Id,
									lockContentWidget.Caption
								});
							lockContentWidget.Parent.Children.Remove(current);
						}
						lockContentWidget.Parent.Children.Add(current);
					}
					if (list != null && list.Count > 0 && num.HasValue)
					{
						foreach (DPI di2 in list)
						{
							di2.Order = num.Value;
							num = num + 1;
						}
					}
					lockContentWidget.Parent.Children.Remove(lockContentWidget);
					// The stable OrderBy puts the promoted children back into position. Entries
					// with equal Order keep their list order.
					lockContentWidget.Parent.Children = lockContentWidget.Parent.Children.OrderBy((DPI _) => _.Order).ToList<DPI>();
					return true;
				});
		}

		/// <summary>
		/// Removes custom building block roots from the tree and puts their children in their
		/// place. The children get the same consecutive renumbering as in D. Each child also takes
		/// the root's Caption and Image, its ContentLock and a link back to the root. D has to run
		/// first, because that is where the root's ContentLock gets set.
		/// </summary>
		public void WI(ApplicationInfo appInfo)
		{
			BHI.Q(MBZ.I(210992), appInfo);
			List<DPI> items = appInfo.Items;
			items.Where((DPI di) => di.Parent != null && string.Equals(di.WidgetId, MBZ.I(22763), StringComparison.OrdinalIgnoreCase))
				.All(delegate (DPI customBuildingBlockRootDi)
				{
					appInfo.CustomBuildingBlocks.Add(customBuildingBlockRootDi);
					List<DPI> list = customBuildingBlockRootDi.Parent.Children
						.Where((DPI childDi) => childDi.Order > customBuildingBlockRootDi.Order)
						.OrderBy((DPI _) => _.Order)
						.ToList<DPI>();
					int? num = customBuildingBlockRootDi.Order;
					foreach (DPI current in customBuildingBlockRootDi.Children)
					{
						current.ParentID = customBuildingBlockRootDi.ParentID;
						current.Parent = customBuildingBlockRootDi.Parent;
						current.CustomBlockDefinition = customBuildingBlockRootDi;
						current.ContentLock = customBuildingBlockRootDi.ContentLock;
						current.Caption = customBuildingBlockRootDi.Caption;
						current.Image = customBuildingBlockRootDi.Image;
						if (num.HasValue)
						{
							current.Order = num.Value;
							num = num + 1;
						}
						if (customBuildingBlockRootDi.Parent.Children.Contains(current))
						{
							CZ.D(MBZ.I(572238), new object[]
								{
									customBuildingBlockRootDi.Id,
									customBuildingBlockRootDi.Caption
								});
							customBuildingBlockRootDi.Parent.Children.Remove(current);
						}
						customBuildingBlockRootDi.Parent.Children.Add(current);
					}
					if (list != null && list.Count > 0 && num.HasValue)
					{
						foreach (DPI di2 in list)
						{
							di2.Order = num.Value;
							num = num + 1;
						}
					}
					customBuildingBlockRootDi.Parent.Children.Remove(customBuildingBlockRootDi);
					customBuildingBlockRootDi.Parent.Children = customBuildingBlockRootDi.Parent.Children.OrderBy((DPI _) => _.Order).ToList<DPI>();
					return true;
				});
			// Logs how many blocks were found, together with their captions.
			CZ.D(MBZ.I(14121), MBZ.I(211031), new object[]
				{
					appInfo.CustomBuildingBlocks.Count,
					string.Join(MBZ.I(4046), from _ in appInfo.CustomBuildingBlocks
						select _.Caption)
				});
		}

		/// <summary>
		/// Prepares one item for controller lookup. Data sources are skipped. An item with an empty
		/// Widget is logged and keeps a null ControllerType, which EI later treats as unresolved
		/// unless QGI.GI or QGI.FI is set.
		/// </summary>
		private void ResolveControllerType(DPI dpiInfo)
		{
			BHI.Q(MBZ.I(46411), dpiInfo);
			dpiInfo.IsClientOnly = false;
			if (dpiInfo.IsDataSource)
			{
				return;
			}
			string text = (dpiInfo.Widget ?? string.Empty).Trim();
			if (string.IsNullOrEmpty(text))
			{
				CZ.J(MBZ.I(211074), new object[]
					{
						dpiInfo.Id
					});
				return;
			}
			int version = 0;
			// TryParse sets version to 0 on a missing or non-numeric value, so lookup falls back
			// to version 0.
			int.TryParse(dpiInfo[MBZ.I(66027)], out version);
			dpiInfo.ControllerType = AUI.U(text, version);
			NZ.O.TranslateFields(dpiInfo);
		}

		/// <summary>
		/// Depth-first removal of item from the tree below parent. Each call removes at most one
		/// matching entry from its own Children and stops there. Callers keep scanning their other
		/// children, so matches in other branches are removed too.
		/// </summary>
		private void RemoveFromTree(DPI parent, DPI item)
		{
			BHI.Q(MBZ.I(44145), parent);
			BHI.Q(MBZ.I(107314), item);
			// Rejects removing a node from itself, which would otherwise recurse into the node
			// being searched.
			if (parent == item)
			{
				throw new InvalidOperationException(MBZ.I(211149));
			}
			for (int i = 0; i < parent.Children.Count; i++)
			{
				DPI child = parent.Children[i];
				if (child == item)
				{
					parent.Children.Remove(child);
					return;
				}
				this.RemoveFromTree(child, item);
			}
		}

		/// <summary>
		/// Looks up the specified drawing in the application library and makes it the current application.
		/// </summary>
		/// 
		/// <returns><see langword="True" /> - the application was found in the library. <see langword="False" /> - the specified drawingNo was not found.</returns>
		/// 
		/// <param name="drawingNo">Serial number of the application to look up.</param>
		public bool V(string drawingNo)
		{
			BHI.I(MBZ.I(211250), drawingNo);
			lock (this.syncRoot)
			{
				if (!this.Y.ContainsKey(drawingNo))
				{
					CZ.H(MBZ.I(211277), new object[]
						{
							drawingNo
						});
					return false;
				}
				// Switching applications also saves the library, so the new LastStarted (local
				// time) is persisted.
				QGI.MitaDex.VI = this.Y[drawingNo];
				QGI.MitaDex.VI.LastStarted = DateTime.Now;
				this.AI();
				return true;
			}
		}

		public void QI(KAK trigger)
		{
			// TimeSpan.MinValue makes every file in the trigger's folder old enough to delete.
			this.QI(trigger, TimeSpan.MinValue);
		}

		public void QI(KAK trigger, TimeSpan enforce)
		{
			// Does nothing when no application is running or the running one is
			// ApplicationInfo.Empty.
			lock (this.syncRoot)
			{
				if (this.H != null && this.H != ApplicationInfo.Empty)
				{
					ApplicationInfo current = this.H;
					this.QI(current, trigger, enforce);
				}
			}
		}

		public void QI(ApplicationInfo appInfo, KAK trigger)
		{
			this.QI(appInfo, trigger, TimeSpan.MinValue);
		}

		/// <summary>
		/// Deletes cached files of the application that have not been accessed for longer than the given time.
		/// </summary>
		/// 
		/// <param name="appInfo">Object, that contains information about the downloaded application.</param>
		/// 
		/// <param name="trigger">One of the following values: <see cref="F:A.KAK.Q" />, <see cref="F:A.KAK.I" /> or <see cref="F:A.KAK.Z" />.</param>
		/// 
		/// <param name="enforce">Files not accessed for longer than this time are deleted. <see cref="F:System.TimeSpan.MinValue" /> deletes all of them.</param>
		public void QI(ApplicationInfo appInfo, KAK trigger, TimeSpan enforce)
		{
			BHI.Q(MBZ.I(45153), appInfo);
			lock (this.syncRoot)
			{
				// An unknown trigger gives an empty path from ZI. Directory.Exists returns false
				// for that, so nothing is deleted.
				string folder = this.ZI(appInfo, trigger);
				TAI.O(delegate
				{
					if (Directory.Exists(folder))
					{
						// Walks every subfolder. File.Exists covers a file that was removed after
						// the listing was taken.
						foreach (string path in Directory.GetFiles(folder, MBZ.I(81261), SearchOption.AllDirectories))
						{
							if (File.Exists(path))
							{
								// Age is measured from the last access time. For example, with a
								// 7-day threshold, a file last read 8 days ago is deleted and one
								// read 6 days ago is kept.
								if (DateTime.Now - File.GetLastAccessTime(path) > enforce)
								{
									File.Delete(path);
								}
							}
						}
					}
				});
			}
		}

		public void QI(string drawingNo, KAK trigger)
		{
			this.QI(drawingNo, trigger, TimeSpan.MinValue);
		}

		public void QI(string drawingNo, KAK trigger, TimeSpan enforce)
		{
			BHI.I(MBZ.I(83076), drawingNo);
			lock (this.syncRoot)
			{
				if (!this.Y.ContainsKey(drawingNo))
				{
					CZ.J(MBZ.I(211362), new object[]
						{
							drawingNo
						});
					return;
				}
				this.QI(this.Y[drawingNo], trigger, enforce);
			}
		}

		/// <summary>
		/// Removes an application completely. It clears it as QGI.MitaDex.VI when it matches,
		/// deletes its cache folder, drops it from the library and saves the library.
		/// </summary>
		public void II(string drawingNo)
		{
			BHI.I(MBZ.I(211250), drawingNo);
			lock (this.syncRoot)
			{
				if (QGI.MitaDex.VI != null)
				{
					if (QGI.MitaDex.VI.DrawingNo.Equals(drawingNo, StringComparison.OrdinalIgnoreCase))
					{
						QGI.MitaDex.VI = null;
					}
				}

				if (!this.Y.ContainsKey(drawingNo))
				{
					return;
				}
				ApplicationInfo appInfo = this.Y[drawingNo];

				// The cache folder must end with the drawing number before the recursive delete
				// runs. If it does not, the method logs and returns, and the entry stays in the
				// library.
				if (!appInfo.CacheFolder.EndsWith(drawingNo, StringComparison.OrdinalIgnoreCase))
				{
					CZ.H(MBZ.I(211558), new object[0]);
					return;
				}

				TAI.O(delegate
				{
					if (Directory.Exists(appInfo.CacheFolder))
					{
						Directory.Delete(appInfo.CacheFolder, true);
					}
				});
				this.Y.Remove(drawingNo);
				this.AI();
			}
		}

		/// <summary>
		/// Calculates the total length of the cached files of the current application.
		/// </summary>
		/// 
		/// <returns>The total size of the cached files, in bytes.</returns>
		/// 
		/// <param name="trigger">One of the following values: <see cref="F:A.KAK.Q" />, <see cref="F:A.KAK.I" /> or <see cref="F:A.KAK.Z" />.</param>
		public long KI(KAK trigger)
		{
			// Throws ArgumentException when no real application is running, instead of returning a
			// size of 0.
			lock (this.syncRoot)
			{
				if (this.H != null && this.H != ApplicationInfo.Empty)
				{
					return this.KI(trigger, this.H);
				}
				throw new ArgumentException(MBZ.I(211690));
			}
		}

		/// <summary>
		/// Adds up the byte lengths of every file under the trigger's folder, including subfolders.
		/// A missing folder or an unknown trigger gives 0.
		/// </summary>
		public long KI(KAK trigger, ApplicationInfo appInfo)
		{
			BHI.Q(MBZ.I(45153), appInfo);
			long totalLength = 0L;
			string folder = this.ZI(appInfo, trigger);
			TAI.O(delegate
			{
				if (!Directory.Exists(folder))
				{
					return;
				}
				foreach (string path in Directory.GetFiles(folder, MBZ.I(81261), SearchOption.AllDirectories))
				{
					if (File.Exists(path))
					{
						FileInfo fileInfo = new FileInfo(path);
						if (fileInfo != null)
						{
							totalLength += fileInfo.Length;
						}
					}
				}
			});
			return totalLength;
		}

		public string ZI(ApplicationInfo appInfo, KAK trigger)
		{
			BHI.Q(MBZ.I(45153), appInfo);
			switch (trigger)
			{
			case KAK.Q:
				return Path.Combine(appInfo.CacheFolder, MBZ.I(18772));
			case KAK.I:
				return Path.Combine(appInfo.CacheFolder, MBZ.I(18860));
			case KAK.Z:
				return appInfo.CacheFolder;
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// The no-argument and bool overloads pass an empty callback.
		/// </summary>
		public void OI()
		{
			this.OI(delegate
			{
			}, false);
		}

		public void OI(bool ignoreTimeIntervalCheck)
		{
			this.OI(delegate
			{
			}, ignoreTimeIntervalCheck);
		}

		public void OI(Action itemDownloadedCallback)
		{
			this.OI(itemDownloadedCallback, false);
		}

		/// <summary>
		/// Checks whether the running application has an update. An unforced call runs only when an
		/// application is current and NextUpdateCheck has passed. A forced call
		/// (ignoreTimeIntervalCheck true) with no current application uses a record built from
		/// NFI.HK settings.
		/// </summary>
		public void OI(Action itemDownloadedCallback, bool ignoreTimeIntervalCheck)
		{
			ApplicationInfo appInfo = null;
			lock (this.syncRoot)
			{
				appInfo = this.H;
				if (appInfo == null && !ignoreTimeIntervalCheck)
				{
					return;
				}
				if (appInfo == null)
				{
					ApplicationInfo defaultAppInfo = new ApplicationInfo();
					string id = NFI.HK[MBZ.I(12341)];
					if (id == null)
					{
						// A missing id becomes Guid.Empty. A present value that is not a Guid
						// makes new Guid throw FormatException.
						id = Guid.Empty.ToString();
					}
					defaultAppInfo.Id = new Guid(id);
					defaultAppInfo.DrawingNo = NFI.HK[MBZ.I(18961)];
					defaultAppInfo.Description = string.Empty;
					defaultAppInfo.ApplicationUser = Guid.Empty.ToString();
					defaultAppInfo.PelveDorImages = new List<TEK>();
					appInfo = defaultAppInfo;
				}
				if (!ignoreTimeIntervalCheck && this.NextUpdateCheck >= DateTime.UtcNow)
				{
					return;
				}
				// The next check time moves forward on forced calls too. With the default zero
				// interval it becomes now, so another unforced call passes as soon as the clock
				// advances.
				this.NextUpdateCheck = DateTime.UtcNow.Add(this.NextUpdateCheckInterval);
				// If an update is already flagged, no new check starts.
				if (appInfo.UpdateAvailable)
				{
					return;
				}
			}
			// Everything from here runs outside the lock.
			if (!UNI.IsOnline)
			{
				return;
			}
			// Outside single-app mode no check is made.
			if (NFI.HK.SingleAppMode)
			{
				this.libraryService.Value.U(appInfo, delegate
				{
					WOK messagesDownloadResponse = null;
					this.libraryService.Value.O(appInfo, out messagesDownloadResponse);
					// When the library service reports an update, progress is shown at 85, NFI.JK
					// runs, and progress ends at 100. If there is no update, progress goes
					// straight to 100.
					if (appInfo.UpdateAvailable)
					{
						NFI.HK.SK(85, NZ.O[MBZ.I(566498)]);
						if (QGI.BI != null)
						{
							NFI.HK.HK = QGI.BI.Id;
						}
						NFI.JK(appInfo, false, false);
						NFI.HK.SK(100, NZ.O[MBZ.I(566539)]);
						return;
					}
					NFI.HK.SK(100, NZ.O[MBZ.I(566578)]);
				});
			}
		}

		/// <summary>
		/// Builds a fresh ApplicationInfo from downloaded tables and returns it through newAppInfo.
		/// currentAppInfo supplies identity and timestamps, and the DataSet is changed in place.
		/// The item list is filtered, flagged, parameterised and linked into a tree, and special
		/// widgets are then moved out of it. Failures of required steps throw ApplicationException.
		/// </summary>
		public void EI(DataSet appData, ApplicationInfo currentAppInfo, out ApplicationInfo newAppInfo, ProgressCallback progressCallback)
		{
			BHI.Q(MBZ.I(45622), currentAppInfo);
			newAppInfo = currentAppInfo;
			bool isCurrentApp = false;
			// Starts from a copy of identity, version and timestamp fields. The user instance is
			// dropped unless this turns out to be the running application.
			ApplicationInfo updatedAppInfo = new ApplicationInfo
			{
				Id = currentAppInfo.Id,
				Name = currentAppInfo.Name,
				Description = currentAppInfo.Description,
				DefaultLanguage = currentAppInfo.DefaultLanguage,
				ApplicationUser = currentAppInfo.ApplicationUser,
				ApplicationUserInstance = null,
				DrawingNo = currentAppInfo.DrawingNo,
				StructureModified = currentAppInfo.StructureModified,
				ContentModified = currentAppInfo.ContentModified,
				Version = currentAppInfo.Version,
				DeploymentId = currentAppInfo.DeploymentId,
				LastStarted = currentAppInfo.LastStarted,
				LatestDeploymentDate = currentAppInfo.LatestDeploymentDate,
				AppType = currentAppInfo.AppType,
				HasNotification = currentAppInfo.HasNotification,
				UpdateAvailable = false
			};
			try
			{
				using (new KRI(MBZ.I(211751), false))
				{
					ApplicationInfo runningAppInfo = this.H ?? ApplicationInfo.Empty;
					// Only the running application keeps its user instance, and that instance
					// later sets the authorization level for items.
					if (runningAppInfo.DrawingNo.Equals((currentAppInfo ?? ApplicationInfo.Empty).DrawingNo, StringComparison.OrdinalIgnoreCase))
					{
						updatedAppInfo.ApplicationUserInstance = currentAppInfo.ApplicationUserInstance;
						isCurrentApp = true;
						CZ.J(MBZ.I(3244), MBZ.I(211766), new object[0]);
					}
					// The header table gives the application's metadata from its first row, and is
					// removed from appData afterwards. When optional columns are missing, AppType
					// becomes 3, the text fields empty and DisableAppSharing false.
					if (appData.Tables.Contains(MBZ.I(10699)))
					{
						if (appData.Tables[MBZ.I(10699)].Rows.Count > 0)
						{
							DataRow dataRow = appData.Tables[MBZ.I(10699)].Rows[0];
							updatedAppInfo.Name = SK.aen(dataRow[MBZ.I(89457)]);
							updatedAppInfo.Description = SK.aen(dataRow[MBZ.I(95866)]);
							updatedAppInfo.CreatedOn = SK.aep(dataRow[MBZ.I(211845)]);
							updatedAppInfo.Icon = SK.aen(dataRow[MBZ.I(211864)]);
							updatedAppInfo.Version = SK.aem(dataRow[MBZ.I(208071)]);
							updatedAppInfo.AuthorizationLevel = SK.aem(dataRow[MBZ.I(199956)]);
							updatedAppInfo.AppType = (dataRow.Table.Columns.Contains(MBZ.I(211873)) ? SK.aem(dataRow[MBZ.I(211873)]) : 3);
							updatedAppInfo.AppTypeDescription = (dataRow.Table.Columns.Contains(MBZ.I(211888)) ? SK.aen(dataRow[MBZ.I(211888)]) : string.Empty);
							updatedAppInfo.AppSiteName = (dataRow.Table.Columns.Contains(MBZ.I(211925)) ? SK.aen(dataRow[MBZ.I(211925)]) : string.Empty);
							updatedAppInfo.DisableAppSharing = (dataRow.Table.Columns.Contains(MBZ.I(211948)) && SK.R(dataRow[MBZ.I(211948)]));
							if (dataRow.Table.Columns.Contains(MBZ.I(10722)))
							{
								DateTime value = DateTime.UtcNow;
								long ticks = value.Ticks;
								value = SK.aep(dataRow[MBZ.I(10722)]);
								// The result is server time minus local UTC time in ticks. For
								// example, a server 5 seconds ahead gives +50,000,000.
								updatedAppInfo.TimeOffsetServer = -(ticks - value.Ticks);
							}
							updatedAppInfo.StructureModified = SK.aei(SK.X(dataRow, new string[]
								{
									MBZ.I(211983)
								}));
							updatedAppInfo.ContentModified = SK.aei(SK.X(dataRow, new string[]
								{
									MBZ.I(212020)
								}));
						}
						appData.Tables.Remove(MBZ.I(10699));
					}
					if (appData.Tables.Contains(MBZ.I(212053)))
					{
						updatedAppInfo.DataTables = NK.W<UOK>(appData.Tables[MBZ.I(212053)], null);
					}
					if (appData.Tables.Contains(MBZ.I(212072)))
					{
						updatedAppInfo.DataFields = NK.W<COK>(appData.Tables[MBZ.I(212072)], null);
					}
					if (appData.Tables.Contains(MBZ.I(212091)))
					{
						updatedAppInfo.ImageList = new ImageList(NK.W<ImageListItem>(appData.Tables[MBZ.I(212091)], null));
					}
					if (appData.Tables.Contains(MBZ.I(9901)))
					{
						if (!TAI.anf(updatedAppInfo, EAI.O))
						{
							CZ.QI(MBZ.I(212112), new object[0]);
							QGI.MitaDex.VI(appData.Tables[MBZ.I(9901)], EAI.O, SFI.W.X, updatedAppInfo);
						}
					}
					updatedAppInfo.Items = NK.W<DPI>(appData.Tables[MBZ.I(212205)], null);
					// Inactive items are dropped before any other step, and how many were dropped
					// is logged.
					int num = updatedAppInfo.Items.RemoveAll((DPI _) => !_.IsActive);
					if (num > 0)
					{
						CZ.V(MBZ.I(212238), new object[]
							{
								num
							});
					}
					// The level stays 0 unless this is the running application and its user has a
					// non-empty AccountId. For any other application, every item with XE above 1
					// is therefore disabled.
					int authorizationLevel = 0;
					if (isCurrentApp)
					{
						if (updatedAppInfo.ApplicationUserInstance.AccountId != Guid.Empty)
						{
							authorizationLevel = updatedAppInfo.ApplicationUserInstance.AuthorizationLevel;
						}
					}
					int restrictedCount = 0;
					int disabledCount = 0;
					Guid languageWidgetId = Guid.Empty;
					updatedAppInfo.Items.All(delegate (DPI _)
						{
							// Items with XE above 1 count as restricted. Those above the user's
							// level get the flag property set to "False". For example, with level
							// 2, an item with XE 3 is disabled and one with XE 2 is not.
							if ((int)_.XE > 1)
							{
								restrictedCount++;
								if ((int)_.XE > authorizationLevel)
								{
									_[MBZ.I(212610)] = false.ToString();
									disabledCount++;
								}
							}
							if (string.Equals(_.WidgetId, MBZ.I(515361), StringComparison.OrdinalIgnoreCase))
							{
								// If several items match, the last one wins as the language
								// widget.
								languageWidgetId = _.Id;
							}
							return true;
						});
					if (restrictedCount > 0)
					{
						CZ.J(MBZ.I(11572), MBZ.I(212297), new object[]
							{
								restrictedCount,
								disabledCount,
								isCurrentApp ? MBZ.I(212370) : Enum.GetName(typeof(PB.AuthorizationLevel), authorizationLevel)
							});
					}
					// For AppType 1 or 2, items of the five listed widget kinds get the same flag
					// set to "False".
					if (updatedAppInfo.AppType > 0 && updatedAppInfo.AppType < 3)
					{
						string[] array = new string[]
							{
								MBZ.I(119995),
								MBZ.I(120480),
								MBZ.I(212391),
								MBZ.I(212464),
								MBZ.I(212537)
							};
						foreach (DPI dpi in updatedAppInfo.Items)
						{
							if (array.Contains(dpi.WidgetId, StringComparer.OrdinalIgnoreCase))
							{
								dpi[MBZ.I(212610)] = false.ToString();
							}
						}
					}
					foreach (CMSList info in NK.W<CMSList>(appData.Tables[MBZ.I(212625)], null))
					{
						info.LoadData = this.appUpdateProvider.X;
						updatedAppInfo.XE(info);
					}
					if (appData.Tables.Contains(MBZ.I(212642)))
					{
						using (DataTable dataTable = appData.Tables[MBZ.I(212642)])
						{
							if (dataTable.Rows.Count > 0)
							{
								// Only images with CanChangeColor are kept. An empty table leaves
								// PelveDorImages as it was.
								updatedAppInfo.PelveDorImages = (from _ in NK.W<TEK>(dataTable, null)
									where _.CanChangeColor
									select _).ToList<TEK>();
							}
						}
					}
					progressCallback(80, MBZ.I(10874));
					List<POK> list = NK.W<POK>(appData.Tables[MBZ.I(10874)], null);
					// Keys are lowercased, so two of the language widget's parameters that differ
					// only in case make ToDictionary throw.
					Dictionary<string, string> dictionary = list.FindAll((POK _) => _.ApplicationItemId == languageWidgetId)
						.ToDictionary((POK _) => _.Key.ToLowerInvariant(), (POK _) => _.Value);
					string[] array2 = (dictionary.ContainsKey(MBZ.I(212669)) ? dictionary[MBZ.I(212669)] : string.Empty).Split(new string[]
						{
							MBZ.I(88979)
						}, StringSplitOptions.RemoveEmptyEntries);
					string text = dictionary.ContainsKey(MBZ.I(212688)) ? dictionary[MBZ.I(212688)] : null;
					// The configured default language is used only when it is in the available
					// list. Otherwise the first available one is used, and the fixed fallback when
					// the list is empty. For example, available [de, en] with configured fr gives
					// de.
					if (string.IsNullOrEmpty(text) || !array2.Contains(text))
					{
						text = ((array2.Length != 0) ? array2[0] : MBZ.I(212719));
					}
					updatedAppInfo.DefaultLanguage = text;
					// The language file is loaded before parameters are translated and applied,
					// and controller types are resolved only after that.
					NZ.O.LoadFromFile(EAI.O, updatedAppInfo);
					using (new KRI(MBZ.I(212724), false))
					{
						list.ForEach(new Action<POK>(NZ.O.TranslateProperty));
					}
					this.ApplyItemParameters(updatedAppInfo, list);
					updatedAppInfo.Items.ForEach(this.ResolveControllerType);
					if (!QGI.GI)
					{
						if (!QGI.FI)
						{
							// Unless QGI.GI or QGI.FI is set, items that have a Widget but no
							// resolved ControllerType are logged and dropped before the tree is
							// built.
							List<DPI> unresolved = (from _ in updatedAppInfo.Items
								where !_.IsDataSource && !string.IsNullOrEmpty(_.Widget) && _.ControllerType == null
								select _).ToList<DPI>();
							if (unresolved.Count > 0)
							{
								CZ.QI(MBZ.I(212773), new object[]
									{
										unresolved.Count,
										string.Join(MBZ.I(4046), from _ in unresolved
											select string.Format(MBZ.I(115285), _.Caption, _.Widget))
									});
								updatedAppInfo.Items.RemoveAll((DPI _) => unresolved.Contains(_));
							}
						}
					}
					progressCallback(90, MBZ.I(212836));
					// Roots are items with no ParentID or an empty one. Extra roots are logged and
					// only the first is used. Having none throws ApplicationException.
					List<DPI> list2 = (from _ in updatedAppInfo.Items
						where _.ParentID == null || _.ParentID == Guid.Empty
						select _).ToList<DPI>();
					if (list2.Count > 1)
					{
						CZ.H(MBZ.I(212855), new object[]
							{
								updatedAppInfo.DrawingNo
							});
					}
					DPI dpi2 = list2.FirstOrDefault<DPI>();
					if (dpi2 == null)
					{
						throw new ApplicationException(MBZ.I(212950));
					}
					updatedAppInfo.Name = dpi2.Caption;
					updatedAppInfo.Id = SK.aek(SK.X(appData, MBZ.I(212205), MBZ.I(95965)));
					updatedAppInfo.VisualRoot = this.BuildVisualTree(updatedAppInfo.Items, dpi2);
					foreach (DPI dpi3 in updatedAppInfo.Items)
					{
						if (!string.IsNullOrEmpty(dpi3.Caption))
						{
							dpi3.Caption = EWI.N(dpi3.Caption);
						}
					}
					if (updatedAppInfo.VisualRoot != null)
					{
						updatedAppInfo.PushNotificationWidget = updatedAppInfo.VisualRoot.Children.FirstOrDefault((DPI _) => string.Equals(_.WidgetId, MBZ.I(138126), StringComparison.OrdinalIgnoreCase));
						updatedAppInfo.ApplicationWidget = updatedAppInfo.VisualRoot.Children.FirstOrDefault((DPI _) => string.Equals(_.WidgetId, MBZ.I(515361), StringComparison.OrdinalIgnoreCase));
					}

					// Data sources move from their parent's Children to its DataSources. Items of
					// the one listed Widget kind are just taken out of the tree.
					updatedAppInfo.Items.Where((DPI _) => _.IsDataSource && _.Parent != null).All(delegate (DPI _)
						{
							_.Parent.DataSources.Add(_);
							_.Parent.Children.Remove(_);
							return true;
						});
					updatedAppInfo.Items.Where((DPI _) => _.Widget == MBZ.I(572225) && _.Parent != null).All(delegate (DPI _)
						{
							_.Parent.Children.Remove(_);
							return true;
						});
					// The order matters: WI copies the ContentLock that D sets, and
					// ExtractWebservices looks up providers that ExtractServiceProviders collects.
					this.D(updatedAppInfo);
					this.WI(updatedAppInfo);
					this.ExtractServiceProviders(updatedAppInfo);
					this.ExtractWebservices(updatedAppInfo);
					NJI appInfoProcessor = ServiceLocator.Default.Resolve<NJI>();
					if (appInfoProcessor != null)
					{
						appInfoProcessor.Q(updatedAppInfo);
					}
					if (!QGI.GI)
					{
						// ToList takes a snapshot, because the loop removes entries from Items. A
						// data source is invalid if its Widget is set, is none of the three listed
						// kinds, and AUI.W finds no controller for it. An item with no valid data
						// sources left is removed from Items and from the tree.
						foreach (DPI item in (from _ in updatedAppInfo.Items
							where _.DataSources.Count > 0
							select _).ToList<DPI>())
						{
							List<DPI> invalidDataSources = new List<DPI>();
							foreach (DPI dpi6 in item.DataSources)
							{
								if (!string.IsNullOrEmpty(dpi6.Widget))
								{
									if (!string.IsNullOrEmpty(dpi6.Widget) && !dpi6.Widget.Equals(MBZ.I(159064), StringComparison.OrdinalIgnoreCase) && !dpi6.Widget.Equals(MBZ.I(213027), StringComparison.OrdinalIgnoreCase) && !dpi6.Widget.Equals(MBZ.I(213050), StringComparison.OrdinalIgnoreCase) && AUI.W(dpi6.Widget, 0) == null)
									{
										invalidDataSources.Add(dpi6);
									}
								}
							}
							item.DataSources.RemoveAll((DPI _) => invalidDataSources.Contains(_));
							if (item.DataSources.Count == 0)
							{
								updatedAppInfo.Items.Remove(item);
								this.RemoveFromTree(updatedAppInfo.VisualRoot, item);
								CZ.D(MBZ.I(213063), new object[0]);
							}
						}
					}
					// The settings widget must be a direct child of the root. If it is missing,
					// the method throws ApplicationException.
					DPI settingsWidget = dpi2.Children.FirstOrDefault((DPI _) => _.Widget == AUI.O);
					if (settingsWidget == null)
					{
						throw new ApplicationException(MBZ.I(213197));
					}
					updatedAppInfo.Splashscreen = settingsWidget[MBZ.I(213294)];
					updatedAppInfo.TitleImage = settingsWidget[MBZ.I(213319)];
					updatedAppInfo.ShowNavigationbar = SK.X(settingsWidget[MBZ.I(213340)], true);
					// The title shows only when there is no title image and the setting is true,
					// or absent and defaulting to true.
					updatedAppInfo.ShowTitle = (string.IsNullOrEmpty(updatedAppInfo.TitleImage) && SK.X(settingsWidget[MBZ.I(123197)], true));
					updatedAppInfo.SubTitle = settingsWidget[MBZ.I(213375)];
					string[] settingsWidgetIds = new string[]
						{
							MBZ.I(137834),
							MBZ.I(213392),
							MBZ.I(56651),
							MBZ.I(56943),
							MBZ.I(57089)
						};
					// Widgets of the five listed kinds are moved under the settings widget. Add
					// runs before Parent is reassigned, so Remove still acts on the old parent.
					updatedAppInfo.Items
						.Where((DPI _) => !string.IsNullOrEmpty(_.WidgetId) && NWI.Q(settingsWidgetIds, _.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0 && _.Parent != null && _.Parent != settingsWidget)
						.All(delegate (DPI _)
						{
							settingsWidget.Children.Add(_);
							_.Parent.Children.Remove(_);
							_.Parent = settingsWidget;
							return true;
						});
					// The settings widget's caption replaces the root caption set earlier, and its
					// Description and Image are copied to both the record and the root.
					updatedAppInfo.Name = settingsWidget.Caption;
					updatedAppInfo.VisualRoot.Description = (updatedAppInfo.Description = settingsWidget.Description);
					updatedAppInfo.VisualRoot.Image = (updatedAppInfo.Icon = settingsWidget.Image);
					updatedAppInfo.UpdateAvailable = false;
				}
				newAppInfo = updatedAppInfo;
				CZ.J(MBZ.I(11572), MBZ.I(213465), new object[]
					{
						updatedAppInfo.DrawingNo
					});
			}
			catch (ApplicationException)
			{
				throw;
			}
		}

		/// <summary>
		/// Merges the saved library into the dictionary. Entries whose drawing number is already
		/// present, ignoring case, are skipped, so the first one wins. Read or parse errors are
		/// logged and swallowed, and nothing from the file is added.
		/// </summary>
		public void NI()
		{
			using (new KRI(MBZ.I(213508), false))
			{
				lock (this.syncRoot)
				{
					string text = Path.Combine(FRI.DataFolder, EAI.VI);
					if (TAI.N(text))
					{
						try
						{
							using (StreamReader streamReader = TAI.ana(text))
							{
								List<ApplicationInfo> list = (List<ApplicationInfo>)this.serializer.Deserialize(streamReader);
								if (list != null)
								{
									foreach (ApplicationInfo applicationInfo in list)
									{
										if (!this.Y.ContainsKey(applicationInfo.DrawingNo))
										{
											this.Y.Add(applicationInfo.DrawingNo, applicationInfo);
										}
									}
								}
								CZ.D(MBZ.I(11572), MBZ.I(213539), new object[]
									{
										this.Y.Count,
										text
									});
							}
						}
						catch (Exception ex)
						{
							CZ.H(ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds one library entry from its cached DataSet through EI and replaces the entry,
		/// returning true. An unknown drawing number returns false. If TAI.anf fails, the entry is
		/// removed through II and the method returns false. ApplicationException propagates, and
		/// other errors are logged and give false.
		/// </summary>
		public bool PI(string drawingNo)
		{
			BHI.I(MBZ.I(211250), drawingNo);
			using (new KRI(string.Format(MBZ.I(213598), drawingNo), false))
			{
				lock (this.syncRoot)
				{
					if (!this.Y.ContainsKey(drawingNo))
					{
						CZ.J(MBZ.I(213637), new object[]
							{
								drawingNo
							});
						return false;
					}
					try
					{
						ApplicationInfo applicationInfo = this.Y[drawingNo];
						if (TAI.anf(applicationInfo, EAI.ai_))
						{
							DataSet dataSet = QGI.MitaDex.amt(EAI.ai_, SFI.W.X, applicationInfo);
							if (dataSet != null)
							{
								using (dataSet)
								{
									this.EI(dataSet, applicationInfo, out applicationInfo, new ProgressCallback(EAI.VI));
									this.Y[drawingNo] = applicationInfo;
									return true;
								}
							}
						}
						else
						{
							CZ.J(MBZ.I(213769), new object[]
								{
									drawingNo
								});
							this.II(drawingNo);
						}
					}
					catch (ApplicationException)
					{
						throw;
					}
					catch (Exception e)
					{
						CZ.H(e);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Runs action while holding syncRoot, so several ZAK calls from the caller happen as one
		/// step.
		/// </summary>
		public void BI(Action<ZAK> action)
		{
			BHI.Q(MBZ.I(97255), action);
			lock (this.syncRoot)
			{
				action(this);
			}
		}

		/// <summary>
		/// Saves the library. When it is empty, TAI.anh is called on the library file and nothing
		/// is written.
		/// </summary>
		public void AI()
		{
			lock (this.syncRoot)
			{
				string temporaryPath = Path.Combine(FRI.DataFolder, EAI.VI + MBZ.I(96912));
				string libraryPath = Path.Combine(FRI.DataFolder, EAI.VI);
				if (this.Y.Count < 1)
				{
					CZ.QI(MBZ.I(213971), new object[0]);
					TAI.anh(libraryPath);
					return;
				}
				try
				{
					TAI.anh(temporaryPath);
					// The snapshot is taken under the lock, so serialization works on a fixed
					// list.
					List<ApplicationInfo> list = this.Y.Values.ToList<ApplicationInfo>();
					// The list is written to a temporary file, which then replaces the library
					// file by delete and move. Errors are logged, not thrown.
					TAI.O(delegate
					{
						using (FileStream fileStream = File.Create(temporaryPath))
						{
							this.serializer.Serialize(fileStream, list);
							fileStream.Flush();
							fileStream.Close();
						}
					});
					TAI.O(delegate
					{
						File.Delete(libraryPath);
						File.Move(temporaryPath, libraryPath);
					});
					CZ.D(MBZ.I(11572), MBZ.I(214006), new object[]
						{
							list.Count,
							libraryPath
						});
				}
				catch (Exception ex)
				{
					CZ.H(MBZ.I(214061), new object[]
						{
							ex.ToString()
						});
				}
			}
		}

		/// <summary>
		/// Only the swap is locked. The WLK-to-BAK singleton registration keyed by the application
		/// Id, and the X event, run outside the lock, so handlers do not hold syncRoot.
		/// </summary>
		public void LI(ApplicationInfo appInfo)
		{
			ApplicationInfo previousAppInfo = null;
			lock (this.syncRoot)
			{
				previousAppInfo = this.currentApplication;
				this.currentApplication = appInfo;
			}
			if (this.currentApplication != null)
			{
				ServiceLocator.Default.RegisterType(typeof(WLK), typeof(BAK), this.currentApplication.Id, RegistrationType.Singleton, true, ServiceLocator.Default);
			}
			EventHandler<DBK> handler = this.X;
			if (handler != null)
			{
				DBK e = new DBK(previousAppInfo, appInfo);
				handler(this, e);
			}
		}

		public void FI(DPI currentLayoutContainer)
		{
			this.FI(currentLayoutContainer, false);
		}

		/// <summary>
		/// Changes the current container only when it is a different object, calling FL.H and later
		/// raising R with flag. Switching between two non-null containers while the running
		/// application has no VisualRoot is logged.
		/// </summary>
		public void FI(DPI layoutContainer, bool flag)
		{
			bool changed = false;
			DPI previousContainer = null;
			lock (this.syncRoot)
			{
				previousContainer = this.currentLayoutContainer;
				if (previousContainer != layoutContainer)
				{
					this.currentLayoutContainer = layoutContainer;
					FL.H(layoutContainer);
					changed = true;
					if (this.H != null && this.H != ApplicationInfo.Empty && previousContainer != null && layoutContainer != null && this.H.VisualRoot == null)
					{
						CZ.II(MBZ.I(214112), new object[]
							{
								this.H.DrawingNo
							});
					}
				}
			}
			if (changed)
			{
				EventHandler<VBK> handler = this.R;
				if (handler != null)
				{
					VBK parameter = new VBK(previousContainer, layoutContainer).O(MBZ.I(90137), flag);
					handler(this, parameter);
				}
			}
		}

		/// <summary>
		/// Sorts by Order, then by Caption ignoring case. Null entries sort after non-null ones.
		/// </summary>
		private sealed class OrderComparer : IComparer<DPI>
		{
			public int Compare(DPI x, DPI y)
			{
				if (y == null)
				{
					if (x != null)
					{
						return -1;
					}
					return 0;
				}
				if (x == null)
				{
					return 1;
				}
				if (x.Order == y.Order)
				{
					return StringComparer.OrdinalIgnoreCase.Compare(x.Caption, y.Caption);
				}
				if (!(x.Order < y.Order))
				{
					return 1;
				}
				return -1;
			}
		}
	}
}
