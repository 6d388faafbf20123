/*
 * Shows one attendee's detail screen with two actions: chatting with that attendee and opening a
 * notes screen about them. AMSetupControls awaits SetupForm before it runs the base setup, looks
 * up the buttons and attaches their click handlers. The invite click looks for a conversation item
 * by a fixed widget id, then reuses or creates that item's chat child for this attendee's
 * AccountId. The save-to-phone click builds a child item handled by AttendeeNotesController and
 * shows it.
 */
using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.Widgets;

namespace A
{
    internal sealed class AttendeeDetailController : TVN
    {
        private ControlProxy inviteControl;
        private DWButton inviteButton;
        private DWButton saveToPhoneButton;

        public AttendeeDetailController() { }

        /// <summary>
        /// Determines whether the logged in user equals the user represented by this
        /// attendee object.
        /// </summary>
        protected Boolean IsCurrentUser
        {
            get
            {
                // Guid.ToString yields lowercase hex, and the ordinal case-insensitive comparison
                // still matches a stored id written in uppercase.
                return string.Equals(
                    BN.aeo(ActiveCMSListContentItem.GetValue("AccountId")),
                    AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId.ToString(),
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        protected String AccountId =>  BN.aeo(ActiveCMSListContentItem.GetValue("AccountId"));

        protected string ChatCaption => BN.aeo(ActiveCMSListContentItem.GetValue("Chat.Caption"));

        /// <summary>
        /// async void: base.AMSetupControls runs only after SetupForm completes, and exceptions here are not observed
        /// by callers.
        /// </summary>
        protected override async void AMSetupControls()
        {
            await SetupForm();

            base.AMSetupControls();

            // Create the controls.
            inviteButton = layout.FindControl<DWButton>("InviteToEventButton_Control");
            inviteButton.OnClick += OnInviteClicked;
            inviteControl = layout.FindProxy<ControlProxy>("InviteToEventButton_Control");

            // The invite control is visible only when chat is enabled and the attendee is not the
            // signed-in user, so people can't invite themselves.
            inviteControl.Visible = AppData.Services.IApplicationService.CurrentApplication.IsChatEnabled && !IsCurrentUser;

            saveToPhoneButton = layout.FindControl<DWButton>("SaveToPhone_Control");
            saveToPhoneButton.OnClick += OnSaveToPhoneClicked;
        }

        private void OnInviteClicked(
            Object sender,
            EventArgs e)
        {
            OpenChat();
        }

        /// <summary>
        /// Reuses the existing chat with this attendee when there is one; otherwise CreateConversationApplicationItem creates
        /// one and it gets the attendee's chat caption.
        /// </summary>
        private void OpenChat()
        {
            // When no application item carries this widget id, the check below skips everything
            // and the click has no visible effect.
            GPL conversationItem = AppData.Services.IApplicationService.CurrentApplication.Items
                .FirstOrDefault(item => string.Equals(item.WidgetId, "9394bec5-deb2-442b-80d7-b689f52d0ee5", StringComparison.OrdinalIgnoreCase));

            if (conversationItem != null)
            {
                GPL chatItem = conversationItem.Children
                    .FirstOrDefault(
                        item => IsChatWithAttendee(item));

                // Only a newly created chat gets the caption; an existing chat keeps whatever
                // caption it already has.
                if (chatItem == null)
                {
                    chatItem = CHATController.CreateConversationApplicationItem(
                        conversationItem,
                        AccountId);

                    chatItem.Caption = ChatCaption;
                }

                ShowChild(chatItem, true);
            }
        }

        private void OnSaveToPhoneClicked(
            Object sender,
            EventArgs e)
        {
            OpenNotes();
        }

        private void OpenNotes()
        {
            // The list name is formatted into a key, so notes for the same content item stay
            // separate per list.
            String notesKey = string.Format(OJK.N(44467), ActiveCMSList.Name);

            // The inner AddArgument adds the first argument to the new child, and the outer call
            // adds the per-list key; both carry the content item's id.
            GPL notesItem = ApplicationItemExtensions.AddArgument(
                ApplicationItemExtensions.AddArgument(
                    ApplicationItem.CreateChild(
                        AK.J[OJK.N(287666)],
                        typeof(AttendeeNotesController)),
                    OJK.N(44399),
                    ActiveCMSListContentItem.Id),
                notesKey,
                ActiveCMSListContentItem.Id);

            ShowChild(notesItem, true);
        }

        private bool IsChatWithAttendee(
            GPL item)
        {
            // A child counts as this attendee's chat when its value under this key equals
            // AccountId, ignoring case.
            return string.Equals(
                item[OJK.N(234596)],
                AccountId,
                StringComparison.OrdinalIgnoreCase);
        }
    }
}
