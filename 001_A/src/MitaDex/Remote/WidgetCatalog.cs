/*
 * Builds an in-memory catalog of widget definitions from a DataSet, then uses it to list menu
 * choices and to create new GPL items. Load must run first. It reads the widget, property, data
 * type and data type item tables, plus an optional pair of application item tables, and links
 * these objects by id. It then stores the widgets in a name dictionary that ignores case. The name
 * indexer, MenuOptions and CreateItem all read that dictionary, and CreateItem copies a widget's
 * required or already set property values into the new item. The nested WidgetProperty objects are
 * shared by every item made from the same widget, so a value cached on one of them persists
 * between calls.
 */
using A;
namespace Mitadex.Remote
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;

    internal sealed class WidgetCatalog
    {
        /// <summary>
        /// Null until Load runs. Keyed by Widget.Name with StringComparer.OrdinalIgnoreCase, so
        /// names that differ only in case find the same entry.
        /// </summary>
        private Dictionary<string, Widget> widgets;
        /// <summary>
        /// Application items keyed by what BN.aen returns for their OJK.N(66277) field. Load
        /// replaces this with a new dictionary on every call, and it stays empty when the DataSet
        /// lacks the application item table. Only AddItem adds to it.
        /// </summary>
        internal Dictionary<int, GPL> ItemsByNumber;

        public WidgetCatalog()
        {
        }

        internal Dictionary<string, Widget> Widgets
        {
            get
            {
                return this.widgets;
            }
        }

        /// <summary>
        /// Returns the shared Widget.Unknown instead of throwing when the name is absent. The match
        /// ignores case because of the dictionary comparer. Load must have run first, since the
        /// dictionary is null before that.
        /// </summary>
        internal Widget this[string name]
        {
            get
            {
                if (!this.widgets.ContainsKey(name))
                {
                    return Widget.Unknown;
                }
                return this.widgets[name];
            }
        }

        /// <summary>
        /// Wires the loaded objects together by id: data types get their items, properties get
        /// their data type, and widgets get their properties. A second call replaces both
        /// dictionaries rather than merging into them.
        /// </summary>
        public void Load(DataSet data)
        {
            List<Widget> widgetList = AN.D<Widget>(data.Tables[OJK.N(88547)], null);
            List<WidgetProperty> propertyList = AN.D<WidgetProperty>(data.Tables[OJK.N(88560)], null);
            List<WidgetDataType> dataTypeList = AN.D<WidgetDataType>(data.Tables[OJK.N(88597)], null);
            List<DataTypeItem> itemList = AN.D<DataTypeItem>(data.Tables[OJK.N(88614)], null);
            // The application item table is optional. When it is present, the table at
            // OJK.N(10895) is read as well, with no separate check of its own.
            if (data.Tables.Contains(OJK.N(88639)))
            {
                List<GPL> applicationItems = AN.D<GPL>(data.Tables[OJK.N(88639)], null);
                List<TFN> values = AN.D<TFN>(data.Tables[OJK.N(10895)], null);
                foreach (GPL applicationItem in applicationItems)
                {
                    // All is used only to visit every matching value. Its predicate always returns
                    // true, so enumeration never stops early, and each value's Key and Value are
                    // written through the item's indexer. The whole values list is scanned once
                    // per item.
                    values.Where(value => value.ApplicationItemId == applicationItem.Id).All(value =>
                    {
                        applicationItem[value.Key] = value.Value;
                        return true;
                    });
                }
                // Items whose number is zero are dropped before indexing. AddItem keys on the same
                // expression, so nothing is stored under key 0.
                applicationItems.RemoveAll(applicationItem => BN.aen(applicationItem[OJK.N(66277)]) == 0);
                this.ItemsByNumber = new Dictionary<int, GPL>();
                // Items are added in list order, so when two share a number the earlier one is
                // kept.
                applicationItems.ForEach(new Action<GPL>(this.AddItem));
            }
            else
            {
                this.ItemsByNumber = new Dictionary<int, GPL>();
            }
            foreach (WidgetDataType dataType in dataTypeList)
            {
                // Each data type gets its own list of matching items sorted by Order, and a type
                // with no items gets an empty list rather than null. CurrentValue relies on this
                // order to take the first item as the default.
                dataType.Items = itemList.Where(item => item.DataTypeId == dataType.Id).OrderBy(item => item.Order).ToList();
            }
            foreach (WidgetProperty property in propertyList)
            {
                // FirstOrDefault leaves DataType null when no id matches. If ids repeat, the first
                // data type in table order wins.
                property.DataType = dataTypeList.FirstOrDefault(dataType => dataType.Id == property.DataTypeId);
            }
            foreach (Widget widget in widgetList)
            {
                // Properties are sorted by Order, and a widget with none gets an empty list. A
                // property whose WidgetId matches no widget is attached nowhere.
                widget.Properties = propertyList.Where(property => property.WidgetId == widget.Id).OrderBy(property => property.Order).ToList();
            }
            // ToDictionary throws ArgumentException when two widgets share a name, including names
            // that differ only in case, because the comparer treats them as one key.
            this.widgets = widgetList.ToDictionary(widget => widget.Name, widget => widget, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null, not an empty list, before Load. Keeps widgets that are user visible, not
        /// obsolete and without a parent, sorted by Order and then Name. For example, (Order 1,
        /// "b"), (1, "a") and (0, "c") come out as c, a, b. A new list is built on each read.
        /// </summary>
        public List<WidgetCatalog.WidgetOption> MenuOptions
        {
            get
            {
                if (this.widgets == null)
                {
                    return null;
                }
                return Enumerable.ToList(Enumerable.Select(Enumerable.ThenBy(Enumerable.OrderBy(Enumerable.Where(this.widgets.Values, delegate (Widget widget) {
                    return widget.IsUserVisible && !widget.IsObsolete && !widget.HasParent;
                }), delegate (Widget widget) {
                    return widget.Order;
                }), delegate (Widget widget) {
                    return widget.Name;
                }), delegate (Widget widget) {
                    WidgetCatalog.WidgetOption option = new WidgetCatalog.WidgetOption();
                    // DisplayLabel already falls back to Name when the label is null. A label that
                    // is only whitespace is not null, though, so this test swaps it for Name as
                    // well: a label " " on widget "Grid" shows "Grid".
                    option.Display = !string.IsNullOrWhiteSpace(widget.DisplayLabel) ? widget.DisplayLabel : widget.Name;
                    option.Name = widget.Name;
                    return option;
                }));
            }
        }

        /// <summary>
        /// Precondition: widgetName must be in the catalog. Unlike the name indexer, the dictionary
        /// indexer throws KeyNotFoundException instead of returning Widget.Unknown. The lookup
        /// ignores case, but the item stores the widget's own spelling of Name.
        /// </summary>
        public GPL CreateItem(string caption, string widgetName, Guid? parentId)
        {
            Widget widget = this.widgets[widgetName];
            GPL gpl = new GPL();
            gpl.Id = Guid.NewGuid();
            // A null caption falls back to DisplayLabel, which never returns null, so Caption
            // always ends up a string here.
            gpl.Caption = caption ?? widget.DisplayLabel;
            gpl.Widget = widget.Name;
            gpl.ParentID = parentId;
            gpl.IsClientOnly = false;
            // Parent is resolved through UBL.MitaDex.QN.OT only when a parent id is given, and
            // stays null otherwise.
            gpl.Parent = parentId.HasValue ? UBL.MitaDex.QN.OT(parentId.Value) : null;
            gpl.Image = widget.ImageId;
            gpl.WidgetId = widget.Id.ToString();
            GPL gpl2 = gpl;
            if (UBL.MitaDex.QN != null)
            {
                Guid empty = Guid.Empty;
                // A null ImageId becomes an empty string so TryParse simply fails. An id that
                // parses to Guid.Empty is skipped as well. Each qualifying call appends a new RTN,
                // even when the same Guid was added before.
                if (Guid.TryParse(gpl2.Image ?? string.Empty, out empty) && (Guid.Empty != empty))
                {
                    if (UBL.MitaDex.QN.PelveDorImages == null)
                    {
                        // The list is created on first use, so earlier code may leave it null.
                        UBL.MitaDex.QN.PelveDorImages = new List<RTN>();
                    }
                    UBL.MitaDex.QN.PelveDorImages.Add(new RTN { Id = empty, CanChangeColor = true });
                }
            }
            // Copies each non-internal property that is required or already holds a value. Reading
            // CurrentValue on a required Selection property with no value stores the first item's
            // Value in the shared WidgetProperty. After that, HasValue is true for that property
            // in later calls and for other items of the same widget.
            foreach (WidgetCatalog.WidgetProperty property in Enumerable.Where(widget.Properties, property => (property.IsRequired || property.HasValue) && !property.IsInternal))
            {
                gpl2[property.Name] = property.CurrentValue;
            }
            return gpl2;
        }

        /// <summary>
        /// Keeps the first item for each key. A later item with the same key is not stored; instead
        /// its key, its own caption and the stored item's caption are passed to YK.U, in that
        /// order.
        /// </summary>
        private void AddItem(GPL item)
        {
            int key = BN.aen(item[OJK.N(66277)]);
            if (!this.ItemsByNumber.ContainsKey(key))
            {
                this.ItemsByNumber.Add(key, item);
            }
            else
            {
                YK.U(OJK.N(88660), new object[] { key, item.Caption, this.ItemsByNumber[key].Caption });
            }
        }

        /// <summary>
        /// Pair handed out by MenuOptions. Name is the key for the catalog indexer and CreateItem,
        /// and Display is the text meant for showing.
        /// </summary>
        internal sealed class WidgetOption
        {
            private string display;
            private string name;

            public WidgetOption()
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
            /// Returns Display so that anything formatting the option through ToString shows the
            /// label rather than the type name.
            /// </summary>
            public override string ToString()
            {
                return this.Display;
            }
        }

        /// <summary>
        /// A widget definition read by Load, whose Properties list Load replaces with the widget's
        /// own properties sorted by Order.
        /// </summary>
        [DK(AllMembers=true), DebuggerDisplay("[{Id}]{Name}")]
        internal sealed class Widget
        {
            private Guid id;
            private string imageId;
            private string name;
            private string displayLabel;
            private string description;
            private bool isSystem;
            private bool isVisible;
            private bool isMenu;
            private bool isObsolete;
            private int order;
            private Guid? parentId;
            /// <summary>
            /// Starts as an empty list, so a widget that Load never touched, such as Unknown, can
            /// still be enumerated safely by the indexers and HasRequiredValues.
            /// </summary>
            public List<WidgetCatalog.WidgetProperty> Properties = new List<WidgetCatalog.WidgetProperty>();

            public Widget()
            {
            }

            /// <summary>
            /// Shared fallback returned by the catalog indexer for unknown names, with Id set to
            /// Guid.Empty. IsSystem being true makes IsUserVisible false. Because it is one static
            /// instance, any change to its fields or Properties list is seen by every caller that
            /// receives it.
            /// </summary>
            internal static Widget Unknown = new Widget { 
                Id = Guid.Empty,
                Name = OJK.N(563252),
                IsSystem = true,
                IsMenu = false
            };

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

            public string DisplayLabel
            {
                get
                {
                    // Falls back to Name when no label is set, and to an empty string when both
                    // are null, so it never returns null. An empty-string label is kept as is,
                    // because only null triggers the fallback.
                    return ((this.displayLabel != null) ? this.displayLabel : this.Name) ?? string.Empty;
                }
                set
                {
                    this.displayLabel = value;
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
            /// Visible and without a parent. This is looser than the MenuOptions filter, which also
            /// excludes system and obsolete widgets.
            /// </summary>
            public bool IsRootVisible
            {
                get
                {
                    return (this.IsVisible && !this.ParentId.HasValue);
                }
            }

            /// <summary>
            /// A system widget counts as hidden even when IsVisible is set.
            /// </summary>
            public bool IsUserVisible
            {
                get
                {
                    return (!this.IsSystem && this.IsVisible);
                }
            }

            /// <summary>
            /// Position in Properties, which Load sorts by Order. An index outside the list throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public WidgetCatalog.WidgetProperty this[int index]
            {
                get
                {
                    return this.Properties[index];
                }
            }

            public WidgetCatalog.WidgetProperty this[string name]
            {
                get
                {
                    // Case-insensitive name match that skips internal properties and returns null
                    // when nothing matches. When names repeat, the first one in Order wins.
                    return Enumerable.FirstOrDefault(this.Properties, property => property.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && !property.IsInternal);
                }
            }

            /// <summary>
            /// With includeInternal true, the default, internal properties count too. Passing false
            /// delegates to the string indexer, which ignores them.
            /// </summary>
            public bool HasProperty(string name, bool includeInternal = true)
            {
                WidgetCatalog.WidgetProperty property = !includeInternal ? this[name] : Enumerable.FirstOrDefault(this.Properties, candidate => candidate.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                return (property != null);
            }

            public List<Widget> Children
            {
                get
                {
                    // Scans YXL.D.D.Widgets and keeps the widgets whose ParentId equals this Id.
                    // The result follows that dictionary's enumeration order with no sorting, and
                    // it is rebuilt on each read.
                    return Enumerable.ToList(Enumerable.Select(Enumerable.Where(YXL.D.D.Widgets, new Func<KeyValuePair<string, Widget>, bool>(this.IsChild)), pair => pair.Value));
                }
            }

            /// <summary>
            /// Returns false at the first required, non-internal property whose value in the item
            /// is null or empty. A widget with no required properties always passes, and required
            /// internal properties are never checked.
            /// </summary>
            public bool HasRequiredValues(GPL item)
            {
                foreach (WidgetCatalog.WidgetProperty property in this.Properties)
                {
                    if ((property.IsRequired && !property.IsInternal) && string.IsNullOrEmpty(item[property.Name]))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// A widget without a ParentId is never a child. Parent ids are compared by Guid value.
            /// </summary>
            private bool IsChild(KeyValuePair<string, Widget> pair)
            {
                Guid? childParentId = pair.Value.ParentId;
                return (childParentId.HasValue && (childParentId.Value == this.Id));
            }
        }

        /// <summary>
        /// One property definition of a widget, linked by WidgetId and DataTypeId, with DataType
        /// set by Load. Instances belong to the catalog and are reused by every CreateItem call for
        /// that widget.
        /// </summary>
        [DK(AllMembers=true), DebuggerDisplay("[{Id}]{Name} {DataType.Name}")]
        internal sealed class WidgetProperty
        {
            private Guid id;
            private int order;
            private string name;
            private string displayName;
            /// <summary>
            /// Default or current value. Null means unset, which is what HasValue reports.
            /// </summary>
            private string value;
            private bool isSystem;
            private bool isVisible;
            private bool isRequired;
            private Guid widgetId;
            private Guid dataTypeId;
            private WidgetCatalog.WidgetDataType dataType;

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
            /// When the value is null and the data type's editor is Selection, fills in the first
            /// item's Value and keeps it. For example, items with (Order 1, Value 7) and (Order 2,
            /// Value 5) yield "7". Other editor kinds, a null DataType or an empty Items list leave
            /// the value null.
            /// </summary>
            public string CurrentValue
            {
                get
                {
                    if ((this.value == null) && (this.DataType?.EditorType == WidgetCatalog.EditorKind.Selection))
                    {
                        WidgetCatalog.DataTypeItem item = Enumerable.FirstOrDefault(this.DataType.Items);
                        if (item != null)
                        {
                            this.value = item.Value.ToString();
                        }
                    }
                    return this.value;
                }
                set
                {
                    this.value = value;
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
            /// Checks only the stored field, so a Selection default counts only after CurrentValue
            /// has been read once.
            /// </summary>
            public bool HasValue
            {
                get
                {
                    return (this.value != null);
                }
            }

            /// <summary>
            /// True when the name starts with the prefix given by OJK.N(563271). A null Name is
            /// treated as an empty string instead of throwing. Internal properties are skipped by
            /// the string indexer, CreateItem and HasRequiredValues.
            /// </summary>
            public bool IsInternal
            {
                get
                {
                    return (((this.Name != null) ? this.Name : string.Empty).StartsWith(OJK.N(563271)));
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

            public WidgetCatalog.WidgetDataType DataType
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
            /// True for a property that is visible and not system. IsShown applies the identical
            /// test.
            /// </summary>
            public bool IsEditable
            {
                get
                {
                    return (!this.IsSystem && this.IsVisible);
                }
            }

            public bool IsShown
            {
                get
                {
                    return (!this.IsSystem && this.IsVisible);
                }
            }
        }

        /// <summary>
        /// The type of a property value. Items holds the choices read by CurrentValue for Selection
        /// editors, and Load assigns each loaded type a list sorted by Order.
        /// </summary>
        [DK(AllMembers=true), DebuggerDisplay("[{Id}]{Name} {SqlType}")]
        internal sealed class WidgetDataType
        {
            private Guid id;
            private string name;
            private int? index;
            private int maxLength;
            private string sqlType;
            private List<WidgetCatalog.DataTypeItem> items;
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

            public List<WidgetCatalog.DataTypeItem> Items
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

        /// <summary>
        /// One choice within a data type, linked by DataTypeId. Its integer Value is what
        /// CurrentValue turns into text when supplying a default.
        /// </summary>
        [DK(AllMembers=true), DebuggerDisplay("[{Id}]{Name}")]
        internal sealed class DataTypeItem
        {
            private Guid id;
            private Guid dataTypeId;
            private string name;
            private string displayLabel;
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

            public string DisplayLabel
            {
                get
                {
                    // Same fallback as Widget.DisplayLabel: the label, else Name, else an empty
                    // string.
                    return ((this.displayLabel != null) ? this.displayLabel : this.Name) ?? string.Empty;
                }
                set
                {
                    this.displayLabel = value;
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
        /// Editor choice of a data type. Selection, the fourth member with value 3, is the only
        /// member this catalog tests, in CurrentValue.
        /// </summary>
        public enum EditorKind
        {
            Editor0,
            Editor1,
            Editor2,
            Selection,
            Editor4,
            Editor5,
            Editor6,
            Editor7,
            Editor8,
            Editor9,
            Editor10,
            Editor11,
            Editor12,
            Editor13
        }
    }
}
