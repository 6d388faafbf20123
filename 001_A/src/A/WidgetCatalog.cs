/*
 * Builds menu-style widget listings and new item records from a set of widget definitions. A new
 * item takes its defaults from the widget's attributes, and `AddItem` files it in
 * `ApplicationItems` under an integer key. The nested classes hold the definitions. A widget owns
 * attributes, each attribute may point to a data type, and a list-type data type supplies item
 * values that become attribute defaults.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace A
{
	internal sealed partial class WidgetCatalog
	{

		/// <summary>
		/// Filled by `AddItem`. When two items share a key, the first item added stays.
		/// </summary>
		internal Dictionary<int, VYT> ApplicationItems;




		public List<WidgetListItem> ListItems
		{
			get
			{
				if (widgets == null) return null;
				// Only root widgets are listed. Child widgets are reached through `Children`.
				IEnumerable<Widget> enumerable = widgets.Values.Where(V => V.IsUserVisible && !V.IsObsolete && !V.HasParent);
				var query =
					from V in enumerable
					orderby V.Order, V.Name
					select new WidgetListItem
					{
						// The whitespace check matters because `Widget.DisplayName` already falls
						// back to `Name`. It only catches a display name set to an empty or blank
						// string.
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
			if (CST.MitaDex.BC != null)
			{
				Guid value = Guid.Empty;
				// A null `Image` becomes an empty string, which fails to parse. Only a parsed,
				// non-empty Guid registers an image entry.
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
			// Hidden attributes get no value even when required, which matches `HasRequiredValues`
			// skipping them.
			foreach (var attribute in widget.Attributes.Where(V => (V.IsRequired || V.HasDefault) && !V.IsHidden))
			{
				item[attribute.Name] = attribute.DefaultValue;
			}
			return item;
		}

		private void AddItem(VYT item)
		{
			// The key comes from one of the item's own values, converted by `MC.aen`.
			int key = MC.aen(item[PIF.C(65971)]);
			if (!this.ApplicationItems.ContainsKey(key))
			{
				this.ApplicationItems.Add(key, item);
				return;
			}
			// On a duplicate key the new item is dropped. The key and both captions are reported.
			XF.O(PIF.C(89308), key, item.Caption, this.ApplicationItems[key].Caption);
		}

		internal sealed partial class WidgetListItem
		{

		}

		[UF(AllMembers = true), DebuggerDisplay("[{Id}]{Name}")]
		internal sealed partial class Widget
		{
			private string displayName;
			public List<WidgetAttribute> Attributes = new List<WidgetAttribute>();
			/// <summary>
			/// A shared system placeholder whose empty Guid id marks it as not a real definition.
			/// </summary>
			internal static Widget Default = new Widget() { Id = Guid.Empty, Name = PIF.C(564665), IsSystem = true, IsMenu = false };

			public string DisplayName { get { return displayName ?? Name ?? string.Empty; } set { displayName = value; } }
			public bool IsTopLevel { get { return IsVisible && !ParentId.HasValue; } }



			public bool HasAttribute(string name, bool includeHidden = true)
			{
				// With `includeHidden` false, the check goes through the widget's own indexer.
				// Otherwise it does a case-insensitive scan of every attribute.
				return (!includeHidden ? this[name] : Attributes.FirstOrDefault(V => V.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) != null;
			}

			public List<Widget> Children
			{
				get
				{
					// Scans the whole widget registry on each access and returns a new list.
					// Callers that loop should keep the result.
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
							// Returns false at the first visible required attribute whose value is
							// null or empty. For example, a required "Title" holding "" fails the
							// check.
							if (string.IsNullOrEmpty(item[attribute.Name])) return false;
						}
					}
				}
				return true;
			}

			private bool IsChild(KeyValuePair<string, Widget> entry)
			{
				// A widget with no `ParentId` never matches, because null never equals a Guid.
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
					// For a list editor with no explicit default, the first list item's value is
					// cached into the field. Later reads and `HasDefault` then see it.
					if (defaultValue == null)
					{
						if (DataType != null && DataType.EditorType == EditorKind.List)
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
			/// <summary>
			/// Reads the field rather than the property, so a list-derived default counts only
			/// after `DefaultValue` has been read once.
			/// </summary>
			public bool HasDefault { get { return defaultValue != null; } }
			/// <summary>
			/// The name prefix marks an attribute as hidden. A null name counts as not hidden.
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
		internal sealed partial class DataTypeItem
		{
			private string displayName;
			/// <summary>
			/// Falls back to `Name`, then to an empty string, so the result is never null.
			/// </summary>
			public string DisplayName { get { return displayName ?? Name ?? string.Empty; } set { displayName = value; } }
		}

	}
}
