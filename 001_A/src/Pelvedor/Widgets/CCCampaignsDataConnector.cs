/*
 * Connects a rewards widget to the server's campaign list through a WebcallDataSource.
 * MakeDataSource builds that source only once a current application exists, and names a
 * per-server-item .dat file under files/customercard. The source calls GenerateCommand to build a
 * GetCampaigns call that carries the server item id and the last stored timestamp. After a result
 * arrives, SaveModifiedAndUpdateRedeemCount fills in how many uses each campaign has left and
 * stores the Info table's Modified value as the new timestamp, which the next GenerateCommand call
 * sends. ApplicationItem must be set before the source runs, because both callbacks read its
 * ServerId.
 */
using static Pelvedor.Environment;
using Pelvedor.Services;
using MitaDex;
using System;
using System.Data;
using System.Linq;
using Pelvedor.IoC;
using System.Collections.Generic;

namespace Pelvedor.Widgets
{
    [DataConnector("InternalRewards")]
    class CCCampaignsDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        public ApplicationItem ApplicationItem { get; set; }

        protected override string MakeKey(ApplicationItem properties)
        {
            // The key depends only on the item Id, so every instance of this block with the same
            // Id maps to the same key.
            return $"rewards__{properties.Id}";
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            // Returning null without a current application keeps both callbacks from running,
            // since both read CurrentApplication without a null check.
            if (ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication == null)
            {
                return null;
            }

            // The handler reads datasource.DataObject as the campaign list, and the DataSet for
            // the Info and RedeemCount tables.
            return new WebcallDataSource(GenerateCommand, "Campaigns", $"files/customercard/campaigns_{properties.ServerId}.dat")
            { PostProcessDataSetHandler = SaveModifiedAndUpdateRedeemCount };
        }

        private string GenerateCommand()
        {
            // Without a server id no command can be built, so an empty string is returned and a
            // warning is logged.
            if (!ApplicationItem.ServerId.HasValue)
            {
                Log.Warning("Cannot retrieve campaigns because no valid server side application item could be found.");
                return string.Empty;
            }

            var appService = ServiceLocator.Default.Resolve<IApplicationService>();
            var appItem = appService.CurrentApplication.Items.FirstOrDefault(item => item.Id == ApplicationItem.ServerId.Value);
            if (appItem == null)
            {
                Log.Warning("No valid server parent could be found.");
                return string.Empty;
            }

            var appSettingsService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(appService.CurrentApplication.Id);
            if (appSettingsService != null)
            {
                // LoadValue defaults to 0, so the first call sends timestamp 0. Later calls send
                // the Modified value that SaveModifiedAndUpdateRedeemCount stored for the same
                // appItem.
                ulong timestamp = Global.DBULong(appSettingsService.LoadValue("Timestamp", 0, appItem));
                return
                    $"GetCampaigns([{ApplicationItem.ServerId.Value}], [{timestamp}])";
            }

            return string.Empty;
        }

        private void SaveModifiedAndUpdateRedeemCount(WebcallDataSource datasource, DataSet result)
        {
            // A result with no Info table is left as it is: redeem counts are not applied and the
            // timestamp is not advanced.
            if (!result.Tables.Contains("Info"))
            {
                Log.Error("An info table is expected to be available at the end of the GetCampaigns webcall.");
                return;
            }

            if (result.Tables.Contains("RedeemCount"))
            {
                // This maps each CampaignId to its RedeemCount. ToDictionary throws if two rows
                // share a CampaignId.
                Dictionary<Guid, int> map = result.Tables["RedeemCount"].Rows.Cast<DataRow>()
                    .Select(row => row)
                    .ToDictionary
                    (row => Global.DBGuid(row["CampaignId"]), row => Global.DBInt(row["RedeemCount"]));

                var campaigns = datasource.DataObject as List<CMSListContent>;
                if (campaigns != null)
                {
                    foreach (CMSListContent content in campaigns)
                    {
                        int total = Global.DBInt(content.GetValue("UsageCount"));
                        // Remaining is set only for campaigns with a positive UsageCount that
                        // appear in the map. For example, UsageCount 5 and RedeemCount 2 give
                        // Remaining 3. Other campaigns keep whatever Remaining they already had.
                        if (total > 0 && map.ContainsKey(content.Id))
                        {
                            content["Remaining"] = total - map[content.Id];
                        }
                    }
                }
            }

            var appService = ServiceLocator.Default.Resolve<IApplicationService>();
            // The same lookup as in GenerateCommand, so the timestamp is saved under the item that
            // GenerateCommand reads it from.
            var appItem = appService.CurrentApplication.Items.FirstOrDefault(item => item.Id == ApplicationItem.ServerId.Value);
            if (appItem == null)
            {
                Log.Warning("No valid server parent could be found.");
                return;
            }

            var appSettingsService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(appService.CurrentApplication.Id);
            if (appSettingsService != null)
            {
                using (DataTable info = result.Tables["Info"])
                {
                    // The Modified field from the Info table becomes the stored Timestamp. The
                    // using block disposes the table after the read.
                    ulong timestamp = Global.DBULong(Global.FirstField(info, "Modified"));
                    appSettingsService.SaveValue("Timestamp", timestamp, appItem);
                }
            }
        }


    }
}
