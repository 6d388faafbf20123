/*
 * Builds a cached data connector for one conversation stream, keyed by the current account id and
 * a field of the connector item. CKN and RKN store the item in ApplicationItem, which GetFullUrl
 * and GetRevisionKey read later, so one of them must run first. Each request carries the last
 * saved revision, and OnPostProcessDataSet stores the revision from the response under the same
 * settings key.
 */
namespace A
{
    using System;

    [ON("InternalChatConversation", 0, "Conversation dataconnector for a conversation between two users")]
    internal sealed class ConversationStreamDataConnector :
        YPL<TCL>,
        EYL
    {
        public GPL ApplicationItem { get; set; }

        protected override string CKN(GPL item)
        {
            ApplicationItem = item;
            return GetStreamKey(item);
        }

        private string GetStreamKey(GPL item)
        {
            return String.Format("pelvedor_appuser_{0}_conversation_stream_{1}", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId, item[OJK.N(234596)]);
        }

        protected override TCL RKN(GPL item)
        {
            ApplicationItem = item;
           
            // Same text as GetStreamKey: the connector gets the key unchanged, while the
            // file-status key is built from its lower-cased copy.
            string streamKey = String.Format("pelvedor_appuser_{0}_conversation_stream_{1}", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId, item[OJK.N(234596)]);

            // The file-status key is the lower-cased stream key plus "_filestatus". For example,
            // "pelvedor_appuser_7_conversation_stream_X" gives
            // "pelvedor_appuser_7_conversation_stream_x_filestatus".
            return new YZL(GetFullUrl, this.GetStreamKey(item), String.Format("{0}_filestatus", streamKey.ToLower())) { CanRefresh = false, PostProcessDataSetHandler = OnPostProcessDataSet };
        }

        private string GetFullUrl()
        {
            // Without a server id no URL can be built, so the problem is logged and an empty
            // string is returned.
            if(!ApplicationItem.ServerId.HasValue)
            {
                YK.U("Can't get references - invalid reference id found on connector item");
                return String.Empty;
            }

            Pelvedor.ApplicationInfo application = Pelvedor.AppData.Services.IApplicationService.CurrentApplication;
            // The stored value defaults to 0 when nothing has been saved yet, so the first request
            // sends revision 0.
            ulong revision = BN.aej(Pelvedor.AppData.Services.IApplicationSettingsService.LoadValue(GetRevisionKey(), 0));

            return String.Format("pelvedor_appuser_{0}_conversation_stream_{1}_file_status_full?token={2}&revision={3}", application.ApplicationUserInstance.AccountId, ApplicationItem[OJK.N(234596)], application.Id, revision);
        }

        private void OnPostProcessDataSet(YZL connector, System.Data.DataSet dataSet)
        {
            // Responses without a "files" table are logged and leave the saved revision unchanged.
            if(!dataSet.Tables.Contains("files"))
            {
                YK.G("Can't handle this answer. The answer is weired.");
                return;
            }

            using(System.Data.DataTable filesTable = dataSet.Tables["files"])
            {
                ulong revision = BN.aej(BN.R(filesTable, new string[] { "revision" }));
                // The value saved here is the one the next GetFullUrl call loads and sends.
                Pelvedor.AppData.Services.IApplicationSettingsService.SaveValue(GetRevisionKey(), revision);
            }
        }

        private string GetRevisionKey()
        {
            return String.Format("pelvedor_appuser_{0}_conversation_stream_{1}_revision", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId, ApplicationItem[OJK.N(234596)]);
        }
    }
}
