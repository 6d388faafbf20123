/*
 * Supplies a transaction-history list for a collection account and adds display flags to each row.
 * GetSubjectWithFilterProperties builds an UnflexibleCmsListContent whose filter comes from
 * GetAccountFilter and whose dataset is reshaped by ExtendTransactions before use. Cached extended
 * properties are keyed by the account id and the parent collection id.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
    [InternalRpcContentHandler("InternalCCAccountHistory")]
    internal sealed class InternalCCHistory : AdaptedInternalWidgetBase<ListContentSource>, IValueExchangeHandler
    {
        public WidgetInstance ApplicationItem { get; set; }

        protected override string GetKeyForExtendedProperties(WidgetInstance settingsContainer)
        {
            // A missing account id reads as Guid.Empty, so the key becomes the empty Guid followed
            // by a dash and the parent id.
            var collectionAccountId = settingsContainer.GetValue(CMSListContent.AccountId, Guid.Empty);
            return string.Format("{0}-{1}", (object)collectionAccountId, (object)settingsContainer.ParentId.Value);
        }

        protected override ListContentSource GetSubjectWithFilterProperties(WidgetInstance settingsContainer)
        {
            var collectionAccountId = settingsContainer.GetValue(CMSListContent.AccountId, Guid.Empty);
            DebugUtility.Log("collectionAccountId", collectionAccountId);
            // No list is built while there is no current view.
            if (QGIModuleHandler.GetInstanceAndThenResolve<ViewManagerHandler>().CurrentView == null)
            {
                return null;
            }
            // The filter text combines the account id and the parent collection id.
            // ExtendTransactions runs on each dataset before it is processed.
            return new UnflexibleCmsListContent(GetAccountFilter, TransactionHistoryClassName, string.Format("AccountId = {0} and CollectionId = {1}", (object)collectionAccountId, (object)settingsContainer.ParentId.Value)) { PreProcessDataSetHandler = ExtendTransactions };
        }

        private void ExtendTransactions(UnflexibleCmsListContent sender, DataSet dataSet)
        {
            // With a missing dataset or table, the rows are left as they are.
            if(dataSet == null)
            {
                return;
            }
            var dataTable = dataSet.Tables[TransactionHistoryClassName];
            if(dataTable == null)
            {
                return;
            }

            var isAppliedToAccountBalanceColumn = dataTable.Columns.Add("IsAppliedToAccountBalance", typeof(bool));
			var isAdditionColumn = dataTable.Columns.Add("IsAddition", typeof(bool));
			var isDeductionColumn = dataTable.Columns.Add("IsDeduction", typeof(bool));
			var amountPointAbsColumn = dataTable.Columns.Add("AmountPointsAbs", typeof(int));
			// Positive points, for example 50, set AmountPointsAbs to 50 and mark the row as
			// applied to the balance. Negative points, for example -20, give AmountPointsAbs 20.
			// Such a row is a deduction when PointClaimDate has a value and an addition otherwise.
			// Zero with a claim date is a deduction, and zero without one leaves all three flags
			// DBNull.
			foreach (DataRow dataRow in dataTable.Rows)
			{
				var amountPoints = DataRowUtility.ConvertToInt(dataRow[KnownColumnNames.AmountPoints]);
				dataRow["AmountPointsAbs"] = Math.Abs(amountPoints);
				if(amountPoints > 0)
				{
					dataRow["IsAppliedToAccountBalance"] = true;
					dataRow["IsAddition"] = false;
					dataRow["IsDeduction"] = false;
				}
				else if(amountPoints < 0)
				{
					dataRow["IsAppliedToAccountBalance"] = false;
					if(!Convert.IsDBNull(dataRow[PointClaimDate]))
					{
                        dataRow["IsAddition"] = false;
                        dataRow["IsDeduction"] = true;
					}
					else
					{
                        dataRow["IsAddition"] = true;
                        dataRow["IsDeduction"] = false;
					}
				}
				else if(!Convert.IsDBNull(dataRow[PointClaimDate]))
				{
                    dataRow["IsAppliedToAccountBalance"] = false;
					dataRow["IsAddition"] = false;
					dataRow["IsDeduction"] = true;
				}
			}
        }

        /// <summary>
        /// Returns the account id text only when ParentId is set and a widget manager exists for
        /// the current view. Otherwise it returns an empty string.
        /// </summary>
        private string GetAccountFilter()
        {
            if (!ApplicationItem.ParentId.HasValue)
            {
                Logger.Error("Unable to construct account history filter");
                return string.Empty;
            }
            var collectionAccountId = ApplicationItem.GetValue(CMSListContent.AccountId, Guid.Empty);
            DebugUtility.Log("collectionAccountId", collectionAccountId);
            var viewHandler = QGIModuleHandler.GetInstanceAndThenResolve<ViewManagerHandler>();
            if (QGIModuleHandler.GetInstanceAndThenResolve<WidgetManagerHandler>((object)viewHandler.CurrentView.Id) != null)
            {
                return string.Format("{0}", (object)collectionAccountId);
            }
            return string.Empty;
        }
    }
}
