/*
 * Builds a cached data connector for the conversation list of the current account; its cache key
 * depends only on the account id, not on the item. Like the stream connector, it keeps a revision
 * in settings: the URL carries the saved value, and OnPostProcessDataSet replaces it with the
 * revision from the "conversation" table.
 */
namespace A
{
    using System;

    [ON("Chat", 0, "Conversations for one user")]
    internal sealed class ConversationsDataConnector : 
        YPL<TCL>,
        EYL
    {
        public GPL ApplicationItem { get; set; }

        protected override string CKN(GPL item)
        {
            return String.Format("pelvedor_appuser_{0}_conversation", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId);
        }

        protected override TCL RKN(GPL item)
        {
            string conversationKey = this.CKN(item);
            // The request gets a two-minute timeout, and one extra entry is added to au_ through a
            // collection initializer.
            return new YZL(GetFullUrl, conversationKey, String.Format("{0}_filestatus", conversationKey.ToLower())) { Timeout = TimeSpan.FromMinutes(2d), PostProcessDataSetHandler = OnPostProcessDataSet, au_ = { OJK.N(234596) } };
        }

        private string GetFullUrl()
        {
            if(!ApplicationItem.ServerId.HasValue)
            {
                YK.U("Can't get references - invalid reference id found on connector item");
                return String.Empty;
            }

            // The settings key is one fixed value, so this revision is not split by account or
            // item; it defaults to 0.
            ulong revision = BN.aej(Pelvedor.AppData.Services.IApplicationSettingsService.LoadValue(OJK.N(258008), 0));
            return String.Format("pelvedor_appuser_{0}_conversation_full?token={1}&revision={2}", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Id, null, Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId, revision);
        }

        private void OnPostProcessDataSet(YZL connector, System.Data.DataSet dataSet)
        {
            if(!dataSet.Tables.Contains("conversation"))
            {
                YK.G("Can't handle this answer. The answer is weired.");
                return;
            }

            using(System.Data.DataTable conversationTable = dataSet.Tables["conversation"])
            {
                ulong revision = BN.aej(BN.R(conversationTable, new string[] { "revision" }));
                Pelvedor.AppData.Services.IApplicationSettingsService.SaveValue(OJK.N(258008), revision);
            }
        }
    }
}
