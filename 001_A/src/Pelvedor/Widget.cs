/*
 * Static registry that maps widget names, ignoring case, to lists of view types and data connector
 * types, where the list index is the display variant or data source id. Registration fills a slot
 * only once, padding the list with nulls as needed. View lookups fall back to the first filled
 * slot; id-specific connector lookups do not. DoWidgetSanityCheck compares these registrations
 * with the designer's widget definitions and logs one summary.
 */
using Android.Views;
using MitaDex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// One registered type and the display name it was registered under, stored at its id's
    /// position in a list.
    /// </summary>
    internal class DisplayTypePair
    {
        public string displayName;
        public Type type;
    }

    internal static class Widget
    {
        internal static Type MissingWidget;
        internal static Dictionary<string, List<DisplayTypePair>> Views { get { return views; } }
        internal static Dictionary<string, List<DisplayTypePair>> DataConnectors { get { return dataconnectors; } }
        // Contain the objects that will fill in for decision makers.
        private static Dictionary<string, List<DisplayTypePair>> views = new Dictionary<string, List<DisplayTypePair>>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Keyed by widget name like views; the list position is the data source id.
        /// </summary>
        private static Dictionary<string, List<DisplayTypePair>> dataconnectors = new Dictionary<string, List<DisplayTypePair>>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>The feature providers, each with the widget ids of the blocks that it serves.</summary>
        internal static Dictionary<Type, List<string>> FeatureProviders { get; } = new Dictionary<Type, List<string>>();
        internal static string Application = "Application";
        internal static string AppInfo = "AppInfo";

        private static bool AddIndexToListIndex(List<DisplayTypePair> list, Type value, string name, int pos)
        {
            // Pads with nulls so that pos is a valid index: registering at position 2 in an empty
            // list gives [null, null, pair].
            while (list.Count <= pos)
            {
                // Add empty list index for misplaced enum, or enum not supported in desiger/editor.
                list.Add(null);
            }

            // The first registration for a slot wins; false tells the caller the slot was already
            // taken, and the existing entry is kept.
            if (list[pos] == null)
            {
                list[pos] = new DisplayTypePair()
                {
                    displayName = name,
                    type = value
                };
                return true;
            }
            return false;
        }

        internal static Type FindView(string name)
        {
            // Asks for variant 0 and falls back to the first registered variant.
            return FindView(name, 0);
        }

        /// <summary>
        /// Widget names listed here are left out of the missing-widget report in
        /// DoWidgetSanityCheck; it is empty, so no names are excluded.
        /// </summary>
        private static string[] WarningWidgetExcludeList = new string[0];

        internal static Type FindView(string name, int weergave)
        {
            // findDefault is true, so a missing variant falls back to the first non-null slot;
            // null only when the name has no view at all.
            var type = FindType(Views, name, weergave, true);
            if (type != null) return type.type;
            if (AppData.Environment == AMEnvironment.Production) Log.Warning("Widget view not found: '[{0}, {1}]'", name, weergave);
            else Log.Info("Widget view not found: '[{0}, {1}]'", name, weergave);
            return null;
        }

        /// <summary>
        /// A data connector registered for the widget under any data source id (the first one), or null.
        /// </summary>
        internal static Type FindDataconnector(string name)
        {
            var type = FindType(DataConnectors, name, 0, true);
            return type != null ? type.type : null;
        }

        internal static Type FindDataconnector(string name, int dataSourceID)
        {
            // No fallback: an unregistered id gives null even when other ids exist for the widget,
            // and the miss is logged as a warning in Production and as info otherwise.
            var type = FindType(DataConnectors, name, dataSourceID, false);
            if (type != null) return type.type;
            if (AppData.Environment == AMEnvironment.Production) Log.Warning("Data connector not found: '[{0}, {1}]'", name, dataSourceID);
            else Log.Info("Data connector not found: '[{0}, {1}]'", name, dataSourceID);
            return null;
        }

        internal static DisplayTypePair FindType(Dictionary<string, List<DisplayTypePair>> types, string name, int id, bool findDefault)
        {
            List<DisplayTypePair> values;
            if (types.TryGetValue(name, out values))
            {
                // With slots [null, A]: id 0 finds no entry, so A is returned when findDefault is
                // set and null otherwise; id 1 returns A either way.
                if (id < values.Count && values[id] != null) return values[id];
                if (findDefault) return values.FirstOrDefault(arg => arg != null);
            }
            // An unknown widget name gives null.
            return null;
        }

        internal static void RegisterView(Type type, string name)
        {
            // Registers the type as variant 0 under the display name "default".
            RegisterView(type, name, 0, "default");
        }

        internal static void RegisterView(Type type, string name, int weergave, string viewname)
        {
            List<DisplayTypePair> list;
            // The list for a widget is created on its first registration.
            if (!Views.TryGetValue(name, out list))
            {
                list = new List<DisplayTypePair>();
                Views.Add(name, list);
            }

            if (!AddIndexToListIndex(list, type, viewname, weergave))
            {
                Log.Warning("The widget {0} already has a viewtype {1:D}", name, weergave);
            }
        }

        internal static void RegisterFeatureProvider(Type type, string block)
        {
            List<string> blocks;
            if (!FeatureProviders.TryGetValue(type, out blocks))
            {
                blocks = new List<string>();
                FeatureProviders.Add(type, blocks);
            }

            // Adds a block for the given provider type, creating that type's list on first use.
            blocks.Add(block);
        }

        internal static void RegisterDataconnector(Type type, string name, int weergave, string dataname)
        {
            List<DisplayTypePair> list;
            if (!DataConnectors.TryGetValue(name, out list))
            {
                list = new List<DisplayTypePair>();
                DataConnectors.Add(name, list);
            }

            // A second connector for the same widget and id is ignored with a warning.
            if (!AddIndexToListIndex(list, type, dataname, weergave))
            {
                Log.Warning("The dataconnector {0} already has a datatype {1:D}", name, weergave);
            }
        }

        internal static string CompareSettings(string widget, List<DesignerManager.DataTypeEnum> server, List<DisplayTypePair> client)
        {
            var badsettings = new List<string>();
            foreach (var option in server)
            {
                DisplayTypePair type = null;
                // An option whose value is beyond the client list, or points at a null slot, is
                // reported as "value:name".
                if (option.Value < client.Count) type = client[option.Value];
                if (type == null)
                {
                    badsettings.Add(string.Format("{0}:{1}", option.Value, option.Name));
                }
            }
            if (badsettings.Count > 0)
            {
                // For server options 0:"list" and 2:"grid" against client slots [A, B], only
                // "2:grid" is missing, giving "W defaults views(1): 2:grid" for widget W; null
                // when every option has a type.
                return string.Format("{0} defaults views({1:D}): {2}", widget, badsettings.Count, string.Join(",", badsettings));
            }
            return null;
        }

        internal static void DoWidgetSanityCheck(DesignerManager dm)
        {
            // Nothing is checked or logged without a designer manager.
            if (dm == null) return;
            var MissingDatasources = new List<string>();
            var MissingBlocks = new List<string>();
            var BadsettingList = new List<string>();
            try
            {
                foreach (var widget in dm.WidgetDefinitions)
                {
                    // Widgets with registered views have their "weergave" options compared with
                    // the registered variants; an exception while reading that property is ignored
                    // and skips the comparison.
                    if (Views.TryGetValue(widget.Value.Name, out var viewEnumList))
                    {
                        List<DesignerManager.DataTypeEnum> enumValues = null;
                        try
                        {
                            if (widget.Value["weergave"] != null) enumValues = widget.Value["weergave"].DataType.Items;
                        }
                        catch
                        {
                        }
                        if (enumValues != null)
                        {
                            var s = CompareSettings(widget.Value.Name, enumValues, viewEnumList);
                            if (s != null)
                            {
                                BadsettingList.Add(s);
                            }
                        }
                    }
                    else if (!widget.Value.IsObsolete && WarningWidgetExcludeList.FirstOrDefault(excluded => excluded.Equals(widget.Value.Name, StringComparison.InvariantCultureIgnoreCase)) == null)
                    {
                        // A widget with no views that is neither obsolete nor excluded is reported
                        // as a missing data source or a missing block, according to IsDataSource.
                        if (widget.Value.IsDataSource)
                            MissingDatasources.Add(widget.Value.Name);
                        else
                            MissingBlocks.Add(widget.Value.Name);
                    }

                    // Data connectors are looked up under the same widget name and compared
                    // against the "datasource" options.
                    if (DataConnectors.TryGetValue(widget.Value.Name, out var list))
                    {
                        List<DesignerManager.DataTypeEnum> enumValues = null;
                        try
                        {
                            if (widget.Value["datasource"] != null) enumValues = widget.Value["datasource"].DataType.Items;
                        }
                        catch
                        {
                        }
                        if (enumValues != null)
                        {
                            CompareSettings(widget.Value.Name, enumValues, list);
                        }
                    }
                }
            }
            finally
            {
                // The summary is built in finally, so whatever was collected is logged even when
                // the loop throws; the exception still propagates afterwards.
                var info = new List<string>();
                if (MissingBlocks.Count > 0)
                {
                    info.Add(string.Format("Missing blocks({0}): {1}", MissingBlocks.Count, string.Join(",", MissingBlocks)));
                }
                if (BadsettingList.Count > 0)
                {
                    info.Add(string.Format("Missing displays({0}): {1}", BadsettingList.Count, string.Join(",", BadsettingList)));
                }
                if (MissingDatasources.Count > 0)
                {
                    info.Add(string.Format("Missing datasources({0}): {1}", MissingDatasources.Count, string.Join(",", MissingDatasources)));
                }
                if (info.Count > 0)
                {
                    Log.Info("Designer check:\n\t{0}", string.Join("\n\t", info));
                }
                else
                {
                    // Logged only when no block, display or data source was reported.
                    Log.InfoWithCategory("Data", "Designer check: OK");
                }
            }
        }
    }
}
