/*
 * Shows one attendee's details with a chat button and a notes button. The chat button is shown
 * only when chat is enabled for the app and the attendee is not the signed-in user. Chat reuses an
 * existing conversation with this attendee or creates one under the app's chat item. Notes opens a
 * new notes child that receives the active list and item ids as arguments.
 */
using System;
using System.Linq;
using Pelvedor.Widgets.DataList;


namespace Pelvedor.Widgets.Attendees
{
	class ATDetailController : DLDetailController
	{
		#region Fields

		Scripting.ControlProxy _chatButtonProxy;
		DWButton _chatButton;
		DWButton _notesButton;

		#endregion

		#region Constructors

		public ATDetailController() {}

		#endregion

		#region Protected Properties

		/// <summary>
		/// True when the attendee's "id1" value equals the current account id as a string, ignoring
		/// case.
		/// </summary>
		protected bool IsCurrentUser { get { return string.Equals(MitaDex.Global.DBString(ActiveCMSListContentItem.GetValue("id1")), AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId.ToString(), StringComparison.OrdinalIgnoreCase); } }
		protected string UserId { get { return MitaDex.Global.DBString(ActiveCMSListContentItem.GetValue("id1")); }}
		protected string FullName { get { return MitaDex.Global.DBString(ActiveCMSListContentItem.GetValue ("fullname")); }}


		#endregion

		#region Protected Methods

		/// <summary>
		/// SetupForm is awaited before the base setup and the control lookups. Both btnChat and
		/// btnNotes are used without null checks, so the layout must contain them.
		/// </summary>
		protected override async void AMSetupControls()
		{
			await SetupForm ();
			base.AMSetupControls();
			_chatButton = layout.FindControl<DWButton> ("btnChat");
			_chatButton.OnClick += HandleChatButtonClicked;
			_chatButtonProxy = layout.FindProxy<Scripting.ControlProxy> ("btnChat");
			_chatButtonProxy.Visible = AppData.Services.IApplicationService.CurrentApplication.IsChatEnabled && !IsCurrentUser;
			_notesButton = layout.FindControl<DWButton> ("btnNotes");
			_notesButton.OnClick += HandleNotesButtonClicked;
		}

		#endregion

		#region Private Methods

		#region Chat

		void HandleChatButtonClicked(object sender, EventArgs e)
		{
			StartChat();
		}

		void StartChat()
		{
			// Finds the chat application item by widget id; if there is none, the click does
			// nothing.
			var chatApplicationItem = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(applicationItem => string.Equals(applicationItem.WidgetId, "BDABAF66-DBB4-44AF-A2DA-6C9E6A953D69", StringComparison.OrdinalIgnoreCase));
			if (chatApplicationItem != null)
			{
				// Reuses a conversation whose TargetUserIdentifier matches this attendee, ignoring
				// case. Only a newly created conversation gets the attendee's full name as
				// caption.
				var childItem = chatApplicationItem.Children.FirstOrDefault(child => string.Equals(child["TargetUserIdentifier"], UserId, StringComparison.OrdinalIgnoreCase));
				if (childItem == null)
				{
					childItem = CHATController.CreateConversationApplicationItem (chatApplicationItem, UserId);
					childItem.Caption = FullName;
				}
				ShowChild(childItem, true);
			}
		}

		#endregion

		#region Notes

		void HandleNotesButtonClicked(object sender, EventArgs e)
		{
			OpenNotes();
		}

		void OpenNotes()
		{
			// The argument key is built from the active list's name; a list named "Attendees"
			// gives "Attendees.ActiveItemId". A new notes child is created on each click.
			var attendeeList = $"{ActiveCMSList.Name}.ActiveItemId";
			var childItem = ApplicationItem.CreateChild(L.S["Notes"], typeof(ATNotesController)).AddArgument("datalist.activelist", ActiveCMSList.Id).AddArgument(attendeeList, ActiveCMSListContentItem.Id);
			ShowChild(childItem, true);
		}

		#endregion

		#endregion
	}
}
