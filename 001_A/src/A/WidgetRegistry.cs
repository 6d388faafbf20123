/*
 * Builds an in-memory catalog of widget definitions from a DataSet and creates new MOY items from
 * it. Load reads widget, property, data-type and data-type-item tables into lists, links them by
 * Id, and indexes widgets by name without regard to case. An optional item table has its key/value
 * rows merged in and is indexed by a number read from each item. The indexer, AvailableWidgets and
 * CreateItem all read the widgets dictionary, which stays null until Load has run, so Load must be
 * called first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Diagnostics;
namespace A
{
    /// <summary>
    /// Holds two lookups that Load fills. The nested classes are plain records linked into a tree:
    /// widget, then properties, then data type, then data-type items.
    /// </summary>
    internal sealed class WidgetRegistry
    {
        /// <summary>
        /// Keyed by widget Name with OrdinalIgnoreCase, so "Panel" and "panel" find the same
        /// definition. It is null before Load, and each Load replaces it wholesale.
        /// </summary>
        private Dictionary<string, WidgetRegistry.WidgetDefinition> widgets;
        /// <summary>
        /// Keyed by the int that LRR.jug yields for each item's number field. Items whose number is
        /// zero are never stored, and for a repeated number the first item loaded is kept.
        /// </summary>
        internal Dictionary<int, MOY> itemsByNumber;
        internal Dictionary<string, WidgetRegistry.WidgetDefinition> Widgets => widgets;

        /// <summary>
        /// Unknown names yield the shared static Fallback instance instead of throwing. Every
        /// caller gets that same object, so changes made to it are seen by all of them. A null name
        /// throws ArgumentNullException from ContainsKey.
        /// </summary>
        internal WidgetRegistry.WidgetDefinition this[string name] => widgets.ContainsKey(name) ? widgets[name] : WidgetRegistry.WidgetDefinition.Fallback;

        /// <summary>
        /// Load replaces itemsByNumber before it builds widgets. If building the widget dictionary
        /// throws, the new items stay in place while widgets keeps its previous value.
        /// </summary>
        public void Load(DataSet dataSet)
        {
            var widgetList = JCR.C<WidgetDefinition>(dataSet.Tables[PQN.C(230200)], null);
            var properties = JCR.C<WidgetPropertyDefinition>(dataSet.Tables[PQN.C(230213)], null);
            var dataTypes = JCR.C<DataTypeDefinition>(dataSet.Tables[PQN.C(230250)], null);
            var dataTypeItems = JCR.C<DataTypeItem>(dataSet.Tables[PQN.C(230267)], null);
            // The item table is optional. When it is absent, itemsByNumber is still set to an
            // empty dictionary so lookups never hit null.
            if (dataSet.Tables.Contains(PQN.C(230292)))
            {
                var items = JCR.C<MOY>(dataSet.Tables[PQN.C(230292)], null);
                var values = JCR.C<CZY>(dataSet.Tables[PQN.C(230161)], null);
                foreach (var item in items)
                {
                    // The lambda passed to All always returns true, so All never stops early and
                    // visits every matching row; the assignment is the only effect. For example,
                    // item X with two value rows whose ApplicationItemId is X gets both keys set.
                    // Each item scans the whole value list, so the cost is items × values
                    // comparisons.
                    values.Where(value => value.ApplicationItemId == item.Id).All(value =>
                    {
                        item[value.Key] = value.Value;
                        return true;
                    });
                }
                // Removal runs after the merge, so a number supplied only through the value rows
                // is already present when the zero test is made.
                items.RemoveAll(candidate => LRR.jug(candidate[PQN.C(142663)]) == 0);
                itemsByNumber = new Dictionary<int, MOY>();
                items.ForEach(delegate (MOY entry)
        {
            // A duplicate number does not replace the stored entry. Instead, the number and both
            // captions are passed to WLR.Y and the later entry is dropped.
            int number = LRR.jug(entry[PQN.C(142663)]);
            if (!this.itemsByNumber.ContainsKey(number))
            {
                this.itemsByNumber.Add(number, entry);
                return;
            }
            WLR.Y(PQN.C(230313), new object[]{number, entry.Caption, this.itemsByNumber[number].Caption});
        });
            }
            else
            {
                itemsByNumber = new Dictionary<int, MOY>();
            }
            // Linking runs bottom-up: items go into data types, data types onto properties, then
            // properties onto widgets. An item whose DataTypeId matches no type is left out
            // silently. OrderBy is stable, so entries with equal Order keep their table order.
            foreach (var dataType in dataTypes)
            {
                dataType.Items = dataTypeItems.Where(typeItem => typeItem.DataTypeId == dataType.Id).OrderBy((DataTypeItem R) => R.Order).ToList<DataTypeItem>();
            }
            foreach (var property in properties)
            {
                // If no data type matches, DataType stays null; InitialValue tolerates this
                // through its null-conditional check. If two data types share an Id, the first one
                // wins.
                property.DataType = dataTypes.FirstOrDefault(dataType => dataType.Id == property.DataTypeId);
            }
            foreach (var widget in widgetList)
            {
                // Each widget gets a new list that replaces its initial empty one. A widget with
                // no matching properties ends up with an empty list, not null.
                widget.Properties = properties.Where(property => property.WidgetId == widget.Id).OrderBy((WidgetPropertyDefinition R) => R.Order).ToList<WidgetPropertyDefinition>();
            }
            // ToDictionary throws if two widgets have names equal under OrdinalIgnoreCase, or if a
            // name is null.
            widgets = widgetList.ToDictionary<WidgetDefinition, string, WidgetDefinition>((WidgetDefinition ab) => ab.Name, (WidgetDefinition R) => R, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null before Load, because the null-conditional short-circuits the whole chain. A
        /// widget is listed only if it is not system, is visible, is not obsolete and has no
        /// ParentId. Results are sorted by Order, then by Name, and a new list is built on every
        /// read.
        /// </summary>
        public List<WidgetRegistry.WidgetListEntry> AvailableWidgets => widgets?.Values.Where((WidgetDefinition w) => w.IsSelectable && !w.IsObsolete && !w.IsChild).OrderBy((WidgetDefinition w) => w.Order).ThenBy((WidgetDefinition w) => w.Name).Select<WidgetDefinition, WidgetListEntry>(delegate (WidgetDefinition w)
    {
        WidgetRegistry.WidgetListEntry entry = new WidgetRegistry.WidgetListEntry();
        // The whitespace test also rejects captions such as "   ", which then fall back to Name.
        // DisplayCaption itself already falls back to Name or empty when no caption is set.
        entry.Display = ((!string.IsNullOrWhiteSpace(w.DisplayCaption)) ? w.DisplayCaption : w.Name);
        entry.Name = w.Name;
        return entry;
    }).ToList<WidgetListEntry>();

        /// <summary>
        /// Unlike the registry indexer, this looks the widget up directly, so an unknown widgetName
        /// throws KeyNotFoundException instead of using Fallback. A null caption takes the widget's
        /// DisplayCaption. Parent is resolved through VGR.MitaDex.C.Q only when parentId has a
        /// value.
        /// </summary>
        public MOY CreateItem(string caption, string widgetName, Guid? parentId)
        {
            var widget = widgets[widgetName];
            var item = new MOY
            {
                Id = Guid.NewGuid(),
                Caption = (caption ?? widget.DisplayCaption),
                Widget = widget.Name,
                ParentID = parentId,
                IsClientOnly = false,
                Parent = (parentId.HasValue ? VGR.MitaDex.C.Q(parentId.Value) : null),
                Image = widget.ImageId,
                WidgetId = widget.Id.ToString()
            };
            // Image registration happens only when VGR.MitaDex.C exists and ImageId parses as a
            // non-empty Guid. Any other ImageId is kept on the item but not registered.
            if (VGR.MitaDex.C != null)
            {
                // Null ImageId is turned into an empty string, which TryParse rejects, so widgets
                // without an image add nothing here.
                var guid = Guid.Empty;
                if (Guid.TryParse(item.Image ?? string.Empty, out guid) && Guid.Empty != guid)
                {
                    // The image list is created on first use and then added to. The same image
                    // Guid is added once per created item.
                    if (VGR.MitaDex.C.PelveDorImages == null)
                    {
                        VGR.MitaDex.C.PelveDorImages = new List<CCR>();
                    }
                    VGR.MitaDex.C.PelveDorImages.Add(new CCR
                    {
                        Id = guid,
                        CanChangeColor = true
                    });
                }
            }
            // Seeds required properties and properties with a stored initial value; properties
            // whose name marks them internal are skipped. HasInitialValue reads the raw field,
            // while the InitialValue getter may fill that field from a List data type's first
            // item. For example, a required List property whose first item has Value 3 gets "3".
            // Once any code has read InitialValue, HasInitialValue becomes true, and a later call
            // also seeds a non-required List property.
            using (var enumerator = widget.Properties.Where((WidgetPropertyDefinition p) => (p.IsRequired || p.HasInitialValue) && !p.IsInternal).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var property = enumerator.Current;
                    item[property.Name] = property.InitialValue;
                }
            }
            return item;
        }

        /// <summary>
        /// Pairs a widget's key (Name) with the text to show (Display). ToString returns Display,
        /// so anything that formats the entry as a string shows the caption, while Name can be fed
        /// back into the registry indexer.
        /// </summary>
        internal sealed class WidgetListEntry
        {
            private string display;
            private string name;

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
                    return name;
                }

                set
                {
                    name = value;
                }
            }

            public override string ToString()
            {
                return Display;
            }
        }

        /// <summary>
        /// Describes one widget type. Load fills Properties with its property definitions in Order
        /// sequence; the flags decide whether the widget is offered in AvailableWidgets.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name}")]
        [SCY(AllMembers = true)]
        internal sealed class WidgetDefinition
        {
            private string displayCaption;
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

            /// <summary>
            /// Starts as an empty list so a definition never has null Properties. For loaded
            /// widgets, Load replaces it.
            /// </summary>
            public List<WidgetRegistry.WidgetPropertyDefinition> Properties = new List<WidgetRegistry.WidgetPropertyDefinition>();
            /// <summary>
            /// A mutable static shared by every lookup that misses. With IsSystem set it is never
            /// selectable, and it has no properties, so CreateItem seeds nothing from it.
            /// </summary>
            internal static WidgetDefinition Fallback = new WidgetRegistry.WidgetDefinition
            {
                Id = Guid.Empty,
                Name = PQN.C(230406),
                IsSystem = true,
                IsMenu = false
            };

            public Guid Id
            {
                get
                {
                    return id;
                }

                set
                {
                    id = value;
                }
            }

            public string ImageId
            {
                get
                {
                    return imageId;
                }

                set
                {
                    imageId = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }

                set
                {
                    name = value;
                }
            }

            public string DisplayCaption
            {
                get
                {
                    // Never returns null: it falls back to Name, then to the empty string.
                    return displayCaption ?? (Name ?? string.Empty);
                }

                set
                {
                    displayCaption = value;
                }
            }

            public string Description
            {
                get
                {
                    return description;
                }

                set
                {
                    description = value;
                }
            }

            public bool IsSystem
            {
                get
                {
                    return isSystem;
                }

                set
                {
                    isSystem = value;
                }
            }

            public bool IsVisible
            {
                get
                {
                    return isVisible;
                }

                set
                {
                    isVisible = value;
                }
            }

            public bool IsMenu
            {
                get
                {
                    return isMenu;
                }

                set
                {
                    isMenu = value;
                }
            }

            public bool IsObsolete
            {
                get
                {
                    return isObsolete;
                }

                set
                {
                    isObsolete = value;
                }
            }

            /// <summary>
            /// Child widgets are left out of AvailableWidgets and are reached through a parent's
            /// Children.
            /// </summary>
            public bool IsChild => ParentId.HasValue;

            /// <summary>
            /// Positional access into the Order-sorted list. An index out of range throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public WidgetRegistry.WidgetPropertyDefinition this[int index] => Properties[index];

            /// <summary>
            /// Name lookup is case-insensitive and skips internal properties, returning null when
            /// nothing matches.
            /// </summary>
            public WidgetRegistry.WidgetPropertyDefinition this[string propertyName] => Properties.FirstOrDefault((WidgetPropertyDefinition R) => R.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase) && !R.IsInternal);

            public int Order
            {
                get
                {
                    return order;
                }

                set
                {
                    order = value;
                }
            }

            public Guid? ParentId
            {
                get
                {
                    return parentId;
                }

                set
                {
                    parentId = value;
                }
            }

            /// <summary>
            /// By default internal properties count. With includeInternal false it uses the name
            /// indexer, so for an internal property HasProperty(name) is true but HasProperty(name,
            /// false) is false.
            /// </summary>
            public bool HasProperty(string propertyName, bool includeInternal = true) => (includeInternal ? Properties.FirstOrDefault((WidgetPropertyDefinition R) => R.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase)) : this[propertyName]) != null;

            /// <summary>
            /// Scans the Widgets of YQR.C.C rather than this definition's own data, and rebuilds
            /// the list on every read. Matches are widgets whose ParentId equals this Id.
            /// </summary>
            public List<WidgetRegistry.WidgetDefinition> Children => (from R in YQR.C.C.Widgets
                                       where R.Value.ParentId == Id
                                       select R.Value).ToList<WidgetDefinition>();

            public bool IsTopLevelVisible => IsVisible && !ParentId.HasValue;

            /// <summary>
            /// IsEditable and IsDisplayed on properties use the same test.
            /// </summary>
            public bool IsSelectable => !IsSystem && IsVisible;

            /// <summary>
            /// An item is complete when every required, non-internal property has a non-empty
            /// value. Optional and internal properties never fail the check, and a widget with no
            /// properties is always complete.
            /// </summary>
            public bool IsComplete(MOY item)
            {
                foreach (var property in Properties)
                {
                    if (property.IsRequired && !property.IsInternal)
                    {
                        if (string.IsNullOrEmpty(item[property.Name]))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// One property of a widget. Load sets WidgetId, DataTypeId and DataType, and Order sets
        /// its position in the widget's Properties list.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name} {DataType.Name}")]
        [SCY(AllMembers = true)]
        internal sealed class WidgetPropertyDefinition
        {
            private string initialValue;
            private Guid id;
            private int order;
            private string name;
            private string displayName;
            private bool isSystem;
            private bool isVisible;
            private bool isRequired;
            private Guid widgetId;
            private Guid dataTypeId;
            private WidgetRegistry.DataTypeDefinition dataType;
            public Guid Id
            {
                get
                {
                    return id;
                }

                set
                {
                    id = value;
                }
            }

            public int Order
            {
                get
                {
                    return order;
                }

                set
                {
                    order = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }

                set
                {
                    name = value;
                }
            }

            public string DisplayName
            {
                get
                {
                    return displayName;
                }

                set
                {
                    displayName = value;
                }
            }

            public string InitialValue
            {
                get
                {
                    // The initial value is derived lazily and only when none was stored and the
                    // data type uses the List editor. The result is cached in the field, so this
                    // runs at most once per instance unless the setter writes null again. An empty
                    // item list leaves the value null.
                    if (initialValue == null && DataType?.EditorType == WidgetRegistry.EditorKind.List)
                    {
                        DataTypeItem firstItem = DataType.Items.FirstOrDefault<DataTypeItem>();
                        if (firstItem != null)
                        {
                            // The item's int Value becomes the text value; for example, 3 becomes
                            // "3".
                            initialValue = firstItem.Value.ToString();
                        }
                    }
                    return initialValue;
                }

                set
                {
                    initialValue = value;
                }
            }

            public bool IsSystem
            {
                get
                {
                    return isSystem;
                }

                set
                {
                    isSystem = value;
                }
            }

            public bool IsVisible
            {
                get
                {
                    return isVisible;
                }

                set
                {
                    isVisible = value;
                }
            }

            public bool IsRequired
            {
                get
                {
                    return isRequired;
                }

                set
                {
                    isRequired = value;
                }
            }

            /// <summary>
            /// Checks the backing field, so a value the getter has not derived yet does not count.
            /// </summary>
            public bool HasInitialValue => initialValue != null;

            /// <summary>
            /// A null Name counts as empty and so is never internal. The one-argument StartsWith
            /// compares using the current culture.
            /// </summary>
            public bool IsInternal => (Name ?? string.Empty).StartsWith(PQN.C(230425));

            public bool IsEditable => !IsSystem && IsVisible;

            public bool IsDisplayed => !IsSystem && IsVisible;

            public Guid WidgetId
            {
                get
                {
                    return widgetId;
                }

                set
                {
                    widgetId = value;
                }
            }

            public Guid DataTypeId
            {
                get
                {
                    return dataTypeId;
                }

                set
                {
                    dataTypeId = value;
                }
            }

            public WidgetRegistry.DataTypeDefinition DataType
            {
                get
                {
                    return dataType;
                }

                set
                {
                    dataType = value;
                }
            }
        }

        /// <summary>
        /// Value type shared by properties through DataTypeId. Load fills Items sorted by Order,
        /// and an EditorType of List lets properties take their first item's Value as a default.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name} {SqlType}")]
        [SCY(AllMembers = true)]
        internal sealed class DataTypeDefinition
        {
            private Guid id;
            private string name;
            private int? index;
            private int maxLength;
            private string sqlType;
            private List<WidgetRegistry.DataTypeItem> items;
            private WidgetRegistry.EditorKind editorType;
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
                    return name;
                }

                set
                {
                    name = value;
                }
            }

            public int? Index
            {
                get
                {
                    return index;
                }

                set
                {
                    index = value;
                }
            }

            public int MaxLength
            {
                get
                {
                    return maxLength;
                }

                set
                {
                    maxLength = value;
                }
            }

            public string SqlType
            {
                get
                {
                    return sqlType;
                }

                set
                {
                    sqlType = value;
                }
            }

            public List<WidgetRegistry.DataTypeItem> Items
            {
                get
                {
                    return items;
                }

                set
                {
                    items = value;
                }
            }

            public WidgetRegistry.EditorKind EditorType
            {
                get
                {
                    return editorType;
                }

                set
                {
                    editorType = value;
                }
            }
        }

        /// <summary>
        /// One choice within a data type. Order sorts it inside its type, Value is the int stored
        /// as a property's derived initial value, and DisplayCaption falls back to Name.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name}")]
        [SCY(AllMembers = true)]
        internal sealed class DataTypeItem
        {
            private string displayCaption;
            private Guid id;
            private Guid dataTypeId;
            private string name;
            private int value;
            private int order;
            private bool isVisible;
            private string imageId;
            private string imageSmallId;
            public Guid Id
            {
                get
                {
                    return id;
                }

                set
                {
                    id = value;
                }
            }

            public Guid DataTypeId
            {
                get
                {
                    return dataTypeId;
                }

                set
                {
                    dataTypeId = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }

                set
                {
                    name = value;
                }
            }

            public string DisplayCaption
            {
                get
                {
                    return displayCaption ?? (Name ?? string.Empty);
                }

                set
                {
                    displayCaption = value;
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
                    return order;
                }

                set
                {
                    order = value;
                }
            }

            public bool IsVisible
            {
                get
                {
                    return isVisible;
                }

                set
                {
                    isVisible = value;
                }
            }

            public string ImageId
            {
                get
                {
                    return imageId;
                }

                set
                {
                    imageId = value;
                }
            }

            public string ImageSmallId
            {
                get
                {
                    return imageSmallId;
                }

                set
                {
                    imageSmallId = value;
                }
            }
        }

        /// <summary>
        /// Explicit numbers keep stored integer values tied to the same members. In this code only
        /// List changes behavior, through InitialValue.
        /// </summary>
        public enum EditorKind
        {
            Text = 0,
            TextArea = 1,
            Number = 2,
            List = 3,
            Boolean = 4,
            Date = 5,
            Time = 6,
            DateTime = 7,
            Image = 8,
            Color = 9,
            Url = 10,
            Email = 11,
            Phone = 12,
            Html = 13
        }
    }
}
