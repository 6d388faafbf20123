/*
 * Keeps the installed applications keyed by drawing number, the active application and the active
 * navigation widget, and turns a downloaded DataSet into a finished ApplicationInfo.
 * InitializeApplicationChange maps the DataSet tables into DataModelItems, applies the item
 * settings and resolves controllers. It then links the items into a tree with BuildVisualTree and
 * moves special widgets out of that tree through the Check methods, which it runs in a fixed
 * order. The list of available applications is loaded from and saved to an XML file in the data
 * folder, and per-application cache folders are sized, pruned or deleted. Shared state is guarded
 * by one lock object, and the two change events are raised after that lock is released.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Pelvedor;
using Pelvedor.Event;
using Pelvedor.IoC;
using Pelvedor.Xamarin;
using Pelvedor.DataModel;
using Pelvedor.EventManager;

namespace A
{
    /// <summary>
    /// Registered with the IoC container as a singleton for ICommonDataModelAccess, so every caller
    /// shares the dictionary, the active application and the lock below.
    /// </summary>
    [Register(typeof(ICommonDataModelAccess), RegistrationType.Singleton)]
    internal sealed class CommonDataModelAccess : ICommonDataModelAccess
    {
        /// <summary>
        /// One shared instance serves every sort in BuildVisualTree; the comparer has no fields, so
        /// it can be reused freely.
        /// </summary>
        private static readonly OrderComparer ItemOrderComparer = new OrderComparer();

        /// <summary>
        /// Resolved from the container on the first Value access, which happens only inside
        /// CheckForUpdates when an online single-app update check runs.
        /// </summary>
        private Lazy<IApplicationUpdateService> updateService;
        /// <summary>
        /// Replaced only by SetApplicationInfo and read through ActiveApplicationInfo under
        /// syncRoot.
        /// </summary>
        private ApplicationInfo activeApplicationInfo;
        /// <summary>
        /// Replaced only by SetWidget, and only when a different widget reference is passed.
        /// </summary>
        private DataModelItem activeApplicationNavigation;
        /// <summary>
        /// Keyed by drawing number with a case-insensitive comparer, so "ab1" and "AB1" name the
        /// same application. LoadActiveApplicationInfos fills it and SaveActiveApplicationInfos
        /// writes it back to disk.
        /// </summary>
        private readonly Dictionary<string, ApplicationInfo> availableApplicationInfos;
        private readonly IPelveDorService pelveDorService;
        /// <summary>
        /// Reads and writes the whole List&lt;ApplicationInfo&gt; in one call; the same instance is
        /// used for loading and saving the available-applications file.
        /// </summary>
        private readonly XmlSerializer serializer;
        /// <summary>
        /// One monitor for all locked members. C# lock is re-entrant on the same thread, so locked
        /// methods can call each other, for example RemoveApplication from inside
        /// EraseAvailableApplication.
        /// </summary>
        private readonly object syncRoot;
        /// <summary>
        /// UTC time before which an unforced CheckForUpdates returns early. It starts at
        /// construction time, and the interval is zero until a caller sets it, so until then each
        /// unforced call made after that moment runs a check.
        /// </summary>
        private DateTime nextUpdateCheck;
        private TimeSpan nextUpdateCheckInterval;
        public event EventHandler<ApplicationInfoChangedEventArgs> ApplicationInfoChanged;
        public event EventHandler<ApplicationNavigationChangedEventArgs> ApplicationNavigationChanged;
        /// <summary>
        /// Returns the live dictionary, not a copy. The lock covers only the read of the reference,
        /// so a caller that iterates or changes it while other threads may be active has to wrap
        /// the work in Execute.
        /// </summary>
        public Dictionary<string, ApplicationInfo> AvailableApplicationInfos
        {
            get
            {
                lock (syncRoot)
                {
                    return availableApplicationInfos;
                }
            }
        }
        public ApplicationInfo ActiveApplicationInfo
        {
            get
            {
                lock (syncRoot)
                {
                    return activeApplicationInfo;
                }
            }
        }
        public DataModelItem ActiveApplicationNavigation
        {
            get
            {
                lock (syncRoot)
                {
                    return activeApplicationNavigation;
                }
            }
        }
        /// <summary>
        /// Read and written without syncRoot; CheckForUpdates advances it while holding its own
        /// lock.
        /// </summary>
        public DateTime NextUpdateCheck
        {
            get { return nextUpdateCheck; }
            set { nextUpdateCheck = value; }
        }
        public TimeSpan NextUpdateCheckInterval
        {
            get { return nextUpdateCheckInterval; }
            set { nextUpdateCheckInterval = value; }
        }
        /// <summary>
        /// Shared setup that the public constructor runs first, before it stores the service.
        /// </summary>
        private CommonDataModelAccess()
        {
            syncRoot = new object();
            serializer = new XmlSerializer(typeof (List<ApplicationInfo>));

            availableApplicationInfos = new Dictionary<string, ApplicationInfo>(StringComparer.OrdinalIgnoreCase);

            NextUpdateCheck = DateTime.UtcNow;
        }
        public CommonDataModelAccess(IPelveDorService pelveDorService)
            : this()
        {
            Ensure.Argument.IsNotNull(pelveDorService, nameof(pelveDorService));

            this.pelveDorService = pelveDorService;
            // Lazy defers creation until CheckForUpdates first touches Value; later calls reuse
            // the same service instance.
            updateService = new Lazy<IApplicationUpdateService>(() => IoC.Container.Create<IApplicationUpdateService>());
        }
        /// <summary>
        /// Copies per-item settings onto the matching DataModelItems by writing each setting's Key
        /// and Value through the item indexer. For example, settings (item A, "color", "red") and
        /// (item A, "size", "2") end with A["color"] = "red" and A["size"] = "2".
        /// </summary>
        private void ApplySettings(ApplicationInfo app, List<ItemSetting> settings)
        {
            // Distinct removes items that are equal under DataModelItem's equality. If two
            // remaining items still share an Id, ToDictionary throws ArgumentException.
            Dictionary<Guid, List<ItemSetting>> associatedKeys = app.Items.Distinct().ToDictionary(
                c => c.Id,
                c => new List<ItemSetting>());

            // associate to dataModel
            foreach (ItemSetting item in settings)
            {
                // A setting whose ApplicationItemId matches no item is silently dropped.
                if (associatedKeys.ContainsKey(item.ApplicationItemId))
                {
                    associatedKeys[item.ApplicationItemId].Add(item);
                }
            }

            // apply associations
            foreach (DataModelItem item in app.Items)
            {
                if (associatedKeys.ContainsKey(item.Id))
                {
                    foreach (ItemSetting association in associatedKeys[item.Id])
                    {
                        // Settings are applied in list order, so when two settings carry the same
                        // key for one item, the later one is written last.
                        item[association.Key] = association.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Links the flat item list into parent/child form using ParentID, sorts every child list,
        /// and returns the instance of dataModelItem held in the list as the tree root.
        /// InitializeApplicationChange stores that result as VisualRoot.
        /// </summary>
        private DataModelItem BuildVisualTree(IEnumerable<DataModelItem> dataModelItems, DataModelItem dataModelItem)
        {
            // A null root yields null, which leaves VisualRoot null for the caller.
            if (dataModelItem == null)
            {
                Logger.Warning("visual root is null");
                return null;
            }

            // Item Ids must be unique, otherwise ToDictionary throws ArgumentException before any
            // linking happens.
            Dictionary<Guid, DataModelItem> guidToItem = dataModelItems.ToDictionary(c => c.Id, c => c);
            HashSet<Guid> rootIds = new HashSet<Guid>(guidToItem.Keys);
            HashSet<Guid> updateRootIds = new HashSet<Guid>();

            int count;
            // The first pass starts with every item. Each pass attaches the items in rootIds to
            // their parents and collects those parents as the next pass's set.
            do
            {
                updateRootIds.Clear();

                foreach (Guid rootId in rootIds)
                {
                    DataModelItem childDataModelItem = guidToItem[rootId];
                    if (childDataModelItem.ParentID.HasValue)
                    {
                        Guid parentId = childDataModelItem.ParentID.Value;

                        // When the parent id is not in the item set, the child stays unlinked and
                        // is not reachable from the returned root.
                        if (guidToItem.ContainsKey(parentId))
                        {
                            DataModelItem parentDataModelItem = guidToItem[parentId];

                            parentDataModelItem.Children.Add(childDataModelItem);
                            childDataModelItem.Parent = parentDataModelItem;

                            if(!updateRootIds.Contains(parentId))
                                updateRootIds.Add(parentId);
                        }
                    }
                }

                // Only the parents linked in this pass are examined next. When a pass links
                // nothing, the set is empty and the loop ends.
                rootIds = updateRootIds;
                count = rootIds.Count;
            }
            while (count > 0);

            // fix sorting of items
            foreach (DataModelItem root in guidToItem.Values)
            {
                // Lists with zero or one child need no sort. Larger lists are sorted by Order,
                // then by Caption.
                if (root.Children.Count > 1)
                {
                    // sort as choosen on server
                    root.Children.Sort(ItemOrderComparer);
                }
            }

            // Looked up by Id, so the root must be part of dataModelItems; otherwise
            // KeyNotFoundException is thrown.
            return guidToItem[dataModelItem.Id];
        }
        /// <summary>
        /// Orders items by ascending Order and breaks ties by case-insensitive Caption. For
        /// example, (1,"z") comes before (2,"beta"), and (2,"Alpha") comes before (2,"beta").
        /// </summary>
        private sealed class OrderComparer : IComparer<DataModelItem>
        {
            public int Compare(DataModelItem x, DataModelItem y)
            {
                // Null entries sort after every non-null item, and two nulls compare equal.
                if (y == null)
                    return x == null ? 0 : -1;

                if (x == null)
                    return 1;

                if (x.Order == y.Order)
                    return StringComparer.OrdinalIgnoreCase.Compare(x.Caption, y.Caption);

                return (x.Order < y.Order) ? -1 : 1;
            }
       }
        /// <summary>
        /// Turns each webservice controller that is linked into the tree into a WebserviceWrapper
        /// in app.Webservices and takes it out of the visual tree. All is used only to visit every
        /// match, since the lambda always returns true.
        /// </summary>
        private void CheckWebservices(ApplicationInfo app)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));

            app.Items.Where(c => !string.IsNullOrEmpty(c.WidgetId) && c.WidgetId.Equals(Constants.WidgetId.WebserviceController30, StringComparison.OrdinalIgnoreCase) && c.Parent != null)
                .All(wsc =>
            {
                WebserviceWrapper ws = new WebserviceWrapper(wsc);
                // The provider is found by Id in app.ServiceProviders, which CheckServiceProviders
                // fills. That method therefore has to run first, as InitializeApplicationChange
                // does, or no provider is ever attached.
                Guid? serviceProviderId = DataModelAccessUtil.AsNullableGuid(wsc[Constants.Control.ServiceProviderId]);
                if (serviceProviderId.HasValue)
                {
                    ServiceProvider serviceProvider = app.ServiceProviders.FirstOrDefault(sc => sc.Id == serviceProviderId.Value);
                    if (serviceProvider != null)
                    {
                        ws.ServiceProvider = serviceProvider;
                    }
                }
                // A wrapper is added even when the provider id is missing or matches no provider;
                // its ServiceProvider is then left unset.
                app.Webservices.Add(ws);

                // Removes the wrapper's ApplicationItem from the parent's children. The controller
                // stays in app.Items.
                wsc.Parent.Children.Remove(ws.ApplicationItem);

                return true;
            });
        }
        /// <summary>
        /// Wraps each service provider controller that is linked into the tree as a ServiceProvider
        /// and removes the controller from its parent's children. Items with no Parent are skipped.
        /// </summary>
        private void CheckServiceProviders(ApplicationInfo app)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));

            app.Items.Where(c => !string.IsNullOrEmpty(c.WidgetId) && c.WidgetId.Equals(Constants.WidgetId.ServiceProviderController, StringComparison.OrdinalIgnoreCase) && c.Parent != null).All(sc =>
            {
                app.ServiceProviders.Add(new ServiceProvider(sc));

                sc.Parent.Children.Remove(sc);

                return true;
            });
        }
        /// <summary>
        /// Dissolves each lock content controller: its children are lifted into the controller's
        /// parent at the controller's position and share one ContentLock. Example with parent
        /// children X(1), L(2), Y(3), where L holds a and b: a gets 2, b gets 3, Y gets 4, and
        /// after L is removed the list reads X, a, b, Y.
        /// </summary>
        public void CheckLockContentWidgets(ApplicationInfo app)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));

            app.Items.Where(c => !string.IsNullOrEmpty(c.WidgetId) && c.WidgetId.Equals(Constants.WidgetId.LockContentController, StringComparison.OrdinalIgnoreCase) && c.Parent != null)
                .All(lcc => {
                app.LockContentWidgets.Add(lcc);

                ContentLock contentLock = new ContentLock(lcc);

                // The siblings after the controller are captured before any children are lifted.
                // That way only the original followers are renumbered after the lifted children,
                // and the lifted children are not renumbered a second time.
                List<DataModelItem> orderBy = lcc.Parent.Children.Where(gdSearch => gdSearch.Order > lcc.Order).OrderBy(gdSearch => gdSearch.Order).ToList();
                var cbOld = lcc.Order;

                foreach (var gd in lcc.Children)
                {
                    gd.ParentID = lcc.ParentID;
                    gd.Parent = lcc.Parent;
                    gd.ContentLock = contentLock;

                    // If the controller has no Order, the lifted children keep their own Order and
                    // no sibling is renumbered.
                    if (cbOld != null)
                    {
                        gd.Order = cbOld;
                        cbOld = cbOld + 1;
                    }

                    // Removing an existing entry before adding prevents a duplicate when the child
                    // was already listed under the parent.
                    if (lcc.Parent.Children.Contains(gd))
                    {
                        Logger.Info("item was already registered as child for '{1}' ({0})", lcc.Id, lcc.Caption);
                        lcc.Parent.Children.Remove(gd);
                    }

                    lcc.Parent.Children.Add(gd);
                }

                if (orderBy != null)
                {
                    if (orderBy.Count > 0)
                    {
                        if (cbOld != null)
                        {
                            foreach (var gd in orderBy)
                            {
                                gd.Order = cbOld;
                                cbOld = cbOld + 1;
                            }
                        }
                    }
                }

                // The controller leaves the parent's child list but stays in
                // app.LockContentWidgets and app.Items.
                lcc.Parent.Children.Remove(lcc);

                // Re-sorts by Order because the lifted children were appended at the end of the
                // list.
                lcc.Parent.Children = lcc.Parent.Children.OrderBy(s => s.Order).ToList();

                return true;
            });
        }
        /// <summary>
        /// Dissolves each initialized custom block in the same way as CheckLockContentWidgets. Its
        /// children move into the block's parent at the block's position, take the block's Caption,
        /// Image and ContentLock, and keep a link back through CustomBlockDefinition.
        /// </summary>
        public void CheckCustomBuildingBlocks(ApplicationInfo app)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));

            // order does matter so fix that

            app.Items.Where(c => c.Parent != null && string.Equals(c.WidgetId, Constants.WidgetId.CustomBlockWidgetInitialized, StringComparison.OrdinalIgnoreCase)).All(c =>
            {
                app.CustomBuildingBlocks.Add(c);
                List<DataModelItem> orderBy = c.Parent.Children.Where(s => s.Order > c.Order)
                    .OrderBy(s => s.Order).ToList();
                var cbOld = c.Order;

                foreach (var gd in c.Children)
                {
                    gd.ParentID = c.ParentID;
                    gd.Parent = c.Parent;
                    gd.CustomBlockDefinition = c;
                    // A block that sat inside a lock content controller received that ContentLock
                    // in CheckLockContentWidgets. That method runs first, so the lock is passed on
                    // to the block's children here.
                    gd.ContentLock = c.ContentLock;
                    gd.Caption = c.Caption;
                    gd.Image = c.Image;

                    if (cbOld != null)
                    {
                        gd.Order = cbOld;
                        cbOld = cbOld + 1;
                    }
                    
                    if (c.Parent.Children.Contains(gd))
                    {
                        Logger.Info("item was already registered as child for '{1}' ({0})", c.Id, c.Caption);
                        c.Parent.Children.Remove(gd);
                    }

                    c.Parent.Children.Add(gd);
                }

                if (orderBy != null)
                {
                    if (orderBy.Count > 0)
                    {
                        if (cbOld != null)
                        {
                            foreach (var gd in orderBy)
                            {
                                gd.Order = cbOld;
                                cbOld = cbOld + 1;
                            }
                        }
                    }
                }

                // The block leaves the tree but stays in app.CustomBuildingBlocks, which the log
                // line below counts.
                c.Parent.Children.Remove(c);

                c.Parent.Children = c.Parent.Children.OrderBy(k => k.Order).ToList();

                return true;
            });

            Logger.Info(Constants.LogCategory.BuildingBlocks, "custom building blocks {0}: {1}", app.CustomBuildingBlocks.Count, string.Join(",", app.CustomBuildingBlocks.Select(c => c.Caption)));
        }
        /// <summary>
        /// Sets ControllerType from the widget name and its version, then translates the item. Data
        /// sources are skipped and keep ControllerType unset, and IsClientOnly is reset to false
        /// for every item.
        /// </summary>
        private void ResolveController(DataModelItem item)
        {
            Ensure.Argument.IsNotNull(item, nameof(item));

            item.IsClientOnly = false;
            if (item.IsDataSource)
            {
                return;
            }

            string widget = (item.Widget ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(widget))
            {
                Logger.Warning("no widget defined for item {0}", item.Id);
                return;
            }

            int widgetVersion = 0;
            // A missing or non-numeric widget version leaves widgetVersion at 0, since TryParse
            // writes 0 when it fails.
            int.TryParse(item[Constants.Columns.WidgetVersion], out widgetVersion);
            // ControllerType may come back null; InitializeApplicationChange later drops such
            // items unless it is synchronizing or initializing.
            item.ControllerType = ControllerAssembly.GetControllerType(widget, widgetVersion);
            CultureInfos.Current.Translate(item);
        }
        /// <summary>
        /// Searches the subtree depth first. Within each child list it removes the first match and
        /// stops scanning that list; lists deeper in the tree that were visited earlier are
        /// searched as well.
        /// </summary>
        private void RemoveFromTree(DataModelItem parent, DataModelItem item)
        {
            Ensure.Argument.IsNotNull(parent, nameof(parent));
            Ensure.Argument.IsNotNull(item, nameof(item));

            // Guards against asking a node to remove itself, which the child scan could never
            // satisfy.
            if (parent == item)
            {
                throw new InvalidOperationException("an item cannot be removed from itself");
            }

            int index = 0;
            while (index < parent.Children.Count)
            {
                DataModelItem child = parent.Children[index];
                if (child == item)
                {
                    parent.Children.Remove(child);
                    return;
                }

                RemoveFromTree(child, item);
                index++;
            }
        }
        /// <summary>
        /// Makes a known application the selected one through Util.MitaDex and stamps LastStarted
        /// with local time. It returns false for an unknown drawing number and otherwise persists
        /// the list at once.
        /// </summary>
        public bool ActivateApplication(string drawingNo)
        {
            Ensure.Argument.IsNotNullOrWhitespaceString(drawingNo, nameof(drawingNo));

            lock (syncRoot)
            {
                if (!AvailableApplicationInfos.ContainsKey(drawingNo))
                {
                    Logger.Error("application no found {0} for cache operation", drawingNo);
                    return false;
                }

                Util.MitaDex.SelectedApplication = AvailableApplicationInfos[drawingNo];
                Util.MitaDex.SelectedApplication.LastStarted = DateTime.Now;

                // Saving here writes the new LastStarted value to the available-applications file.
                SaveActiveApplicationInfos();

                return true;
            }
        }
        /// <summary>
        /// TimeSpan.MinValue as the age means every file passes the age test, so this overload
        /// empties the chosen cache.
        /// </summary>
        public void CleanupActiveApplication(ApplicationCacheType applicationCacheType)
        {
            CleanupActiveApplication(applicationCacheType, TimeSpan.MinValue);
        }
        /// <summary>
        /// Does nothing when no application is active or the active one is ApplicationInfo.Empty.
        /// </summary>
        public void CleanupActiveApplication(ApplicationCacheType applicationCacheType, TimeSpan age)
        {
            lock (syncRoot)
            {
                if (ActiveApplicationInfo == null || ActiveApplicationInfo == ApplicationInfo.Empty)
                {
                    return;
                }
                ApplicationInfo selectedAppInfo = ActiveApplicationInfo;

                CleanupActiveApplication(selectedAppInfo, applicationCacheType, age);
            }
        }
        public void CleanupActiveApplication(ApplicationInfo app, ApplicationCacheType applicationCacheType)
        {
            CleanupActiveApplication(app, applicationCacheType, TimeSpan.MinValue);
        }
        /// <summary>
        /// Deletes files under the chosen cache folder, including subfolders, whose last access is
        /// older than age. The folders themselves are kept.
        /// </summary>
        public void CleanupActiveApplication(ApplicationInfo app, ApplicationCacheType applicationCacheType, TimeSpan age)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));

            lock (syncRoot)
            {
                string folder = GetCacheFolder(app, applicationCacheType);

                FileUtil.Try(() =>
                {
                    if (Directory.Exists(folder))
                    {
                        foreach (string file in Directory.GetFiles(folder, "*.*",
                            SearchOption.AllDirectories))
                        {
                            if (File.Exists(file))
                            {
                                // Uses local time on both sides. With an age of seven days, a file
                                // last accessed ten days ago is deleted and one accessed yesterday
                                // is kept.
                                if (DateTime.Now - File.GetLastAccessTime(file) > age)
                                {
                                    File.Delete(file);
                                }
                            }
                        }
                    }
                });
            }
        }
        public void CleanupActiveApplication(string drawingNumber, ApplicationCacheType applicationCacheType)
        {
            CleanupActiveApplication(drawingNumber, applicationCacheType, TimeSpan.MinValue);
        }
        /// <summary>
        /// Resolves the drawing number through the case-insensitive dictionary; an unknown number
        /// only logs a warning.
        /// </summary>
        public void CleanupActiveApplication(string drawingNumber, ApplicationCacheType applicationCacheType, TimeSpan age)
        {
            Ensure.Argument.IsNotNullOrWhitespaceString(drawingNumber, nameof(drawingNumber));

            lock (syncRoot)
            {
                if (!AvailableApplicationInfos.ContainsKey(drawingNumber))
                {
                    Logger.Warning("application {0} not found for cleanup", drawingNumber);
                    return;
                }

                CleanupActiveApplication(AvailableApplicationInfos[drawingNumber], applicationCacheType, age);
            }
        }
        /// <summary>
        /// Clears the selection if it is this application, deletes the application's whole cache
        /// folder, drops it from the dictionary and saves the list. An unknown drawing number
        /// returns after the selection step.
        /// </summary>
        public void RemoveApplication(string drawingNo)
        {
            Ensure.Argument.IsNotNullOrWhitespaceString(drawingNo, nameof(drawingNo));

            lock (syncRoot)
            {
                if (Util.MitaDex.SelectedApplication != null)
                {
                    if (Util.MitaDex.SelectedApplication.DrawingNo.Equals(drawingNo, StringComparison.OrdinalIgnoreCase))
                    {
                        Util.MitaDex.SelectedApplication = null;
                    }
                }

                if (!AvailableApplicationInfos.ContainsKey(drawingNo))
                {
                    return;
                }

                ApplicationInfo app = AvailableApplicationInfos[drawingNo];
                // The recursive delete runs only when the cache folder path ends with the drawing
                // number, compared case-insensitively; for example "…/AB1" for "ab1". Any other
                // path logs an error and leaves both the folder and the entry in place.
                if (!app.CacheFolder.EndsWith(drawingNo, StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Error("cache folder does not belong to the application, nothing removed");
                    return;
                }

                FileUtil.Try(() =>
                {
                    if (Directory.Exists(app.CacheFolder))
                    {
                        Directory.Delete(app.CacheFolder, true);
                    }
                });

                AvailableApplicationInfos.Remove(drawingNo);

                SaveActiveApplicationInfos();
            }
        }
        /// <summary>
        /// Throws ArgumentException rather than returning 0 when there is no active application.
        /// </summary>
        public long GetActiveAppCacheFolderSize(ApplicationCacheType applicationCacheType)
        {
            lock (syncRoot)
            {
                if (ActiveApplicationInfo == null || ActiveApplicationInfo == ApplicationInfo.Empty)
                {
                    throw new ArgumentException("no active application registered or empty info");
                }

                return GetAppCacheFolderSize(applicationCacheType, ActiveApplicationInfo);
            }
        }
        /// <summary>
        /// Adds up the byte length of every file under the chosen folder and its subfolders. A
        /// missing folder gives 0. This method does not take syncRoot.
        /// </summary>
        public long GetAppCacheFolderSize(ApplicationCacheType applicationCacheType, ApplicationInfo app)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));
            long folderSize = 0;

            string folder = GetCacheFolder(app, applicationCacheType);

            FileUtil.Try(() =>
            {
                if (!Directory.Exists(folder))
                {
                    return;
                }
                foreach (string file in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                {
                    if (File.Exists(file))
                    {
                        FileInfo fi = new FileInfo(file);
                        if (fi != null)
                        {
                            folderSize += fi.Length;
                        }
                    }
                }
            });

            return folderSize;
        }
        /// <summary>
        /// Maps a cache type to a folder: Files and Resources are fixed subfolders of the
        /// application's cache folder, and Application is the folder itself.
        /// </summary>
        public string GetCacheFolder(ApplicationInfo app, ApplicationCacheType applicationCacheType)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));

            switch (applicationCacheType)
            {
                case ApplicationCacheType.Files:
                    return Path.Combine(app.CacheFolder, Constants.Backend.FilesFolderName);
                case ApplicationCacheType.Resources:
                    return Path.Combine(app.CacheFolder, Constants.Backend.ResourcesFolderName);
                case ApplicationCacheType.Application:
                    return app.CacheFolder;
                // Any other value yields an empty path, which the cleanup and size methods treat
                // as a missing folder.
                default:
                    return string.Empty;
            }
        }
        public void CheckForUpdates()
        {
            CheckForUpdates(() => { }, false);
        }
        public void CheckForUpdates(bool forceUpdateCheck)
        {
            CheckForUpdates(() => { }, forceUpdateCheck);
        }
        public void CheckForUpdates(Action callback)
        {
            CheckForUpdates(callback, false);
        }

        /// <summary>
        /// Runs one update check at most per NextUpdateCheckInterval unless forced. The state
        /// checks run under the lock, and the network part runs after the lock is released.
        /// </summary>
        public void CheckForUpdates(Action callback, bool forceUpdateCheck)
        {
            ApplicationInfo localApp = null;

            lock (syncRoot)
            {
                localApp = ActiveApplicationInfo;

                // With no active application, an unforced call returns at once, while a forced
                // call goes on with a placeholder.
                if (localApp == null)
                {
                    if (!forceUpdateCheck)
                        return;
                }

                // The placeholder takes its Id and DrawingNo from the AppHost configuration. A
                // missing id falls back to Guid.Empty, and a configured id that is not a valid
                // Guid makes the Guid constructor throw FormatException.
                if (localApp == null)
                {
                    // Create empty application info
                    localApp = new ApplicationInfo
                    {
                        Id = new Guid(AppHost.Current[CommonConstants.ConfigurationKey.ApplicationId] ?? Guid.Empty.ToString()),
                        DrawingNo = AppHost.Current[Constants.Backend.DrawingNoKey],
                        Description = String.Empty,
                        ApplicationUser = Guid.Empty.ToString(),
                    };

                    // Empty image list
                    localApp.PelveDorImages = new List<ManagedImage>();
                }

                // An unforced call returns while NextUpdateCheck is still at or after now.
                // Otherwise the next check is set to now plus the interval: with a 15-minute
                // interval, a run at 10:00 UTC makes any unforced call before 10:15 return here.
                if (!forceUpdateCheck)
                {
                    // check if update-check must be executed
                    if (NextUpdateCheck >= DateTime.UtcNow)
                    {
                        Logger.Debug("No update-check required until {0}.", NextUpdateCheck);
                        return;
                    }
                }

                // next check
                NextUpdateCheck = DateTime.UtcNow.Add(NextUpdateCheckInterval);

                Logger.Debug("Executing update-check [now: '{0}' max: '{1}'].", DateTime.UtcNow, NextUpdateCheck);

                // already updated - used trackchanges
                if (localApp.UpdateAvailable)
                {
                    // Returns after NextUpdateCheck has already been moved forward, so no network
                    // call is made while UpdateAvailable is already set.
                    return;
                }
            }

            // When offline, the call returns without undoing the new NextUpdateCheck, so the next
            // unforced attempt waits for the full interval again.
            if (!NetworkStatus.IsOnline)
            {
                return;
            }

            // Online
            if (AppHost.Current.SingleAppMode)
            {
                // Only single-app mode contacts the update service. The continuation runs the
                // update, and when that leaves UpdateAvailable set, it reloads the cache and
                // reports progress at 85 and then 100.
                updateService.Value.CheckForUpdate(localApp, () =>
                {
                    UpdateResult updateResult = null;
                    updateService.Value.Update(localApp, out updateResult);

                    if (localApp.UpdateAvailable)
                    {
                        AppHost.Current.ReportProgress(85, CultureInfos.Current[Constants.Backend.ApplicationCacheLoadedEvent]);

                        if (Util.ActiveWidget != null)
                        {
                            // The active widget id is stored before the reload so the host can
                            // find it again afterwards.
                            AppHost.Current.ActiveWidgetId = Util.ActiveWidget.Id;
                        }

                        AppHost.CacheAfterReload(localApp, false, false);

                        AppHost.Current.ReportProgress(100, CultureInfos.Current[Constants.Backend.ApplicationCacheUpdatedSuccess]);
                        return;
                    }

                    AppHost.Current.ReportProgress(100, CultureInfos.Current[Constants.Backend.ApplicationCacheNoUpdates]);
                });
            }
        }
        /// <summary>
        /// Builds a new ApplicationInfo from the downloaded tables and returns it through result.
        /// Exceptions propagate, including the ApplicationException thrown when no root or
        /// information widget is found. Each step depends on the previous one: the items are mapped
        /// and filtered, then settings and controllers are applied, the tree is built, and finally
        /// special widgets are moved out of it.
        /// </summary>
        public void InitializeApplicationChange(DataSet dataSet, ApplicationInfo app, out ApplicationInfo result, ProgressCallback progress)
        {
            Ensure.Argument.IsNotNull(app, nameof(app));

            // result starts as the input, and a successful run replaces it with newApp at the end.
            result = app;
            bool userInstanceCopied = false;

            ApplicationInfo newApp = new ApplicationInfo
            {
                Id = app.Id,
                Name = app.Name,
                Description = app.Description,
                DefaultLanguage = app.DefaultLanguage,
                ApplicationUser = app.ApplicationUser,
                ApplicationUserInstance = null,
                DrawingNo = app.DrawingNo,
                StructureModified = app.StructureModified,
                ContentModified = app.ContentModified,
                Version = app.Version,
                DeploymentId = app.DeploymentId,
                LastStarted = app.LastStarted,
                LatestDeploymentDate = app.LatestDeploymentDate,
                AppType = app.AppType,
                HasNotification = app.HasNotification,
                UpdateAvailable = false
            };

            try
            {
                using (new LogScope("All", false))
                {
                    ApplicationInfo current = ActiveApplicationInfo ?? ApplicationInfo.Empty;

                    // The user instance is carried over only when the incoming application has the
                    // same drawing number as the active one, compared case-insensitively.
                    // Otherwise newApp keeps no user instance.
                    if (current.DrawingNo.Equals((app ?? ApplicationInfo.Empty).DrawingNo,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        newApp.ApplicationUserInstance = app.ApplicationUserInstance;

                        userInstanceCopied = true;

                        Logger.Warning(Constants.LogCategory.Session, "Copying use instance");
                    }

                    // metadata
                    if (dataSet.Tables.Contains(Constants.TableName.VersionInfo))
                    {
                        if (dataSet.Tables[Constants.TableName.VersionInfo].Rows.Count > 0)
                        {
                            // Only the first row of the version table is read.
                            DataRow row = dataSet.Tables[Constants.TableName.VersionInfo].Rows[0];

                            newApp.Name = DataModelAccessUtil.AsString(row[Constants.Columns.Name]);
                            newApp.Description = DataModelAccessUtil.AsString(row[Constants.Columns.Description]);
                            newApp.CreatedOn = DataModelAccessUtil.AsDateTime(row[Constants.Columns.CreatedOn]);
                            newApp.Icon = DataModelAccessUtil.AsString(row[Constants.Columns.Icon]);
                            newApp.Version = DataModelAccessUtil.AsInt(row[Constants.Columns.ApplicationVersion]);
                            newApp.AuthorizationLevel = DataModelAccessUtil.AsInt(row[Constants.Columns.AuthorizationLevel]);
                            // Each optional column falls back to a fixed default when it is
                            // absent: 3 for the type, an empty string for the texts and false for
                            // sharing.
                            newApp.AppType = row.Table.Columns.Contains(Constants.Columns.ApplicationType) ? DataModelAccessUtil.AsInt(row[Constants.Columns.ApplicationType]) : 3;
                            newApp.AppTypeDescription = row.Table.Columns.Contains(Constants.Columns.ApplicationTypeDescription) ? DataModelAccessUtil.AsString(row[Constants.Columns.ApplicationTypeDescription]) : string.Empty;
                            newApp.AppSiteName = row.Table.Columns.Contains(Constants.Columns.ApplicationSiteName) ? DataModelAccessUtil.AsString(row[Constants.Columns.ApplicationSiteName]) : string.Empty;
                            newApp.DisableAppSharing = row.Table.Columns.Contains(Constants.Columns.DisableApplicationSharing) ? DataModelAccessUtil.AsBool(row[Constants.Columns.DisableApplicationSharing]) : false;
                            if (row.Table.Columns.Contains(Constants.Columns.TimeStamp))
                            {
                                // Stores server time minus device time in ticks. A server stamp of
                                // 10:00:05 against a device UTC of 10:00:00 gives +5 s, which is
                                // 50,000,000 ticks.
                                newApp.TimeOffsetServer = -(DateTime.UtcNow.Ticks - DataModelAccessUtil.AsDateTime(row[Constants.Columns.TimeStamp]).Ticks);
                            }
                            newApp.StructureModified = DataModelAccessUtil.AsNullableDateTime(DataModelAccessUtil.GetValue(row, new string[] { Constants.Columns.StructureModified }));
                            newApp.ContentModified = DataModelAccessUtil.AsNullableDateTime(DataModelAccessUtil.GetValue(row, new string[] { Constants.Columns.ContentModified }));
                        }

                        // The version table is removed from the caller's DataSet, so a second pass
                        // over the same DataSet skips this block.
                        dataSet.Tables.Remove(Constants.TableName.VersionInfo);
                    }

                    // metadata
                    if (dataSet.Tables.Contains(Constants.TableName.DataTables))
                    {
                        newApp.DataTables = DataTableMapper.Map<DataTableInfo>(dataSet.Tables[Constants.TableName.DataTables], null);
                    }

                    // metadata
                    if (dataSet.Tables.Contains(Constants.TableName.DataFields))
                    {
                        newApp.DataFields = DataTableMapper.Map<DataFieldInfo>(dataSet.Tables[Constants.TableName.DataFields], null);
                    }

                    // Images
                    if (dataSet.Tables.Contains(Constants.TableName.ManagedResourcesAssociations))
                    {
                        newApp.ImageList = new ImageList(DataTableMapper.Map<ImageListItem>(dataSet.Tables[Constants.TableName.ManagedResourcesAssociations], null));
                    }

                    // managed resources
                    if (dataSet.Tables.Contains(Constants.TableName.ManagedResources))
                    {
                        // Managed resources are imported only when the application's resource file
                        // does not exist yet.
                        if (!FileUtil.AppFileExists(newApp, Constants.Backend.ManagedResourcesFile))
                        {
                            Logger.Debug("managed resources are unexpected unable to get resource managed information - skip processing");
                            Util.MitaDex.ImportManagedResources(dataSet.Tables[Constants.TableName.ManagedResources], Constants.Backend.ManagedResourcesFile, StorageSettings.Default.Format, newApp);
                        }
                    }

                    // data model

                    newApp.Items = DataTableMapper.Map<DataModelItem>(dataSet.Tables[Constants.TableName.Items], null);
                    // Inactive items are discarded before any other processing, so settings that
                    // point at them are dropped later in ApplySettings.
                    int inactiveCount = newApp.Items.RemoveAll(df => !df.IsActive);
                    if (inactiveCount > 0)
                    {
                        Logger.Trace("Ok current app data model - found {0} busy during deployment", inactiveCount);
                    }

                    // The level stays 0 unless a user instance was carried over and has a
                    // non-empty AccountId. In that case the instance's authorization level is
                    // used.
                    int userLevel = 0;
                    if (userInstanceCopied)
                    {
                        if (newApp.ApplicationUserInstance.AccountId != Guid.Empty)
                        {
                            userLevel = newApp.ApplicationUserInstance.AuthorizationLevel;
                        }
                    }

                    int restrictedCount = 0, removedCount = 0;
                    Guid appLocationId = Guid.Empty;
                    newApp.Items.All(item => {

                        // Items needing a level above 1 are counted, and those above the user's
                        // level get Locked set to "False". For example, with userLevel 0, an item
                        // requiring 2 is counted and changed.
                        if ((int)item.RequiredAuthorizationLevel > 1)
                        {
                            restrictedCount += 1;
                            
                            if ((int)item.RequiredAuthorizationLevel > userLevel)
                            {
                                item[Constants.Control.Locked] = false.ToString();
                                removedCount += 1;
                            }
                        }

                        // The Id of the app location controller is remembered so that its settings
                        // can be picked out below; when there is none, Guid.Empty is used.
                        if (string.Equals(item.WidgetId, Constants.WidgetId.AppLocationController, StringComparison.OrdinalIgnoreCase))
                            appLocationId = item.Id;

                        return true;
                    });

                    if (restrictedCount > 0)
                    {
                        Logger.Warning(Constants.LogCategory.Application, "ot remove action on {1} of {0} widgets based on calculated authorization level {2}", restrictedCount, removedCount, userInstanceCopied ? "anonymous" : Enum.GetName(typeof(AuthorizationLevel), userLevel));
                    }

                    // Only application types 1 and 2 get the listed validator widgets' Locked set
                    // to "False".
                    if (newApp.AppType > 0 && newApp.AppType < 3)
                    {
                        string[] validators = new string[] { 
                            Constants.WidgetId.TextFieldValidatorController, 
                            Constants.WidgetId.DateTimePickerValidatorController, 
                            Constants.WidgetId.DropDownListValidatorController, 
                            Constants.WidgetId.MemoFieldValidatorController, 
                            Constants.WidgetId.PhotoUploadValidatorController };

                        foreach (var validator in newApp.Items)
                        {
                            if (validators.Contains(validator.WidgetId, StringComparer.OrdinalIgnoreCase))
                            {
                                validator[Constants.Control.Locked] = false.ToString();
                            }
                        }
                    }

                    // Every building block gets the service's LoadData as its loader before it is
                    // added to the application.
                    foreach (BuildingBlockData buildingBlock in DataTableMapper.Map<BuildingBlockData>(dataSet.Tables[Constants.TableName.Buildings], null))
                    {
                        buildingBlock.LoadData = pelveDorService.LoadData;
                        newApp.AddBuildingBlock(buildingBlock);
                    }

                    if (dataSet.Tables.Contains(Constants.TableName.Images))
                    {
                        using (DataTable images = dataSet.Tables[Constants.TableName.Images])
                        {
                            if (images.Rows.Count > 0)
                            {
                                // Only images with CanChangeColor are kept; an empty images table
                                // leaves PelveDorImages as it was.
                                newApp.PelveDorImages = DataTableMapper.Map<ManagedImage>(images, null).Where(image => image.CanChangeColor).ToList();
                            }
                        }
                    }

                    progress(80, Constants.TableName.SectionPropertyValues);
                    List<ItemSetting> settings = DataTableMapper.Map<ItemSetting>(dataSet.Tables[Constants.TableName.SectionPropertyValues], null);
                    // Keys are lower-cased, so the lookups below can match only when the constant
                    // keys are written in lower case.
                    Dictionary<string, string> bd = settings.FindAll(setting => setting.ApplicationItemId == appLocationId).ToDictionary(c => c.Key.ToLowerInvariant(), c => c.Value);

                    string[] languages = (bd.ContainsKey(Constants.DefaultSettings.LanguagesKey) ? bd[Constants.DefaultSettings.LanguagesKey] : string.Empty).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    
                    string defaultLanguage = bd.ContainsKey(Constants.DefaultSettings.DefaultLanguageKey) ? bd[Constants.DefaultSettings.DefaultLanguageKey] : null;
                
                    // A default that is missing or not in the language list is replaced. For
                    // example, languages "de,en" with default "fr" give "de", and an empty list
                    // gives Constants.Locale.NL.
                    if (string.IsNullOrEmpty(defaultLanguage) || !languages.Contains(defaultLanguage))
                    {
                        defaultLanguage = (languages.Length > 0) ? languages[0] : Constants.Locale.NL;
                    }

                    newApp.DefaultLanguage = defaultLanguage;
                    
                    CultureInfos.Current.SetLanguage(Constants.Backend.ManagedResourcesFile, newApp);
                    
                    using (new LogScope("WidgetsSectionsCollectControls", false))
                    {
                        settings.ForEach(CultureInfos.Current.Translate);
                    }

                    // Settings must be on the items before controllers are resolved, because
                    // ResolveController reads the widget version through the item indexer.
                    ApplySettings(newApp, settings);
                    newApp.Items.ForEach(ResolveController);

                    // Items with a widget but no controller type are removed only when the app is
                    // neither synchronizing nor initializing.
                    if (!Util.IsSynchronizing)
                    {
                        if (!Util.IsInitializing)
                        {
                            List<DataModelItem> failList = newApp.Items.Where(c => !c.IsDataSource && !string.IsNullOrEmpty(c.Widget) && c.ControllerType == null).ToList();

                            if (failList.Count > 0)
                            {
                                Logger.Debug("removing {0} no connected datasource types {1}", failList.Count, string.Join(",", failList.Select(s => string.Format("{0}({1})", s.Caption, s.Widget))));

                                newApp.Items.RemoveAll(failList.Contains);
                            }
                        }
                    }

                    progress(90, "Validate starting point");

                    // Items with no parent, or with an empty Guid as parent, are root candidates.
                    // Several are logged as an error and the first one is used; none throws
                    // ApplicationException.
                    List<DataModelItem> deviceItems = newApp.Items.Where(c => !c.ParentID.HasValue || c.ParentID.Value == Guid.Empty)
                        .ToList();
                    if (deviceItems.Count > 1)
                    {
                        Logger.Error("Warning: Multiple root/user information buildingblocks for {0}.dcm", newApp.DrawingNo);
                    }

                    DataModelItem root = deviceItems.FirstOrDefault();

                    if (root == null)
                        throw new ApplicationException("no valid root widget (user/app-information-widget)");

                    newApp.Name = root.Caption;

                    newApp.Id = DataModelAccessUtil.AsGuid(DataModelAccessUtil.GetValue(dataSet, Constants.TableName.Items, Constants.Columns.Widget));

                    // The tree must exist before the moves below, because they rely on Parent and
                    // Children.
                    newApp.VisualRoot = BuildVisualTree(newApp.Items, root);

                    foreach (DataModelItem item in newApp.Items)
                    {
                        // Empty captions are left untouched; all others are passed through
                        // TextUtil.Normalize.
                        if (string.IsNullOrEmpty(item.Caption)) continue;
                        item.Caption = TextUtil.Normalize(item.Caption);
                    }

                    // These two widgets are searched only among the root's direct children, and
                    // each stays null when it is not there.
                    if (newApp.VisualRoot != null)
                    {
                        newApp.PushNotificationWidget = newApp.VisualRoot.Children.FirstOrDefault(c =>
                        string.Equals(c.WidgetId, Constants.WidgetId.PushNotificationSettingsController, StringComparison.OrdinalIgnoreCase));

                        newApp.ApplicationWidget = newApp.VisualRoot.Children.FirstOrDefault(c =>
                        string.Equals(c.WidgetId, Constants.WidgetId.AppLocationController, StringComparison.OrdinalIgnoreCase));
                    }

                    // Data source items move from their parent's Children into its DataSources, so
                    // they are no longer shown in the tree.
                    newApp.Items.Where(c => c.IsDataSource && c.Parent != null).All(ns =>
                    {
                        ns.Parent.DataSources.Add(ns);
                        ns.Parent.Children.Remove(ns);
                        return true;
                    });
                    // This match compares Widget, not WidgetId, and only takes the item out of the
                    // tree.
                    newApp.Items.Where(c => c.Widget == Constants.WidgetId.BarcodeController && c.Parent != null).All(ns =>
                    {
                        ns.Parent.Children.Remove(ns);
                        return true;
                    });

                    // The order is required: lock content goes first so custom blocks can pass its
                    // lock on, and service providers go before webservices so each webservice can
                    // find its provider.
                    CheckLockContentWidgets(newApp);
                    CheckCustomBuildingBlocks(newApp);
                    CheckServiceProviders(newApp);
                    CheckWebservices(newApp);

                    // Statistics analysis runs only when the container returns a handler.
                    IStatisticsHandler statHandler = IoC.Container.Create<IStatisticsHandler>();
                    if (statHandler != null)
                    {
                        statHandler.Analyse(newApp);
                    }

                    if (!Util.IsSynchronizing)
                    {
                        // ToList takes a snapshot because blocks are removed from newApp.Items
                        // inside the loop, which would break a live enumeration.
                        foreach (DataModelItem buildingBlock in newApp.Items.Where(c => c.DataSources.Count > 0).ToList())
                        {
                            List<DataModelItem> remove = new List<DataModelItem>();

                            foreach (DataModelItem test in buildingBlock.DataSources)
                            {
                                if (!string.IsNullOrEmpty(test.Widget))
                                {
                                    if (string.IsNullOrEmpty(test.Widget) ||
                                    (
                                    !test.Widget.Equals("Webservices3.0", StringComparison.OrdinalIgnoreCase) &&
                                    !test.Widget.Equals("ServiceProvider1.0", StringComparison.OrdinalIgnoreCase) &&
                                    !test.Widget.Equals("Inbound1.0", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        // Apart from the three named widgets, a data source is
                                        // dropped when no controller type exists for its widget at
                                        // version 0.
                                        if (ControllerAssembly.FindControllerType(test.Widget, 0) == null)
                                        {
                                            remove.Add(test);
                                        }
                                    }
                                }
                            }

                            buildingBlock.DataSources.RemoveAll(remove.Contains);
                            // A block left with no data sources is removed both from the item list
                            // and from the visual tree.
                            if (buildingBlock.DataSources.Count == 0)
                            {
                                newApp.Items.Remove(buildingBlock);
                                RemoveFromTree(newApp.VisualRoot, buildingBlock);

                                Logger.Info("removing datasource without datasource implementation connected");
                            }
                        }
                    }

                    // The information widget must be a direct child of the root; otherwise
                    // ApplicationException is thrown.
                    DataModelItem informationWidget = root.Children.FirstOrDefault(c => c.Widget == ControllerAssembly.UserInformationWidget);

                    if (informationWidget == null)
                        throw new ApplicationException("no webservice root user/app-information-widget");

                    newApp.Splashscreen = informationWidget[Constants.Control.Splashscreen];

                    newApp.TitleImage = informationWidget[Constants.Control.TitleImage];

                    newApp.ShowNavigationbar = DataModelAccessUtil.AsBool(informationWidget[Constants.Control.ShowNavigationbar], true);
                    // A title image always hides the text title; without one, ShowTitle and
                    // ShowNavigationbar default to true when their values are missing.
                    newApp.ShowTitle = string.IsNullOrEmpty(newApp.TitleImage) && DataModelAccessUtil.AsBool(informationWidget[Constants.Control.ShowTitle], true);
                    newApp.SubTitle = informationWidget[Constants.Control.Subtitle];

                    string[] properties = new string[] { "Titlebarcolor", "Titlebargradient", "titlecolor", "buttoncolor", "Select2Accent" };

                    // Styling widgets with the listed WidgetIds are moved under the information
                    // widget from wherever they sit in the tree.
                    newApp.Items.Where(c => !string.IsNullOrEmpty(c.WidgetId)
                        && ArrayUtil.IndexOf(properties, c.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0
                        && c.Parent != null
                        && c.Parent != informationWidget).All(item => {

                        informationWidget.Children.Add(item);
                        item.Parent.Children.Remove(item);
                        item.Parent = informationWidget;

                        return true;
                    });

                    // The information widget's caption replaces the name taken earlier from the
                    // root, and its description and image are copied to both the application and
                    // the visual root.
                    newApp.Name = informationWidget.Caption;
                    newApp.VisualRoot.Description = newApp.Description = informationWidget.Description;
                    newApp.VisualRoot.Image = newApp.Icon = informationWidget.Image;
                    newApp.UpdateAvailable = false;
                }

                result = newApp;
                Logger.Warning(Constants.LogCategory.Application, "Update available for '{0}'", newApp.DrawingNo);
            }
            catch (ApplicationException)
            {
                throw;
            }
        }

        /// <summary>
        /// Merges the saved list into the dictionary. DTD processing is prohibited and no resolver
        /// is used. A missing file changes nothing, and a read or parse error is logged and the
        /// dictionary is left as it was.
        /// </summary>
        public void LoadActiveApplicationInfos()
        {
            using (new LogScope("LoadActiveApplicationInfos", false))
            {
                lock (syncRoot)
                {
                    string applicationInfosFile = Path.Combine(CommonConstants.DataFolder, Constants.Backend.AvailableApplicationsFile);

                    if (FileUtil.FileExists(applicationInfosFile))
                    {
                        try
                        {
                            using (StreamReader reader = FileUtil.OpenText(applicationInfosFile))
                            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                            {
                                List<ApplicationInfo> availableApps = (List<ApplicationInfo>)serializer.Deserialize(xmlReader);
                                if (availableApps != null)
                                {
                                    foreach (ApplicationInfo app in availableApps)
                                    {
                                        // Entries already present win, so a drawing number that
                                        // appears twice in the file, in any letter case, keeps its
                                        // first entry.
                                        if (!AvailableApplicationInfos.ContainsKey(app.DrawingNo))
                                        {
                                            AvailableApplicationInfos.Add(app.DrawingNo, app);
                                        }
                                    }
                                }

                                Logger.Info(Constants.LogCategory.Application, "available apps {0} from {1}", AvailableApplicationInfos.Count, applicationInfosFile);
                            }
                            return;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reloads the stored application data file and rebuilds the entry through
        /// InitializeApplicationChange, returning true. When no data file exists, the application
        /// is removed and false is returned.
        /// </summary>
        public bool EraseAvailableApplication(string drawingNo)
        {
            Ensure.Argument.IsNotNullOrWhitespaceString(drawingNo, nameof(drawingNo));

            using (new LogScope(string.Format("EraseAvailableApplication '{0}'", drawingNo), false))
            {
                lock (syncRoot)
                {
                    if (!AvailableApplicationInfos.ContainsKey(drawingNo))
                    {
                        Logger.Warning("application {0} is not available", drawingNo);
                        return false;
                    }

                    try
                    {
                        ApplicationInfo app = AvailableApplicationInfos[drawingNo];
                        if (FileUtil.AppFileExists(app, Constants.Backend.ApplicationDataFile))
                        {
                            DataSet dataSet = Util.MitaDex.LoadDataSet(Constants.Backend.ApplicationDataFile, StorageSettings.Default.Format, app);
                            if (dataSet != null)
                            {
                                using (dataSet)
                                {
                                    // Passes app as both input and out target, so the dictionary
                                    // entry is replaced by the rebuilt ApplicationInfo.
                                    InitializeApplicationChange(dataSet, app, out app, new ProgressCallback(Constants.Backend.NoProgress));
                                    AvailableApplicationInfos[drawingNo] = app;
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            Logger.Warning("no application data found for {0}, removing application", drawingNo);
                            RemoveApplication(drawingNo);
                        }
                    }
                    catch (ApplicationException)
                    {
                        // ApplicationException from the rebuild reaches the caller; any other
                        // exception is logged and the method returns false.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Runs the action while holding syncRoot, so several calls on this object happen as one
        /// step for other threads that also lock.
        /// </summary>
        public void Execute(Action<ICommonDataModelAccess> action)
        {
            Ensure.Argument.IsNotNull(action, nameof(action));

            lock (syncRoot)
            {
                action(this);
            }
        }
        /// <summary>
        /// With an empty list the file is deleted. Otherwise the list is written to the backup
        /// file, which is then moved over the main file, so a failed write leaves the previous main
        /// file in place.
        /// </summary>
        public void SaveActiveApplicationInfos()
        {
            lock (syncRoot)
            {
                string backupFile = Path.Combine(CommonConstants.DataFolder, string.Concat(Constants.Backend.AvailableApplicationsFile, Constants.DateTimeFormat.BackupFileSuffix));
                string applicationInfosFile = Path.Combine(CommonConstants.DataFolder, Constants.Backend.AvailableApplicationsFile);

                if (AvailableApplicationInfos.Count < 1)
                {
                    Logger.Debug("No available applications to save.");
                    FileUtil.DeleteFile(applicationInfosFile);
                    return;
                }

                try
                {
                    FileUtil.DeleteFile(backupFile);

                    var active = AvailableApplicationInfos.Values.ToList();

                    using (FileStream fs = File.Create(backupFile))
                    {
                        // Serializes a snapshot of the dictionary values, so the entries are
                        // written in dictionary order.
                        serializer.Serialize(fs, active);
                        fs.Flush();
                        fs.Close();
                    }

                    FileUtil.Try(() =>
                    {
                        // File.Move fails if the target exists, so the old file is deleted first.
                        File.Delete(applicationInfosFile);
                        File.Move(backupFile, applicationInfosFile);
                    });

                    Logger.Info(Constants.LogCategory.Application, "Saved {0} available applications to {1}", active.Count, applicationInfosFile);
                }
                catch (Exception ex)
                {
                    // Any failure before the move is only logged; the caller is not told.
                    Logger.Error("Unable to save. {0}", ex.ToString());
                }
            }
        }
        /// <summary>
        /// Swaps the active application under the lock, registers an ApplicationScope singleton
        /// keyed by the new application's Id, and then raises ApplicationInfoChanged with the old
        /// and new values.
        /// </summary>
        public void SetApplicationInfo(ApplicationInfo appInfo)
        {
            ApplicationInfo oldApp = null;
            EventHandler<ApplicationInfoChangedEventArgs> handler;

            lock (syncRoot)
            {
                oldApp = activeApplicationInfo;
                activeApplicationInfo = appInfo;
            }

            if (activeApplicationInfo != null)
            {
                // Nothing is registered when null is set, but the event is still raised.
                IoC.Container.Register(typeof(ApplicationScope), typeof(IApplicationScope), activeApplicationInfo.Id, RegistrationType.Singleton, true, IoC.Container);
            }

            // The handler is copied to a local before the null check, so an unsubscribe on another
            // thread cannot null it between the check and the call.
            handler = ApplicationInfoChanged;

            if (handler != null)
            {
                ApplicationInfoChangedEventArgs args = new ApplicationInfoChangedEventArgs(oldApp, appInfo);
                handler(this, args);
            }
        }
        public void SetWidget(DataModelItem widget)
        {
            SetWidget(widget, false);
        }
        /// <summary>
        /// Changes the active navigation widget and raises ApplicationNavigationChanged, carrying
        /// force as a parameter, after the lock is released.
        /// </summary>
        public void SetWidget(DataModelItem widget, bool force)
        {
            EventHandler<ApplicationNavigationChangedEventArgs> handler;
            bool navigationChanged = false;
            DataModelItem oldWidget = null;

            lock (syncRoot)
            {
                oldWidget = activeApplicationNavigation;
                // The check compares references. Passing the current widget again, even with force
                // set to true, changes nothing and raises no event.
                if (oldWidget != widget)
                {
                    activeApplicationNavigation = widget;

                    // The new widget, possibly null, is registered with RegistryPath before the
                    // event is raised.
                    RegistryPath.Register(widget);

                    navigationChanged = true;

                    if (ActiveApplicationInfo != null)
                    {
                        // An active non-empty application with no visual root is logged as fatal
                        // only when moving from one widget to another.
                        if (ActiveApplicationInfo != ApplicationInfo.Empty && oldWidget != null && widget != null)
                        {
                            if (ActiveApplicationInfo.VisualRoot == null)
                            {
                                Logger.Fatal("visualroot is null for {0}", ActiveApplicationInfo.DrawingNo);
                            }
                        }
                    }
                }
            }

            if (navigationChanged)
            {
                handler = ApplicationNavigationChanged;

                if (handler != null)
                {
                    ApplicationNavigationChangedEventArgs eventArgs = new ApplicationNavigationChangedEventArgs(oldWidget, widget).WithParameter(nameof(force), force);

                    handler(this, eventArgs);
                }
            }
        }
    }
}
