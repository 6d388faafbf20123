/*
 * Describes one property a widget can carry, linked to its widget by WidgetId and to its DataType
 * by DataTypeId. CreateItem uses the default value and the hint flag to decide which values to
 * seed on new items.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Foundation;

namespace Pelvedor
{
	partial class DesignerManager
	{
		[DebuggerDisplay("[{Id}]{Name} {DataType.Name}")]
		[Preserve(AllMembers = true)]
		internal class PropertyDefinition
		{
			private string defaultValue = null;

			public Guid Id { get; set; }
			public int Order { get; set; }
			public string Name { get; set; }
			public string DisplayName { get; set; }
			public string DefaultValue
			{
				get
				{
					// The first enum item, in Order, becomes the default and is cached on first
					// read.
					if (defaultValue == null && DataType?.EditorType == DataEditorType.Enum)
					{
						var first = DataType.Items.FirstOrDefault();
						if (first != null)
							defaultValue = first.Value.ToString();
					}
					return defaultValue;
				}
				set { defaultValue = value; }
			}
			public bool IsSystem { get; set; }
			public bool IsVisible { get; set; }
			public bool IsRequired { get; set; }

			/// <summary>
			/// Checks the stored field, not the getter, so an enum default counts here only after
			/// DefaultValue has been read once.
			/// </summary>
			public bool HasDefaultValue { get { return defaultValue != null; } }
			/// <summary>
			/// Any name starting with "Display" (a case-sensitive, culture-aware match) marks a
			/// hint that CreateItem, IsValid and the string indexer skip.
			/// </summary>
			public bool IsVisualHint { get { return (Name ?? string.Empty).StartsWith("Display"); } }

			public Guid WidgetId { get; set; }
			public Guid DataTypeId { get; set; }

			public DataType DataType { get; set; }

			public bool CanShow { get { return !IsSystem && IsVisible; } }
			public bool CanChange { get { return !IsSystem && IsVisible; } }
		}
	}
}
