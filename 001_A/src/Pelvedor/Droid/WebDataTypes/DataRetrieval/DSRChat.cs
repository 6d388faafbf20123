/*
 * Supplies the current user's chat conversations as a WebData set. The SQL command and cache name
 * come from the account id, while the web call URL adds the application id and the message sync
 * age saved in shared preferences. After the data set arrives, SetData stores the sync age
 * returned by the server back into preferences, which is what the next GetWebCall then sends.
 */
using Pelvedor.Droid.WebDataTypes.DataRetrieval;
using Pelvedor.Framework.Messages;
using Pelvedor.Framework.Tools;
using Pelvedor.StaticResources;
using System;
using System.Data;
using Android.OS;
using Android.Content;

namespace Pelvedor.Droid.WebDataTypes.DataRetrieval
{
    [VaporDataProvider("Chat", 0, "Conversations for one user")]
    internal sealed class DSRChat : DSDBaseClass<Chat>, IApplicationItemConsumer
    {
        public DSRChat() : base() { }
        public ApplicationListItem ApplicationItem { get; set; }

        protected override string GetCCmd(ApplicationListItem data)
        {
            return string.Format(Pelvedor.StaticResources.Strings.Sql.Chat_Last_Conversation, ApplicationHost.Instance.CurrentApplication.ApplicationUserInstance.AccountId);
        }

        protected override Chat GetDataSet(ApplicationListItem data)
        {
            string cCmd = GetCCmd(data);

            // GetWebCall is passed to WebData as a delegate rather than called here, so reading
            // the sync age and building the URL are left to WebData.
            WebData webData = new WebData(new Func<string>(GetWebCall), cCmd, string.Format(Pelvedor.StaticResources.Strings.Sql.Chat_Cache_Name, cCmd.ToLower()));
            webData.PostProcessDataSetHandler = new Action<WebData, DataSet>(SetData);
            webData.Timeout = TimeSpan.FromMinutes(2);
            webData.TableNames.Add(Pelvedor.StaticResources.Strings.Sql.Chat_Table);
            return webData;
        }

        private string GetWebCall()
        {
            // ApplicationItem has to be set before the URL is built; a null item throws here, and
            // an item without an id logs an error and yields an empty URL.
            Guid? itemId = ApplicationItem.ItemId;
            if (!itemId.HasValue)
            {
                Log.Error(Messages.ChatApplicationItemMissing);
                return string.Empty;
            }

            // A missing preference falls back to 0.
            ulong deviceSyncAge = ConvertHelper.GetUInt64(ApplicationHost.Instance.GetValueFromSharedPref(PreferenceKeySystem.AppMessageSyncAge, 0));

            // The null argument fills the second placeholder with empty text, since string.Format
            // renders null as an empty string.
            return string.Format(Pelvedor.StaticResources.ServicesConfig.Chat_Appmessages,
                ApplicationHost.Instance.CurrentApplication.Id,
                null,
                ApplicationHost.Instance.CurrentApplication.ApplicationUserInstance.AccountId,
                deviceSyncAge);
        }

        private void SetData(WebData data, DataSet ds)
        {
            // Without a FinalTable in the result, the stored sync age is left unchanged.
            if (!ds.Tables.Contains("FinalTable"))
            {
                Log.Write("No data found");
                return;
            }

            #region "store the sync age returned by the server in the preferences"
            using (DataTable tbl = ds.Tables["FinalTable"])
            {
                object retVal = ConvertHelper.GetSingleValue(tbl, new string[] { PreferenceKeySystem.return_value });
                // The return_value cell is converted to an unsigned 64-bit number before being
                // saved as the next sync age.
                ulong deviceAge = ConvertHelper.GetUInt64(retVal);
                ApplicationHost.Instance.SetValueInSharedPref(PreferenceKeySystem.AppMessageSyncAge, deviceAge);
            }
            #endregion
        }
    }
}
