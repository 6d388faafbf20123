/*
 * Keeps the list of installed applications, the current application and the current item, and
 * turns an application's stored DataSet into a ready-to-use ApplicationInfo. LoadApplications
 * reads the XML store into a dictionary keyed by drawing number without regard to case.
 * LoadInstalledApplication decrypts one app's dataset and passes it to LoadApplication.
 * LoadApplication filters and prepares the items, builds the tree with CreateHierarchy, and then
 * reshapes that tree with the Move methods in a fixed order. SaveApplications writes the
 * dictionary back through a temporary file. Every state change takes the one syncRoot lock, and
 * the change events are raised after that lock has been released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using SystemType = System.Type;
using Environment = Pelvedor.Environment;
using MitaDex;

using DataType = System.Data.DataSet;

namespace Pelvedor.Services {
    /// <summary>
    /// The attribute marks this class for registration under IApplicationService with
    /// RegistrationType.Singleton, so every caller that resolves the interface shares one syncRoot
    /// and one installed-apps dictionary.
    /// </summary>
    [IoC.ServiceRegistration(typeof(IApplicationService), RegistrationType.Singleton)]
    class ApplicationService : IApplicationService {
        /// <summary>
        /// Resolved only on the first access to Value, which happens only in the single-app-mode
        /// branch of IsApplicationUpdateAvailable, so constructing this service does not need the
        /// deployment service to be available.
        /// </summary>
        Lazy<IApplicationDeploymentService> applicationDeploymentService;

        /// <summary>
        /// Written only by SetCurrentApplication under syncRoot; the property below reads it under
        /// the same lock.
        /// </summary>
        ApplicationInfo _currentApplication;
        public ApplicationInfo CurrentApplication {
            get {
                lock (syncRoot) {
                    return _currentApplication;
                }
            }
        }

        /// <summary>
        /// Changed only through SetCurrentApplicationItem, which compares by reference and swaps it
        /// under syncRoot.
        /// </summary>
        ApplicationItem _currentApplicationItem;
        public ApplicationItem CurrentApplicationItem {
            get {
                lock (syncRoot) {
                    return _currentApplicationItem;
                }
            }
        }

        /// <summary>
        ///   Gets the list of currently installed applications.
        /// </summary>
        /// <remarks>
        ///   Only the <see cref="ApplicationInfo" /> that have been loaded using <see cref="LoadApplications" /> are shown in this list.
        /// </remarks>
        public Dictionary<string, ApplicationInfo> InstalledApplications {
            // The lock covers only the read of the reference. The returned dictionary is the live
            // instance that ActivateApplication, DeleteApplication, LoadApplications and
            // LoadInstalledApplication change while holding syncRoot, so callers that enumerate it
            // alongside those calls can do their work inside PerformSynchronizedOperation.
            get {
                lock (syncRoot) {
                    return installedApplications;
                }
            }
        }

        /// <summary>
        /// Initializes an empty version of <see cref="ApplicationService"/>
        /// </summary>
        ApplicationService() {
            // Every lock in the class uses this one object. Monitor locks are reentrant, which
            // lets DeleteApplication call SaveApplications, and LoadInstalledApplication call
            // DeleteApplication, while the lock is already held.
            syncRoot = new object();
            // LoadApplications and SaveApplications share this serializer, so the store file is
            // always read and written with List<ApplicationInfo> as its root type.
            serializer = new XmlSerializer(typeof(List<ApplicationInfo>));
            // Drawing numbers are matched without regard to case throughout the class. For
            // example, "ab12" and "AB12" are the same key, so LoadApplications skips whichever of
            // them appears second in the store.
            installedApplications = new Dictionary<string, ApplicationInfo>(StringComparer.OrdinalIgnoreCase);
            // Starting at construction time lets the first non-forced update check run as soon as
            // the clock has moved on, because the throttle skips only while NextUpdateCheck is at
            // or after the current time.
            NextUpdateCheck = DateTime.UtcNow;
        }

        /// <summary>
        ///     Constructs an application service.
        /// </summary>
        /// <param name="cmsDataService">
        ///     The <see cref="ICMSDataService" /> that should be used to load the CMS lists.
        /// </param>
        /// <remarks>
        ///     The <see cref="ApplicationService" /> can be injected into a class using an IoC container.
        /// </remarks>
        public ApplicationService(ICMSDataService cmsDataService)
            : this() {
            // The data service is required up front because LoadApplication gives its
            // LoadCMSListFromFile method to every CMS list it creates.
            Arg.NotNull(@"cmsDataService", cmsDataService);
            this.cmsDataService = cmsDataService;
            // Resolve is passed as a method group, so ServiceLocator.Default is queried on the
            // first access to Value rather than here. In its default mode, Lazy caches that one
            // result for all later accesses.
            applicationDeploymentService = new Lazy<IApplicationDeploymentService>(ServiceLocator.Default.Resolve<IApplicationDeploymentService>);
        }

        /// <summary>
        ///     Load all the currently visible custom properties into the <see cref="ApplicationInfo" /> instance.
        /// </summary>
        /// <param name="applicationInstance">
        ///     The instance of <see cref="ApplicationInfo" /> that should be used to load the custom
        ///     properties into.
        /// </param>
        /// <param name="properties">The list of all known properties, including properties that don't have a parent item yet.</param>
        void AssignCustomProperties(ApplicationInfo applicationInstance, List<AMCustomPropertyItem> properties) {
            // Builds an empty property list for each item id. Distinct removes items that compare
            // equal, but two unequal items that share an Id still make ToDictionary throw
            // ArgumentException.
            var map = applicationInstance.Items.Distinct().ToDictionary(applicationItem => applicationItem.Id, applicationItem => new List<AMCustomPropertyItem>());

            // Properties whose ApplicationItemId matches no item in the map are dropped, so
            // properties whose item is not loaded have no effect.
            foreach (AMCustomPropertyItem property in properties) {
                if (map.ContainsKey(property.ApplicationItemId)) {
                    map[property.ApplicationItemId].Add(property);
                }
            }

            foreach (ApplicationItem item in applicationInstance.Items) {
                if (!map.ContainsKey(item.Id)) {
                    continue;
                }
                // Properties are written through the item's indexer in list order. When two
                // properties share a Key for the same item, the later one is written last.
                foreach (AMCustomPropertyItem property in map[item.Id]) {
                    item[property.Key] = property.Value;
                }
            }
        }

        /// <summary>
        ///     Constructs a hierarchy of the given <see paramref="items" />, by using <see cref="ApplicationItem.ParentID" />.
        /// </summary>
        /// <param name="items">The <see cref="List{T}" /> containing all <see cref="ApplicationItem" />'s.</param>
        /// <param name="root">The <see cref="ApplicationItem"/> reference for the root element.</param>
        /// <remarks>
        ///     The root node must have an empty GUID.
        ///     <para />
        ///     The strategy employed to retain performance and avoid recursion:
        ///     <list type="number">
        ///         <item>
        ///             Track the initial keys as leaves (no children) in a <see cref="HashSet{T}" />.
        ///         </item>
        ///         <item>
        ///             Iterate all leaves, and ask a dictionary to lookup their parent (if they have one).
        ///         </item>
        ///         <item>
        ///             Add all leaves as new children toward their parent.
        ///         </item>
        ///         <item>
        ///             Add all parents to the next list of leaves to detect.
        ///         </item>
        ///         <item>
        ///             Repeat process until no new leaves can be found.
        ///         </item>
        ///         <item>
        ///             Finally, sort all items with two or more children.
        ///         </item>
        ///     </list>
        /// </remarks>
        ApplicationItem CreateHierarchy(IEnumerable<ApplicationItem> items, ApplicationItem root) {
            // A null root returns null after a warning. LoadApplication does not reach this case,
            // because it throws earlier when no root item exists.
            if (root is null) {
                Log.Warning(@"CreateHierarchy on empty appitem");
                return null;
            }
            // Id-keyed lookup of all items. Duplicate Ids make ToDictionary throw
            // ArgumentException, and the root must be one of these items or the final lookup
            // throws KeyNotFoundException.
            var mapping = items.ToDictionary(item => item.Id, item => item);

            // The first pass starts from every key, so each item whose ParentID exists in the map
            // is attached in that pass. Items whose ParentID is null, or points to an id outside
            // the map, remain unattached.
            var currentLeaves = new HashSet<Guid>(mapping.Keys);
            var nextLeaves = new HashSet<Guid>();

            do {
                // After the first pass, currentLeaves and nextLeaves refer to the same set because
                // of the assignment at the bottom of the loop. This Clear therefore also empties
                // currentLeaves, the second pass iterates nothing, and the loop ends. All
                // attaching happens in the first pass.
                nextLeaves.Clear();

                foreach (var k in currentLeaves) {
                    // find actual item of leaf
                    var item = mapping[k];

                    // check if has parent
                    if (item.ParentID is null) {
                        // Items with no ParentID, such as the root, are never attached to
                        // anything.
                        continue;
                    }

                    // retrieve parent id
                    var p = item.ParentID.Value;

                    // check whether still progressing
                    if (!mapping.ContainsKey(p)) {
                        // When the parent id is not in the map, the item stays detached. This
                        // happens, for example, when the parent was removed earlier as inactive or
                        // unsupported. The item still takes part in the sorting below, but it
                        // cannot be reached from the root.
                        continue;
                    }

                    // find actual parent
                    var parent = mapping[p];

                    // add leaf to its parent
                    parent.Children.Add(item);
                    // set parent as parent
                    item.Parent = parent;

                    // mark parent as future extention pool
                    if (!nextLeaves.Contains(p)) {
                        // A parent with several children is recorded once; for example, three
                        // children of P add P to the set a single time.
                        nextLeaves.Add(p);
                    }
                }

                // assign next to use
                currentLeaves = nextLeaves;
            } while (currentLeaves.Count > 0);

            // Only child lists with two or more entries are sorted, using TheOrderComparer:
            // ascending Order, with ties broken by caption ignoring case.
            foreach (ApplicationItem item in mapping.Values) {
                if (item.Children.Count > 1) {
                    item.Children.Sort(TheOrderComparer);
                }
            }

            // Returns the instance from the map for root.Id, which is the same object
            // LoadApplication passed in when the root came from the same item list.
            return mapping[root.Id];
        }

        /// <summary>
        /// Move webservices from one node to separate list
        /// </summary>
        void MoveWebservices(ApplicationInfo applicationInstance) {
            // The All call with a lambda that always returns true works as a loop: All stops at
            // the first false, so returning true visits every matching item. Only items that
            // already have a Parent are taken.
            Arg.NotNull(@"applicationInstance", applicationInstance);
            applicationInstance.Items
                .Where(itm => !string.IsNullOrEmpty(itm.WidgetId) && itm.WidgetId.Equals(@"F31D0E1B-B4F9-4D4E-A523-F965A05B466C", StringComparison.OrdinalIgnoreCase) && !(itm.Parent is null))
                .All(itm => {
                    var webservice = new AMWebservice(itm);

                    // The provider id is read from the item's "ServiceProviderApplicationItemId"
                    // value. When that value is absent, or no entry in ServiceProviders has the
                    // Id, the webservice keeps no provider. ServiceProviders is filled by
                    // MoveServiceProviders, which LoadApplication runs just before this method.
                    var serviceProviderId = itm[@"ServiceProviderApplicationItemId"].DBGuidNull();
                    if (serviceProviderId.HasValue) {
                        var provider = applicationInstance.ServiceProviders.FirstOrDefault(p => p.Id == serviceProviderId.Value);
                        if (provider is { }) { webservice.ServiceProvider = provider; }
                    }

                    applicationInstance.Webservices.Add(webservice);
                    // The item leaves the visible tree but stays in Items; from then on it is
                    // reached through the Webservices list.
                    itm.Parent.Children.Remove(webservice.ApplicationItem);
                    return true;
                });
        }

        /// <summary>
        /// Move the service provider from one node to a separate list
        /// </summary>
        void MoveServiceProviders(ApplicationInfo applicationInstance) {
            // Items with this widget id that have a Parent are wrapped as ServiceProvider entries
            // and detached from the tree.
            Arg.NotNull(@"applicationInstance", applicationInstance);
            applicationInstance.Items
                .Where(itm => !string.IsNullOrEmpty(itm.WidgetId) && itm.WidgetId.Equals(@"7C9AD4A0-57A9-4D00-B9D9-BD755C1D5CA1", StringComparison.OrdinalIgnoreCase) && !(itm.Parent is null))
                .All(itm => {
                    // Each wrapped item stays in Items and keeps its Id, which is how
                    // MoveWebservices later matches providers by Id in ServiceProviders.
                    applicationInstance.ServiceProviders.Add(new ServiceProvider(itm));
                    itm.Parent.Children.Remove(itm);
                    return true;
                });
        }

        /// <summary>
        /// Move all lock content widgets to parent node, and process possible children
        /// </summary>
        public void MoveLockContentWidgets(ApplicationInfo applicationInstance) {
            // Each matching widget is recorded in LockContentWidgets. One ContentLock is created
            // per widget and shared by all of the children lifted out of it.
            Arg.NotNull(@"applicationInstance", applicationInstance);
            applicationInstance.Items
                .Where(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(@"B810A398-1C6D-4E02-A4B6-6A54BFD34EFD", StringComparison.OrdinalIgnoreCase) && !(item.Parent is null))
                .All(item => {
                    applicationInstance.LockContentWidgets.Add(item);

                    var lockContent = new ContentLock(item);

                    // The siblings after the widget are captured and sorted by Order before
                    // anything moves, so that they can be renumbered to follow the lifted
                    // children.
                    var rightHandSiblings = item.Parent.Children.Where(child => child.Order > item.Order).OrderBy(child => child.Order).ToList();

                    // Worked example: a widget at Order 5 has children A and B, and its later
                    // siblings sit at Order 6 and 7. A gets 5 and B gets 6, which leaves the
                    // counter at 7. The siblings then become 7 and 8, the widget is removed, and
                    // the final sort gives A, B, then the siblings.
                    int? previousOrderNumber = item.Order;

                    foreach (var child in item.Children) {
                        // Both ParentID and Parent change, so code reading either one sees the
                        // lifted child as a direct child of the widget's parent.
                        child.ParentID = item.ParentID;
                        child.Parent = item.Parent;
                        child.ContentLock = lockContent;

                        if (previousOrderNumber.HasValue) {
                            child.Order = previousOrderNumber.Value;
                            previousOrderNumber = previousOrderNumber + 1 ?? null;
                        }

                        // Removing before adding keeps a single entry for the child in the
                        // parent's list when it was already moved there, as in the relocation
                        // described by the log text.
                        if (item.Parent.Children.Contains(child)) {
                            Log.Debug("The item '[{0}] >> {1}' has been relocated before, this might occur when relocating via liveview without reloading the app.",
                                      item.Id, item.Caption);
                            item.Parent.Children.Remove(child);
                        }

                        item.Parent.Children.Add(child);
                    }

                    // The later siblings are renumbered from where the lifted children stopped, so
                    // within this parent the two groups do not share Order numbers while the
                    // counter has a value.
                    if (rightHandSiblings is not null && rightHandSiblings.Count > 0 && previousOrderNumber.HasValue) {
                        foreach (var child in rightHandSiblings) {
                            child.Order = previousOrderNumber.Value;
                            previousOrderNumber = previousOrderNumber + 1 ?? null;
                        }
                    }

                    // The widget leaves the tree but stays in Items and in LockContentWidgets.
                    item.Parent.Children.Remove(item);

                    // Replaces the list with a new one sorted by Order. OrderBy is stable, so
                    // entries with equal Order keep their current relative order.
                    item.Parent.Children = item.Parent.Children.OrderBy(child => child.Order).ToList();

                    return true;
                });
        }

        /// <summary>
        /// Custom building blocks are flattened into their parent in the same way as lock-content
        /// widgets. In addition, every lifted child takes the block as its CustomBlockDefinition
        /// and copies the block's ContentLock, Caption and Image.
        /// </summary>
        public void MoveCustomWidgets(ApplicationInfo app) {
            Arg.NotNull(@"applicationInstance", app);
            // string.Equals accepts a null WidgetId, so this filter needs no separate empty check,
            // unlike the other Move methods.
            app.Items
                .Where(item => item.Parent != null && string.Equals(item.WidgetId, @"5EA5524A-768F-4341-9AF1-B25AB42F68F0", StringComparison.OrdinalIgnoreCase))
                .All(item => {
                    app.CustomBuildingBlocks.Add(item);

                    var rightHandSiblings = item.Parent.Children.Where(child => child.Order > item.Order).OrderBy(child => child.Order).ToList();

                    int? previousOrderNumber = item.Order;

                    foreach (var child in item.Children) {
                        child.ParentID = item.ParentID;
                        child.Parent = item.Parent;

                        // The lifted child keeps a link back to the block it came from after the
                        // block has left the tree.
                        child.CustomBlockDefinition = item;

                        // This copy depends on MoveLockContentWidgets having run first. A block
                        // that sat inside a lock-content widget received that lock when it was
                        // lifted, and this line passes the lock on to the block's own children.
                        child.ContentLock = item.ContentLock;

                        // The child's own Caption and Image are overwritten, so the lifted content
                        // carries the block's caption and image instead of its own.
                        child.Caption = item.Caption;

                        child.Image = item.Image;

                        if (previousOrderNumber.HasValue) {
                            child.Order = previousOrderNumber.Value;
                            previousOrderNumber = previousOrderNumber + 1 ?? null;
                        }

                        if (item.Parent.Children.Contains(child)) {
                            Log.Debug("The item '[{0}] >> {1}' has been relocated before, this might occur when relocating via liveview without reloading the app.",
                              item.Id, item.Caption);
                            item.Parent.Children.Remove(child);
                        }

                        item.Parent.Children.Add(child);
                    }

                    if (rightHandSiblings is not null && rightHandSiblings.Count > 0 && previousOrderNumber.HasValue) {
                        foreach (var child in rightHandSiblings) {
                            child.Order = previousOrderNumber.Value;
                            previousOrderNumber = previousOrderNumber + 1 ?? null;
                        }
                    }

                    item.Parent.Children.Remove(item);

                    item.Parent.Children = item.Parent.Children.OrderBy(child => child.Order).ToList();

                    return true;
                });

            // Logs how many blocks were recorded and their captions joined by commas, for example
            // "2 customblocks: Header,Footer".
            Log.InfoWithCategory(@"LiveView", @"{0} customblocks: {1}", app.CustomBuildingBlocks.Count, string.Join(@",", app.CustomBuildingBlocks.Select(item => item.Caption)));
        }

        /// <summary>
        ///     Translates the values in an item.
        /// </summary>
        /// <param name="item">The <see cref="ApplicationItem" /> to translate.</param>
        void PrepareItem(ApplicationItem item) {
            Arg.NotNull(@"item", item);
            // IsClientOnly is reset on every item, data sources included, before any of the early
            // returns.
            item.IsClientOnly = false;
            // Data sources get no ControllerType; LoadApplication moves them into their parent's
            // DataSources later instead.
            if (item.IsDataSource) {
                return;
            }
            var widget = (item.Widget ?? string.Empty).Trim();
            // An empty widget leaves ControllerType unset. LoadApplication's unsupported-widget
            // filter skips empty Widget values, but a widget made only of spaces is not empty to
            // that filter. Trim reduces such a widget to nothing here, so the item keeps no
            // controller and is then removed there.
            if (widget.Length == 0) {
                Log.Warning(@"Application item {0:D} has no widget.", item.Id);
                return;
            }
            int weergave = 0;
            // When "weergave" is missing or not an integer, TryParse sets the value to 0, so
            // FindView receives 0. For example, "2" gives 2 and "abc" gives 0.
            int.TryParse(item[@"weergave"], out weergave);
            // A null result leaves the item without a view. Outside previewer and core mode,
            // LoadApplication removes such items.
            item.ControllerType = Widget.FindView(widget, weergave);

            // Translate the DataRow
            L.S.TranslateFields(item);
        }

        /// <summary>
        ///     Remove an <see cref="ApplicationItem" /> from the <paramref name="root" />.
        /// </summary>
        /// <param name="root">The <see cref="ApplicationItem" /> that is the root of the <see cref="ApplicationInfo" />.</param>
        /// <param name="applicationItem">The <see cref="ApplicationItem" /> to remove from the <paramref name="root" />.</param>
        void RemoveFromApplicationHierarchy(ApplicationItem root, ApplicationItem applicationItem) {
            Arg.NotNull(@"root", root);
            Arg.NotNull(@"applicationItem", applicationItem);
            // Passing the root itself throws InvalidOperationException, so the root can be
            // searched but never removed.
            if (root == applicationItem) {
                throw new InvalidOperationException(@"Cannot remove a node that still contains children.");
            }

            // The search is depth-first: each child is compared first and then searched
            // recursively. The recursion runs for every child before a later match, so matches in
            // earlier branches are also removed.
            for (int i = 0; i < root.Children.Count; i++) {
                var item = root.Children[i];
                if (item == applicationItem) {
                    // Found the node, remove & be done with it.
                    root.Children.Remove(item);
                    // Returning right after Remove matters, because the removal shifts the later
                    // elements and the loop index would otherwise skip one.
                    return;
                }

                // Check sub-nodes until either end-of-node or found.
                RemoveFromApplicationHierarchy(item, applicationItem);
            }
        }

        #region IApplicationService Members
        /// <summary>
        /// Activate the <see cref="ApplicationInfo"/> for the given <paramref name="drawingNumber"/>.
        /// </summary>
        /// <param name="drawingNumber"></param>
        /// <returns>
        /// Returns <see langword="true" /> if the <see cref="ApplicationInfo"/> could be loaded; <see langword="false" /> otherwise.
        /// </returns>
        /// <remarks>
        /// This also saves the list of installed applications.
        /// </remarks>
        /// <exception cref="ArgumentException">
        ///     <paramref name="drawingNumber" /> is <see langword="null" />. <para />-or-<para />
        ///     <paramref name="drawingNumber" /> is <see cref="string.Empty" /> (@""). <para />-or-<para />
        ///     <paramref name="drawingNumber" /> consists of only whitespace characters.
        /// </exception>
        public bool ActivateApplication(string drawingNumber) {
            Arg.NotNullOrWhiteSpace(@"drawingNumber", drawingNumber);
            lock (syncRoot) {
                // The lookup uses the dictionary's comparer, so the drawing number matches
                // regardless of case.
                if (!InstalledApplications.ContainsKey(drawingNumber)) {
                    Log.Error(@"Application '{0}' not found on activation.", drawingNumber);
                    return false;
                }

                // The installed instance itself becomes DreamApp, so LastStarted is written onto
                // the same object that SaveApplications serializes next.
                AppData.MitaDex.DreamApp = InstalledApplications[drawingNumber];
                // Recorded in local time, unlike the UTC times used by the update throttle.
                AppData.MitaDex.DreamApp.LastStarted = DateTime.Now;

                // Saved while syncRoot is still held; the reentrant lock lets SaveApplications
                // take it again.
                SaveApplications();

                return true;
            }
        }

        /// <summary>
        /// Removes the <paramref name="cacheType"/> from the current application.
        /// </summary>
        /// <param name="cacheType"></param>
        public void ClearApplicationCache(ApplicationCacheType cacheType) {
            // Passing TimeSpan.MinValue as the timeout makes every file qualify, because any
            // file's age is greater than MinValue. This overload therefore empties the folder.
            ClearApplicationCache(cacheType, TimeSpan.MinValue);
        }

        public void ClearApplicationCache(ApplicationCacheType cacheType, TimeSpan fileTimeOut) {
            lock (syncRoot) {
                // With no current application, or with the Empty instance, this returns quietly
                // instead of throwing, unlike GetApplicationCacheSize.
                if (CurrentApplication is null || CurrentApplication == ApplicationInfo.Empty) {
                    return;
                }

                ClearApplicationCache(CurrentApplication, cacheType, fileTimeOut);
            }
        }

        public void ClearApplicationCache(ApplicationInfo application, ApplicationCacheType cacheType) {
            // Same as the four-argument overload with TimeSpan.MinValue, so every file in the
            // folder is deleted.
            ClearApplicationCache(application, cacheType, TimeSpan.MinValue);
        }

        public void ClearApplicationCache(ApplicationInfo application, ApplicationCacheType cacheType, TimeSpan fileTimeOut) {
            Arg.NotNull("application", application);
            lock (syncRoot) {
                // For a cacheType with no case in the switch the path is empty; Directory.Exists
                // returns false for it and nothing is deleted.
                var rootFolder = GetApplicationFolderPathForCacheType(application, cacheType);
                // empty attached files folder
                FileManager.PerformOperation(() => {
                    if (Directory.Exists(rootFolder)) {
                        // The listing is recursive, so clearing Global also clears the images and
                        // files folders beneath CacheFolder. Only files are deleted; the folders
                        // themselves remain.
                        var files = Directory.GetFiles(rootFolder, "*.*", SearchOption.AllDirectories);
                        foreach (var path in files) {
                            // A file that vanished between the listing and this check is skipped
                            // instead of being passed to GetLastAccessTime.
                            if (!File.Exists(path)) {
                                continue;
                            }
                            // A file is deleted when its last access is older than fileTimeOut.
                            // With 7 days, a file read 3 days ago stays and one read 10 days ago
                            // is deleted.
                            if (DateTime.Now - File.GetLastAccessTime(path) > fileTimeOut) {
                                File.Delete(path);
                            }
                        }
                    }
                });

            }
        }

        /// <summary>
        /// Removes the <paramref name="cacheType"/> from the application with drawingnumber <paramref name="applicationDrawingNumber"/>.
        /// </summary>
        /// <param name="applicationDrawingNumber">The drawingnumber of the <see cref="ApplicationInfo"/>.</param>
        /// <param name="cacheType">The type of cache which should be cleared.</param>
        /// <exception cref="ArgumentException"><paramref name="applicationDrawingNumber"/> is <see langword="null"/>.</exception>
        public void ClearApplicationCache(string applicationDrawingNumber, ApplicationCacheType cacheType) {
            // Same as the three-argument overload with TimeSpan.MinValue, so the whole folder of
            // the named app is emptied.
            ClearApplicationCache(applicationDrawingNumber, cacheType, TimeSpan.MinValue);
        }

        public void ClearApplicationCache(string applicationDrawingNumber, ApplicationCacheType cacheType, TimeSpan fileTimeOut) {
            Arg.NotNullOrWhiteSpace("applicationDrawingNumber", applicationDrawingNumber);

            lock (syncRoot) {
                // An unknown drawing number is only logged as a warning; nothing throws.
                if (!InstalledApplications.ContainsKey(applicationDrawingNumber)) {
                    Log.Warning(@"Cannot clear application cache because the application with drawingnumber '{0}' is not installed.",
                        applicationDrawingNumber);
                    return;
                }
                ClearApplicationCache(InstalledApplications[applicationDrawingNumber], cacheType, fileTimeOut);
            }
        }

        /// <summary>
        /// Delete the application with the specified drawing number from storage.
        /// </summary>
        /// <param name="drawingNumber">The drawing number of the application to delete. Its cache folder must end with the drawing number.</param>
        public void DeleteApplication(string drawingNumber) {
            Arg.NotNullOrWhiteSpace("drawingNumber", drawingNumber);
            lock (syncRoot) {

                // The active DreamApp is cleared when its drawing number matches, even if that
                // number is not in InstalledApplications and the method returns on the next check.
                if (AppData.MitaDex.DreamApp is not null && AppData.MitaDex.DreamApp.DrawingNo.Equals(drawingNumber, StringComparison.OrdinalIgnoreCase)) {
                    AppData.MitaDex.DreamApp = null;
                }

                if (!InstalledApplications.ContainsKey(drawingNumber)) {
                    return;
                }

                var application = InstalledApplications[drawingNumber];
                // The recursive delete runs only when CacheFolder ends with the drawing number,
                // ignoring case. A folder ending in "ab12" passes for "AB12", while a folder
                // ending in "apps" is kept and the entry stays installed.
                if (!application.CacheFolder.EndsWith(drawingNumber, StringComparison.OrdinalIgnoreCase)) {
                    Log.Error(@"Appfolder does not end in drawingnr. The app will not be deleted.");
                    return;
                }
                FileManager.PerformOperation(() => {
                    if (Directory.Exists(application.CacheFolder)) {
                        // Removes the whole cache folder, including the images and files
                        // subfolders.
                        Directory.Delete(application.CacheFolder, true);
                    }
                });

                // The entry leaves the dictionary and the store is rewritten only after the folder
                // operation has been handed to FileManager.
                InstalledApplications.Remove(drawingNumber);
                SaveApplications();
            }
        }

        /// <summary>
        /// Returns the size of the cache with type <paramref name="cacheType"/> for the current application in bytes.
        /// </summary>
        /// <param name="cacheType"></param>
        /// <exception cref="ArgumentException">
        ///     There is no current application.
        /// </exception>
        public long GetApplicationCacheSize(ApplicationCacheType cacheType) {
            lock (syncRoot) {
                if (CurrentApplication is null || CurrentApplication == ApplicationInfo.Empty) {
                    // Unlike ClearApplicationCache, a missing current application is an error
                    // here.
                    throw new ArgumentException("There is no active application");
                }

                // Delegates while the lock is held, so SetCurrentApplication cannot swap the
                // application during the measurement; the overload below takes no lock of its own.
                return GetApplicationCacheSize(cacheType, CurrentApplication);
            }
        }

        /// <summary>
        /// Returns the size of the cache with type <paramref name="cacheType"/> for the <paramref name="application"/> in bytes.
        /// </summary>
        /// <param name="application"></param>
        /// <param name="cacheType"></param>
        public long GetApplicationCacheSize(ApplicationCacheType cacheType, ApplicationInfo application) {
            Arg.NotNull("application", application);
            long totalSize = 0;
            var folderPath = GetApplicationFolderPathForCacheType(application, cacheType);
            FileManager.PerformOperation(() => {
                // A missing folder, including the empty path returned for a cacheType with no
                // case, yields a size of 0.
                if (!Directory.Exists(folderPath)) {
                    return;
                }
                // Sums file lengths recursively. For example, files of 100, 200 and 700 bytes
                // spread over the images and files folders give 1000 bytes for Global.
                var files = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);
                foreach (var path in files) {
                    if (File.Exists(path)) {
                        var fi = new FileInfo(path);
                        if (fi is not null) {
                            totalSize += fi.Length;
                        }
                    }
                }
            });
            return totalSize;
        }

        /// <summary>
        /// Returns the full path for folder of type <paramref name="cacheType"/> for the given <paramref name="application"/>.
        /// </summary>
        /// <param name="application"></param>
        /// <param name="cacheType"></param>
        public string GetApplicationFolderPathForCacheType(ApplicationInfo application, ApplicationCacheType cacheType) {
            Arg.NotNull("application", application);
            // Images and Files are subfolders of CacheFolder and Global is CacheFolder itself. Any
            // other value returns an empty string, which the cache methods treat as a folder that
            // does not exist.
            switch (cacheType) {
                case ApplicationCacheType.Images:
                    return Path.Combine(application.CacheFolder, @"images");
                case ApplicationCacheType.Files:
                    return Path.Combine(application.CacheFolder, @"files");
                case ApplicationCacheType.Global:
                    return application.CacheFolder;
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Checks if an update is available for the current application.
        /// </summary>
        public void IsApplicationUpdateAvailable() {
            // Runs a non-forced check with a callback that does nothing.
            IsApplicationUpdateAvailable(() => { }, false);
        }

        public void IsApplicationUpdateAvailable(bool force) {
            IsApplicationUpdateAvailable(() => { }, force);
        }

        public void IsApplicationUpdateAvailable(Action onUpdateAvailable) {
            IsApplicationUpdateAvailable(onUpdateAvailable, false);
        }

        /// <summary>
        /// Checks for updates for the current application.
        /// </summary>
        /// <param name="onUpdateAvailable">Is executed on the UI thread when an update is available.</param>
        /// <param name="force">if set to <c>true</c> [force].</param>
        public void IsApplicationUpdateAvailable(Action onUpdateAvailable, bool force) {
            // Under the lock the method decides whether a check is due and advances the throttle;
            // the network work happens after the lock has been released.
            ApplicationInfo application = null;
            lock (syncRoot) {
                application = CurrentApplication;

                // Without a current application, a check happens only when forced.
                if (application is null && !force) {
                    return;
                }

                if (application is null) {
                    // The application is built from RuntimeBase.Base's "id" and "drawing" values.
                    // A missing id falls back to Guid.Empty's text, and an id that is not in Guid
                    // format makes new Guid throw FormatException.
                    application = new ApplicationInfo() {
                        Id = new Guid(RuntimeBase.Base["id"] ?? Guid.Empty.ToString()),
                        DrawingNo = RuntimeBase.Base["drawing"],
                        Description = string.Empty,
                        ApplicationUser = Guid.Empty.ToString(),
                        PelveDorImages = new List<ImageMetaData>()
                    };
                }
                // Non-forced calls are skipped while NextUpdateCheck is at or after the current
                // UTC time. With an interval of 30 minutes, a check at time T sets the next one to
                // T plus 30 minutes, so a non-forced call at T plus 10 minutes is skipped, while a
                // forced call proceeds.
                if (!force && NextUpdateCheck >= DateTime.UtcNow) {
                    Log.Info(@"Update check skipped. (until:{0})", NextUpdateCheck);
                    return;
                }
                // The next check time moves forward before any network work, so a check that
                // returns early because an update is pending, the device is offline, or the app is
                // not in single-app mode still counts against the throttle.
                NextUpdateCheck = DateTime.UtcNow.Add(NextUpdateCheckInterval);
                Log.Info(@"Update check {0}. Next soft check: {1}", DateTime.UtcNow, NextUpdateCheck);

                // Previously started an update (now fixed after restart)
                if (application.UpdateAvailable) {
                    // duirng startup the update will start automatically 
                    return;
                }
            }

            // Offline calls end here, after the throttle has already been advanced.
            if (!NetworkManager.IsOnline) {
                return;
            }

            // Only in single-app mode does the call reach the deployment service; in any other
            // mode the method ends here.
            if (RuntimeBase.Base.SingleAppMode) {
                // The callback given to GetUpdate runs ProcessUpdate. If the application then
                // reports UpdateAvailable, the callback restarts it with
                // RuntimeBase.StartApplication, resuming at AppData.CurrentItem's Id when an item
                // is loaded. Otherwise it reports the update as cancelled.
                applicationDeploymentService.Value.GetUpdate(application,
                    () => {
                        AMDeploymentInfo deploymentInfo = null;

                        applicationDeploymentService.Value.ProcessUpdate(application, out deploymentInfo);

                        if (application.UpdateAvailable) {
                            RuntimeBase.Base.ShowStatusBarProgressMessage(85, L.S["Processing update..."]);
                            if (AppData.CurrentItem != null) {
                                // we already have an item loaded.
                                RuntimeBase.Base.StartLocation = AppData.CurrentItem.Id;
                            }
                            RuntimeBase.StartApplication(application, false, false);
                            RuntimeBase.Base.ShowStatusBarProgressMessage(100, L.S["Update completed..."]);
                            return;
                        }

                        RuntimeBase.Base.ShowStatusBarProgressMessage(100, L.S["Update cancelled..."]);
                    });
            }
        }

        public void LoadApplication(DataType structure, ApplicationInfo current, out ApplicationInfo loaded, ProgressCallback progress) {
            Arg.NotNull(@"current", current);
            // loaded starts as current and is replaced with the new instance only at the end,
            // after every step has completed.
            loaded = current;
            var appUserAssigned = false;
            // A fresh ApplicationInfo copies the identity, version and timestamps from current.
            // ApplicationUserInstance starts null and UpdateAvailable starts false, and most other
            // fields are refilled from the DataSet below.
            var application = new ApplicationInfo {
                Id = current.Id,
                Name = current.Name,
                Description = current.Description,
                DefaultLanguage = current.DefaultLanguage,
                ApplicationUser = current.ApplicationUser,
                ApplicationUserInstance = null, // assigned later if relevant
                DrawingNo = current.DrawingNo,
                StructureModified = current.StructureModified,
                ContentModified = current.ContentModified,
                Version = current.Version,
                DeploymentId = current.DeploymentId,
                LastStarted = current.LastStarted,
                LatestDeploymentDate = current.LatestDeploymentDate,
                AppType = current.AppType,
                HasNotification = current.HasNotification,
                UpdateAvailable = false,
            };

            try {
                using (var pft = new PerformanceTimer("LoadApp")) {
                    //Reloading curren app, so assign AppUser
                    if ((CurrentApplication ?? ApplicationInfo.Empty).DrawingNo.Equals((current ?? ApplicationInfo.Empty).DrawingNo, System.StringComparison.OrdinalIgnoreCase)) {
                        application.ApplicationUserInstance = current.ApplicationUserInstance;
                        appUserAssigned = true;
                        Log.TraceWithCategory(@"data", @"Reloading current app. AppUser is valid");
                    }

                    //Load application
                    if (structure.Tables.Contains(@"Application")) {
                        // Only the first row is read, and the table is then removed from the
                        // DataSet whether or not it had rows.
                        if (structure.Tables[@"Application"].Rows.Count > 0) {
                            var row = structure.Tables[@"Application"].Rows[0];
                            application.Name = row[@"Name"].DBString();
                            application.Description = row["Description"].DBString();
                            application.CreatedOn = row["CreatedOn"].DBDateTime();
                            application.Icon = row["Icon"].DBString();
                            application.Version = row["Version"].DBInt();
                            application.AuthorizationLevel = row["AuthorizationLevel"].DBInt();
                            // Optional columns fall back to defaults when absent: AppType becomes
                            // WebBased, the strings become empty, and DisableAppSharing becomes
                            // false.
                            application.AppType = row.Table.Columns.Contains("AppType") ? row["AppType"].DBInt() : (int)DrawingAppType.WebBased;
                            application.AppTypeDescription = row.Table.Columns.Contains("AppTypeDescription") ? row["AppTypeDescription"].DBString() : string.Empty;
                            application.AppSiteName = row.Table.Columns.Contains("AppSiteName") ? row["AppSiteName"].DBString() : string.Empty;
                            application.DisableAppSharing = row.Table.Columns.Contains("DisableAppSharing") ? row["DisableAppSharing"].DBBool() : false;
                            if (row.Table.Columns.Contains(@"ServerTime")) {
                                // The offset in ticks is server time minus local UTC time. A
                                // server 2 seconds ahead gives +20,000,000 ticks, since one tick
                                // is 100 ns; a server that is behind gives a negative value.
                                application.TimeOffsetServer = -(DateTime.UtcNow.Ticks - row["ServerTime"].DBDateTime().Ticks);
                            }

                            application.StructureModified = row.FirstField("TimestampStructure").DBULong();
                            application.ContentModified = row.FirstField("TimestampContent").DBULong();


                        }
                        structure.Tables.Remove(@"Application");
                    }

                    //Load Datatables
                    if (structure.Tables.Contains(@"DataTable")) {
                        // DataTables, DataFields and ImageList are replaced only when their tables
                        // exist; otherwise they keep whatever the initializer above set.
                        application.DataTables = DBHelper.ConvertTo<Pelvedor.DataModel.AMDataTable>(structure.Tables["DataTable"], null);
                    }
                    if (structure.Tables.Contains(@"DataField")) {
                        application.DataFields = DBHelper.ConvertTo<Pelvedor.DataModel.AMDataField>(structure.Tables["DataField"], null);
                    }

                    //Load Imagelist
                    if (structure.Tables.Contains(@"ImageLists")) {
                        application.ImageList = new ImageList(DBHelper.ConvertTo<ImageListItem>(structure.Tables["ImageLists"], null));
                    }

                    //Load translation table
                    if (structure.Tables.Contains(@"Translations") && !FileManager.BlobExists(application, MitaDexManager.TRANSLATION_DATA)) {
                        // only save translation as standalone file when it doesn't exist
                        // apps from before 1.2013.623.1640 have translations in app, but there was not updating for translations
                        Log.Info("Translations in app, but not on disk -> export");
                        // Written with Session.Current.CurrentCrypto for this application;
                        // L.S.LoadFromFile further down is called with the same TRANSLATION_DATA
                        // name and application.
                        AppData.MitaDex.SaveEncryptedDataTable(structure.Tables[@"Translations"], MitaDexManager.TRANSLATION_DATA, Session.Current.CurrentCrypto, application);
                    }
                    // Prepare items

                    application.Items = DBHelper.ConvertTo<ApplicationItem>(structure.Tables[@"ApplicationItems"], null);

                    // remove inactive items
                    var removedInactiveItems = application.Items.RemoveAll(item => !item.IsActive);
                    // Inactive items are removed before any other step, so they never receive
                    // properties or controllers and never get a place in the hierarchy.
                    if (0 < removedInactiveItems) {
                        Log.Trace("Removed {0:D} inactive items.", removedInactiveItems);
                    }

                    //Hide items requiring a higher AuthorizationLevel
                    var userLevel = 0;
                    // userLevel stays 0 unless the current app is being reloaded with a user whose
                    // AccountId is set.
                    if (appUserAssigned && application.ApplicationUserInstance != null && application.ApplicationUserInstance.AccountId != Guid.Empty) {
                        userLevel = application.ApplicationUserInstance.AuthorizationLevel;
                    }

                    var count = 0;
                    var blocked = 0;
                    var appwidgetid = Guid.Empty;
                    application.Items.All(item => {
                        // Items that need level 1 or lower are neither counted nor hidden. For
                        // example, with a user level of 2, an item that requires 3 gets Visible
                        // set to "False" and counts as blocked, while an item that requires 2 is
                        // counted but stays visible.
                        if ((int)item.RequiredAuthorizationLevel > 1) {
                            count++;
                            if (item.RequiredAuthorizationLevel > (Environment.AuthorizationLevel)userLevel) {
                                item[@"Visible"] = false.ToString();
                                blocked++;
                            }
                        }
                        // Records the Id of the item with this widget id; the properties of that
                        // item are read below as the application-level properties. If several
                        // items match, the last one wins.
                        if (string.Equals(item.WidgetId, @"6C2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase)) {
                            appwidgetid = item.Id;
                        }

                        return true;
                    });

                    if (count > 0) {
                        Log.TraceWithCategory(@"Data", @"{0} with auth, blocked:{1}, user:{2}",
                            count, blocked, appUserAssigned ? Enum.GetName(typeof(Environment.AuthorizationLevel), userLevel) : @"not loaded");
                    }

                    // For app types strictly between NotSpecified and WebBased, items with these
                    // widget ids are hidden in the same way.
                    if (application.AppType > (int)DrawingAppType.NotSpecified && application.AppType < (int)DrawingAppType.WebBased) {
                        string[] invisible = { @"8F2C102E-FBD6-E111-BE16-00155D130A1E", @"C6780B44-BA46-48A3-9FBE-D5221947F097", @"286C0035-E6A2-4001-8E2E-A436C3307B25", @"80E0E175-7C27-42FE-865C-98C6D22E7A1E", @"B44B73DC-12FF-485E-AF39-AD0BAF8D23D4" };
                        foreach (var item in application.Items) {
                            if (invisible.Contains(item.WidgetId, StringComparer.OrdinalIgnoreCase)) {
                                item["Visible"] = false.ToString();
                            }
                        }
                    }

                    //Load cmsLists
                    foreach (var cmsList in DBHelper.ConvertTo<CMSList>(structure.Tables[@"CmsLists"], null)) {
                        // The list receives a delegate to the data service method instead of its
                        // data, so loading happens whenever LoadData is invoked.
                        cmsList.LoadData = cmsDataService.LoadCMSListFromFile;
                        application.AddCmsList(cmsList);
                    }


                    // Load header images
                    if (structure.Tables.Contains(@"ImageMetaData")) {
                        // The using disposes the ImageMetaData table after conversion. Only images
                        // whose CanChangeColor is true are kept, and an empty table leaves
                        // PelveDorImages as it was.
                        using (var imageMetaData = structure.Tables[@"ImageMetaData"]) {
                            if (imageMetaData.Rows.Count > 0) {
                                application.PelveDorImages = DBHelper.ConvertTo<ImageMetaData>(imageMetaData, null)
                                    .Where(icon => icon.CanChangeColor).ToList();
                            }
                        }
                    }
                    // progress is invoked without a null check, so callers must pass a delegate;
                    // LoadInstalledApplication passes MitaDexManager.NullProgress.
                    progress(80, @"Properties");

                    //Load application properties
                    var properties = DBHelper.ConvertTo<AMCustomPropertyItem>(structure.Tables[@"Properties"], null);
                    // Keys are lowercased, so "Languages" and "languages" are read the same way.
                    // Two properties of that item that differ only in case make ToDictionary
                    // throw.
                    var appProps = properties.FindAll(prop => prop.ApplicationItemId == appwidgetid).
                        ToDictionary(prop => prop.Key.ToLowerInvariant(), prop => prop.Value);

                    // Languages are separated by "||" and empty entries are dropped; for example,
                    // "nl||en||" gives nl and en. The default must be one of them: with that list
                    // a default of "de" becomes "nl", and with no languages at all it becomes
                    // "en".
                    var languages = (appProps.ContainsKey(@"languages") ? appProps[@"languages"] : string.Empty).Split(new[] { @"||" }, System.StringSplitOptions.RemoveEmptyEntries);
                    var defaultLanguage = appProps.ContainsKey(@"defaultlanguage") ? appProps[@"defaultlanguage"] : null;
                    if (string.IsNullOrEmpty(defaultLanguage) || !languages.Contains(defaultLanguage)) {
                        defaultLanguage = languages.Length > 0 ? languages[0] : @"en";
                    }
                    application.DefaultLanguage = defaultLanguage;

                    L.S.LoadFromFile(MitaDexManager.TRANSLATION_DATA, application);

                    using (new PerformanceTimer("Translate the properties")) {
                        properties.ForEach(L.S.TranslateProperty);
                    }
                    // Properties are attached only after L.S.TranslateProperty has run over each
                    // of them.
                    AssignCustomProperties(application, properties);


                    //Prepare the items
                    application.Items.ForEach(PrepareItem);
                    // Outside previewer and core mode, items whose widget has no view are removed.
                    // Data sources and items with an empty Widget are exempt.
                    if (!AppData.IsPreviewer && !AppData.IsCore) {
                        var missing = application.Items.Where(item => !item.IsDataSource && !string.IsNullOrEmpty(item.Widget) && item.ControllerType is null).ToList();
                        if (missing.Count > 0) {
                            Log.Info("Unsupported widgets[{0:D}]:{1}.", missing.Count, string.Join(@",", missing.Select(item => string.Format("{0}({1})", item.Caption, item.Widget))));
                            application.Items.RemoveAll(item => missing.Contains(item));
                        }
                    }
                    progress(90, @"Hierarchy");

                    //Create hierarchy
                    var rootItems = application.Items.Where(item => (item.ParentID ?? Guid.Empty) == Guid.Empty).ToList();
                    // More than one root is logged as an error, and the first root in list order
                    // is used.
                    if (rootItems.Count > 1) {
                        Log.Error(@"Multiple root nodes found for application '{0}'", application.DrawingNo);
                    }
                    var rootItem = rootItems.FirstOrDefault();

                    if (rootItem is null) {
                        // This ApplicationException passes through the catch below, and through
                        // LoadInstalledApplication's matching catch, to the caller.
                        throw new ApplicationException(@"Invalid application, missing root node");
                    }
                    application.Name = rootItem.Caption;

                    // The application Id is taken from the ApplicationId column of the first
                    // ApplicationItems row, replacing the Id copied from current.
                    application.Id = structure.FirstField("ApplicationItems", "ApplicationId").DBGuid();
                    // The tree is built only after the unsupported items are gone, so the children
                    // of a removed item end up detached from the root.
                    application.VisualRoot = CreateHierarchy(application.Items, rootItem);

                    foreach (var item in application.Items) {
                        if (!string.IsNullOrEmpty(item.Caption)) {
                            // Captions are decoded once, after the hierarchy is built, and items
                            // with a null or empty caption are skipped.
                            item.Caption = item.Caption.HtmlDecode();
                        }
                    }

                    // Both lookups search only the direct children of the root; when no child
                    // matches, the property is null.
                    if (application.VisualRoot is { }) {
                        application.PushNotificationWidget =
                            application.VisualRoot.Children.FirstOrDefault(
                                child => string.Equals(child.WidgetId, "9d2c102e-fbd6-e111-be16-00155d130a1e", System.StringComparison.OrdinalIgnoreCase));

                        application.ApplicationWidget =
                            application.VisualRoot.Children.FirstOrDefault(
                                child => string.Equals(child.WidgetId, "6C2C102E-FBD6-E111-BE16-00155D130A1E", System.StringComparison.OrdinalIgnoreCase));
                    }

                    // Split off data sources
                    application.Items.Where(itm => itm.IsDataSource && !(itm.Parent is null))
                        .All(ds => {
                            // Data sources move from Children into their parent's DataSources.
                            // This needs Parent to be set, so it must come after CreateHierarchy.
                            ds.Parent.DataSources.Add(ds);
                            ds.Parent.Children.Remove(ds);
                            return true;
                        });

                    // Items whose Widget is exactly "Entity" (compared with case) leave the tree
                    // but stay in Items.
                    application.Items.Where(itm => itm.Widget == @"Entity" && !(itm.Parent is null))
                        .All(itm => {
                            itm.Parent.Children.Remove(itm);
                            return true;
                        });

                    // The order of these calls matters. Lock content runs before custom widgets so
                    // that lifted blocks pass their lock on, and service providers run before
                    // webservices so that webservices can find their provider.
                    MoveLockContentWidgets(application);

                    MoveCustomWidgets(application);

                    MoveServiceProviders(application);

                    MoveWebservices(application);

                    // Registration happens only when the locator returns a service.
                    var evtService = ServiceLocator.Default.Resolve<IExternalEventService>();
                    if (evtService is { }) {
                        evtService.Register(application);
                    }
                    if (!AppData.IsPreviewer) {
                        // prevent anything but styling, entity, and menustyling
                        foreach (var item in application.Items.Where(item => item.DataSources.Count > 0).ToList()) {
                            // The loop runs over a ToList snapshot, so removing items from
                            // application.Items inside it does not disturb the enumeration.
                            var killList = new List<ApplicationItem>();
                            foreach (var ds in item.DataSources) {
                                // Data sources with an empty Widget are kept. Any other data
                                // source stays only if it is Styling, MenuStyling or Entity
                                // (ignoring case), or if Widget.FindDataconnector finds a
                                // connector for it.
                                if (!string.IsNullOrEmpty(ds.Widget)) {
                                    if (string.IsNullOrEmpty(ds.Widget) || (!ds.Widget.Equals(@"Styling", StringComparison.OrdinalIgnoreCase) && !ds.Widget.Equals(@"MenuStyling", StringComparison.OrdinalIgnoreCase)
                                        && !ds.Widget.Equals(@"Entity", StringComparison.OrdinalIgnoreCase))) {
                                        if (Widget.FindDataconnector(ds.Widget) is null) {
                                            killList.Add(ds);
                                        }
                                    }
                                }
                            }
                            item.DataSources.RemoveAll(item1 => killList.Contains(item1));
                            // An item whose data sources were all dropped leaves both Items and
                            // the tree. An item that never had data sources is not part of this
                            // loop.
                            if (item.DataSources.Count == 0) {
                                application.Items.Remove(item);
                                RemoveFromApplicationHierarchy(application.VisualRoot, item);
                                Log.Debug("Remove application item because all datasources have been removed.");
                            }
                        }
                    }


                    //Find the application item, for title and stuff
                    var appNode = rootItem.Children.FirstOrDefault(child => child.Widget == Widget.Application);
                    // appNode must be a direct child of the root; deeper matches are not searched.
                    if (appNode is null) {
                        throw new ApplicationException(@"Invalid application: application node is missing");
                    }

                    application.Splashscreen = appNode[@"Splashscreen"];
                    application.TitleImage = appNode[@"TitleImage"];
                    application.ShowNavigationbar = appNode[@"ShowNavigationbar"].StringToBool(true);
                    // A non-empty TitleImage turns the title off regardless of the "ShowTitle"
                    // value.
                    application.ShowTitle = string.IsNullOrEmpty(application.TitleImage) && (appNode[@"ShowTitle"].StringToBool(true));
                    application.SubTitle = appNode[@"SubTitle"];

                    string[] invisible2 = {
                        @"153C2BC1-DFB6-44EB-BD6E-34E059E50242", @"DCB1E29E-A068-4F67-B152-8F9C126451F1", @"95B2FF87-0876-43F2-9888-26ECFB727483", @"A93BA69C-0C76-4E86-AD8D-0B406B9CA310", @"016E32A0-0EEC-4149-BB96-32972C1EEB0F"
                    };
                    // Items with these widget ids anywhere in the tree become children of appNode.
                    // The item is added first, then removed from its old Parent, and only then is
                    // Parent reassigned, because the removal needs the old parent reference.
                    application.Items.Where(itm => !string.IsNullOrEmpty(itm.WidgetId) && invisible2.IndexOf(itm.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0
                        && !(itm.Parent is null) && itm.Parent != appNode)
                        .All(itm => {
                            appNode.Children.Add(itm);
                            itm.Parent.Children.Remove(itm);
                            itm.Parent = appNode;
                            return true;
                        });

                    // This Name from appNode replaces the root caption assigned earlier.
                    application.Name = appNode.Caption;
                    // The description is assigned to both the visual root and the application in
                    // one chained statement, and the next line does the same for the image and
                    // icon.
                    application.VisualRoot.Description = application.Description = appNode.Description;
                    application.VisualRoot.Image = application.Icon = appNode.Image;
                    application.UpdateAvailable = false; // overwrite setting from load iff it was loaded from bootstrapper with int LWW
                }
                // Reached only when every step has completed; it hands the new instance to the
                // caller.
                loaded = application;
                Log.TraceWithCategory(@"Data", @"Load '{0}' successful", application.DrawingNo);
            }
            catch (ApplicationException) {
                // Any exception from the steps above, not only ApplicationException, reaches the
                // caller.
                throw;
            }
        }

        /// <summary>
        /// One shared comparer instance is used for every sort in CreateHierarchy; it holds no
        /// state.
        /// </summary>
        static OrderComparer TheOrderComparer = new OrderComparer();
        class OrderComparer : IComparer<ApplicationItem> {
            public int Compare(ApplicationItem x, ApplicationItem y) {
                // Null items sort after non-null ones, and two nulls compare as equal.
                if (y is null) {
                    return x is null ? 0 : -1;
                }

                if (x is null) {
                    return 1;
                }

                // Equal Order falls back to Caption compared ordinally without case. For example,
                // two items at Order 3 captioned "beta" and "Alpha" sort Alpha first.
                if (x.Order == y.Order) {
                    return StringComparer.OrdinalIgnoreCase.Compare(x.Caption, y.Caption);
                }
                else if (Nullable.Compare(x.Order, y.Order) < 0) {
                    return -1;
                }
                else {
                    return 1;
                }
            }
        }


        /// <summary>
        /// Loads the applications.
        /// </summary>
        public void LoadApplications() {
            // Merges the store into the existing dictionary. Entries already present are kept, and
            // when the file repeats a drawing number, the first occurrence wins.
            lock (syncRoot) {
                var appstore = Path.Combine(SystemInfo.DataFolder, MitaDexManager.INSTALLED_APPS_STORE);
                // A missing store leaves the dictionary unchanged; read and deserialization errors
                // are logged and not thrown.
                if (FileManager.Exists(appstore)) {
                    try {
                        using (StreamReader sr = FileManager.OpenText(appstore)) {
                            var list = (List<ApplicationInfo>)serializer.Deserialize(sr);
                            if (list is { }) {
                                foreach (var app in list) {
                                    if (!InstalledApplications.ContainsKey(app.DrawingNo)) {
                                        InstalledApplications.Add(app.DrawingNo, app);
                                    }
                                }
                            }
                            Log.InfoWithCategory(@"Data", @"{0:D} apps from appstore({1})", InstalledApplications.Count, appstore);
                        }
                    }
                    catch (Exception e) {
                        Log.Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Loads all data for a specified installed application.
        /// </summary>
        /// <param name="drawingNumber">The drawing number of the <see cref="ApplicationInfo"/> in the <see cref="InstalledApplications"/> to load.</param>
        /// <returns>Returns <see langword="true" /> if the <see cref="ApplicationInfo"/> could be loaded; <see langword="false" /> otherwise.</returns>
        /// <exception cref="ArgumentException">
        ///     <paramref name="drawingNumber" /> is <see langword="null" />. <para />-or-<para />
        ///     <paramref name="drawingNumber" /> is <see cref="string.Empty" /> (@""). <para />-or-<para />
        ///     <paramref name="drawingNumber" /> consists of only whitespace characters.
        /// </exception>
        public bool LoadInstalledApplication(string drawingNumber) {
            Arg.NotNullOrWhiteSpace(@"drawingNumber", drawingNumber);
            using (new PerformanceTimer(string.Format("LoadApplication {0}", drawingNumber))) {
                lock (syncRoot) {
                    if (!InstalledApplications.ContainsKey(drawingNumber)) {
                        Log.Warning("Application '{0}' not found in the list of installed applications", drawingNumber);
                        return false;
                    }

                    try {
                        var app = InstalledApplications[drawingNumber];
                        // When the blob is missing, the app is deleted from disk and from the
                        // list, and the method returns false.
                        if (FileManager.BlobExists(app, MitaDexManager.APP_DATA)) {
                            // The dataset is decrypted with Session.Current.CurrentCrypto and
                            // disposed after LoadApplication returns.
                            using (var structure = AppData.MitaDex.ReadEncryptedDataSet(MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, app)) {
                                // A null dataset falls through to the final return false.
                                if (structure is { }) {
                                    LoadApplication(structure, app, out app, MitaDexManager.NullProgress);
                                    // LoadApplication hands back the rebuilt instance through app,
                                    // and the dictionary entry is replaced with it. If
                                    // LoadApplication throws, the old entry stays.
                                    InstalledApplications[drawingNumber] = app;
                                    return true;
                                }
                            }
                        }
                        else {
                            // The app is in the registry, but the data cannot be found locally.  The app should be uninstalled, as would be the way solved by AppSync.
                            Log.Warning("Application '{0}' is in installed applications, but there is no structure, uninstalling application.", drawingNumber);
                            DeleteApplication(drawingNumber);
                        }
                    }
                    catch (ApplicationException) {
                        // An ApplicationException from LoadApplication, such as a missing root or
                        // application node, reaches the caller. Any other exception is logged, and
                        // the method then returns false.
                        throw;
                    }
                    catch (Exception e) {
                        Log.Error(e);
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Performs the <paramref name="operation"/> while holding the lock of this service.
        /// </summary>
        /// <param name="operation"></param>
        /// <exception cref="ArgumentNullException">If <paramref name="operation"/> is <see langword="null" />.</exception>
        public void PerformSynchronizedOperation(Action<IApplicationService> operation) {
            // Runs the operation on the calling thread while syncRoot is held. Because the lock is
            // reentrant, the operation may call other members of this service, while other threads
            // wait until it returns.
            Arg.NotNull("operation", operation);
            lock (syncRoot) {
                operation(this);
            }
        }

        /// <summary>
        /// Save the installed application to srore
        /// </summary>
        public void SaveApplications() {
            // The paths are built before the lock is taken; the temporary file sits next to the
            // store with a ".tmp" suffix.
            var workfile = Path.Combine(SystemInfo.DataFolder, MitaDexManager.INSTALLED_APPS_STORE + @".tmp");
            var appstore = Path.Combine(SystemInfo.DataFolder, MitaDexManager.INSTALLED_APPS_STORE);

            lock (syncRoot) {
                // An empty dictionary deletes the store instead of writing an empty list, so
                // LoadApplications afterwards finds no file.
                if (InstalledApplications.Count < 1) {
                    Log.Info("Removed all apps.");
                    FileManager.DeleteWhenExists(appstore);
                    return;
                }
                try {
                    // A leftover temporary file is removed before writing.
                    FileManager.DeleteWhenExists(workfile);
                    // Serializes a copy of the values taken under the lock rather than the live
                    // dictionary.
                    var apps = InstalledApplications.Values.ToList();
                    FileManager.PerformOperation(() => {
                        // Writing to the temporary file first means that a failure during
                        // serialization leaves the existing store as it was; the store is replaced
                        // only in the next step.
                        using (var fs = File.Create(workfile)) {
                            serializer.Serialize(fs, apps);
                            fs.Flush();
                            fs.Close();
                        }
                    });
                    FileManager.PerformOperation(() => {
                        // File.Delete does not throw when the file is missing, so the first save,
                        // with no store yet, still reaches the move.
                        File.Delete(appstore);
                        File.Move(workfile, appstore);
                    });
                    Log.InfoWithCategory(@"Data", @"{0:D} apps in appstore({1})", apps.Count, appstore);
                }
                catch (Exception ex) {
                    // Save failures are logged and not thrown, so callers such as
                    // ActivateApplication still report success.
                    Log.Error("Unable to save apps!: {0}", ex);
                }
            }
        }

        /// <summary>
        /// Sets the current application.
        /// </summary>
        /// <param name="newApplication">The <see cref="ApplicationInfo"/> to set as the current application.</param>
        public void SetCurrentApplication(ApplicationInfo newApplication) {
            ApplicationInfo oldApplication = null;
            lock (syncRoot) {
                // The old value is kept so the event can report both the old and the new
                // application.
                oldApplication = _currentApplication;
                _currentApplication = newApplication;
            }

            if (_currentApplication is { }) {
                // Registers ApplicationSettingsService for IApplicationSettingsService under the
                // new application's Id as a singleton; setting a null application skips this.
                ServiceLocator.Default.RegisterType(typeof(IApplicationSettingsService), typeof(ApplicationSettingsService), _currentApplication.Id, RegistrationType.Singleton);
            }

            // The event is raised after the lock has been released, so handlers do not block other
            // threads that are waiting on syncRoot.
            var handler = CurrentApplicationChanged;
            if (handler is { }) {
                var args = new ApplicationChangedEventArgs(oldApplication, newApplication);
                handler(this, args);
            }
        }

        /// <summary>
        /// Sets the current application item.
        /// </summary>
        /// <param name="newApplicationItem">The <see cref="ApplicationItem"/> to set as the current application item.</param>
        public void SetCurrentApplicationItem(ApplicationItem newApplicationItem) {
            // Equivalent to passing false for multiTaskOperation.
            SetCurrentApplicationItem(newApplicationItem, false);
        }

        public void SetCurrentApplicationItem(ApplicationItem newApplicationItem, bool multiTaskOperation) {
            bool applicationItemChanged = false;
            ApplicationItem oldApplicationItem = null;
            lock (syncRoot) {
                oldApplicationItem = _currentApplicationItem;

                // Setting the same item again (no change by !=) does nothing: no theme call and no
                // event.
                if (oldApplicationItem != newApplicationItem) {
                    _currentApplicationItem = newApplicationItem;
                    // call here to prevent all kind of set after themechanged has been notified.
                    Theme.SetCurrentAppItem(newApplicationItem);
                    // The flag carries the decision out of the lock so that the event can be
                    // raised after it has been released.
                    applicationItemChanged = true;

                    // VisualRoot is checked only when switching between two non-null items of a
                    // loaded app. A null root is logged as critical, but the switch still
                    // completes.
                    if (CurrentApplication is { } && CurrentApplication != ApplicationInfo.Empty && oldApplicationItem is { } && newApplicationItem is { }) {
                        if (CurrentApplication.VisualRoot is null) {
                            Log.Critical(@"The visual root for application '{0}' became NULL at runtime. The application got crippled while it is up and running!", CurrentApplication.DrawingNo);
                        }
                    }
                }
            }

            if (applicationItemChanged) {
                var handler = CurrentApplicationItemChanged;
                if (handler is { }) {
                    // Handlers receive an "IsMultiTaskOperation" argument that carries
                    // multiTaskOperation.
                    var args = new ApplicationItemChangedEventArgs(oldApplicationItem, newApplicationItem).AddArgument("IsMultiTaskOperation", multiTaskOperation);
                    handler(this, args);
                }
            }
        }



        /// <summary>
        /// Store the time for the next check for an update.
        /// </summary>
        /// <value>
        /// The next update check.
        /// </value>
        public DateTime NextUpdateCheck { get; set; }
        /// <summary>
        /// Never assigned in this class, so it stays TimeSpan.Zero until a caller sets it;
        /// IsApplicationUpdateAvailable adds it to the current UTC time to set NextUpdateCheck.
        /// </summary>
        public TimeSpan NextUpdateCheckInterval { get; set; }

        /// <summary>
        /// Occurs when the current <see cref="ApplicationInfo"/> is changed.
        /// </summary>
        public event EventHandler<ApplicationChangedEventArgs> CurrentApplicationChanged;
        /// <summary>
        /// Occurs when the current <see cref="ApplicationItem"/> is changed.
        /// </summary>
        public event EventHandler<ApplicationItemChangedEventArgs> CurrentApplicationItemChanged;

        #endregion

        #region Private Members

        /// <summary>
        /// Backing store of InstalledApplications, keyed by drawing number with the comparer set in
        /// the constructor.
        /// </summary>
        readonly Dictionary<string, ApplicationInfo> installedApplications;
        readonly ICMSDataService cmsDataService;
        readonly XmlSerializer serializer;
        /// <summary>
        /// The one lock object used by every synchronized member of the class.
        /// </summary>
        readonly object syncRoot;
        #endregion
    }
}
