/*
 * One factory per view kind. Each builds a controller on the shared MVController container, sets
 * RetainInstance and appends it to controllers, whose order sets the layer button cycle.
 */
using Pelvedor;
using MitaDex;

namespace A
{
    partial class DataListController
    {
        ///////////////////////////////////////////////////////
        //Internal backgroundOperations
        ///////////////////////////////////////////////////////
        #region Internal backgroundOperations


        void paintListView()
        {
            // The templates can still be null here, because setupViewControllers runs before
            // CreateLayerTemplates.
            var fragment = new MQJ(MVController, templateAlphabeticalOverlay, headerTemplateController);
            fragment.TemplatePropertyName = BWU.J(85477);
            fragment.YKT = Header;
            fragment.RetainInstance = true;
            fragment.TopImage = ws();

            string indexSetting = this[new string[] { BWU.J(157170), BWU.J(157203) }];
            // The indexer is switched on by the index setting (looked up under two keys) or by
            // either group field.
            fragment.IsIndexerEnabled = Global.DBBool(indexSetting)
                                     || !string.IsNullOrWhiteSpace(this[BWU.J(157226)])
                                     || !string.IsNullOrWhiteSpace(this[BWU.J(157247)]);
            controllers.Add(fragment);
        }


        void paintMapView()
        {
            var fragment = new TXJ(MVController);
            fragment.RetainInstance = true;
            controllers.Add(fragment);
        }


        void paintGraphView()
        {
            var fragment = new UQJ(MVController);
            fragment.RetainInstance = true;
            controllers.Add(fragment);
        }


        void paintCoverFlowView()
        {
            var fragment = new GQJ(MVController);
            fragment.RetainInstance = true;
            // The header is copied now; the Header setter keeps it current afterwards.
            fragment.bn_ = Header;
            controllers.Add(fragment);
        }


        void paintJavaScriptView()
        {
            var fragment = new DQJ(MVController);
            fragment.RetainInstance = true;
            controllers.Add(fragment);
        }


        void paintPagerView()
        {
            var fragment = new CXJ(MVController);
            fragment.RetainInstance = true;
            fragment.TemplatePropertyName = BWU.J(85477);
            controllers.Add(fragment);
        }


        #endregion
    }
}
