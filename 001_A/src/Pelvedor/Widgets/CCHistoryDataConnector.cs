/*
 * Connects an account-history widget to a server call, with one source per account and server
 * item. The account comes from the item's "ApplicationUserId" argument, which MakeDataSource and
 * GenerateCommand both require to be non-empty. The source calls GenerateCommand to build a
 * GetAccountHistory request. It runs PostProcessResult as its pre-process handler, which adds flag
 * columns so a template can choose a message for each row.
 */
using static Pelvedor.Environment;
using Pelvedor.Services;
using System;
using System.Data;
using Pelvedor.IoC;
using MitaDex;

namespace Pelvedor.Widgets
{
    [DataConnector("InternalCCAccountHistory")]
    class CCHistoryDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        public ApplicationItem ApplicationItem { get; set; }

        protected override string MakeKey(ApplicationItem properties)
        {
            // The account id goes into the key, so different users of the same block get separate
            // keys and separate .dat files. A missing argument yields Guid.Empty.
            Guid accountId = properties.GetArgument("ApplicationUserId", Guid.Empty);

            return $"rewards__{accountId}__{properties.ServerId}";
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            Guid accountId = properties.GetArgument("ApplicationUserId", Guid.Empty);
            Arg.NotNullOrEmpty("properties.Arguments[\"ApplicationUserId\"]", accountId);

            if (ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication == null)
            {
                return null;
            }

            return new WebcallDataSource(GenerateCommand, "AccountHistory", $"files/customercard/account_history_{accountId}_{properties.ServerId}.dat")
            { PreProcessDataSetHandler = PostProcessResult };
        }

        private void PostProcessResult(WebcallDataSource datasource, DataSet result)
        {
            // A null result or a result without an AccountHistory table is left unchanged.
            if (result == null)
                return;

            // Modify result to get right user messages.
            DataTable history = result.Tables["AccountHistory"];
            if (history == null)
                return;

            // DataColumnCollection.Add throws on an existing column name, so this handler can only
            // run once on a given DataSet.
            history.Columns.Add("DidAssignPoints", typeof(bool));
            history.Columns.Add("DidDeductPoints", typeof(bool));
            history.Columns.Add("DidRedeemReward", typeof(bool));

            history.Columns.Add("AbsValue", typeof(int));

            // Example mapping: Value 10 gives AbsValue 10 and DidAssignPoints. Value -5 with a
            // Campaign gives DidRedeemReward. Value -5 without one gives DidDeductPoints. Value 0
            // with a Campaign gives DidRedeemReward.
            foreach (DataRow row in history.Rows)
            {
                int actualValue = Global.DBInt(row["Value"]);

                row["AbsValue"] = Math.Abs(actualValue);
                if (actualValue > 0)
                {
                    row["DidAssignPoints"] = true;
                    row["DidDeductPoints"] = false;
                    row["DidRedeemReward"] = false;
                }
                else if (actualValue < 0)
                {
                    row["DidAssignPoints"] = false;

                    // A negative value tied to a campaign counts as a reward redemption rather
                    // than a plain deduction.
                    if (!Convert.IsDBNull(row["Campaign"]))
                    {
                        row["DidDeductPoints"] = false;
                        row["DidRedeemReward"] = true;
                    }
                    else
                    {
                        row["DidDeductPoints"] = true;
                        row["DidRedeemReward"] = false;
                    }
                }
                else
                {
                    // A zero value without a Campaign sets none of the flags, so all three stay
                    // DBNull.
                    if (!Convert.IsDBNull(row["Campaign"]))
                    {
                        row["DidAssignPoints"] = false;
                        row["DidDeductPoints"] = false;
                        row["DidRedeemReward"] = true;
                    }
                }
            }
        }


        private string GenerateCommand()
        {
            if (!ApplicationItem.ServerId.HasValue)
            {
                Log.Warning("Cannot retrieve history because no valid server side application item could be found.");
                return string.Empty;
            }
            Guid accountId = ApplicationItem.GetArgument("ApplicationUserId", Guid.Empty);
            Arg.NotNullOrEmpty("properties.Arguments[\"ApplicationUserId\"]", accountId);

            var appService = ServiceLocator.Default.Resolve<IApplicationService>();
            // The settings service only decides whether a command is returned. None of its values
            // go into the command.
            var appSettingsService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(appService.CurrentApplication.Id);
            if (appSettingsService != null)
            {
                // The command carries only the account id, for example GetAccountHistory([<account
                // guid>]).
                return $"GetAccountHistory([{accountId}])";
            }

            return string.Empty;
        }

        
    }
}
