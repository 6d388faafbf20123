/*
 * Loads a collection's reward list and adjusts each reward's available points using a Points table
 * returned with it. GetCollectionId builds the filter from the parent collection id and a user
 * account id kept as a custody value on the collection widget. The post-process step writes the
 * AccountId from the returned table back into that custody value, so the next load filters with
 * that account.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pelvedor;

namespace A
{
    [InternalRpcContentHandler("InternalRewards")]
    internal sealed class InternalRewardsViaRPC  : AdaptedInternalWidgetBase<ListContentSource>, IValueExchangeHandler
    {
        public WidgetInstance ApplicationItem { get; set; }

        protected override string GetKeyForExtendedProperties(WidgetInstance settingsContainer) => $"{settingsContainer.Id}";

        protected override ListContentSource GetSubjectWithFilterProperties(WidgetInstance settingsContainer)
        {
            if (QGIModuleHandler.GetInstanceAndThenResolve<ViewManagerHandler>().CurrentView == null)
            {
                return null;
            }

            // The filter delegate is called by the content source, so GetCollectionId reads the
            // custody value when the load happens.
            return new UnflexibleCmsListContent(() => GetCollectionId(), "TRANS", $"CollectionId = {settingsContainer.ParentId.Value}")
            {PostProcessDataSetHandler = RPC_ExecuteRelatedDataProviderExecutors };
        }

        /// <summary>
        /// The result has the form parentId-accountId. With no custody value stored yet, the
        /// default 0 is used, giving parentId-0. It is empty when ParentId is missing, when the
        /// collection is not in the current view, or when no widget manager exists.
        /// </summary>
        private string GetCollectionId()
        {
            if (!ApplicationItem.ParentId.HasValue)
            {
                Logger.Error("Unable to construct address filter");
                return string.Empty;
            }
            var viewHandler = QGIModuleHandler.GetInstanceAndThenResolve<ViewManagerHandler>();
            var collection = viewHandler.CurrentView.Items.FirstOrDefault(wI => wI.Id == ApplicationItem.ParentId.Value);
            if (collection == null)
            {
                Logger.Error("Unable to find the collection widget instance from the reward");
                return string.Empty;
            }
            var widgetManagerHandler = QGIModuleHandler.GetInstanceAndThenResolve<WidgetManagerHandler>((object)viewHandler.CurrentView.Id);
            if (widgetManagerHandler != null)
            {
                var collectionsUserAccountId = DataRowUtility.ConvertToUInt64(widgetManagerHandler.GetCustodyValue(CustodianKeys.RC_WI_COLLECTIONS_USER_AUTH_ID, 0, collection));
                return string.Format("{0}-{1}", (object)ApplicationItem.ParentId.Value, (object)collectionsUserAccountId);
            }
            return string.Empty;
        }

        private void RPC_ExecuteRelatedDataProviderExecutors(UnflexibleCmsListContent sender, DataSet dataSet)
        {
            // Without the main table, nothing is adjusted and no custody value is stored.
            if (!dataSet.Tables.Contains(CMSListContent.TableName))
            {
                Logger.Warning("Unable to proceed post process");
                return;
            }
            if(dataSet.Tables.Contains("Points"))
            {
                // Maps each application id to its points. ToDictionary throws if two rows share an
                // application id.
                var transactions = dataSet.Tables["Points"].Rows.Cast<DataRow>().Select(dataRow => dataRow).ToDictionary(row => DataRowUtility.ConvertToGuid(row[CmsNames.CMS_A_ApplicationId]), row => DataRowUtility.ConvertToInt(row["Points"]));
                if (sender.DataObject is List<CMSListContent> repeater)
                {
                    foreach (var content in repeater)
                    {
                        // Only rewards with positive points are adjusted. For example, 100 points
                        // with 30 in the Points table gives 70 available. Rewards with no matching
                        // row keep their value.
                        var userProvitionedPointsInCcAccount = DataRowUtility.ConvertToInt(content.GetValue(PointsColumnName));
                        if (userProvitionedPointsInCcAccount > 0)
                        {
                            if (transactions.ContainsKey(content.Id))
                            {
                                content[AvailablePointsColumnName] = userProvitionedPointsInCcAccount - transactions[content.Id];
                            }
                        }
                    }
                }
            }

            // This part runs even when no Points table came back.
            var widgetViewHandler = QGIModuleHandler.GetInstanceAndThenResolve<ViewManagerHandler>();
            var collection = widgetViewHandler.CurrentView.Items.FirstOrDefault(wI => wI.Id == ApplicationItem.ParentId.Value);
            if (collection == null)
            {
                Logger.Error("Unable to find the collection widget instance from the reward");
            }
            else
            {
                var widgetManagerHandler = QGIModuleHandler.GetInstanceAndThenResolve<WidgetManagerHandler>((object)widgetViewHandler.CurrentView.Id);
                if (widgetManagerHandler != null)
                {
                    using (var dataTable = dataSet.Tables[CMSListContent.TableName])
                    {
                        // Reads AccountId from the main table and stores it as the custody value
                        // that GetCollectionId reads on the next load.
                        var uint64 = DataRowUtility.ConvertToUInt64(DataRowUtility.GetTableValue(dataTable, AccountId));
                        widgetManagerHandler.SetCustodyValue(CustodianKeys.RC_WI_COLLECTIONS_USER_AUTH_ID, (object)uint64, collection);
                    }
                }
            }
        }


    }
}
