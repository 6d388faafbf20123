/*
 * Turns the widget, property, data type and enum tables of a DataSet into linked in-memory
 * definitions, and optionally into menu styles keyed by number. It then serves widget lookups by
 * name and a sorted list of widgets the designer can offer. LoadDesignerInfo must run first,
 * because Definitions stays null until then. WidgetNames copes with that by returning null, while
 * the indexer and CreateItem would fail.
 */
using MitaDex;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using static MitaDex.Global;

namespace Pelvedor
{
	partial class DesignerManager
	{
		private Dictionary<string, WidgetDefinition> Definitions;
		internal Dictionary<Int32, ApplicationItem> MenuStyles;

		internal Dictionary<string, WidgetDefinition> WidgetDefinitions { get { return Definitions; } }

		/// <summary>
		/// Unlike Definitions[name], an unknown name yields the shared WidgetDefinition.Unknown
		/// instead of throwing; matching ignores case.
		/// </summary>
		internal WidgetDefinition this[string name] { get { return (Definitions.ContainsKey(name) ? Definitions[name] : WidgetDefinition.Unknown); } }

		#region Load
		public void LoadDesignerInfo(DataSet data)
		{
			var widgets = DBHelper.ConvertTo<WidgetDefinition>(data.Tables["Widget"]);
			var properties = DBHelper.ConvertTo<PropertyDefinition>(data.Tables["PropertyDefinition"]);
			var datatype = DBHelper.ConvertTo<DataType>(data.Tables["DataType"]);
			var datatypeenum = DBHelper.ConvertTo<DataTypeEnum>(data.Tables["DataTypeEnum"]);

			//menustyles
			if (data.Tables.Contains("MenuStyles"))
			{
				var allMenuStyles = DBHelper.ConvertTo<ApplicationItem>(data.Tables["MenuStyles"]);
				var menustyleproperties = DBHelper.ConvertTo<DataModel.AMCustomPropertyItem>(data.Tables["MenuStyleProperties"]);
			foreach (var style in allMenuStyles)
			{
					// All, with a lambda that always returns true, visits every matching property
					// and copies each key and value onto the style.
					menustyleproperties.Where(prop=>prop.ApplicationItemId==style.Id).All(prop =>
				{
					style[prop.Key] = prop.Value;
					return true;
				});
			}
				// Styles whose "weergave" value gives 0 through Global.DBInt are dropped, so 0
				// never becomes a key.
				allMenuStyles.RemoveAll(style => Global.DBInt(style["weergave"]) == 0);
				MenuStyles = new Dictionary<int, ApplicationItem>();
				allMenuStyles.ForEach(style =>
				{
					var n = Global.DBInt(style["weergave"]);
					// On a duplicate number the earlier style is kept and the later one is only
					// logged; for example, two styles numbered 3 keep the first.
					if (!MenuStyles.ContainsKey(n))
						MenuStyles.Add(n, style);
					else
						Log.Warning("Duplicate menustyle: {0:D} (got:{1}, have:{2})", n, style.Caption, MenuStyles[n].Caption);
				});
			}
			else
				MenuStyles = new Dictionary<int, ApplicationItem>();

			foreach (var dt in datatype)
			{
				// Items are sorted by Order, which is why PropertyDefinition.DefaultValue takes
				// the lowest-ordered enum item as the default.
				dt.Items = datatypeenum.Where(dte => dte.DataTypeId == dt.Id).OrderBy(dte => dte.Order).ToList();
			}
			foreach (var p in properties)
			{
				// A property whose DataTypeId matches no row keeps a null DataType, which
				// DefaultValue tolerates through its null-conditional check.
				p.DataType = datatype.FirstOrDefault(itm => itm.Id == p.DataTypeId);
			}
			foreach (var wd in widgets)
			{
				wd.Properties = properties.Where(prop => prop.WidgetId == wd.Id).OrderBy(prop => prop.Order).ToList();
			}

			// The comparer ignores case, so two widget names differing only by case make
			// ToDictionary throw ArgumentException.
			Definitions = widgets.ToDictionary(k => k.Name, v => v, StringComparer.OrdinalIgnoreCase);
		}
		#endregion

		public List<WidgetNaam> WidgetNames
		{
			get
			{
				// Keeps widgets that can be changed, are not obsolete and are not data sources,
				// sorted by Order then Name. When DisplayName is blank or whitespace, the display
				// text falls back to Name.
				return Definitions?.Values
							   .Where(widget => widget.CanChange && !widget.IsObsolete && !widget.IsDataSource)
							   .OrderBy(widget => widget.Order)
							   .ThenBy(widget => widget.Name)
							   .Select(widget => new WidgetNaam { Display = (string.IsNullOrWhiteSpace(widget.DisplayName) ? widget.Name : widget.DisplayName), Name = widget.Name })
							   .ToList();
			}
		}


		internal class WidgetNaam
		{
			/// <summary>
			/// Returns Display, so the object shows its friendly text wherever it is turned into a
			/// string.
			/// </summary>
			public override string ToString()
			{
				return Display;
			}

			public string Display { get; set; }
			public string Name { get; set; }
		}
	}
}
