/*
 * Wraps the server's chat webcalls as two data connectors. One loads the list of conversations for
 * the signed-in account, and the other loads the messages exchanged with one other user. Each
 * builds a WebcallDataSource whose command is generated only when it is needed, from a change
 * stamp kept in application settings. The data source's post-process handler writes the newer
 * stamp from the result back to those settings, so each later call sends the stamp of the last
 * successful one. With no stored stamp, 0 is sent.
 */
namespace Pelvedor.Widgets
{
    using static AppData.Services;
    using System;
    using MitaDex;
    using System.Data;

    [DataConnector("InternalChatConversation", 0, "Conversation dataconnector for a conversation between two users")]
    class CHATConversationDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        public ApplicationItem ApplicationItem { get; set; }

        /// <summary>
        /// Besides producing the key, this stores the properties so GenerateCommand and
        /// GetModifiedStorageKey can read the target user later.
        /// </summary>
        protected override string MakeKey(ApplicationItem properties)
        {
            // This key defines the connection string and the cache location
            ApplicationItem = properties;

            // We don't want to share the cache (or is empty top), since the key must be alway be unique, we don't build on this one
            return GetTableName(properties);
        }

        private string GetTableName(ApplicationItem properties)
        {
            return GetTableName(properties["TargetUserIdentifier"]);
        }

        static string GetTableName(string targetUserIdentifier)
        {
            // Example: account 42 talking to target "u7" gives "ChatConversation_42_With_u7". The
            // same name serves as the data source table name and as the suffix of the settings
            // key.
            return string.Format("ChatConversation_{0}_With_{1}", IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId, targetUserIdentifier);
        }

        /// <summary>The server's change stamp of the newest message of the conversation with the user that was loaded.</summary>
        internal static ulong LoadedModified(string targetUserIdentifier)
        {
            // Reads the same settings key that GetModifiedStorageKey builds for the current
            // conversation, so the two key formats must change together. It returns 0 when nothing
            // has been stored yet.
            return MitaDex.Global.DBULong(IApplicationSettingsService.LoadValue($"Modified_For_{GetTableName(targetUserIdentifier)}", 0));
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            // Store for later
            ApplicationItem = properties;

            // The account and target pair, lowercased, names the local cache file, e.g.
            // "files/chat/conversation_42_with_u7.dat".
            var md5 = $"conversation_{IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId}_With_{properties["TargetUserIdentifier"]}";
            // SaveModified runs on each result, so the next generated command starts from the
            // stamp the server returned.
            return new WebcallDataSource(GenerateCommand, GetTableName(properties), $"files/chat/{md5.ToLower()}.dat") { PostProcessDataSetHandler = SaveModified, CanRefresh = false };
        }

        private string GenerateCommand()
        {
            // With no server id on the application item, an empty command is returned instead of a
            // webcall.
            if (ApplicationItem.ServerId == null)
            {
                Log.Warning("Cannot retrieve chats because no valid server side application item could be found.");
                return string.Empty;
            }

            var application = IApplicationService.CurrentApplication;
            var modified = MitaDex.Global.DBULong(IApplicationSettingsService.LoadValue(GetModifiedStorageKey(), 0)); // first time will be 0
            // The version argument is interpolated from null, which formats as an empty string and
            // gives "[]". The stored stamp is the fifth argument.
            return $"GetChatMessages([{application.Id}], [{/* appVersionId doesn't exist in application yet*/null}], [{application.ApplicationUserInstance.AccountId}], [{ApplicationItem["TargetUserIdentifier"]}], [{modified}], [0], [50])";
        }

        private void SaveModified(WebcallDataSource dataSource, DataSet result)
        {
            const string infoTableName = "Result";
            // Without the "Result" table the stored stamp is left unchanged, so the next call
            // sends the same stamp again.
            if (result.Tables.Contains(infoTableName) == false)
            {
                Log.Error("An info table is expected to be available at the end of the GetChats or GetChatsLinkedIn webcall.");
                return;
            }

            using (var info = result.Tables[infoTableName])
            {
                // Takes the Modified field from the first row of the info table.
                var modified = MitaDex.Global.DBULong(MitaDex.Global.FirstField(info, "Modified"));
                IApplicationSettingsService.SaveValue(GetModifiedStorageKey(), modified);
            }
        }

        private string GetModifiedStorageKey()
        {
            // Needs ApplicationItem to have been set by MakeKey or MakeDataSource first.
            return $"Modified_For_{GetTableName(ApplicationItem)}";
        }
    }

    /// <summary>
    /// Neither MakeKey nor MakeDataSource in this class assigns ApplicationItem. GenerateCommand
    /// therefore relies on the property being set through ISupportsApplicationItem before the
    /// command is built.
    /// </summary>
    [DataConnector("Chat", 0, "Conversations for one user")]
    class CHATDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        public ApplicationItem ApplicationItem { get; set; }

        protected override string MakeKey(ApplicationItem properties)
        {
            // This key defines the connection string and the cache location
            // Lets share the cached data if the parameters are the same
            return string.Format("Chats_{0}", IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId);
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            var key = MakeKey(properties);

            // The cache file follows the lowercased key, e.g. "files/chat/chats_42.dat". Rows are
            // keyed on TargetUserIdentifier, and the webcall timeout is raised to two minutes.
            return new WebcallDataSource(GenerateCommand, key, $"files/chat/{key.ToLower()}.dat") { PostProcessDataSetHandler = SaveModified, Timeout = TimeSpan.FromMinutes(2), PrimaryKeys = { "TargetUserIdentifier" } };
        }

        private string GenerateCommand()
        {
            if (ApplicationItem.ServerId == null)
            {
                Log.Warning("Cannot retrieve chats because no valid server side application item could be found.");
                return string.Empty;
            }

            // The timestamp is stored per account, so switching accounts does not reuse
            // the previous account's timestamp.
            var modified = MitaDex.Global.DBULong(IApplicationSettingsService.LoadValue($"ChatTimestamp_{IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId}", 0));

            // As in the conversation connector, the null version argument formats as "[]".
            return $"GetChats([{IApplicationService.CurrentApplication.Id}], [{/*no version yet in application object*/null}], [{IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId}], [{modified}])";
        }

        private void SaveModified(WebcallDataSource source, DataSet result)
        {
            // Info table
            const string infoTableName = "Info";
            if (result.Tables.Contains(infoTableName) == false)
            {
                Log.Error("An info table is expected to be available at the end of the GetChats or GetChatsLinkedIn webcall.");
                return;
            }

            using (var info = result.Tables[infoTableName])
            {
                // Stores the stamp under "ChatTimestamp_{account}", the same key GenerateCommand
                // reads.
                var modified = Global.DBULong(Global.FirstField(info, "Modified"));
                IApplicationSettingsService.SaveValue($"ChatTimestamp_{IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId}", modified);
            }
        }
    }
}
