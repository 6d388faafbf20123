/*
 * Script-facing members. The static accessors expose an item's filter setting and its grouped data
 * through SLJ. CreateScriptScope adds the header template to the scope once templates exist, and
 * UpdateSelectedItem passes a selection to the views only in master mode.
 */
using System.Linq;

using Pelvedor;

namespace A
{
    //Functies buiten de activitylife cycle
    partial class DataListController
    {
        #region access from javascript


        [SLJ("Filter", false)]
        internal static string GetScriptFilter(XGT item)
        {
            LST.G(BWU.J(134355), item);


            // The getter and the setter use the same setting key.
            return item[BWU.J(158936)];
        }
        [SLJ("Filter", true)]
        internal static void SetScriptFilter(XGT item, string value)
        {
            LST.G(BWU.J(134355), item);
            item[BWU.J(158936)] = value;
        }




        [LLJ("DataList")]
        [SLJ("DataList", false)]
        internal static CJT GetScriptDataList(XGT item)
        {
            LST.G(BWU.J(134355), item);


            ERT dataListContainer = Pelvedor.Widgets.DataList.DLExtensions.D(item);
            if (dataListContainer != null)
            {
                // Returns null when the container, its groups or its data list is missing.
                var itemLists = dataListContainer.DKT();
                if (itemLists != null)
                {
                    CJT dataList = dataListContainer.YKT;
                    if (dataList != null)
                    {
                        // Groups are flattened in order: groups of 2 and 3 items give 5. The
                        // result goes to EIT.Q with the data list.
                        var grouping = itemLists.SelectMany(group => group.ToList()).ToList();
                        return EIT.Q(dataList, grouping);
                    }
                }
            }
            return null;
        }
        #endregion


        internal override Pelvedor.Scripting.Scope CreateScriptScope()
        {
            // Also true when the templates were built earlier, thanks to the early return in
            // CreateLayerTemplates.
            if (this.CreateLayerTemplates())
            {
                return new TDT(base.CreateScriptScope(), headerTemplateController);
            }
            return base.CreateScriptScope();
        }


        internal override
        void UpdateSelectedItem(object property)
        {
            // Ignored unless master mode is on and the value is a CMSListContent; each DUU view
            // then receives it.
            if (IsMaster)
            {
                if (property is CMSListContent)
                {
                    foreach (var controller in controllers)
                    {
                        if (controller is DUU)
                        {
                            (controller as DUU).G(property as CMSListContent);
                        }
                    }
                }
            }
        }
    }
}
