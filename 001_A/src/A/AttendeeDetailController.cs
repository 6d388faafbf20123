using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Scripting;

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
                return string.Equals(
                    BN.aeo(YIN.GetValue("AccountId")),
                    AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId.ToString(),
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        protected String AccountId =>  BN.aeo(YIN.GetValue("AccountId"));

        protected string ChatCaption => BN.aeo(YIN.GetValue("Chat.Caption"));

        /// <summary>
        /// async void: base.UNN runs only after WPN completes, and exceptions here are not observed
        /// by callers.
        /// </summary>
        protected override async void UNN()
        {
            await WPN();

            base.UNN();

            // Create the controls.
            inviteButton = BI.QL<DWButton>("InviteToEventButton_Control");
            inviteButton.KHL += OnInviteClicked;
            inviteControl = BI.V<ControlProxy>("InviteToEventButton_Control");

            // Invite is hidden when chat is off or when the attendee is the signed-in user.
            inviteControl.Visible = AppData.Services.IApplicationService.CurrentApplication.IsChatEnabled && !IsCurrentUser;

            saveToPhoneButton = BI.QL<DWButton>("SaveToPhone_Control");
            saveToPhoneButton.KHL += OnSaveToPhoneClicked;
        }

        private void OnInviteClicked(
            Object sender,
            EventArgs e)
        {
            OpenChat();
        }

        /// <summary>
        /// Reuses the existing chat with this attendee when there is one; otherwise LWN.YIN creates
        /// one and it gets the attendee's chat caption.
        /// </summary>
        private void OpenChat()
        {
            GPL conversationItem = AppData.Services.IApplicationService.CurrentApplication.Items
                .FirstOrDefault(item => string.Equals(item.WidgetId, "9394bec5-deb2-442b-80d7-b689f52d0ee5", StringComparison.OrdinalIgnoreCase));

            if (conversationItem != null)
            {
                GPL chatItem = conversationItem.Children
                    .FirstOrDefault(
                        item => IsChatWithAttendee(item));

                if (chatItem == null)
                {
                    chatItem = LWN.YIN(
                        conversationItem,
                        AccountId);

                    chatItem.Caption = ChatCaption;
                }

                TKN(chatItem, true);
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
            // A new notes item is built on every click; it is not reused.
            String notesKey = string.Format(OJK.N(44467), YIN.Name);

            GPL notesItem = CSL.Q(
                CSL.Q(
                    ApplicationItem.BT(
                        AK.J[OJK.N(287666)],
                        typeof(AttendeeNotesController)),
                    OJK.N(44399),
                    YIN.Id),
                notesKey,
                YIN.Id);

            TKN(notesItem, true);
        }

        private bool IsChatWithAttendee(
            GPL item)
        {
            return string.Equals(
                item[OJK.N(234596)],
                AccountId,
                StringComparison.OrdinalIgnoreCase);
        }
    }
}
