/*
 * Drives a page showing another user's record, read from TZI's AccountId and Title. ABI awaits
 * YDI, calls base.ABI, then finds the message and gift controls and attaches their click handlers.
 * A message click reopens an existing conversation with this user under the messaging page or
 * creates one, and a gift click builds a GiftInviteSelection child item. Both actions hand the
 * resulting item to BRI.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Scripting;

#endregion

namespace A
{
    internal sealed class YUB : SOU
    {
        private ControlProxy sendMessagePanel;
        private Pelvedor.DWButton sendMessageButton;
        private Pelvedor.DWButton sendGiftButton;

        public YUB()
        {
        }

        protected bool IsMe
        {
            // True when the shown AccountId equals the signed-in user's account id, compared
            // without regard to case.
            get { return string.Equals(ZRI.amv(((VK)this).TZI.GetValue(@"AccountId")), AJI.JJI.H.XU.ApplicationUserInstance.AccountId.ToString(), StringComparison.OrdinalIgnoreCase); }
        }

        protected string UserId
        {
            get { return ZRI.amv(((VK)this).TZI.GetValue(@"AccountId")); }
        }

        protected string UserLabel
        {
            get { return ZRI.amv(((VK)this).TZI.GetValue(@"Title")); }
        }

        protected override async void ABI()
        {
            await this.YDI();
            base.ABI();

            this.sendMessageButton = this.NR.GU<Pelvedor.DWButton>("btnSemdMessage");
            this.sendMessageButton.YM += this.OnSendMessageClick;
            this.sendMessagePanel = this.NR.EU<ControlProxy>("divSendMessage");
            // The message panel shows only when chat is enabled and the shown user is not the
            // current one.
            this.sendMessagePanel.Visible = AJI.JJI.H.XU.IsChatEnabled && !this.IsMe;

            this.sendGiftButton = this.NR.GU<Pelvedor.DWButton>("btnSendGIf");
            this.sendGiftButton.YM += this.OnSendGiftClick;
        }


        private void OnSendMessageClick(object sender, System.EventArgs e)
        {
            this.SendMessage();
        }

        private void SendMessage()
        {
            // Nothing happens when no item in the application has the messaging widget id.
            List<Pelvedor.ApplicationItem> items = AJI.JJI.H.XU.Items;
            Pelvedor.ApplicationItem messagingPage = items.FirstOrDefault(IsMessagingPage);
            if (null != messagingPage)
            {
                // Reuses a child whose matching field equals UserId; otherwise SDU.TZI makes one,
                // captioned with the user's Title.
                Pelvedor.ApplicationItem conversation = messagingPage.Children.FirstOrDefault(this.IsConversationWithUser);
                if (null == conversation)
                {
                    conversation = SDU.TZI(messagingPage, this.UserId);
                    conversation.Caption = this.UserLabel;
                }

                this.BRI(conversation, true);
            }
        }

        private void OnSendGiftClick(object sender, System.EventArgs e)
        {
            this.SendGift();
        }

        private void SendGift()
        {
            string recipientLabel = string.Format("Select recipient for {0}", ((VK)this).TZI.Name);
            // The label embeds the shown item's Name, and its Id is passed both under "key" and
            // alongside the label.
            Pelvedor.ApplicationItem item = EDI.N(EDI.N(ApplicationItem.CreateChild(HGI.R["GiftInviteSelection"], typeof(RDU), new KeyValuePair<string, string>[0]), "key", ((VK)this).TZI.Id), recipientLabel, ((VK)this).TZI.Id);
            this.BRI(item, true);
        }

        private static bool IsMessagingPage(Pelvedor.ApplicationItem item)
        {
            return string.Equals(item.WidgetId, WEB.U(25335), StringComparison.OrdinalIgnoreCase);
        }

        private bool IsConversationWithUser(Pelvedor.ApplicationItem item)
        {
            return string.Equals(item[WEB.U(163447)], this.UserId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
