using Pelvedor;
using System;
using System.Data;
using System.Globalization;

namespace A
{
	/// <summary>
	///   <para>
	/// This component of the core library provides the list of instant messages exchanged between two users – typically to be used in the chat conversation printing pages.
	/// After the first load, only messages newer than the last one seen are queried, and the id of that last message is stored per conversation.
	/// A conversation requires an opportunity on the referenced item, which gives the intent of the conversation.</para>
	/// </summary>
	[LWC("InternalChatConversation", LWCAttribute.ReferenceType.Page, "Conversation dataconnector for a conversation between two users")]
	sealed class GCZ : GBC<NSB>, WD
	{
		ApplicationItem applicationItem;
		public GCZ()
		{
		}
		public ApplicationItem ApplicationItem
		{
			get
			{
				return this.applicationItem;
			}
			set
			{
				this.applicationItem = value;
			}
		}
		protected override string NMB(ApplicationItem item)
		{
			this.ApplicationItem = item;
			return this.BuildConversationQuery(item);
		}
		string BuildConversationQuery(ApplicationItem item)
		{
			return string.Format("SELECT * FROM datacom_im WHERE (publisher_account_id = {0} and dst_account_id = {1}) OR (publisher_account_id = {1} and dst_account_id = {0}) order by local_add_time", ESB.OSB.W.LC.ApplicationUserInstance.AccountId, ReferencedAccountId(item));
		}
		static long ReferencedAccountId(ApplicationItem item)
		{
			return Convert.ToInt64(item["Id"], CultureInfo.InvariantCulture);
		}
		protected override NSB QMB(ApplicationItem item)
		{
			// ApplicationItem is set first because the polling query and the last-seen key are
			// built later from it, not from this item.
			this.ApplicationItem = item;
			string conversationQuery = string.Format("SELECT * FROM datacom_im WHERE (publisher_account_id = {0} and dst_account_id = {1}) OR (publisher_account_id = {1} and dst_account_id = {0})", ESB.OSB.W.LC.ApplicationUserInstance.AccountId, ReferencedAccountId(item));
			// The adapter receives the new-messages builder, the full conversation query and a
			// query for the highest islandscape_id in that conversation.
			AAB adapter = new AAB(new Func<string>(this.BuildNewMessagesQuery), this.BuildConversationQuery(item), string.Format("SELECT max(islandscape_id) FROM ({0}) AS T", conversationQuery.ToLower()));
			adapter.PostProcessDataSetHandler = new Action<AAB, DataSet>(this.StoreLastSeenMessageId);
			adapter.CanRefresh = false;
			return adapter;
		}
		string BuildNewMessagesQuery()
		{
			Guid? opportunityId = this.ApplicationItem.ServerId;
			if (opportunityId == null)
			{
				PJB.R("Cannot conduct instant message conversation, no opportunity to reference the intent of the conversation", new object[0]);
				return string.Empty;
			}
			ApplicationInfo applicationInfo = ESB.OSB.W.LC;
			// With nothing stored for this conversation the id defaults to 0, so the first poll
			// takes every message with islandscape_id above 0.
			object lastSeen = ESB.OSB.W.V(this.GetLastSeenMessageKey(), 0);
			ulong lastSeenId = (ulong)PHB.amp(lastSeen);
			return string.Format("SELECT *, '{1}' as svc_execution_id, {0} as app_id FROM datacom_im WHERE ((publisher_account_id = {2} and dst_account_id = {3}) OR (publisher_account_id = {3} and dst_account_id = {2})) and islandscape_id > {4} order by local_add_time", applicationInfo.Id, null, applicationInfo.ApplicationUserInstance.AccountId, ReferencedAccountId(this.ApplicationItem), lastSeenId);
		}
		void StoreLastSeenMessageId(AAB adapter, DataSet dataSet)
		{
			// Without a data table nothing is stored, so the next poll starts again from the
			// previously stored id.
			if (!dataSet.Tables.Contains("data"))
			{
				PJB.W("Dataset does not containt a data table, capture condition", new object[0]);
				return;
			}
			using (DataTable dataTable = dataSet.Tables["data"])
			{
				// The column name matches the unaliased max(islandscape_id) select built in QMB.
				object value = PHB.T(dataTable, new string[]
				{
					"max(islandscape_id)"
				});
				ulong lastSeenId = (ulong)PHB.amp(value);
				ESB.OSB.W.CC(this.GetLastSeenMessageKey(), lastSeenId);
			}
		}
		/// <summary>
		/// Key is per signed-in account and referenced item, e.g. accounts 12 and item 34 give
		/// "..._12_34".
		/// </summary>
		string GetLastSeenMessageKey()
		{
			return string.Format("WebSemanticClient_data_connection_last_seen_msg_id_{0}_{1}", ESB.OSB.W.LC.ApplicationUserInstance.AccountId, this.ApplicationItem["Id"]);
		}
	}
}
