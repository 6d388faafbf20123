/*
 * Describes one widget type: its display data, its flags and the ordered property definitions that
 * loading attaches to it. A widget with a ParentId is a data source nested under another widget.
 * ChildWidgets finds these nested widgets by searching the current session's definitions. Property
 * lookups ignore case, and IsValid checks an item against the required properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Foundation;

namespace Pelvedor
{
	partial class DesignerManager
	{
		[DebuggerDisplay("[{Id}]{Name}")]
		[Preserve(AllMembers = true)]
		internal class WidgetDefinition
		{
			private string displayName = null;

			public Guid Id { get; set; }
			public string ImageId { get; set; }
			public string Name { get; set; }
			public string DisplayName
			{
				get { return displayName ?? Name ?? string.Empty; }
				set { displayName = value; }
			}
			public string Description { get; set; }
			public bool IsSystem { get; set; }
			public bool IsVisible { get; set; }
			public bool IsMenu { get; set; }
			public bool IsObsolete { get; set; }
			public bool IsDataSource { get { return ParentId != null; } }
			public int Order { get; set; }

			public Guid? ParentId { get; set; }

			public bool CanShow { get { return IsVisible && ParentId == null; } }
			public bool CanChange { get { return !IsSystem && IsVisible; } }

			public PropertyDefinition this[int index] { get { return Properties[index]; } }
			/// <summary>
			/// Returns null, not Unknown, when no non-hint property matches; if several match, the
			/// first in Order is returned.
			/// </summary>
			public PropertyDefinition this[string key] { get { return Properties.FirstOrDefault(prop => prop.Name.Equals(key, StringComparison.OrdinalIgnoreCase) && prop.IsVisualHint == false); } }
			/// <summary>
			/// With includeHints false, this defers to the string indexer and so ignores "Display"
			/// properties.
			/// </summary>
			public bool HasProperty(string name, bool includeHints = true) { return ((includeHints ? Properties.FirstOrDefault(prop => prop.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) : this[name]) != null); }

			/// <summary>
			/// Shared fallback returned by DesignerManager's indexer for names not present in
			/// Definitions.
			/// </summary>
			internal static WidgetDefinition Unknown = new WidgetDefinition { Id = Guid.Empty, Name = "(unknown)", IsSystem = true, IsMenu = false };


			public List<WidgetDefinition> ChildWidgets
			{
				get
				{
					return Session.Current.DesignerManager.WidgetDefinitions.Where(def => def.Value.ParentId == Id).Select(def => def.Value).ToList();
				}
			}
			public List<PropertyDefinition> Properties = new List<PropertyDefinition>();

			public bool IsValid(ApplicationItem item)
			{
				foreach (var prop in Properties)
				{
					// Hints never count toward validity; the check stops at the first required
					// property whose value is null or empty.
					if (prop.IsRequired && !prop.IsVisualHint)
						if (string.IsNullOrEmpty(item[prop.Name]))
							return false;
				}
				return true;
			}
		}
	}
}
