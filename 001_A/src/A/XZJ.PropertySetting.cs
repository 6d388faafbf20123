/*
 * Builds the item and header template controllers with BA.TJ from this controller's context and
 * theme, and hands them to the current view when that view is an MQJ, since that view was created
 * before the templates existed.
 */
using Android.Views;

namespace A
{
    //UI maken
    partial class DataListController
    {
        #region load UIS and templates


        void setupTemplates(KCT itemTemplate, KCT headerTemplate)
        {
            if (itemTemplate != null)
            {
                templateAlphabeticalOverlay = BA.TJ(itemTemplate, ((PN)this).Context, null, ((PN)this).Theme, this);
                // Only the current controller is updated, and only when it is an MQJ.
                if (currentController is MQJ)
                {
                    (currentController as MQJ).YKT = templateAlphabeticalOverlay;
                }
            }

            if (headerTemplate != null)
            {
                headerTemplateController = BA.TJ(headerTemplate, ((PN)this).Context, null, ((PN)this).Theme, this);
                if (currentController is MQJ)
                {
                    (currentController as MQJ).VKT = headerTemplateController;
                }
            }
        }


        #endregion
    }
}
