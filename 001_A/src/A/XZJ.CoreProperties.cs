/*
 * Builds the screen's templates, view controllers and search header from settings, and turns a
 * tapped list item into the child item to open. InitializeControllers calls CreateLayerTemplates,
 * setupViewControllers and setupLayerContainers, and setupLayerContainers is queued again after
 * each reload. A tap goes through CacheItemSelection, which fires a script event and then opens
 * what GetChildItem produces. RaiseItemPicked uses GetChildItem too, replacing the current item
 * when the first load finds a single entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor;
using Pelvedor.DataModel;
using MitaDex;
using static Pelvedor.Environment;


namespace A
{
    partial class DataListController
    {
        ///////////////////////////////////////////////////////
        //Internal backgroundOperations
        ///////////////////////////////////////////////////////
        #region Internal backgroundOperations


        /// <summary>
        /// Maakt de item- en header templates aan uit de instellingen.
        /// </summary>
        protected virtual bool CreateLayerTemplates()
        {
            // Templates are created only once; CreateScriptScope calls this again and relies on the early
            // return.
            if (templateAlphabeticalOverlay != null || headerTemplateController != null)
            {
                return true;
            }

            // The item template comes from this setting. When the setting is empty and the parent
            // template option is on, the template setting of the item returned by EIT.Q is placed
            // into a format string instead.
            string doc = this[BWU.J(158216)];
            if (string.IsNullOrEmpty(doc))
            {
                if (this.UsesParentItemTemplate)
                {
                    var itemExclusiveForHeaderAndFooter = EIT.Q(ApplicationItem, typeof(DataListController), false);
                    if (itemExclusiveForHeaderAndFooter != null)
                    {
                        doc = string.Format(BWU.J(158245), itemExclusiveForHeaderAndFooter[BWU.J(85477)]);
                    }
                }
            }

            // A.CDT.ZJ parses each template text; empty text leaves that template null.
            KCT hkjv_itemContentFilter = string.IsNullOrEmpty(doc) ? null : A.CDT.ZJ(doc);
            doc = this[BWU.J(158423)];
            KCT hkjv_templateContent = string.IsNullOrEmpty(doc) ? null : A.CDT.ZJ(doc);

            if (hkjv_itemContentFilter != null || hkjv_templateContent != null)
            {
                // setupTemplates builds the controllers, and each one is then bound to the current
                // data context with false as second argument.
                this.setupTemplates(hkjv_itemContentFilter, hkjv_templateContent);
                object dataContext = ((PN)this).YKT;
                if (templateAlphabeticalOverlay != null)
                {
                    templateAlphabeticalOverlay.WJ(dataContext, false);
                }
                if (headerTemplateController != null)
                {
                    headerTemplateController.WJ(dataContext, false);
                }
                return true;
            }

            // false tells CreateScriptScope not to wrap its scope with the header template.
            return false;
        }


        void setupViewControllers()
        {
            // With no configured views, only a list view is built.
            if (mainContentItemLists.Count == 0)
            {
                paintListView();
                currentController = controllers.FirstOrDefault(controller => controller.IZT == DataListView.List);
                UpdateLayerButtonForNextView();
                return;
            }

            // One controller per configured entry, in configured order; List and any unlisted
            // value build a list view.
            foreach (var configuredView in mainContentItemLists)
            {
                switch (configuredView)
                {
                    case DataListView.Map:
                        paintMapView();
                        break;

                    case DataListView.Graph:
                        paintGraphView();
                        break;

                    case DataListView.CoverFlow:
                        paintCoverFlowView();
                        break;

                    case DataListView.JavaScript:
                        paintJavaScriptView();
                        break;

                    case DataListView.Pager:
                        paintPagerView();
                        break;

                    default:
                        paintListView();
                        break;
                }
            }

            // The starting view is the one matching LayoutStyle, otherwise the first one built.
            currentController = controllers.FirstOrDefault(controller => controller.IZT == LayoutStyle)
                             ?? controllers.FirstOrDefault();
            UpdateLayerButtonForNextView();
        }


        protected virtual void setupLayerContainers()
        {
            // The search header is chosen by the first case that applies. First come searchable
            // inputs of the configured provider, then prefixed SearchFields that name provider
            // inputs, then the generic filter control. Nothing is done if a header already exists.
            if (HeaderTemplateAvailable)
            {
                return;
            }

            var pgt = this.DataProviderSource(Global.DBGuid(this[BWU.J(157660)]));
            if (pgt != null)
            {
                List<WSInputParameter> inputParameters = pgt.DP;
                var availableParameters = inputParameters.Where(m => m.IsSearchable).ToList();

                if (availableParameters.Count > 0)
                {
                    this.SetupSearchTemplate(pgt, availableParameters);
                    return;
                }
            }


            // && binds tighter here: this returns when search is disabled or when both field lists
            // are empty.
            if (!IsSearchEnabled || string.IsNullOrEmpty(SearchFields) && string.IsNullOrEmpty(SearchLookupFields))
            {
                return;
            }


            string[] searchFields = (SearchFields ?? string.Empty).Split(new[] { BWU.J(158013) }, StringSplitOptions.RemoveEmptyEntries);

            if (searchFields.Any(field => field.Trim().StartsWith(BWU.J(159012), StringComparison.OrdinalIgnoreCase)) && pgt != null)
            {
                // Values are trimmed, and the prefix length is cut from the start of any value
                // containing the prefix. The rest is matched case-insensitively against input
                // names, so the prefix followed by City matches an input named city.
                var directParameters = searchFields
                    .Select(value => value.Trim())
                    .Select(value => value.IndexOf(BWU.J(159012), StringComparison.OrdinalIgnoreCase) >= 0 ? value.Substring(BWU.J(159012).Length) : value)
                    .ToList();

                List<WSInputParameter> parameters = pgt.DP;
                var applicableParameters = parameters
                    .Where(input => directParameters.Contains(input.Name, StringComparer.OrdinalIgnoreCase)).ToList();
                if (applicableParameters.Count > 0)
                {
                    this.SetupSearchTemplate(pgt, applicableParameters);
                    return;
                }
            }

            ShowSearchFilterControl();
        }


        void SetupSearchTemplate(PGT dataProvider, List<WSInputParameter> controlInputParameters)
        {
            // The first parameter's Value, or its DefaultValue when Value is null, becomes the
            // starting text, and that parameter is bound to the input. Pressing search runs the
            // provider.
            if (controlInputParameters.Count > 0)
            {
                searchTemplate = new DWSearchBar(((PN)this).Context, ApplicationItem.DP);

                object defaultText = controlInputParameters.FirstOrDefault().Value;
                if (defaultText == null)
                {
                    defaultText = controlInputParameters.FirstOrDefault().DefaultValue;
                }
                searchTemplate.SetInputText = Global.DBString(defaultText);
                searchTemplate.InputView.ParameterBinding = controlInputParameters.FirstOrDefault();
                searchTemplate.HitSearch += () =>
                {
                    var results = dataProvider.Execute();
                };
            }
            // With an empty list no bar is made, and the current searchTemplate is passed on; null
            // makes the call return at once.
            this.ShowHeaderControlWithSearchFilter(this.searchTemplate);
        }


        protected virtual void CacheItemSelection(CMSListContent item)
        {
            // Default path: no extra arguments, and useCache is true.
            CacheItemSelection(item, null, true);
        }


        protected virtual void CacheItemSelection(CMSListContent item, RRT arguments, bool useCache)
        {
            //The user clicked one item. Lets store it, and raise the associated event
            if (Script != null)
            {
                // SelectedItem is set before the script event runs, so the script can read the
                // tapped item.
                if (Script.HasEvent(BWU.J(103165), BWU.J(103926)))
                {
                    SelectedItem = item;
                    Script.ExecuteEvent(BWU.J(103165), BWU.J(103926), null, 0);
                }
            }

            // The child item is opened even when no script is attached.
            var applicationItem = GetChildItem(item, arguments);
            if (applicationItem != null)
            {
                var applicationItemCopy = CUJ.G(applicationItem, false);
                this.WCT(applicationItem, useCache);
            }
        }


        protected virtual XGT GetChildItem(CMSListContent item, RRT arguments)
        {
            // A null item is reported through PET.TJ and nothing opens.
            if (item == null)
            {
                PET.TJ(BWU.J(158018));
                return null;
            }

            //for actions like DataFilter, which can pick another source of data(rows)
            ApplicationItem.KeyValue = item.Name;
            // Client-only children are removed before counting, so only configured children decide
            // the target.
            var removed = ApplicationItem.Children.RemoveAll(m => m.IsClientOnly);

            Type controllertype = null;
            // One child opens with its own controller type, several open a PY, and none means
            // nothing to open.
            switch (ApplicationItem.Children.Count)
            {
                case 0:
                    return null;

                case 1:
                    controllertype = ApplicationItem.Children.First().ControllerType;
                    break;

                default:
                    controllertype = typeof(PY);
                    break;
            }

            // Without data rows no child item is produced.
            if (MVController.YKT == null)
            {
                return null;
            }

            var argumentedApplicationItem = EIT.Q(this.ApplicationItem, MVController.YKT, item, controllertype);
            if (argumentedApplicationItem == null)
            {
                return null;
            }

            if (arguments != null)
            {
                // Caller arguments overwrite entries of the same name.
                foreach (var argument in arguments)
                {
                    argumentedApplicationItem.Arguments[argument.Key] = argument.Value;
                }
            }

            // For MXJ children an empty setting is filled from this item through XGT.DP.
            if (argumentedApplicationItem.ControllerType == typeof(MXJ))
            {
                if (string.IsNullOrWhiteSpace(argumentedApplicationItem[BWU.J(105332)]))
                {
                    argumentedApplicationItem[BWU.J(105332)] = XGT.DP(BWU.J(158049), this.ApplicationItem);
                }
            }

            // Two settings of this item are handed to THT.G for the child.
            var originatorService = THT.G(argumentedApplicationItem, BWU.J(158078), (object)this.ApplicationItem[BWU.J(158078)], true);
            var fieldValue = THT.G(argumentedApplicationItem, BWU.J(158105), (object)this.ApplicationItem[BWU.J(158105)], true);

            return argumentedApplicationItem;
        }


        void RaiseItemPicked(CMSListContent item)
        {
            try
            {
                var childItem = GetChildItem(item, null);
                if (childItem != null)
                {
                    // The child also takes this item's DP.H before the replace event is raised.
                    childItem = UIManager.PreInitializeWidget(childItem);
                    childItem.DP.H = ApplicationItem.DP.H;
                    try
                    {
                        SystemExtensions.Dispatch<RPT>(OnReplaceApplicationItem, this, () => new RPT(ApplicationItem, childItem));
                    }
                    catch
                    {
                        // When dispatching the replace event throws, the views are refilled
                        // instead.
                        var reloadTask = ReloadControllers();
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures in building the child go to PET.O.
                PET.O(exception);
            }
        }


        #endregion
    }
}
