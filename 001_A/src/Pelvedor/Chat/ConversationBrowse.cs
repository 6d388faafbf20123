/*
 * Loads the current account's conversations. CreateQuery builds a ConversationQuery whose
 * parameter text comes from GetXParameter. After loading, LastConversationMaintain writes a
 * conversation id into the node's "LastConversationId" setting, which GetXParameter reads on the
 * next query.
 */
using System;
using System.Data;

namespace Pelvedor.Chat
{
	[Description("Chat", 0, "Conversations for one user")]
	sealed class ConversationBrowse : BrowseFragment<DataQuery>, IParameterless
	{
		#region ApplicationItem.
		public XApplication ApplicationItem
		{
			get => _ApplicationItem;
			set => _ApplicationItem = value;
		}
		XApplication _ApplicationItem;
		#endregion

		public ConversationBrowse()
		{
		}

		protected override string CreateUrl(XApplication e)
		{
			return String.Format("Conversations.cs", ApillonNode.Instance.Session.ApplicationUserInstance.AccountId);
		}

		protected override DataQuery CreateQuery(XApplication e)
		{
			var url = CreateUrl(e);
			var query = new ConversationQuery(GetXParameter,
				url,
				String.Format("Conversation.cs", url.ToLower()));
			// This hook saves the id read from the result, so later queries pick up from it.
			query.PostProcessDataSetHandler = LastConversationMaintain;
			query.Timeout = TimeSpan.FromMinutes(2);

			query.AfterLoadedHandlers.Add("JsonExtensions.Response");
			return query;
		}

		string GetXParameter()
		{
			// Without a DataStructureId, the code only logs and returns an empty parameter string.
			if (ApplicationItem.DataStructureId != null) {

				// The stored id has a default of 0 and is passed through ConversationCoder before
				// use.
				ulong lastConversationId = ConversationCoder.LastConversationId(ApillonNode.Instance["LastConversationId", 0]);

				return String.Format("Select A.* from Conversations.cs", ApillonNode.Instance.Session.Id, null, ApillonNode.Instance.Session.ApplicationUserInstance.AccountId, lastConversationId);


			} else 
				Logger.I("The DataStructureId isn't supplied");
			
			return String.Empty;
		}
		void LastConversationMaintain(ConversationQuery query, DataSet ds)
		{
			// If the table is missing, the saved id stays unchanged.
			if (!ds.Tables.Contains("Conversations.cs")) {
				Logger.W("The select statement of the query didn't return a Conversations.cs variable");
				return;
			}
			using (DataTable dt = ds.Tables["Conversations.cs"]) {
				object tableValue = ConversationCoder.FirstValue(dt, "ConversationId");

				ulong conversationId = ConversationCoder.LastConversationId(tableValue);

				// This overwrites the saved id, even when the table held no rows.
				ApillonNode.Instance["LastConversationId", 0] = conversationId;
			}
		}
	}
}
