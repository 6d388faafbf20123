/*
 * Builds an in-memory catalog of widgets from a DataSet and creates new application items from it.
 * Load turns named tables into typed lists and links them from the bottom up: items go to data
 * types, data types to properties, and properties to widgets. It then keys the widgets by name. It
 * can also apply stored settings to application items and index them in ItemsByIndex. Load must
 * run before the indexer, SelectableWidgets or CreateMenuItem use the widget dictionary.
 * CreateMenuItem then copies a widget's caption, image and preset property values into a fresh
 * item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace A
{
    internal sealed partial class WidgetCatalog
    {
        /// <summary>
        /// Stays null until Load assigns it, so every reader of widgets depends on Load having run
        /// first.
        /// </summary>
        private Dictionary<string, Widget> widgets;
        /// <summary>
        /// Load always replaces this with a new dictionary. It is empty when the DataSet has no
        /// menu table, so after Load it is never null.
        /// </summary>
        internal Dictionary<int, Pelvedor.ApplicationItem> ItemsByIndex;

        public WidgetCatalog()
        {
        }

        /// <summary>
        /// Hands out the same dictionary instance that Load built, not a copy, so changes made
        /// through it are seen by the catalog itself.
        /// </summary>
        internal Dictionary<string, Widget> Widgets
        {
            get
            {
                return this.widgets;
            }
        }

        /// <summary>
        /// Unknown names return the shared Widget.Empty sentinel instead of throwing. Lookup is
        /// case-insensitive because of the comparer Load gives the dictionary. This needs Load to
        /// have run, since ContainsKey is called on the field.
        /// </summary>
        [IndexerName("WidgetByName")]
        internal Widget this[string name]
        {
            get
            {
                if (!this.widgets.ContainsKey(name))
                {
                    return Widget.Empty;
                }
                return this.widgets[name];
            }
        }

        /// <summary>
        /// Linking order matters. DefaultValue on a property reads DataType.Items, so items are
        /// attached to data types before properties are given their data type. Properties are
        /// attached to widgets before the widgets are keyed by name.
        /// </summary>
        public void Load(DataSet dataSet)
        {
            // Reads four tables by name and turns each one into a typed list through OII.NU. These
            // four are read no matter what, while the menu and settings tables below are optional.
            List<Widget> widgetList = OII.NU<Widget>(dataSet.Tables[WEB.U(236377)], (string)null);
            List<WidgetProperty> propertyList = OII.NU<WidgetProperty>(dataSet.Tables[WEB.U(236390)], (string)null);
            List<WidgetDataType> dataTypeList = OII.NU<WidgetDataType>(dataSet.Tables[WEB.U(236427)], (string)null);
            List<DataTypeItem> itemList = OII.NU<DataTypeItem>(dataSet.Tables[WEB.U(236444)], (string)null);
            // The settings table is only read when the menu-item table is present, so a DataSet
            // without menu items leaves ItemsByIndex empty.
            if (dataSet.Tables.Contains(WEB.U(236469)))
            {
                List<Pelvedor.ApplicationItem> menuItems = OII.NU<Pelvedor.ApplicationItem>(dataSet.Tables[WEB.U(236469)], (string)null);
                List<MCU> settings = OII.NU<MCU>(dataSet.Tables[WEB.U(236338)], (string)null);
                using (List<Pelvedor.ApplicationItem>.Enumerator enumerator = menuItems.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        // A new SettingsApplier is made for each item so that both predicates
                        // compare settings against that item's Id.
                        WidgetCatalog.SettingsApplier applier = new SettingsApplier();
                        applier.Item = enumerator.Current;
                        // All stops at the first false. Apply always returns true, so every
                        // setting whose ApplicationItemId matches is written into the item, and
                        // the boolean holds no information.
                        bool flag1 = Enumerable.All<MCU>(Enumerable.Where<MCU>(settings, new Func<MCU, bool>(applier.BelongsToItem)), new Func<MCU, bool>(applier.Apply));
                    }
                }
                // Drops items whose index value, read through ZRI.amu, is 0. Settings were applied
                // before this step, so an applied setting can change which items survive.
                int num2 = menuItems.RemoveAll(new Predicate<Pelvedor.ApplicationItem>(WidgetCatalog.HasNoIndex));
                this.ItemsByIndex = new Dictionary<int, Pelvedor.ApplicationItem>();
                // Adds the remaining items in list order, so the first item with a given index
                // wins when two share one.
                menuItems.ForEach(new Action<Pelvedor.ApplicationItem>(this.AddIndexedItem));
            }
            else
            {
                this.ItemsByIndex = new Dictionary<int, Pelvedor.ApplicationItem>();
            }
            // Gives each data type the items whose DataTypeId matches, sorted by Order. A data
            // type with no matching items gets an empty list, not null.
            using (List<WidgetDataType>.Enumerator enumerator = dataTypeList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    WidgetCatalog.ItemFilter filter = new ItemFilter();
                    filter.DataType = enumerator.Current;
                    filter.DataType.Items = itemList.Where<DataTypeItem>(filter.Matches)
                        .OrderBy<DataTypeItem, int>(WidgetCatalog.GetItemOrder)
                        .ToList<DataTypeItem>();
                }
            }
            using (List<WidgetProperty>.Enumerator enumerator = propertyList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    WidgetCatalog.DataTypeFinder finder = new DataTypeFinder();
                    finder.Property = enumerator.Current;
                    // FirstOrDefault leaves DataType null when no data type has the property's
                    // DataTypeId.
                    finder.Property.DataType = Enumerable.FirstOrDefault<WidgetDataType>(dataTypeList, new Func<WidgetDataType, bool>(finder.Matches));
                }
            }
            using (List<Widget>.Enumerator enumerator = widgetList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    WidgetCatalog.PropertyFilter filter = new PropertyFilter();
                    filter.Owner = enumerator.Current;
                    // Gives each widget the properties whose WidgetId matches its Id, sorted by
                    // Order. These lists later drive CreateMenuItem presets and IsComplete.
                    filter.Owner.Properties = propertyList.Where<WidgetProperty>(filter.Matches)
                        .OrderBy<WidgetProperty, int>(WidgetCatalog.GetPropertyOrder)
                        .ToList<WidgetProperty>();
                }
            }
            // The key is the widget Name, compared with OrdinalIgnoreCase. Two widgets named
            // "Chart" and "chart" make ToDictionary throw an ArgumentException, and the whole load
            // fails.
            this.widgets = Enumerable.ToDictionary<Widget, string, Widget>(widgetList, new Func<Widget, string>(WidgetCatalog.GetWidgetKey), new Func<Widget, Widget>(WidgetCatalog.SelectWidget), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null rather than an empty list when Load has not run. Otherwise it returns the
        /// top-level, non-obsolete, user-visible widgets as display/name pairs.
        /// </summary>
        public List<WidgetListItem> SelectableWidgets
        {
            get
            {
                if (this.widgets == null)
                {
                    return null;
                }
                // The second OrderBy replaces the first sort key. The list therefore ends up
                // ordered by Name, and because OrderBy is stable, Order only decides between
                // widgets whose names compare equal.
                return this.widgets.Values
                    .Where<Widget>(WidgetCatalog.IsSelectable)
                    .OrderBy<Widget, int>(WidgetCatalog.GetWidgetOrder)
                    .OrderBy<Widget, string>(WidgetCatalog.GetWidgetSortName)
                    .Select<Widget, WidgetListItem>(WidgetCatalog.ToListItem)
                    .ToList<WidgetListItem>();
            }
        }

        /// <summary>
        /// Builds a new item with a fresh Guid. It takes the widget's name, image and id, and fills
        /// in values for required or defaulted non-internal properties.
        /// </summary>
        public Pelvedor.ApplicationItem CreateMenuItem(string caption, string widgetName, Guid? parentId)
        {
            // The plain dictionary indexer is used here, not the catalog's Empty-returning
            // indexer, so a widgetName that is not in the catalog throws KeyNotFoundException.
            Widget widget = this.widgets[widgetName];
            Pelvedor.ApplicationItem item = new Pelvedor.ApplicationItem();
            item.Id = Guid.NewGuid();
            // Only null falls back to the widget caption. An empty string passed in is kept as the
            // caption. The fallback can itself become the widget Name through Widget.Caption.
            string itemCaption = caption;
            if (caption == null)
            {
                itemCaption = widget.Caption;
            }
            item.Caption = itemCaption;
            item.Widget = widget.Name;
            item.ParentID = parentId;
            item.IsClientOnly = false;
            // The Parent is resolved through AJI.MitaDex.BI.BV only when a parent id is given.
            // Otherwise Parent stays null.
            item.Parent = parentId.HasValue ? AJI.MitaDex.BI.BV(parentId.Value) : null;
            item.Image = widget.ImageId;
            item.WidgetId = widget.Id.ToString();
            if (AJI.MitaDex.BI != null)
            {
                Guid imageId = Guid.Empty;
                // A null Image becomes an empty string. TryParse then fails, and no image entry is
                // added.
                bool parsed = Guid.TryParse((item.Image != null) ? item.Image : string.Empty, out imageId);
                if (parsed)
                {
                    // Guid.Empty is skipped even when it parses, so only a real image id such as a
                    // non-zero Guid string adds a WUI entry.
                    if (Guid.Empty != imageId)
                    {
                        // The list is created lazily on first use, then the entry is added with
                        // CanChangeColor set to true.
                        if (AJI.MitaDex.BI.PelveDorImages == null)
                        {
                            AJI.MitaDex.BI.PelveDorImages = new List<WUI>();
                        }
                        AJI.MitaDex.BI.PelveDorImages.Add(new WUI
                        {
                            Id = imageId,
                            CanChangeColor = true
                        });
                    }
                }
            }
            // IsPresetProperty keeps required or defaulted properties and skips internal ones.
            // Example: a required "Title" with no default is still written, with its DefaultValue,
            // which may be null.
            IEnumerator<WidgetProperty> enumerator = widget.Properties.Where<WidgetProperty>(WidgetCatalog.IsPresetProperty).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    WidgetProperty property = enumerator.Current;
                    // Reading DefaultValue here can cache the first list item as the default on
                    // list-typed properties. That changes the same property's HasDefaultValue on
                    // later calls.
                    item[property.Name] = property.DefaultValue;
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return item;
        }

        /// <summary>
        /// Items whose index value converts to 0 through ZRI.amu count as having no index and are
        /// removed before indexing.
        /// </summary>
        private static bool HasNoIndex(Pelvedor.ApplicationItem item)
        {
            return ZRI.amu((object)item[WEB.U(145532)]) == 0;
        }

        /// <summary>
        /// The first item wins on a duplicate index. Later items are not stored; instead the index
        /// and both captions are passed to ZWI.C.
        /// </summary>
        private void AddIndexedItem(Pelvedor.ApplicationItem item)
        {
            int index = ZRI.amu((object)item[WEB.U(145532)]);
            if (!this.ItemsByIndex.ContainsKey(index))
            {
                this.ItemsByIndex.Add(index, item);
            }
            else
            {
                ZWI duplicate = ZWI.C(WEB.U(236490), new object[] { index, item.Caption, this.ItemsByIndex[index].Caption });
            }
        }

        private static int GetItemOrder(DataTypeItem item)
        {
            return item.Order;
        }

        private static int GetPropertyOrder(WidgetProperty property)
        {
            return property.Order;
        }

        /// <summary>
        /// Supplies the dictionary key. Load pairs it with an OrdinalIgnoreCase comparer, so names
        /// must differ by more than letter case.
        /// </summary>
        private static string GetWidgetKey(Widget widget)
        {
            return widget.Name;
        }

        private static Widget SelectWidget(Widget widget)
        {
            return widget;
        }

        /// <summary>
        /// Example: IsSystem false, IsVisible true, IsObsolete false and ParentId null gives true.
        /// Any parent, system flag, hidden flag or obsolete flag gives false.
        /// </summary>
        private static bool IsSelectable(Widget widget)
        {
            if (widget.IsUserVisible && !widget.IsObsolete)
            {
                return !widget.HasParent;
            }
            return false;
        }

        private static int GetWidgetOrder(Widget widget)
        {
            return widget.Order;
        }

        private static string GetWidgetSortName(Widget widget)
        {
            return widget.Name;
        }

        /// <summary>
        /// A blank or whitespace-only caption such as "  " falls back to Name. A null caption
        /// already falls back to Name inside Widget.Caption.
        /// </summary>
        private static WidgetListItem ToListItem(Widget widget)
        {
            return new WidgetListItem
            {
                Display = (!string.IsNullOrWhiteSpace(widget.Caption)) ? widget.Caption : widget.Name,
                Name = widget.Name
            };
        }

        /// <summary>
        /// A property is preset when it is required or has a stored default, and is not internal.
        /// HasDefaultValue checks only the stored field, so a list default that has not been read
        /// yet does not count.
        /// </summary>
        private static bool IsPresetProperty(WidgetProperty property)
        {
            if (!property.IsRequired && !property.HasDefaultValue)
            {
                return false;
            }
            return !property.IsInternal;
        }

        internal sealed partial class WidgetListItem
        {
            private string display;
            private string name;

            public WidgetListItem()
            {
            }

            public string Display
            {
                get
                {
                    return this.display;
                }
                set
                {
                    this.display = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            /// <summary>
            /// Returns Display, so anything that formats a list item as text shows the
            /// caption-or-name value rather than the type name.
            /// </summary>
            public override string ToString()
            {
                return this.Display;
            }
        }

        [PNU(AllMembers = true)]
        [DebuggerDisplay("[{Id}]{Name}")]
        internal sealed partial class Widget
        {
            private string caption;
            private Guid id;
            private string imageId;
            private string name;
            private string description;
            private bool isSystem;
            private bool isVisible;
            private bool isMenu;
            private bool isObsolete;
            private int order;
            private Guid? parentId;
            public List<WidgetProperty> Properties = new List<WidgetProperty>();
            /// <summary>
            /// A single shared sentinel returned for unknown names. Callers all get this same
            /// instance and its Properties list, so changes to it are seen everywhere. IsSystem
            /// true keeps it out of IsUserVisible results.
            /// </summary>
            internal static WidgetCatalog.Widget Empty = new WidgetCatalog.Widget
            {
                Id = Guid.Empty,
                Name = WEB.U(236583),
                IsSystem = true,
                IsMenu = false
            };

            public Widget()
            {
            }

            public Guid Id
            {
                get
                {
                    return this.id;
                }
                set
                {
                    this.id = value;
                }
            }

            public string ImageId
            {
                get
                {
                    return this.imageId;
                }
                set
                {
                    this.imageId = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            /// <summary>
            /// A null caption falls back to Name, and then to an empty string. Example: caption
            /// null and Name "Chart" give "Chart", and both null give "". An empty caption is
            /// returned as is.
            /// </summary>
            public string Caption
            {
                get
                {
                    string caption = this.caption;
                    if (this.caption == null)
                    {
                        caption = this.Name != null ? this.Name : string.Empty;
                    }
                    return caption;
                }
                set
                {
                    this.caption = value;
                }
            }

            public string Description
            {
                get
                {
                    return this.description;
                }
                set
                {
                    this.description = value;
                }
            }

            public bool IsSystem
            {
                get
                {
                    return this.isSystem;
                }
                set
                {
                    this.isSystem = value;
                }
            }

            public bool IsVisible
            {
                get
                {
                    return this.isVisible;
                }
                set
                {
                    this.isVisible = value;
                }
            }

            public bool IsMenu
            {
                get
                {
                    return this.isMenu;
                }
                set
                {
                    this.isMenu = value;
                }
            }

            public bool IsObsolete
            {
                get
                {
                    return this.isObsolete;
                }
                set
                {
                    this.isObsolete = value;
                }
            }

            /// <summary>
            /// True whenever ParentId holds a value, even Guid.Empty.
            /// </summary>
            public bool HasParent
            {
                get
                {
                    return this.ParentId.HasValue;
                }
            }

            public int Order
            {
                get
                {
                    return this.order;
                }
                set
                {
                    this.order = value;
                }
            }

            public Guid? ParentId
            {
                get
                {
                    return this.parentId;
                }
                set
                {
                    this.parentId = value;
                }
            }

            /// <summary>
            /// Visible and top-level. Unlike IsUserVisible, it ignores IsSystem.
            /// </summary>
            public bool IsRootVisible
            {
                get
                {
                    if (!this.IsVisible)
                    {
                        return false;
                    }
                    return !this.HasParent;
                }
            }

            /// <summary>
            /// A system widget is never user-visible, whatever its IsVisible flag says.
            /// </summary>
            public bool IsUserVisible
            {
                get
                {
                    if (this.IsSystem)
                    {
                        return false;
                    }
                    return this.IsVisible;
                }
            }

            /// <summary>
            /// Position-based access into Properties, which Load ordered by Order. An out-of-range
            /// index throws as List does.
            /// </summary>
            [IndexerName("Property")]
            public WidgetProperty this[int index]
            {
                get
                {
                    return this.Properties[index];
                }
            }

            /// <summary>
            /// Matches the name case-insensitively but never returns an internal property. It
            /// returns null when nothing matches.
            /// </summary>
            [IndexerName("Property")]
            public WidgetProperty this[string name]
            {
                get
                {
                    PublicPropertyMatcher matcher = new PublicPropertyMatcher();
                    matcher.Name = name;
                    return Enumerable.FirstOrDefault<WidgetProperty>(this.Properties, new Func<WidgetProperty, bool>(matcher.Matches));
                }
            }

            /// <summary>
            /// With includeInternal true, any property with a matching name counts. With false, the
            /// lookup goes through the string indexer, which hides internal properties. So an
            /// internal name yields true only in the first case.
            /// </summary>
            public bool HasProperty(string name, bool includeInternal = true)
            {
                PropertyNameMatcher matcher = new PropertyNameMatcher();
                matcher.Name = name;
                WidgetProperty property = (includeInternal) ? Enumerable.FirstOrDefault<WidgetProperty>(this.Properties, new Func<WidgetProperty, bool>(matcher.Matches)) : this[name];
                return null != property;
            }


            /// <summary>
            /// Checks only required, non-internal properties. Example: a required "Title" whose
            /// item value is null or "" makes the widget incomplete, while an empty optional or
            /// internal property is ignored.
            /// </summary>
            public bool IsComplete(Pelvedor.ApplicationItem item)
            {
                IEnumerator<WidgetProperty> enumerator = this.Properties.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        WidgetProperty property = enumerator.Current;
                        if (property.IsRequired && !property.IsInternal && string.IsNullOrEmpty(item[property.Name]))
                        {
                            return false;
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
                return true;
            }

            /// <summary>
            /// ParentId is nullable, so a widget without a parent never matches, because lifted
            /// equality with a Guid gives false.
            /// </summary>
            private bool IsChildEntry(KeyValuePair<string, Widget> entry)
            {
                return entry.Value.ParentId == this.Id;
            }

            private static Widget GetEntryValue(KeyValuePair<string, Widget> entry)
            {
                return entry.Value;
            }

            private sealed class PublicPropertyMatcher
            {
                public string Name;

                public PublicPropertyMatcher()
                {
                }

                /// <summary>
                /// Comparison is ordinal and case-insensitive, and a name match on an internal
                /// property still returns false.
                /// </summary>
                public bool Matches(WidgetProperty property)
                {
                    if (property.Name.Equals(this.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return !property.IsInternal;
                    }
                    return false;
                }
            }

            private sealed class PropertyNameMatcher
            {
                public string Name;

                public PropertyNameMatcher()
                {
                }

                /// <summary>
                /// Same case-insensitive name test as PublicPropertyMatcher, but without excluding
                /// internal properties.
                /// </summary>
                public bool Matches(WidgetProperty property)
                {
                    return property.Name.Equals(this.Name, StringComparison.OrdinalIgnoreCase);
                }
            }
        }

        [PNU(AllMembers = true)]
        [DebuggerDisplay("[{Id}]{Name} {DataType.Name}")]
        internal sealed class WidgetProperty
        {
            private string defaultValue;
            private Guid id;
            private int order;
            private string name;
            private string displayName;
            private bool isSystem;
            private bool isVisible;
            private bool isRequired;
            private Guid widgetId;
            private Guid dataTypeId;
            private WidgetDataType dataType;

            public WidgetProperty()
            {
            }

            public Guid Id
            {
                get
                {
                    return this.id;
                }
                set
                {
                    this.id = value;
                }
            }

            public int Order
            {
                get
                {
                    return this.order;
                }
                set
                {
                    this.order = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            public string DisplayName
            {
                get
                {
                    return this.displayName;
                }
                set
                {
                    this.displayName = value;
                }
            }

            /// <summary>
            /// For List editors with no stored default, the first item's Value is turned into a
            /// string and stored in the field. Example: a first item with Value 3 gives "3", and
            /// HasDefaultValue is true afterwards. Reading it needs DataType to be set.
            /// </summary>
            public string DefaultValue
            {
                get
                {
                    if (this.defaultValue == null && this.DataType.EditorType == WidgetCatalog.EditorKind.List)
                    {
                        DataTypeItem firstItem = Enumerable.FirstOrDefault<DataTypeItem>(this.DataType.Items);
                        // A list data type with no items leaves the default null, and nothing is
                        // cached.
                        if (firstItem != null)
                        {
                            this.defaultValue = firstItem.Value.ToString();
                        }
                    }
                    return this.defaultValue;
                }
                set
                {
                    this.defaultValue = value;
                }
            }

            public bool IsSystem
            {
                get
                {
                    return this.isSystem;
                }
                set
                {
                    this.isSystem = value;
                }
            }

            public bool IsVisible
            {
                get
                {
                    return this.isVisible;
                }
                set
                {
                    this.isVisible = value;
                }
            }

            public bool IsRequired
            {
                get
                {
                    return this.isRequired;
                }
                set
                {
                    this.isRequired = value;
                }
            }

            /// <summary>
            /// Tests only the stored field and never calls the DefaultValue getter, so the result
            /// can change after DefaultValue has been read once.
            /// </summary>
            public bool HasDefaultValue
            {
                get
                {
                    return this.defaultValue != null;
                }
            }

            /// <summary>
            /// A property is internal when its Name starts with the WEB.U(236602) prefix. A null
            /// Name is treated as empty, which keeps StartsWith from being called on null.
            /// </summary>
            public bool IsInternal
            {
                get
                {
                    string name = this.Name;
                    if (this.Name == null)
                    {
                        name = string.Empty;
                    }
                    return name.StartsWith(WEB.U(236602));
                }
            }

            public Guid WidgetId
            {
                get
                {
                    return this.widgetId;
                }
                set
                {
                    this.widgetId = value;
                }
            }

            public Guid DataTypeId
            {
                get
                {
                    return this.dataTypeId;
                }
                set
                {
                    this.dataTypeId = value;
                }
            }

            public WidgetDataType DataType
            {
                get
                {
                    return this.dataType;
                }
                set
                {
                    this.dataType = value;
                }
            }

            /// <summary>
            /// Same rule as IsUserVisible: system properties are never editable, and other
            /// properties are editable when visible.
            /// </summary>
            public bool CanEdit
            {
                get
                {
                    if (this.IsSystem)
                    {
                        return false;
                    }
                    return this.IsVisible;
                }
            }

            public bool IsUserVisible
            {
                get
                {
                    if (this.IsSystem)
                    {
                        return false;
                    }
                    return this.IsVisible;
                }
            }
        }

        [PNU(AllMembers = true)]
        [DebuggerDisplay("[{Id}]{Name} {SqlType}")]
        internal sealed class WidgetDataType
        {
            private Guid id;
            private string name;
            private int? index;
            private int maxLength;
            private string sqlType;
            private List<DataTypeItem> items;
            private WidgetCatalog.EditorKind editorType;

            public WidgetDataType()
            {
            }

            public Guid Id
            {
                get
                {
                    return this.id;
                }
                set
                {
                    this.id = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            public int? Index
            {
                get
                {
                    return this.index;
                }
                set
                {
                    this.index = value;
                }
            }

            public int MaxLength
            {
                get
                {
                    return this.maxLength;
                }
                set
                {
                    this.maxLength = value;
                }
            }

            public string SqlType
            {
                get
                {
                    return this.sqlType;
                }
                set
                {
                    this.sqlType = value;
                }
            }

            /// <summary>
            /// Null until Load assigns a list, possibly empty, filtered by DataTypeId and sorted by
            /// Order.
            /// </summary>
            public List<DataTypeItem> Items
            {
                get
                {
                    return this.items;
                }
                set
                {
                    this.items = value;
                }
            }

            public WidgetCatalog.EditorKind EditorType
            {
                get
                {
                    return this.editorType;
                }
                set
                {
                    this.editorType = value;
                }
            }
        }

        [PNU(AllMembers = true)]
        [DebuggerDisplay("[{Id}]{Name}")]
        internal sealed partial class DataTypeItem
        {
            private string caption;
            private Guid id;
            private Guid dataTypeId;
            private string name;
            private int value;
            private int order;
            private bool isVisible;
            private string imageId;
            private string imageSmallId;

            public DataTypeItem()
            {
            }

            public Guid Id
            {
                get
                {
                    return this.id;
                }
                set
                {
                    this.id = value;
                }
            }

            public Guid DataTypeId
            {
                get
                {
                    return this.dataTypeId;
                }
                set
                {
                    this.dataTypeId = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            public string Caption
            {
                get
                {
                    string caption = this.caption;
                    if (this.caption == null)
                    {
                        caption = this.Name != null ? this.Name : string.Empty;
                    }
                    return caption;
                }
                set
                {
                    this.caption = value;
                }
            }

            public int Value
            {
                get
                {
                    return this.value;
                }
                set
                {
                    this.value = value;
                }
            }

            public int Order
            {
                get
                {
                    return this.order;
                }
                set
                {
                    this.order = value;
                }
            }

            public bool IsVisible
            {
                get
                {
                    return this.isVisible;
                }
                set
                {
                    this.isVisible = value;
                }
            }

            public string ImageId
            {
                get
                {
                    return this.imageId;
                }
                set
                {
                    this.imageId = value;
                }
            }

            public string ImageSmallId
            {
                get
                {
                    return this.imageSmallId;
                }
                set
                {
                    this.imageSmallId = value;
                }
            }
        }

        /// <summary>
        /// Holds one application item so that the two predicates used in Load can compare settings
        /// with that item and write them into it.
        /// </summary>
        private sealed class SettingsApplier
        {
            public Pelvedor.ApplicationItem Item;

            public SettingsApplier()
            {
            }

            public bool BelongsToItem(MCU setting)
            {
                return setting.ApplicationItemId == this.Item.Id;
            }

            /// <summary>
            /// Overwrites any earlier value under the same key, so when an item has several
            /// settings with one key, the last one in table order wins.
            /// </summary>
            public bool Apply(MCU setting)
            {
                this.Item[setting.Key] = setting.Value;
                return true;
            }
        }

        /// <summary>
        /// Holds the data type being filled, so that Matches selects items by its Id.
        /// </summary>
        private sealed class ItemFilter
        {
            public WidgetDataType DataType;

            public ItemFilter()
            {
            }

            public bool Matches(DataTypeItem item)
            {
                return item.DataTypeId == this.DataType.Id;
            }
        }

        /// <summary>
        /// Holds the property being linked, so that Matches finds the data type whose Id equals the
        /// property's DataTypeId.
        /// </summary>
        private sealed class DataTypeFinder
        {
            public WidgetProperty Property;

            public DataTypeFinder()
            {
            }

            public bool Matches(WidgetDataType dataType)
            {
                return dataType.Id == this.Property.DataTypeId;
            }
        }

        /// <summary>
        /// Holds the widget being filled, so that Matches selects properties whose WidgetId equals
        /// its Id.
        /// </summary>
        private sealed class PropertyFilter
        {
            public Widget Owner;

            public PropertyFilter()
            {
            }

            public bool Matches(WidgetProperty property)
            {
                return property.WidgetId == this.Owner.Id;
            }
        }

        /// <summary>
        /// None is the first member, so an unset EditorType field defaults to None. In this code
        /// only List changes behavior, through DefaultValue.
        /// </summary>
        public enum EditorKind
        {
            None,
            Text,
            Number,
            List,
            Boolean,
            Color,
            Image,
            Date,
            Time,
            Url,
            Email,
            Phone,
            Html,
            Location
        }
    }
}
