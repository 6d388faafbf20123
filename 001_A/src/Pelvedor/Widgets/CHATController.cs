using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// The conversations of the chat block: each is a client-only child of the chat item that names the other user
	/// in TargetUserIdentifier and is shown by the "InternalChatConversation" widget, whose data connector reads the
	/// messages with that user.
	/// </summary>
	internal static class CHATController
	{
		internal const string ConversationWidget = "InternalChatConversation";
		internal const string TargetUserIdentifierKey = "TargetUserIdentifier";

		/// <summary>
		/// The chat item's conversation with the user: the one it has already, else a new child captioned
		/// "Conversation" (translated), which the callers may rename. Without a registered conversation screen the
		/// child opens as the placeholder, as any widget the runtime does not know.
		/// </summary>
		internal static ApplicationItem CreateConversationApplicationItem(ApplicationItem chatApplicationItem, string targetUserIdentifier)
		{
			Guard.NotNull("chatApplicationItem", chatApplicationItem);

			var existing = chatApplicationItem.Children == null ? null : chatApplicationItem.Children.FirstOrDefault(child =>
				string.Equals(child[TargetUserIdentifierKey], targetUserIdentifier, StringComparison.OrdinalIgnoreCase));
			if (existing != null)
			{
				return existing;
			}

			var controllerType = Pelvedor.Widget.FindView(ConversationWidget, 0) ?? typeof(Placeholder);
			var conversation = chatApplicationItem.CreateChild(L.S["Conversation"], controllerType,
				new KeyValuePair<string, string>(TargetUserIdentifierKey, targetUserIdentifier));
			conversation.Widget = ConversationWidget;
			return conversation;
		}

		/// <summary>
		/// Whether a conversation of the chat item has messages that were not loaded into its screen: the item's
		/// "Chat" list (a row per conversation, TargetUserIdentifier and the change stamp "Modified" of its newest
		/// message) is updated and each row compared with the stamp that the conversation's own connector saved.
		/// False when the list cannot be had.
		/// </summary>
		internal static Task<bool> HasUnreadMessages(ApplicationItem chatApplicationItem)
		{
			var answer = new TaskCompletionSource<bool>();
			var source = DataConnectors.GetDataSource<IDataSource>("Chat", chatApplicationItem);
			if (source == null)
			{
				answer.TrySetResult(false);
				return answer.Task;
			}
			DataSourceUpdateCompletedEventHandler completed = null;
			DataSourceUpdateFailedEventHandler failed = null;
			completed = () =>
			{
				source.UpdateCompleted -= completed;
				source.UpdateFailed -= failed;
				IList<CMSListContent> conversations;
				answer.TrySetResult(source.TryParseDataAsList(out conversations) && conversations != null && conversations.Any(conversation =>
					MitaDex.Global.DBULong(conversation["Modified"]) > CHATConversationDataConnector.LoadedModified(MitaDex.Global.DBString(conversation[TargetUserIdentifierKey]))));
			};
			failed = error =>
			{
				source.UpdateCompleted -= completed;
				source.UpdateFailed -= failed;
				answer.TrySetResult(false);
			};
			source.UpdateCompleted += completed;
			source.UpdateFailed += failed;
			source.Update(true);
			return answer.Task;
		}
	}
}
