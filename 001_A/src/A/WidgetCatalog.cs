using System;
using System.Data;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace A
{
	internal sealed class WidgetCatalog
	{
		private Dictionary<string, Widget> widgets;

		internal Dictionary<int, VYT> ApplicationItems;

		internal Dictionary<string, Widget> Widgets { get { return widgets; } }

		internal Widget this[string name]
		{
			get
			{
				// Unknown names return the shared static Default instead of throwing. Every caller
				// gets the same object, so changes made to it are seen everywhere.
				if (!this.widgets.ContainsKey(name)) return Widget.Default;
				return this.widgets[name];
			}
		}

		public void Load(DataSet dataSet)
		{
			var widgetList = GC.N<Widget>(dataSet.Tables[PIF.C(89195)]);
			var attributes = GC.N<WidgetAttribute>(dataSet.Tables[PIF.C(89208)]);
			var dataTypes = GC.N<DataTypeDefinition>(dataSet.Tables[PIF.C(89245)]);
			var dataTypeItems = GC.N<DataTypeItem>(dataSet.Tables[PIF.C(89262)]);
			if (dataSet.Tables.Contains(PIF.C(89287)))
			{
				var items = GC.N<VYT>(dataSet.Tables[PIF.C(89287)]);
				var attributeValues = GC.N<ILC>(dataSet.Tables[PIF.C(10895)]);
				foreach (var item in items)
				{
					var current = item;
					// All() stops at the first false, so the lambda must return true for every
					// value to be copied onto the item. If a key repeats for the same item, the
					// last value read wins.
					attributeValues.Where(V => V.ApplicationItemId == current.Id).All(V => { current[V.Key] = V.Value; return true; });
				}
				// Items whose key converts to 0 are dropped before indexing, so 0 is never a key
				// in ApplicationItems.
				items.RemoveAll(V => MC.aen(V[PIF.C(65971)]) == 0);
				this.ApplicationItems = new Dictionary<int, VYT>();
				// AddItem keeps the first item for each key. Later duplicates are only reported
				// and are not stored.
				items.ForEach(this.AddItem);
			}
			else this.ApplicationItems = new Dictionary<int, VYT>();
			foreach (var dataType in dataTypes)
			{
				var current = dataType;
				// Choice lists are sorted by Order here. DefaultValue relies on the first entry
				// being the lowest Order.
				current.Items = dataTypeItems.Where(V => V.DataTypeId == current.Id).OrderBy(V => V.Order).ToList();
			}
			foreach (var attribute in attributes)
			{
				var current = attribute;
				// DataType stays null when no type matches DataTypeId.
				current.DataType = dataTypes.FirstOrDefault(V => V.Id == current.DataTypeId);
			}
			foreach (var widget in widgetList)
			{
				var current = widget;
				current.Attributes = attributes.Where(V => V.WidgetId == current.Id).OrderBy(V => V.Order).ToList();
			}
			// Widget names are matched ignoring case. Two names that differ only in case make
			// ToDictionary throw, and the catalogue is then not replaced.
			this.widgets = widgetList.ToDictionary(V => V.Name, R => R, StringComparer.OrdinalIgnoreCase);
		}

		public List<WidgetListItem> ListItems
		{
			get
			{
				// Returns null until Load has run.
				if (widgets == null) return null;
				// Only widgets a user can see, that are not obsolete and have no parent are
				// offered.
				IEnumerable<Widget> enumerable = widgets.Values.Where(V => V.IsUserVisible && !V.IsObsolete && !V.HasParent);
				var query =
					from V in enumerable
					orderby V.Order
					orderby V.Name
					select new WidgetListItem
					{
						// A blank DisplayName falls back to Name. The getter already turns null
						// into Name, so this also covers whitespace.
						Display = !string.IsNullOrWhiteSpace(V.DisplayName) ? V.DisplayName : V.Name,
						Name = V.Name
					};
				List<WidgetListItem> list = query.ToList();
				return list;
			}
		}

		public VYT CreateItem(string caption, string widgetName, Guid? parentId)
		{
			Widget widget;
			// Unlike the indexer, this throws KeyNotFoundException for an unknown name.
			widget = this.widgets[widgetName];
			VYT item = new VYT
			{
				Id = Guid.NewGuid(),
				Caption = caption ?? widget.DisplayName,
				Widget = widget.Name,
				ParentID = parentId,
				IsClientOnly = false,
				Parent = parentId.HasValue ? CST.MitaDex.BC.ED(parentId.Value) : null,
				Image = widget.ImageId,
				WidgetId = widget.Id.ToString()
			};
			// An image is registered only when BC exists and Image parses to a non-empty Guid. A
			// null Image becomes an empty string, which fails to parse.
			if (CST.MitaDex.BC != null)
			{
				Guid value = Guid.Empty;
				if (Guid.TryParse((item.Image ?? string.Empty), out value))
				{
					if (Guid.Empty != value)
					{
						if (CST.MitaDex.BC.PelveDorImages == null)
						{
							CST.MitaDex.BC.PelveDorImages = new List<ADC>();
						}
						CST.MitaDex.BC.PelveDorImages.Add(new ADC
						{
							Id = value,
							CanChangeColor = true
						});
					}
				}
			}
			// HasDefault only sees an explicitly set default. A required list attribute still gets
			// the value of its first choice through DefaultValue. Hidden attributes are never
			// pre-filled.
			foreach (var attribute in widget.Attributes.Where(V => (V.IsRequired || V.HasDefault) && !V.IsHidden))
			{
				item[attribute.Name] = attribute.DefaultValue;
			}
			return item;
		}

		private void AddItem(VYT item)
		{
			int key = MC.aen(item[PIF.C(65971)]);
			if (!this.ApplicationItems.ContainsKey(key))
			{
				this.ApplicationItems.Add(key, item);
				return;
			}
			// Reports the duplicate key along with both captions. The item already stored stays.
			XF.O(PIF.C(89308), key, item.Caption, this.ApplicationItems[key].Caption);
		}

		internal sealed class WidgetListItem
		{
			private string display;
			private string name;

			public string Display { get { return display; } set { display = value; } }
			public string Name { get { return name; } set { name = value; } }
			/// <summary>
			/// The display text is what list controls show for this entry.
			/// </summary>
			public override string ToString() { return Display; }
		}

		[UF(AllMembers = true), DebuggerDisplay("[{Id}]{Name}")]
		internal sealed class Widget
		{
			private Guid id;
			private string imageId;
			private string name;
			private string displayName;
			private string description;
			private bool isSystem;
			private bool isVisible;
			private bool isMenu;
			private bool isObsolete;
			private int order;
			private Guid? parentId;
			public List<WidgetAttribute> Attributes = new List<WidgetAttribute>();
			internal static Widget Default = new Widget() { Id = Guid.Empty, Name = PIF.C(564665), IsSystem = true, IsMenu = false };

			public Guid Id { get { return id; } set { id = value; } }
			public string ImageId { get { return imageId; } set { imageId = value; } }
			public string Name { get { return name; } set { name = value; } }
			/// <summary>
			/// Falls back from DisplayName to Name and then to an empty string, so it never returns
			/// null.
			/// </summary>
			public string DisplayName { get { return displayName ?? Name ?? string.Empty; } set { displayName = value; } }
			public string Description { get { return description; } set { description = value; } }
			public bool IsSystem { get { return isSystem; } set { isSystem = value; } }
			public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
			public bool IsMenu { get { return isMenu; } set { isMenu = value; } }
			public bool IsObsolete { get { return isObsolete; } set { isObsolete = value; } }
			public bool HasParent { get { return ParentId.HasValue; } }
			public int Order { get { return order; } set { order = value; } }
			public Guid? ParentId { get { return parentId; } set { parentId = value; } }
			/// <summary>
			/// A widget is top level only when it is visible and has no parent.
			/// </summary>
			public bool IsTopLevel { get { return IsVisible && !ParentId.HasValue; } }
			public bool IsUserVisible { get { return !IsSystem && IsVisible; } }

			public WidgetAttribute this[int index]
			{
				get
				{
					return Attributes[index];
				}
			}

			public WidgetAttribute this[string name]
			{
				get
				{
					// Hidden attributes are skipped here, so HasAttribute with includeHidden false
					// can miss a name that exists.
					return Attributes.FirstOrDefault(V => V.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && !V.IsHidden);
				}
			}

			public bool HasAttribute(string name, bool includeHidden = true)
			{
				return (!includeHidden ? this[name] : Attributes.FirstOrDefault(V => V.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) != null;
			}

			public List<Widget> Children
			{
				get
				{
					// Children are looked up in SKT.N.N's catalogue, not in this instance's
					// dictionary.
					var children = from entry in SKT.N.N.Widgets
								   where IsChild(entry)
								   select entry.Value;
					return children.ToList();
				}
			}

			public bool HasRequiredValues(VYT item)
			{
				foreach (var attribute in Attributes)
				{
					if (attribute.IsRequired)
					{
						if (!attribute.IsHidden)
						{
							// Null and empty both count as missing. Required attributes that are
							// hidden are not checked.
							if (string.IsNullOrEmpty(item[attribute.Name])) return false;
						}
					}
				}
				return true;
			}

			private bool IsChild(KeyValuePair<string, Widget> entry)
			{
				return entry.Value.ParentId == Id;
			}
		}

		[UF(AllMembers = true), DebuggerDisplay("[{Id}]{Name} {DataType.Name}")]
		internal sealed class WidgetAttribute
		{
			private Guid id;
			private int order;
			private string name;
			private string displayName;
			private string defaultValue;
			private bool isSystem;
			private bool isVisible;
			private bool isRequired;
			private Guid widgetId;
			private Guid dataTypeId;
			private DataTypeDefinition dataType;

			public Guid Id { get { return id; } set { id = value; } }
			public int Order { get { return order; } set { order = value; } }
			public string Name { get { return name; } set { name = value; } }
			public string DisplayName { get { return displayName; } set { displayName = value; } }
			public string DefaultValue
			{
				get
				{
					// Reading this property stores the first choice's value. After the first read,
					// HasDefault becomes true and later changes to the list are ignored.
					if (defaultValue == null)
					{
						if (DataType.EditorType == EditorKind.List)
						{
							DataTypeItem first = DataType.Items.FirstOrDefault();
							if (first != null)
							{
								defaultValue = first.Value.ToString();
							}
						}
					}
					return defaultValue;
				}
				set { defaultValue = value; }
			}
			public bool IsSystem { get { return isSystem; } set { isSystem = value; } }
			public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
			public bool IsRequired { get { return isRequired; } set { isRequired = value; } }
			public Guid WidgetId { get { return widgetId; } set { widgetId = value; } }
			public Guid DataTypeId { get { return dataTypeId; } set { dataTypeId = value; } }
			public DataTypeDefinition DataType { get { return dataType; } set { dataType = value; } }
			public bool HasDefault { get { return defaultValue != null; } }
			/// <summary>
			/// Attributes whose name starts with this prefix count as hidden. A null name is
			/// treated as not hidden.
			/// </summary>
			public bool IsHidden { get { return (Name ?? string.Empty).StartsWith(PIF.C(564684)); } }
			public bool IsEditable { get { return !IsSystem && IsVisible; } }
			public bool IsListed { get { return !IsSystem && IsVisible; } }
		}

		[UF(AllMembers = true), DebuggerDisplay("[{Id}]{Name} {SqlType}")]
		internal sealed class DataTypeDefinition
		{
			private Guid id;
			private string name;
			private Int32? index;
			private int maxLength;
			private string sqlType;
			private List<DataTypeItem> items;
			private EditorKind editorType;

			public Guid Id { get { return id; } set { id = value; } }
			public string Name { get { return name; } set { name = value; } }
			public Int32? Index { get { return index; } set { index = value; } }
			public int MaxLength { get { return maxLength; } set { maxLength = value; } }
			public string SqlType { get { return sqlType; } set { sqlType = value; } }
			public List<DataTypeItem> Items { get { return items; } set { items = value; } }
			public EditorKind EditorType { get { return editorType; } set { editorType = value; } }
		}

		[UF(AllMembers = true), DebuggerDisplay("[{Id}]{Name}")]
		internal sealed class DataTypeItem
		{
			private Guid id;
			private Guid dataTypeId;
			private string name;
			private string displayName;
			private int value;
			private int order;
			private bool isVisible;
			private string imageId;
			private string imageSmallId;
			public Guid Id { get { return id; } set { id = value; } }
			public Guid DataTypeId { get { return dataTypeId; } set { dataTypeId = value; } }
			public string Name { get { return name; } set { name = value; } }
			public string DisplayName { get { return displayName ?? Name ?? string.Empty; } set { displayName = value; } }
			public int Value { get { return this.value; } set { this.value = value; } }
			public int Order { get { return order; } set { order = value; } }
			public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
			public string ImageId { get { return imageId; } set { imageId = value; } }
			public string ImageSmallId { get { return imageSmallId; } set { imageSmallId = value; } }
		}

		public enum EditorKind
		{
			Text = 0,
			Number = 1,
			Boolean = 2,
			List = 3,
			Color = 4,
			Image = 5,
			Date = 6,
			Time = 7,
			Url = 8,
			Email = 9,
			Phone = 10,
			MultilineText = 11,
			Icon = 12,
			Custom = 13
		}
	}
}
