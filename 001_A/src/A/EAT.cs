/*
 * Keeps the locally cached MachineApps keyed by drawing number, the one that is running and its
 * active item, all guarded by one lock object that callers can also hold through ZT. DT turns a
 * DataSet into a new ApplicationInfo. It reads app properties, filters items by activity and
 * access level, applies property modifications and assigns controllers. It then builds the widget
 * tree, flattens content locks and custom building blocks, and lifts data sources, service
 * providers and webservices out of the visual tree. AT fills the list from an XML index file and
 * HT writes it back through a temp file, while OJ and JT change the list and persist it, and PT
 * rebuilds one entry through DT. GT and TT delete or measure cache files below the folder UT picks
 * for a retriever, CT runs a scheduled update check, and NT and KT replace the running app and
 * active item and raise Z and H outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Pelvedor.IoC;
using MitaDex;

namespace A {
    /// <summary>
    ///  Manages the locally cached MachineApps, the running MachineApp and its active item.
    /// </summary>
    [VFT(typeof(JAT), RegistrationType.Singleton)]
    internal sealed class EAT : JAT {
        /// <summary>
        /// Resolved through the service locator only on the first read of Value, which happens only
        /// in CT when single app mode is on.
        /// </summary>
        private Lazy<VDT> updateService;
        /// <summary>
        /// Replaced only by NT under syncRoot and read through SJ; null until an app is set.
        /// </summary>
        private Pelvedor.ApplicationInfo runningMachineApp;
        private XGT activeItem;
        /// <summary>
        /// Keyed by drawing number with OrdinalIgnoreCase, so "AB1" and "ab1" name the same entry
        /// and every ContainsKey check by drawing number in this class ignores case.
        /// </summary>
        private readonly Dictionary<string, Pelvedor.ApplicationInfo> machineApps;
        /// <summary>
        /// Supplies CJ, which DT sets as LoadData on every subscription it reads.
        /// </summary>
        private readonly GPT subscriptionLoader;
        /// <summary>
        /// Built once for List of ApplicationInfo and shared by AT and HT, so reading and writing
        /// the index file use the same XML shape.
        /// </summary>
        private readonly XmlSerializer serializer;
        /// <summary>
        /// Guards the dictionary, the running app and the active item. Monitor locks are
        /// re-entrant, which is why GT, PT and ZT can call other locking members on the same thread
        /// without deadlock.
        /// </summary>
        private readonly object syncRoot;
        /// <summary>
        /// Set and compared in UTC; CT returns early while this is still at or after the current
        /// UTC time.
        /// </summary>
        private DateTime nextUpdateCheck;
        /// <summary>
        /// Added to the current UTC time after each check that passes the schedule; left at zero,
        /// every later call passes the schedule again.
        /// </summary>
        private TimeSpan nextUpdateCheckInterval;

        /// <summary>
        /// Holds no state, so one static instance serves every BuildTree call.
        /// </summary>
        private static ItemOrderComparer itemComparer = new ItemOrderComparer();

        /// <summary>
        ///  Dictionary with machineapps using drawingNo as key
        /// </summary>
        public Dictionary<string, Pelvedor.ApplicationInfo> VJ {
            // The lock covers only the read of the reference; the dictionary itself is returned
            // live, so work on it that must not interleave with other members belongs inside ZT.
            get {
                lock (syncRoot) {
                    return machineApps;
                }
            }
        }

        /// <summary>
        ///  Current Machineapp if started
        /// </summary>
        public Pelvedor.ApplicationInfo SJ {
            // Null while NT has not set a running app.
            get {
                lock (syncRoot) {
                    return runningMachineApp;
                }
            }
        }

        /// <summary>
        ///  Current active item of the running MachineApp.
        /// </summary>
        public XGT LJ {
            get {
                lock (syncRoot) {
                    return activeItem;
                }
            }
        }

        /// <summary>
        /// CT compares this against the current UTC time and pushes it forward by
        /// NextUpdateCheckInterval once the schedule lets a check through.
        /// </summary>
        public DateTime NextUpdateCheck {
            get {
                return nextUpdateCheck;
            }
            set {
                nextUpdateCheck = value;
            }
        }

        public TimeSpan NextUpdateCheckInterval {
            get {
                return nextUpdateCheckInterval;
            }
            set {
                nextUpdateCheckInterval = value;
            }
        }

        /// <summary>
        ///  Event raised when a new MachineApp gets set.
        /// </summary>
        public event EventHandler<XPT> Z;

        /// <summary>
        /// Event raised when a new item gets set as active.
        /// </summary>
        public event EventHandler<RPT> H;

        /// <summary>
        /// Runs before the public constructor's body through this(). NextUpdateCheck starts at
        /// construction time, so the first non-forced CT after construction is not held back by the
        /// schedule.
        /// </summary>
        private EAT() {
            this.syncRoot = new object();
            this.serializer = new XmlSerializer(typeof(List<Pelvedor.ApplicationInfo>));
            this.machineApps = new Dictionary<string, Pelvedor.ApplicationInfo>(StringComparer.OrdinalIgnoreCase);
            this.NextUpdateCheck = DateTime.UtcNow;
        }

        public EAT(GPT subscriptionLoader) : this() {
            LST.G(BWU.J(258858), subscriptionLoader);
            this.subscriptionLoader = subscriptionLoader;
            // Passing the method group defers the lookup, so VDT is not resolved until CT first
            // reads updateService.Value.
            this.updateService = new Lazy<VDT>(Pelvedor.IoC.ServiceLocator.Default.Resolve<VDT>);
        }

        /// <summary>
        ///  Applies the modified properties to the widgets of the MachineApp.
        /// </summary>
        /// <param name="machineApp">The MachineApp</param>
        /// <param name="modifications">The modified widget properties</param>
        private void ApplyItemModifications(Pelvedor.ApplicationInfo machineApp, List<HOJ> modifications) {
            // Modifications are grouped per widget id first and then applied in one pass over the
            // items. ToDictionary throws ArgumentException when two distinct items share an Id.
            var items = machineApp.Items.Distinct();                                                              // All widgets in the MachineApp.
            var modificationsById = items.ToDictionary(item => item.Id, item => new List<HOJ>());                 // Widget id with its list of new properties.
            // Modifications whose ApplicationItemId matches no item are dropped without a report.
            foreach (var modification in modifications)
            {
                if (modificationsById.ContainsKey(modification.ApplicationItemId)) {
                    modificationsById[modification.ApplicationItemId].Add(modification);
                }
            }
            // Iterating Items rather than the distinct set means a widget listed twice in Items
            // has its modifications written twice.
            foreach (var item in machineApp.Items)
            {
                if (modificationsById.ContainsKey(item.Id)) {
                    var itemModifications = modificationsById[item.Id];
                    foreach (var modification in itemModifications) {
                        // Writes happen in the order of the modifications list.
                        item[modification.Key] = modification.Value;                                              // Update the widget property
                    }
                }
            }
        }

        /// <summary>
        ///  Associate children with parents
        /// </summary>
        /// <param name="items">The widgets</param>
        /// <param name="rootItem">The root widget</param>
        private XGT BuildTree(IEnumerable<XGT> items, XGT rootItem) {
            // A null root is reported through PET.O and gives null without touching any item.
            if (rootItem == null) {
                PET.O(BWU.J(255573), new object[0]);
                return null;
            }
            // ToDictionary throws on a duplicate Id, so every Id in items must be unique.
            var itemsById = items.ToDictionary(item => item.Id, item => item);

            // The first round covers every item; each later round covers only the items that were
            // found to be parents in the round before.
            var pending = new HashSet<Guid>(itemsById.Keys);
            var parents = new HashSet<Guid>();
            do {
                parents.Clear();
                foreach (var id in pending) {
                    var item = itemsById[id];
                    // Items with no ParentID, or whose parent is not among the items, stay
                    // unattached; the root is normally one of these.
                    if (item.ParentID.HasValue) {                                          // Check if widget is a child widget.
                        var parentId = item.ParentID.Value;
                        if (itemsById.ContainsKey(parentId)) {                             // Find parent widget
                            var parent = itemsById[parentId];
                            parent.Children.Add(item);                                     // And add widget as a child widget
                            item.Parent = parent;
                            if (!parents.Contains(parentId)) {
                                parents.Add(parentId);
                            }
                        }
                    }
                }
                // The loop ends when a round finds no item whose parent is present in the
                // dictionary.
                pending = parents;
            } while (pending.Count > 0);
            // Sorting happens once, after all links exist, with ItemOrderComparer: ascending
            // Order, with ties broken by caption ignoring case.
            foreach (var item in itemsById.Values) {
                if (item.Children.Count > 1) {
                    item.Children.Sort(itemComparer);
                }
            }

            // Returns the dictionary's instance for the root's Id, whose Children were filled
            // above; a root not present in items throws KeyNotFoundException.
            return itemsById[rootItem.Id];
        }

        /// <summary>
        ///  Moves the webservice widgets of the MachineApp into its webservices.
        /// </summary>
        /// <param name="machineApp">The MachineApp</param>
        private void ExtractWebservices(Pelvedor.ApplicationInfo machineApp) {
            LST.G(BWU.J(255638), machineApp);
            // Only items with a parent and this WidgetId are taken. All with a lambda that always
            // returns true visits every match. Only Parent.Children lists change, not Items, so
            // the lazy Where over Items keeps enumerating.
            machineApp.Items.Where(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(BWU.J(24751), StringComparison.OrdinalIgnoreCase) && item.Parent != null).All(item => {
                var webservice = new PGT(item);
                // When the property yields no Guid, the webservice keeps no provider.
                var serviceProviderId = Global.DBGuidNull(item[BWU.J(251732)]);
                if (serviceProviderId.HasValue) {
                    // Looks up machineApp.ServiceProviders, which is why DT runs
                    // ExtractServiceProviders before this method. An id with no match also leaves
                    // the provider unset.
                    var serviceProvider = machineApp.ServiceProviders.FirstOrDefault(provider => provider.O == serviceProviderId.Value);
                    if (serviceProvider != null) {
                        webservice.ServiceProvider = serviceProvider;
                    }
                }
                machineApp.Webservices.Add(webservice);
                // The widget leaves the visual tree through its PGT's ApplicationItem but stays in
                // Items.
                item.Parent.Children.Remove(webservice.ApplicationItem);
                return true;
            });
        }

        /// <summary>
        ///  Moves the service provider widgets of the MachineApp into its service providers.
        /// </summary>
        /// <param name="machineApp">The MachineApp</param>
        private void ExtractServiceProviders(Pelvedor.ApplicationInfo machineApp) {
            LST.G(BWU.J(255638), machineApp);
            // Same pattern as ExtractWebservices: each matching item with a parent is wrapped in
            // an IDT, added to ServiceProviders and taken out of its parent's Children, while
            // staying in Items.
            machineApp.Items.Where(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(BWU.J(24897), StringComparison.OrdinalIgnoreCase) && item.Parent != null).All(item => {
                machineApp.ServiceProviders.Add(new IDT(item));
                item.Parent.Children.Remove(item);
                return true;
            });
        }

        /// <summary>
        ///  Replaces the content lock widgets by their children.
        /// </summary>
        /// <param name="machineApp">The MachineApp</param>
        public void WT(Pelvedor.ApplicationInfo machineApp) {
            LST.G(BWU.J(255638), machineApp);
            // Each content lock item with a parent is dissolved. Its children take its place among
            // its siblings, later siblings shift up, and the lock leaves the tree but is kept in
            // LockContentWidgets.
            machineApp.Items.Where(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(BWU.J(22999), StringComparison.OrdinalIgnoreCase) && item.Parent != null).All(lockItem => {
                machineApp.LockContentWidgets.Add(lockItem);
                // One DJT per lock item is shared by all its children through ContentLock. XT
                // later copies a block's ContentLock to the block's children, so a block inside a
                // lock passes the lock on.
                var contentLock = new DJT(lockItem);
                // Captured before any child is moved, so it holds only original siblings after the
                // lock and none of the lock's own children.
                var following = lockItem.Parent.Children.Where(sibling => sibling.Order > lockItem.Order)
                                    .OrderBy(sibling => sibling.Order)
                                    .ToList();
                // Worked example: a lock at Order 2 with three children, and siblings at Orders 3
                // and 4. The children get 2, 3 and 4, order ends at 5, and the siblings get 5 and
                // 6. With a null Order on the lock, no Order changes.
                var order = lockItem.Order;
                foreach (var widgetEntity in lockItem.Children) {
                    // Replace item parent
                    widgetEntity.ParentID = lockItem.ParentID;
                    widgetEntity.Parent = lockItem.Parent;
                    widgetEntity.ContentLock = contentLock;

                    if (order.HasValue) {
                        widgetEntity.Order = order.Value;
                        order = order + 1;
                    }

                    // A child already in the parent's Children is removed first, so the Add below
                    // leaves one entry rather than two.
                    if (lockItem.Parent.Children.Contains(widgetEntity)) {
                        // Child is also child to lock item. This will create
                        // an endless loop. Child need to change parent
                        PET.GJ(BWU.J(593885), new object[]{lockItem.Id, lockItem.Caption});
                        lockItem.Parent.Children.Remove(widgetEntity);
                    }
                    // The lock's own Children list is not cleared, but the lock itself is taken
                    // out of the parent below, so the children appear only once in the visible
                    // tree.
                    lockItem.Parent.Children.Add(widgetEntity);
                }

                if (following != null) {
                    if (following.Count > 0) {
                        if (order.HasValue) {
                            foreach (var widgetEntity in following) {
                                widgetEntity.Order = order.Value;
                                order = order + 1;
                            }
                        }
                    }
                }

                // Removing the lock and re-sorting by Order puts the moved children in the lock's
                // slot. OrderBy is stable, so equal Orders keep their list order, and a new list
                // replaces Children.
                lockItem.Parent.Children.Remove(lockItem);
                lockItem.Parent.Children = lockItem.Parent.Children.OrderBy(sibling => sibling.Order).ToList();
                return true;
            });
        }

        /// <summary>
        ///  Replaces the custom building block widgets by their children.
        /// </summary>
        /// <param name="machineApp">The MachineApp</param>
        public void XT(Pelvedor.ApplicationInfo machineApp) {
            LST.G(BWU.J(255638), machineApp);
            // Works like WT, but string.Equals lets a null WidgetId simply not match. Each block
            // is recorded in CustomBuildingBlocks before being dissolved into its parent.
            machineApp.Items.Where(item => item.Parent != null && string.Equals(item.WidgetId, BWU.J(20006), StringComparison.OrdinalIgnoreCase)).All(block => {
                machineApp.CustomBuildingBlocks.Add(block);
                var following = block.Parent.Children.Where(sibling => sibling.Order > block.Order)
                                            .OrderBy(sibling => sibling.Order)
                                            .ToList();
                // Same Order arithmetic as in WT: a block at Order 1 with two children gives them
                // 1 and 2, and a following sibling at Order 2 becomes 3.
                var order = block.Order;
                foreach (var widgetEntity in block.Children) {
                    // Replace item parent
                    widgetEntity.ParentID = block.ParentID;
                    widgetEntity.Parent = block.Parent;
                    widgetEntity.CustomBlockDefinition = block;
                    widgetEntity.ContentLock = block.ContentLock;
                    widgetEntity.Caption = block.Caption;
                    widgetEntity.Image = block.Image;

                    if (order.HasValue) {
                        widgetEntity.Order = order.Value;
                        order = order + 1;
                    }

                    if (block.Parent.Children.Contains(widgetEntity)) {
                        // Child is also child to custom block item. This will create
                        // an endless loop. Child need to change parent
                        PET.GJ(BWU.J(593885), new object[]{block.Id, block.Caption});
                        block.Parent.Children.Remove(widgetEntity);
                    }
                    block.Parent.Children.Add(widgetEntity);
                }

                if (following != null) {
                    if (following.Count > 0) {
                        if (order.HasValue) {
                            foreach (var widgetEntity in following) {
                                widgetEntity.Order = order.Value;
                                order = order + 1;
                            }
                        }
                    }
                }

                block.Parent.Children.Remove(block);
                block.Parent.Children = block.Parent.Children.OrderBy(sibling => sibling.Order).ToList();
                return true;
            });
            // Runs after all blocks are flattened and reports their count and their captions
            // joined into one string.
            PET.GJ(BWU.J(86958), BWU.J(255677), new object[]{machineApp.CustomBuildingBlocks.Count, string.Join(BWU.J(133813), machineApp.CustomBuildingBlocks.Select(block => block.Caption))});
        }

        /// <summary>
        ///  Sets the controller type of the widget.
        /// </summary>
        /// <param name="item">The widget</param>
        private void AssignController(XGT item) {
            // DT calls this for every item after modifications are applied, so the widget version
            // read below already includes modified values.
            LST.G(BWU.J(134355), item);
            // Reset for every item, including data sources and items without a widget, before the
            // early returns.
            item.IsClientOnly = false;
            // Data sources get no controller here; DT checks them separately with NZT.H.
            if (item.IsDataSource) {
                return;
            }
            string widget = (item.Widget ?? String.Empty).Trim();
            // A Widget that is null, empty or only whitespace is reported and gets no
            // ControllerType. DT's removal step does not trim, so whitespace-only ones are removed
            // there while null or empty ones are kept.
            if (String.IsNullOrEmpty(widget)) {
                // No widget defined.
                PET.O(BWU.J(255720), new object[]{item.Id});
                return;
            }
            // TryParse sets the value to 0 on failure, so "3" gives version 3 while a missing or
            // non-numeric property gives 0.
            int widgetVersion = 0;
            int.TryParse(item[BWU.J(145811)], out widgetVersion);
            // DT removes items left with a null ControllerType here, unless MRT.RJ or MRT.NJ is
            // set.
            item.ControllerType = NZT.Z(widget, widgetVersion);
            IZT.U.D(item);
        }

        /// <summary>
        ///  Removes the item from the tree below the parent.
        /// </summary>
        /// <param name="parent">The parent widget</param>
        /// <param name="item">The widget to remove</param>
        private void RemoveChild(XGT parent, XGT item) {
            LST.G(BWU.J(103414), parent);
            LST.G(BWU.J(153931), item);
            // Removing a node from itself throws; the test runs again at every level of the
            // recursion.
            if (parent == item) throw new InvalidOperationException(BWU.J(255795));
            // Depth-first. At each level the first direct match is removed and that level returns,
            // but a deeper hit does not stop the caller's loop. If the item sits under both
            // children A and B of the root, both copies are removed.
            for (var index = 0; index < parent.Children.Count; index++) {
                var child = parent.Children[index];
                if (child == item) {
                    // Returns right after the removal, so the index loop never continues over the
                    // shortened list.
                    parent.Children.Remove(child);
                    return;
                }
                RemoveChild(child, item);
            }
        }

        /// <summary>
        ///  Set current machineapp
        /// </summary>
        /// <param name="drawingNo">drawing no of machineapp to open</param>
        /// <returns>bool is current machineapp set</returns>
        public bool OJ(String drawingNo) {
            LST.J(BWU.J(255896), drawingNo);
            lock (syncRoot) {
                // An unknown drawing number is reported and gives false with nothing changed.
                if (!VJ.ContainsKey(drawingNo)) {
                    PET.V(BWU.J(255923), new object[]{drawingNo});
                    return false;
                }
                // LastStarted is set in local time through MRT.MitaDex.UT. HT then writes the
                // whole list to the index file while the lock is still held.
                MRT.MitaDex.UT = VJ[drawingNo];
                MRT.MitaDex.UT.LastStarted = DateTime.Now;
                HT();                                                                        // Save machineapps to local file.
            }
            return true;
        }

        /// <summary>
        ///  Clears the cache of the running application.
        /// </summary>
        /// <param name="retriever">The retriever.</param>
        public void GT(IPT retriever) {
            // With TimeSpan.MinValue as the timeout, every file is deleted, because DateTime.Now
            // minus any last access time is always greater than it.
            GT(retriever, TimeSpan.MinValue);
        }

        /// <summary>
        ///  Clears the cache of the running application.
        /// </summary>
        /// <param name="retriever">The retriever.</param>
        /// <param name="timeout">Files not accessed for longer than this are deleted</param>
        public void GT(IPT retriever, TimeSpan timeout) {
            lock (syncRoot) {
                // No running app, or the Empty placeholder, makes this a no-op.
                if (SJ == null || SJ == Pelvedor.ApplicationInfo.Empty) {
                    return;
                }
                var machineApp = SJ;
                GT(machineApp, retriever, timeout);
            }
        }

        /// <summary>
        ///  Clears the cache of the specified MachineApp.
        /// </summary>
        /// <param name="machineApp">The MachineApp.</param>
        /// <param name="retriever">The retriever.</param>
        public void GT(Pelvedor.ApplicationInfo machineApp, IPT retriever) {
            GT(machineApp, retriever, TimeSpan.MinValue);
        }

        /// <summary>
        ///  Clears the cache of the specified MachineApp.
        /// </summary>
        /// <param name="machineApp">The MachineApp.</param>
        /// <param name="retriever">The retriever.</param>
        /// <param name="timeout">Files not accessed for longer than this are deleted</param>
        public void GT(Pelvedor.ApplicationInfo machineApp, IPT retriever, TimeSpan timeout) {
            LST.G(BWU.J(252392), machineApp);
            lock (syncRoot) {
                // UT gives an empty string for an unknown retriever. Directory.Exists is false for
                // an empty path, so nothing is deleted then.
                var folder = UT(machineApp, retriever);
                UCT.Q(() => {
                    if (Directory.Exists(folder)) {
                        // Searches all subfolders; the folders themselves stay.
                        string[] files = Directory.GetFiles(folder, BWU.J(137781), SearchOption.AllDirectories);
                        foreach (string file in files) {
                            // Each path is checked again because files can vanish between listing
                            // and deletion.
                            if (File.Exists(file)) {
                                // Compares local last access time with the timeout. With 7 days, a
                                // file last accessed 10 days ago is deleted and one accessed 3
                                // days ago is kept.
                                if (DateTime.Now - File.GetLastAccessTime(file) > timeout) {
                                    File.Delete(file);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        ///  Clears the cache of the MachineApp specified by the drawing number.
        /// </summary>
        /// <param name="drawingNo">The drawing no.</param>
        /// <param name="retriever">The retriever.</param>
        public void GT(String drawingNo, IPT retriever) {
            GT(drawingNo, retriever, TimeSpan.MinValue);
        }

        /// <param name="drawingNo">The drawing no.</param>
        /// <param name="retriever">The retriever.</param>
        /// <param name="timeout">Files not accessed for longer than this are deleted</param>
        public void GT(String drawingNo, IPT retriever, TimeSpan timeout) {
            LST.J(BWU.J(220752), drawingNo);
            lock (syncRoot) {
                // Unknown drawing numbers are reported and ignored.
                if (!VJ.ContainsKey(drawingNo)) {
                    PET.O(BWU.J(256008), new object[]{drawingNo});
                    return;
                }
                GT(VJ[drawingNo], retriever, timeout);
            }
        }

        /// <summary>
        ///  Deletes the MachineApp with the given drawing number.
        /// </summary>
        /// <param name="drawingNo">The drawing no.</param>
        public void JT(String drawingNo) {
            LST.J(BWU.J(255896), drawingNo);
            lock (syncRoot) {
                // MRT.MitaDex.UT is set to null first when its drawing number matches, even when
                // the drawing number is not in VJ.
                if (MRT.MitaDex.UT != null) {
                    if (MRT.MitaDex.UT.DrawingNo.Equals(drawingNo, StringComparison.OrdinalIgnoreCase)) {
                        MRT.MitaDex.UT = null;
                    }
                }
                if (!VJ.ContainsKey(drawingNo)) {
                    return;
                }
                var machineApp = VJ[drawingNo];
                // The cache folder is deleted only when its path ends with the drawing number,
                // ignoring case. Otherwise the mismatch is reported and neither the folder nor the
                // VJ entry is removed.
                if (!machineApp.CacheFolder.EndsWith(drawingNo, StringComparison.OrdinalIgnoreCase)) {
                    PET.V(BWU.J(256204), new object[0]);
                    return;
                }
                // Deletes the folder with all its contents; a missing folder is skipped.
                UCT.Q(() => {
                    if (Directory.Exists(machineApp.CacheFolder)) {
                        Directory.Delete(machineApp.CacheFolder, true);
                    }
                });
                // The entry leaves VJ and HT rewrites the index, or deletes it when this was the
                // last entry.
                VJ.Remove(drawingNo);
                HT();
            }
        }

        /// <summary>
        ///  Calculates the cache size of the active running MachineApp.
        /// </summary>
        /// <param name="retriever">The retriever.</param>
        /// <returns>The cache size in bytes</returns>
        public long TT(IPT retriever) {
            long size;
            lock (syncRoot) {
                // Unlike GT, a missing running app is an error here and raises ArgumentException.
                if (SJ == null || SJ == Pelvedor.ApplicationInfo.Empty) {
                    throw new ArgumentException(BWU.J(256336));
                }
                size = TT(retriever, SJ);
            }
            return size;
        }

        /// <summary>
        ///  Calculates the cache size of the given MachineApp.
        /// </summary>
        /// <param name="retriever">The retriever.</param>
        /// <param name="machineApp">The MachineApp.</param>
        /// <returns>The cache size in bytes</returns>
        public long TT(IPT retriever, Pelvedor.ApplicationInfo machineApp) {
            // This overload takes no lock; it reads only the folder path from machineApp and then
            // the file system.
            LST.G(BWU.J(252392), machineApp);
            long size = 0;
            var folder = UT(machineApp, retriever);
            UCT.Q(() => {
                // A missing folder, including the empty path from an unknown retriever, yields 0.
                if (!Directory.Exists(folder)) {
                    return;
                }
                string[] files = Directory.GetFiles(folder, BWU.J(137781), SearchOption.AllDirectories);
                foreach (string file in files) {
                    if (File.Exists(file)) {
                        // Sums the Length of every file in all subfolders: files of 1,000 and
                        // 2,500 bytes give 3,500.
                        var fileInfo = new FileInfo(file);
                        if (fileInfo != null) {
                            size += fileInfo.Length;
                        }
                    }
                }
            });
            return size;
        }

        /// <summary>
        ///  Returns the cache folder of the MachineApp for the retriever.
        /// </summary>
        /// <param name="machineApp">The MachineApp.</param>
        /// <param name="retriever">The retriever.</param>
        public String UT(Pelvedor.ApplicationInfo machineApp, IPT retriever) {
            LST.G(BWU.J(252392), machineApp);
            // The data and code caches are separate subfolders of CacheFolder. GT with IPT.G or
            // IPT.J clears only that part, while IPT.T covers the whole folder.
            switch (retriever) {
                case IPT.G:                         // Data cache folder
                return Path.Combine(machineApp.CacheFolder, BWU.J(91533));
                case IPT.J:                         // Code cache folder
                return Path.Combine(machineApp.CacheFolder, BWU.J(91621));
                case IPT.T:                         // Full machineapp folder
                return machineApp.CacheFolder;
                // Unknown retriever values give an empty string, which GT and TT treat as a
                // missing folder.
                default:
                return String.Empty;
            }
        }

        /// <summary>
        ///  Checks for an update of the running MachineApp.
        /// </summary>
        public void CT() {
            // The CT overloads all end in the two-argument one; the shorter ones pass an empty
            // callback and false for force.
            CT(() => { }, false);
        }

        /// <summary>
        ///  Checks for an update of the running MachineApp.
        /// </summary>
        /// <param name="force">if set to <c>true</c> the check is done regardless of the next check time.</param>
        public void CT(bool force) {
            CT(() => { }, force);
        }

        /// <summary>
        ///  Checks for an update of the running MachineApp.
        /// </summary>
        /// <param name="onRemoveActiveMachineApps">Callback on remove of running MachineApp</param>
        public void CT(Action onRemoveActiveMachineApps) {
            CT(onRemoveActiveMachineApps, false);
        }

        /// <summary>
        ///  Checks for an update of the running MachineApp.
        /// </summary>
        /// <param name="onRemoveActiveMachineApps">Callback on remove of running MachineApp</param>
        /// <param name="force">if set to <c>true</c> the check is done regardless of the next check time.</param>
        public void CT(Action onRemoveActiveMachineApps, bool force) {
            Pelvedor.ApplicationInfo machineApp = null;
            lock (syncRoot) {
                machineApp = this.SJ;
                // Without force, nothing happens unless an app is running.
                if (machineApp == null && !force) {
                    return;
                }
                // With force and no running app, a placeholder is built from WP.IU values. The Id
                // falls back to Guid.Empty when that setting is null, and new Guid throws
                // FormatException for text that is not a Guid.
                if (machineApp == null) {
                    machineApp = new Pelvedor.ApplicationInfo();
                    machineApp.Id = new Guid(WP.IU[BWU.J(106916)] ?? Guid.Empty.ToString());
                    machineApp.DrawingNo = WP.IU[BWU.J(88481)];
                    machineApp.Description = string.Empty;
                    machineApp.ApplicationUser = Guid.Empty.ToString();
                    machineApp.PelveDorImages = new List<KJT>();
                }
                // With an interval of 10 minutes, a check at 12:00 sets 12:10. A non-forced call
                // at 12:05 returns here and one at 12:11 proceeds.
                if (!force && this.NextUpdateCheck >= DateTime.UtcNow) {
                    return;
                }
                // The next check time moves forward even for forced calls and even when the method
                // returns early below.
                this.NextUpdateCheck = DateTime.UtcNow.Add(this.NextUpdateCheckInterval);
                // An update already flagged needs no new check.
                if (machineApp.UpdateAvailable) {
                    return;
                }
            }
            // The lock is already released, so the online test and the update service call do not
            // block other members.
            if (!VSJ.IsOnline) {
                return;
            }
            // The update service is used only in single app mode; otherwise the method ends here.
            if (WP.IU.SingleAppMode) {
                updateService.Value.X(machineApp, () => {
                    BOJ updatedItem = null;
                    this.updateService.Value.R(machineApp, out updatedItem);
                    // After R, UpdateAvailable decides the path. When it is set, progress moves to
                    // 85, the start location comes from MRT.WJ when present, and WP.FU runs before
                    // progress reaches 100. Otherwise progress goes straight to 100 with a
                    // different message.
                    if (machineApp.UpdateAvailable) {
                        WP.IU.RU(85, IZT.U[BWU.J(584814)]);
                        if (MRT.WJ != null) {
                            WP.IU.StartLocation = MRT.WJ.Id;
                        }
                        WP.FU(machineApp, false, false);
                        WP.IU.RU(100, IZT.U[BWU.J(584855)]);
                        return;
                    }
                    WP.IU.RU(100, IZT.U[BWU.J(584894)]);
                });
            }
        }

        /// <summary>
        ///  Creates a MachineApp instance from a dataset.
        /// </summary>
        /// <param name="dataSet">Dataset of the MachineApp.</param>
        /// <param name="machineApp">The previous MachineApp.</param>
        /// <param name="updatedMachineApp">The updated MachineApp.</param>
        /// <param name="progressCallback">A callback for updating the progress.</param>
        public void DT(DataSet dataSet, Pelvedor.ApplicationInfo machineApp, out Pelvedor.ApplicationInfo updatedMachineApp, Pelvedor.ProgressCallback progressCallback) {
            LST.G(BWU.J(105138), machineApp);
            // The out parameter holds the old app until the end, where the new instance replaces
            // it after every step has succeeded.
            updatedMachineApp = machineApp;
            var isRunningApp = false;

            // A new instance is built rather than changing the old one. Identity, version and
            // timestamps carry over, ApplicationUserInstance starts null and UpdateAvailable is
            // reset.
            var newMachineApp = new Pelvedor.ApplicationInfo {
                Id = machineApp.Id,
                Name = machineApp.Name,
                Description = machineApp.Description,
                DefaultLanguage = machineApp.DefaultLanguage,
                ApplicationUser = machineApp.ApplicationUser,
                ApplicationUserInstance = null,     // Gets set again on a later stage
                DrawingNo = machineApp.DrawingNo,
                StructureModified = machineApp.StructureModified,
                ContentModified = machineApp.ContentModified,
                Version = machineApp.Version,
                DeploymentId = machineApp.DeploymentId,
                LastStarted = machineApp.LastStarted,
                LatestDeploymentDate = machineApp.LatestDeploymentDate,
                AppType = machineApp.AppType,
                HasNotification = machineApp.HasNotification,
                UpdateAvailable = false
                };

            using (new MET(BWU.J(256397), false)) {
                // Only when the dataset belongs to the running app, with drawing numbers equal
                // ignoring case, is the user instance carried over; the access level step below
                // depends on it.
                var runningApp = SJ ?? Pelvedor.ApplicationInfo.Empty;
                if (runningApp.DrawingNo.Equals((machineApp ?? Pelvedor.ApplicationInfo.Empty).DrawingNo, StringComparison.OrdinalIgnoreCase)) {
                    newMachineApp.ApplicationUserInstance = machineApp.ApplicationUserInstance;
                    isRunningApp = true;
                    PET.O(BWU.J(112040), BWU.J(256412), new object[0]);
                }

                // Application properties
                if (dataSet.Tables.Contains(BWU.J(91353))) {
                    // Only the first row is read, and the table is removed from the dataset
                    // afterwards whether or not it had rows.
                    if (dataSet.Tables[BWU.J(91353)].Rows.Count > 0) {
                        var row = dataSet.Tables[BWU.J(91353)].Rows[0];
                        newMachineApp.Name = Global.DBString(row[BWU.J(159161)]);
                        newMachineApp.Description = Global.DBString(row[BWU.J(189762)]);
                        newMachineApp.CreatedOn = Global.DBDateTime(row[BWU.J(256491)]);
                        newMachineApp.Icon = Global.DBString(row[BWU.J(256510)]);
                        newMachineApp.Version = Global.DBInt(row[BWU.J(252650)]);
                        newMachineApp.AuthorizationLevel = Global.DBInt(row[BWU.J(184038)]);
                        // Optional columns fall back to defaults: AppType 3, empty description and
                        // site name, and sharing not disabled.
                        newMachineApp.AppType = row.Table.Columns.Contains(BWU.J(256519)) ? Global.DBInt(row[BWU.J(256519)]) : 3;
                        newMachineApp.AppTypeDescription = row.Table.Columns.Contains(BWU.J(256534)) ? Global.DBString(row[BWU.J(256534)]) : string.Empty;
                        newMachineApp.AppSiteName = row.Table.Columns.Contains(BWU.J(256571)) ? Global.DBString(row[BWU.J(256571)]) : string.Empty;
                        newMachineApp.DisableAppSharing = row.Table.Columns.Contains(BWU.J(256594)) ? Global.DBBool(row[BWU.J(256594)]) : false;
                        if (row.Table.Columns.Contains(BWU.J(236726))) {
                            // Stores server time minus local UTC time in ticks. A server clock 5
                            // seconds ahead gives -(now - (now + 5 s)) = +5 s, which is 50,000,000
                            // ticks; a server behind gives a negative value.
                            newMachineApp.TimeOffsetServer = -(DateTime.UtcNow.Ticks - Global.DBDateTime(row[BWU.J(236726)]).Ticks);
                        }
                        newMachineApp.StructureModified = Global.DBULong(Global.FirstField(row, new string[]{BWU.J(256629)}));
                        newMachineApp.ContentModified = Global.DBULong(Global.FirstField(row, new string[]{BWU.J(256666)}));
                    }
                    dataSet.Tables.Remove(BWU.J(91353));
                }
                if (dataSet.Tables.Contains(BWU.J(256699))) {
                    newMachineApp.DataTables = PTT.GJ<ROJ>(dataSet.Tables[BWU.J(256699)], null);
                }
                if (dataSet.Tables.Contains(BWU.J(256718))) {
                    newMachineApp.DataFields = PTT.GJ<Pelvedor.DataModel.AMDataField>(dataSet.Tables[BWU.J(256718)], null);
                }
                if (dataSet.Tables.Contains(BWU.J(256737))) {
                    newMachineApp.ImageList = new Pelvedor.DataModel.ImageList(PTT.GJ<Pelvedor.DataModel.ImageListItem>(dataSet.Tables[BWU.J(256737)], null));
                }
                if (dataSet.Tables.Contains(BWU.J(235905))) {
                    // The table is passed on only when UCT.amt returns false for the new app with
                    // QUT.C.
                    if (!UCT.amt(newMachineApp, QUT.C)) {
                        PET.TJ(BWU.J(256758), new object[0]);
                        MRT.MitaDex.UT(dataSet.Tables[BWU.J(235905)], QUT.C, FPT.Z.N, newMachineApp);
                    }
                }

                // Get machineapp widgets
                newMachineApp.Items = PTT.GJ<XGT>(dataSet.Tables[BWU.J(256851)], null);

                // Remove all widget elements not active
                var removedRows = newMachineApp.Items.RemoveAll(item => !item.IsActive);
                // removedRows counts the inactive items dropped; zero means nothing is reported.
                if (removedRows > 0) {
                    PET.JJ(BWU.J(256884), new object[]{removedRows});
                }

                // Check authorization access
                int accessLevel = 0;
                // The access level stays 0 unless this is the running app with a non-empty
                // account, so other apps are filtered as for level 0.
                if (isRunningApp && (newMachineApp.ApplicationUserInstance.AccountId != Guid.Empty)) {
                    accessLevel = newMachineApp.ApplicationUserInstance.AuthorizationLevel;
                }
                int restrictedCount = 0;
                int deniedCount = 0;
                Guid startWidgetId = Guid.Empty;
                // One pass counts items with DP above 1 as restricted and marks those above the
                // access level with a property set to "False". At level 2, DP 3 is denied, DP 2 is
                // restricted but allowed, and DP 1 is neither. The same pass records the start
                // widget, and the last match wins.
                newMachineApp.Items.All(item => {
                    if ((int)item.DP > 1) {
                        restrictedCount++;
                        if ((int)item.DP > accessLevel) {
                            item[BWU.J(257037)] = false.ToString();
                            deniedCount++;
                        }
                    }
                    if (String.Equals(item.WidgetId, BWU.J(19422), StringComparison.OrdinalIgnoreCase)) {
                        startWidgetId = item.Id;
                    }
                    return true;
                });
                if (restrictedCount > 0) {
                    PET.O(BWU.J(91476), BWU.J(256943), new object[]{restrictedCount, deniedCount, isRunningApp ? BWU.J(257016) : Enum.GetName(typeof(Pelvedor.Environment.AuthorizationLevel), accessLevel)});
                }

                // For AppType 1 or 2, the listed widget kinds get the same property set to
                // "False"; AppType 3 or higher, and values of 0 or below, skip this step.
                if (newMachineApp.AppType > 0)
                {
                    if (newMachineApp.AppType < 3)
                    {
                        var widgetsWithServices = new[]
                        {
                            BWU.J(24313), BWU.J(24605), BWU.J(22926), BWU.J(26357), BWU.J(22853)
                        };

                        foreach (var widget in newMachineApp.Items)
                        {
                            if (widgetsWithServices.Contains(widget.WidgetId, StringComparer.OrdinalIgnoreCase))
                            {
                                widget[BWU.J(257037)] = false.ToString();
                            }
                        }
                    }
                }

                // Subscriptions
                var subscriptions = PTT.GJ<CJT>(dataSet.Tables[BWU.J(257052)], null);
                foreach (var subscription in subscriptions) {
                    // Each subscription gets the constructor-supplied loader's CJ as LoadData
                    // before being added to the app.
                    subscription.LoadData = subscriptionLoader.CJ;
                    newMachineApp.DP(subscription);
                }

                // Images
                if (dataSet.Tables.Contains(BWU.J(257069))) {
                    var dataTable = dataSet.Tables[BWU.J(257069)];
                    try {
                        if (dataTable.Rows.Count > 0) {
                            // Only images with CanChangeColor are kept; an empty table leaves
                            // PelveDorImages unset on the new instance.
                            newMachineApp.PelveDorImages = PTT.GJ<KJT>(dataTable, null).Where(image => image.CanChangeColor).ToList();
                        }
                    } finally {
                        // The table is disposed in finally, even when reading it fails.
                        if (dataTable != null) {
                            dataTable.Dispose();
                        }
                    }
                }

                // Progress steps here are 80 and then 90.
                progressCallback.Invoke(80, BWU.J(236832));
                var modifications = PTT.GJ<HOJ>(dataSet.Tables[BWU.J(236832)], null);
                // The application settings are the modifications aimed at the start widget found
                // above, or at Guid.Empty when none was found.
                var applicationSettings = modifications.FindAll(modification => modification.ApplicationItemId == startWidgetId);
                // Keys are lower-cased, so ToDictionary throws ArgumentException when two settings
                // differ only in case.
                var applicationSettingsDictionary = applicationSettings.ToDictionary(setting => setting.Key.ToLowerInvariant(), setting => setting.Value);
                var availableLanguages = (applicationSettingsDictionary.ContainsKey(BWU.J(257096)) ? applicationSettingsDictionary[BWU.J(257096)] : string.Empty).Split(new[] {BWU.J(158013)}, StringSplitOptions.RemoveEmptyEntries);
                var defaultLanguage = applicationSettingsDictionary.ContainsKey(BWU.J(257115)) ? applicationSettingsDictionary[BWU.J(257115)] : null;
                // The default language is kept only when it is in the available list; otherwise
                // the first available one is used, and with none the fixed fallback. Available A
                // and B with default C gives A. This Contains is case-sensitive.
                if (String.IsNullOrEmpty(defaultLanguage) || !availableLanguages.Contains(defaultLanguage)) {
                    defaultLanguage = availableLanguages.Length > 0 ? availableLanguages[0] : BWU.J(257146);
                }

                newMachineApp.DefaultLanguage = defaultLanguage;

                IZT.U.D(QUT.C, newMachineApp);
                using (new MET(BWU.J(257151), false)) {
                    modifications.ForEach(IZT.U.D);
                }
                // Modifications are applied before controllers are assigned, so AssignController
                // sees modified widget versions.
                this.ApplyItemModifications(newMachineApp, modifications);
                newMachineApp.Items.ForEach(this.AssignController);

                // Remove widgets without controller
                if (!MRT.RJ) {
                    if (!MRT.NJ) {
                        // Items with a non-empty Widget but no ControllerType after
                        // AssignController are reported with caption and widget and removed from
                        // Items.
                        var unsupportedItems = newMachineApp.Items.Where(item => !item.IsDataSource && !String.IsNullOrEmpty(item.Widget) && item.ControllerType == null).ToList();
                        if (unsupportedItems.Count > 0) {
                            PET.TJ(BWU.J(257200), new object[]{unsupportedItems.Count, string.Join(BWU.J(133813), unsupportedItems.Select(item => string.Format(BWU.J(236704), item.Caption, item.Widget)))});
                            newMachineApp.Items.RemoveAll(item => unsupportedItems.Contains(item));
                        }
                    }
                }

                progressCallback.Invoke(90, BWU.J(257263));
                // Root items have no ParentID or Guid.Empty as parent. More than one is reported
                // and the first is used; none throws ApplicationException, which PT lets through.
                var rootItems = newMachineApp.Items.Where(item => !item.ParentID.HasValue || item.ParentID.Value == Guid.Empty).ToList();
                if (rootItems.Count > 1) {
                    PET.V(BWU.J(257282), new object[]{newMachineApp.DrawingNo});
                }
                var rootItem = rootItems.FirstOrDefault();
                if (rootItem == null) {
                    throw new ApplicationException(BWU.J(257377));
                }
                // Overwritten later by the settings item's caption.
                newMachineApp.Name = rootItem.Caption;
                // The Id comes from a field of the items table in the dataset, replacing the
                // copied one.
                newMachineApp.Id = Global.DBGuid(Global.FirstField(dataSet, BWU.J(256851), BWU.J(243850)));
                // The tree is built before captions are decoded and before the extraction steps,
                // all of which rely on Parent and Children.
                newMachineApp.VisualRoot = BuildTree(newMachineApp.Items, rootItem);

                foreach (var item in newMachineApp.Items) {
                    if (!String.IsNullOrEmpty(item.Caption)) {
                        // Only non-empty captions are HTML-decoded.
                        item.Caption = Pelvedor.DataExtensions.HtmlDecode(item.Caption);
                    }
                }

                if (newMachineApp.VisualRoot != null) {
                    // Both widgets are looked for only among the root's direct children and stay
                    // null when absent.
                    newMachineApp.PushNotificationWidget = newMachineApp.VisualRoot.Children.FirstOrDefault(child => String.Equals(child.WidgetId, BWU.J(19933), StringComparison.OrdinalIgnoreCase));
                    newMachineApp.ApplicationWidget = newMachineApp.VisualRoot.Children.FirstOrDefault(child => String.Equals(child.WidgetId, BWU.J(19422), StringComparison.OrdinalIgnoreCase));
                }

                // Move data sources to their parent
                newMachineApp.Items.Where(item => item.IsDataSource && item.Parent != null).All(item => {
                    // Data sources move from Children to the parent's DataSources, so they leave
                    // the visual tree but stay in Items.
                    item.Parent.DataSources.Add(item);
                    item.Parent.Children.Remove(item);
                    return true;
                });
                // Items with this Widget value, compared with ordinal case-sensitive ==, leave the
                // tree but stay in Items.
                newMachineApp.Items.Where(item => item.Widget == BWU.J(258845) && item.Parent != null).All(item => {
                    item.Parent.Children.Remove(item);
                    return true;
                });

                // The order matters. Content locks are dissolved before custom blocks so that
                // blocks pass a lock on to their children, and service providers are extracted
                // before webservices, which look them up.
                this.WT(newMachineApp);
                this.XT(newMachineApp);
                this.ExtractServiceProviders(newMachineApp);
                this.ExtractWebservices(newMachineApp);

                // G runs on the finished tree only when Resolve returns an instance.
                var restController = Pelvedor.IoC.ServiceLocator.Default.Resolve<JGU>();
                if (restController != null) {
                    restController.G(newMachineApp);
                }

                // Remove data sources without controller
                if (!MRT.RJ) {
                    // Taken as a list because items may be removed from newMachineApp.Items inside
                    // the loop.
                    var itemsWithDataSources = newMachineApp.Items.Where(item => item.DataSources.Count > 0).ToList();
                    foreach (var itemWithDataSources in itemsWithDataSources) {
                        var unsupportedDataSources = new List<XGT>();
                        foreach (var dataSource in itemWithDataSources.DataSources) {
                            if (!string.IsNullOrEmpty(dataSource.Widget)) {
                                // Data sources with an empty Widget, or one of three exempt names
                                // compared ignoring case, are kept. Others are dropped when NZT.H
                                // with version 0 returns null.
                                if (!dataSource.Widget.Equals(BWU.J(257454), StringComparison.OrdinalIgnoreCase) && !dataSource.Widget.Equals(BWU.J(257469), StringComparison.OrdinalIgnoreCase) && !dataSource.Widget.Equals(BWU.J(257492), StringComparison.OrdinalIgnoreCase)) {
                                    if (NZT.H(dataSource.Widget, 0) == null) {
                                        unsupportedDataSources.Add(dataSource);
                                    }
                                }
                            }
                        }

                        itemWithDataSources.DataSources.RemoveAll(dataSource => unsupportedDataSources.Contains(dataSource));
                        // An item whose data sources were all dropped is removed from Items and,
                        // through RemoveChild, from the whole visual tree.
                        if (itemWithDataSources.DataSources.Count == 0) {
                            newMachineApp.Items.Remove(itemWithDataSources);
                            this.RemoveChild(newMachineApp.VisualRoot, itemWithDataSources);
                            PET.GJ(BWU.J(257505), new object[0]);
                        }
                    }
                }

                // Settings
                var settingsItem = rootItem.Children.FirstOrDefault(child => child.Widget == NZT.U);
                // The settings item must be a direct child of the root whose Widget equals NZT.U;
                // otherwise ApplicationException is thrown.
                if (settingsItem == null) {
                    throw new ApplicationException(BWU.J(257639));
                }
                newMachineApp.Splashscreen = settingsItem[BWU.J(257736)];
                newMachineApp.TitleImage = settingsItem[BWU.J(257761)];
                newMachineApp.ShowNavigationbar = Global.StringToBool(settingsItem[BWU.J(257782)], true);
                // The title shows only when there is no title image and the setting converts to
                // true.
                newMachineApp.ShowTitle = String.IsNullOrEmpty(newMachineApp.TitleImage) && Global.StringToBool(settingsItem[BWU.J(257817)], true);
                newMachineApp.SubTitle = settingsItem[BWU.J(257836)];
                var settingsWidgetIds = new[]
                {
                    BWU.J(22634), BWU.J(26284), BWU.J(26430), BWU.J(26503), BWU.J(6574)
                };

                // Move settings widgets below the settings item
                newMachineApp.Items.Where(item => !String.IsNullOrEmpty(item.WidgetId) && XHT.G(settingsWidgetIds, item.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0 && item.Parent != null && item.Parent != settingsItem).All(item => {
                    // Matching settings widgets with a parent other than the settings item are
                    // moved under it. The removal must use the old Parent, which is why Parent is
                    // reassigned last.
                    settingsItem.Children.Add(item);
                    item.Parent.Children.Remove(item);
                    item.Parent = settingsItem;
                    return true;
                });

                // Name, Description and Icon finally come from the settings item, and Description
                // and Image are mirrored onto the visual root.
                newMachineApp.Name = settingsItem.Caption;
                newMachineApp.VisualRoot.Description = newMachineApp.Description = settingsItem.Description;
                newMachineApp.VisualRoot.Image = newMachineApp.Icon = settingsItem.Image;
                newMachineApp.UpdateAvailable = false;
            }
            // Reached only when no step threw; the caller then receives the new instance.
            updatedMachineApp = newMachineApp;
            PET.O(BWU.J(91476), BWU.J(257853), new object[]{newMachineApp.DrawingNo});
        }

        /// <summary>
        ///  Loads the MachineApps from the index file.
        /// </summary>
        public void AT() {
            using (new MET(BWU.J(257896), false)) {
                lock (syncRoot) {
                    // HT writes to the same path, the data folder combined with QUT.UT.
                    var filename = Path.Combine(VET.DataFolder, QUT.UT);
                    // When UCT.X returns false for the path, nothing is loaded.
                    if (UCT.X(filename)) {

                        try {
                            var reader = UCT.amp(filename);
                            try {
                                var loadedMachineApps = (List<Pelvedor.ApplicationInfo>) this.serializer.Deserialize(reader);
                                if (loadedMachineApps != null) {
                                    foreach (var machineApp in loadedMachineApps) {
                                        // Entries already in VJ win: a loaded app with the same
                                        // drawing number, ignoring case, is skipped, so calling AT
                                        // twice adds no duplicates.
                                        if (!VJ.ContainsKey(machineApp.DrawingNo)) {
                                            VJ.Add(machineApp.DrawingNo, machineApp);
                                        }
                                    }
                                }
                                PET.GJ(BWU.J(91476), BWU.J(257927), new object[]{VJ.Count, filename});
                            } finally {
                                if (reader != null) {
                                    reader.Dispose();
                                }
                            }
                        } catch (Exception e) {
                            // Any failure while opening or deserializing is reported and
                            // swallowed; VJ keeps whatever was added before the failure.
                            PET.V(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads a MachineApp from its dataset.
        /// </summary>
        /// <param name="drawingNo">The drawing no.</param>
        public bool PT(string drawingNo) {
            LST.J(BWU.J(255896), drawingNo);
            using (new MET(string.Format(BWU.J(257986), drawingNo), false)) {
                lock (syncRoot) {
                    // Unknown drawing numbers give false.
                    if (!this.VJ.ContainsKey(drawingNo)) {
                        PET.O(BWU.J(258025), new object[]{drawingNo});
                        return false;
                    }

                    try {
                        var machineApp = this.VJ[drawingNo];
                        // When UCT.amt is true, the dataset is fetched and DT rebuilds the app.
                        // Otherwise the app is reported and removed through JT, together with its
                        // cache folder.
                        if (UCT.amt(machineApp, QUT.ci_)) {
                            var dataSet = MRT.MitaDex.amh(QUT.ci_, FPT.Z.N, machineApp);
                            if (dataSet != null) {
                                using (dataSet) {
                                    // Update machineApp elements from dataset
                                    this.DT(dataSet, machineApp, out machineApp, new Pelvedor.ProgressCallback(QUT.UT));
                                    // The rebuilt instance replaces the entry in VJ; HT is not
                                    // called, so the index file is not rewritten here.
                                    this.VJ[drawingNo] = machineApp;
                                    return true;
                                }
                            }
                        } else {
                            PET.O(BWU.J(258157), new object[]{drawingNo});
                            this.JT(drawingNo);
                        }
                    } catch (ApplicationException) {
                        // ApplicationException from DT, such as a missing root or settings item,
                        // reaches the caller. Any other exception is reported, the entry stays
                        // unchanged and false is returned.
                        throw;
                    } catch (Exception e) {
                        // Drop unreadable machineapp
                        PET.V(e);
                    }
                }
            }
            // Reached after deletion, after a swallowed exception, or when no dataset came back.
            return false;
        }

        /// <summary>
        /// Runs the action while the MachineApps are locked.
        /// </summary>
        /// <param name="action">The action.</param>
        public void ZT(Action<JAT> action) {
            LST.G(BWU.J(245159), action);
            lock (syncRoot) {
                // The action receives this instance as JAT while syncRoot is held. It may call
                // other members on the same thread because the lock is re-entrant, but anything
                // waiting on another thread for this lock stays blocked until the action returns.
                action(this);
            }
        }

        /// <summary>
        /// Saves the MachineApps to the index file.
        /// </summary>
        public void HT() {
            lock (syncRoot) {
                var tempFile = Path.Combine(VET.DataFolder, QUT.UT + BWU.J(244828));
                var indexFile = Path.Combine(VET.DataFolder, QUT.UT);
                // An empty list removes the index file instead of writing an empty one.
                if (VJ.Count < 1) {
                    // Remove machineapps index
                    PET.TJ(BWU.J(258359), new object[0]);
                    UCT.amv(indexFile);
                    return;
                }
                try {
                    // Writes go to a temp file first, and the index is replaced only after
                    // serialization finishes, so a failed write leaves the previous index in
                    // place.
                    UCT.amv(tempFile);
                    var machineAppList = VJ.Values.ToList();
                    UCT.Q(() => {
                        using (FileStream fileStream = File.Create(tempFile)) {
                            this.serializer.Serialize(fileStream, machineAppList);
                            fileStream.Flush();
                            fileStream.Close();
                        }
                    });
                    // The old index is deleted before the move because File.Move fails when the
                    // target exists.
                    UCT.Q(() => {
                        // Remove old index before writing new.
                        File.Delete(indexFile);
                        File.Move(tempFile, indexFile);
                    });
                    PET.GJ(BWU.J(91476), BWU.J(258394), new object[]{machineAppList.Count, indexFile});
                } catch (Exception e) {
                    // Errors are reported with the exception text and not rethrown.
                    PET.V(BWU.J(258449), new object[]{e.ToString()});
                }
            }
        }

        /// <summary>
        /// Sets a new current MachineApp.
        /// </summary>
        /// <param name="machineApp">The new current MachineApp.</param>
        public void NT(Pelvedor.ApplicationInfo machineApp) {
            Pelvedor.ApplicationInfo previousMachineApp = null;
            lock (syncRoot) {
                // Only the reference swap happens under the lock.
                previousMachineApp = this.runningMachineApp;
                this.runningMachineApp = machineApp;
            }
            if (this.runningMachineApp != null) {
                // For a non-null app, MLT is registered to RLT as a singleton keyed by the app Id.
                Pelvedor.IoC.ServiceLocator.Default.RegisterType(typeof(MLT), typeof(RLT), this.runningMachineApp.Id, RegistrationType.Singleton, true, Pelvedor.IoC.ServiceLocator.Default);
            }
            // The handler is copied to a local so an unsubscribe between the null test and the
            // call cannot cause a NullReferenceException. Z fires even when the same app, or null,
            // is set.
            var handler = this.Z;
            if (handler != null) {
                handler(this, new XPT(previousMachineApp, machineApp));
            }
        }

        /// <summary>
        /// Sets a new active item in the current MachineApp.
        /// </summary>
        /// <param name="newActiveItem">The new active item.</param>
        public void KT(XGT newActiveItem) {
            KT(newActiveItem, false);
        }

        /// <summary>
        /// Sets a new active item in the current MachineApp.
        /// </summary>
        /// <param name="newActiveItem">The new active item.</param>
        /// <param name="force">Passed on with the event</param>
        public void KT(XGT newActiveItem, Boolean force) {
            var activeItemChanged = false;
            XGT previousItem = null;
            lock (syncRoot) {
                previousItem = this.activeItem;
                // Reference inequality decides; setting the same item again changes nothing and
                // raises no event.
                if (previousItem != newActiveItem) {
                    this.activeItem = newActiveItem;
                    BP.O(newActiveItem);
                    activeItemChanged = true;
                    if (this.SJ != null) {
                        // When a running app other than Empty has no VisualRoot while switching
                        // between two non-null items, it is reported with its drawing number.
                        if (this.SJ != Pelvedor.ApplicationInfo.Empty && previousItem != null && newActiveItem != null) {
                            if (this.SJ.VisualRoot == null) {
                                PET.UJ(BWU.J(258500), new object[]{this.SJ.DrawingNo});
                            }
                        }
                    }
                }
            }
            // H is raised outside the lock, so handlers may call back into this class; the force
            // flag travels in the event args.
            if (activeItemChanged) {
                var handler = this.H;
                if (handler != null) {
                    var eventArgs = new RPT(previousItem, newActiveItem).U(BWU.J(238212), force);
                    handler(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Non-null items sort before nulls. Equal Orders, including two nulls, are ordered by
        /// caption ignoring case; otherwise Nullable.Compare puts a null Order before any value.
        /// Order 1 comes before 3, and captions "b" and "A" at Order 2 give "A" first.
        /// </summary>
        private sealed class ItemOrderComparer : IComparer<XGT> {
            public int Compare(XGT x, XGT y) {
                if (y == null) {
                    if (x != null) {
                        return -1;
                    } else {
                        return 0;
                    }
                } else {
                    if (x == null) {
                        return 1;
                    } else {
                        if (x.Order == y.Order) {
                            return StringComparer.OrdinalIgnoreCase.Compare(x.Caption, y.Caption);
                        }

                        if (Nullable.Compare(x.Order, y.Order) < 0) {
                            return -1;
                        } else {
                            return 1;
                        }
                    }
                }
            }
        }
    }
}
