/*
 * Builds a fragment form for sending a message. It has a title label that also shows a character
 * count, a message input, a second label, a non-focusable date input and a send action in the
 * action bar. Tapping send reads the message and date and passes them to SendMessage, which
 * resolves its services and calls the push service on a thread-pool thread. The dataset that comes
 * back decides which alert is shown. Success resets the form, a coded failure shows a matching
 * error, and a missing reply offers a retry that calls SendMessage again with the same values. The
 * send action is added in UF when the fragment is already shown, or later in PF, and is removed in
 * BF.
 */
using System;
using System.Linq;
using System.Threading;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Text;

using Pelvedor;
using Android.Graphics;
using Android.Content;

namespace A
{
    [Android.Runtime.Preserve(AllMembers = true)]
    sealed class BMF : PS
    {
        NX titleLabel;
        GY messageInput;
        QU sendButton;
        View sendButtonView;
        IM dateInput;

        public BMF() : base(Resource.Layout.pelvedor_master, Resource.Id.pelvedor_master_activity) { }
        public BMF(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void UF()
        {
            base.UF();
            
            // The action is created here but only placed on the action bar now if the fragment is
            // already shown; otherwise PF places it later. Both paths size its view to 28 by 28
            // through Ios().
            sendButton = new QU(Send, Android.Resource.Drawable.IcMenuSend);
            if (IsShown)
                sendButtonView = AndroidExtensions.C(AMActionBar.AddAction(sendButton, true, GravityFlags.CenterVertical), 28.Ios(), 28.Ios());

            var margin = 10.Ios();

            Android.Widget.LinearLayout layout;
            LinearLayout.LayoutParams LayoutParams;

            LinearLayout linearLayout;
            (linearLayout = new LinearLayout(Context)).Orientation = Android.Widget.Orientation.Vertical;
            linearLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layout = linearLayout;

            AndroidExtensions.C(layout, 10.Ios());

            titleLabel = new NX(Context);
            titleLabel.ZR = BEL.D[IPC.D(163728)];
            titleLabel.SetTextColor(ApplicationItem.Style.TitleColor);
            LayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            LayoutParams.SetMargins(margin, 20.Ios(), margin, 5);
            titleLabel.LayoutParameters = LayoutParams;
            layout.AddView(titleLabel);

            messageInput = new GY(Context, ApplicationItem.Style);
            // w_ is set to 140 here and is the second value passed to the title's count text in
            // UpdateCharacterCount.
            messageInput.w_ = 140;
            LayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 100.D());
            LayoutParams.SetMargins(margin, 2, margin, 10);
            messageInput.LayoutParameters = LayoutParams;
            layout.AddView(messageInput);

            var idLabel = new NX(Context);
            idLabel.ZR = BEL.D[IPC.D(191943)];
            idLabel.SetTextColor(ApplicationItem.Style.TitleColor);
            LayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            LayoutParams.SetMargins(margin, margin, margin, 5);
            idLabel.LayoutParameters = LayoutParams;
            layout.AddView(idLabel);

            dateInput = new IM(Context, ApplicationItem.Style);
            dateInput.Hint = BEL.D[IPC.D(192036)];
            LayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            LayoutParams.SetMargins(margin, 2, margin, 3);
            dateInput.LayoutParameters = LayoutParams;
            // Focusable is turned off so the field does not take keyboard focus; Send reads the
            // chosen date back from its RS value.
            dateInput.Focusable = false;
            layout.AddView(dateInput);

            JS(layout);
        }

        public override void PF()
        {
            base.PF();
            // Guarded so PF does nothing when UF has not created the action yet.
            if (sendButton != null)
                sendButtonView = AndroidExtensions.C(AMActionBar.AddAction(sendButton, true, GravityFlags.CenterVertical), 28.Ios(), 28.Ios());
        }

        public override void BF()
        {
            base.BF();
            if (sendButton != null)
                AMActionBar.RemoveAction(sendButton);
        }

        public override void OnResume()
        {
            base.OnResume();
            // messageInput only exists after UF, so a resume before that returns without
            // subscribing.
            if (messageInput == null) return;
            // Subscribing here and unsubscribing in OnPause keeps one handler attached; adding
            // without the matching removal would run the count update once more for every extra
            // resume.
            messageInput.TextChanged += HandleTextChanged;
        }
        public override void OnPause()
        {
            base.OnPause();
            if (messageInput == null) return;
            messageInput.TextChanged -= HandleTextChanged;
        }

        void HandleTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            UpdateCharacterCount(e.Text.ToString());
        }
        void UpdateCharacterCount(string text)
        {
            OE.C(delegate
            {
                // The title is rebuilt from its base text each time rather than appended to, so
                // repeated updates never stack; the format receives the text length and w_.
                titleLabel.ZR = BEL.D[IPC.D(163728)] + String.Format(IPC.D(585177), text.Length, messageInput.w_);
            });
        }
        void Send()
        {
            // A blank or whitespace-only message is ignored, with no alert.
            if (String.IsNullOrWhiteSpace(messageInput.Text)) return;

            var selectedDate = dateInput.RS;
            // When the date field still holds DateTime.MinValue, the time of sending is used
            // instead, moved back three minutes when CG.D or CG.C is true: a send at 10:30 with
            // either flag set is stamped 10:27.
            var date = selectedDate != DateTime.MinValue ? selectedDate : ((CG.D || CG.C) ? DateTimeOffset.Now.AddMinutes(-3) : DateTimeOffset.Now);

            SendMessage(messageInput.Text, date);
        }
        void ResetOnUiThread()
        {
            OE.C(ResetForm);
        }
        void DisableInput()
        {
            dateInput.Enabled = false;
            messageInput.Enabled = false;
        }
        void SetProgress(float progress)
        {
            // Turns a fraction into a whole number for the base SetProgress: 1 becomes 100 and 0
            // stays 0; the cast truncates instead of rounding.
            base.SetProgress(((int)(progress * 100)));
        }
        void ShowApplicationItem()
        {
            OE.C(ApplicationItem);
        }
        /// <summary>
        /// Both values come through the page indexer; when TargetId is Guid.Empty, SendMessage uses
        /// the overload that takes no target.
        /// </summary>
        public Guid TargetId { get { return ALL.jvn(this[IPC.D(178080)]); } }
        public string TargetName { get { return ALL.jvq(this[IPC.D(178093)]); } }

        void SendMessage(string message, DateTimeOffset? date)
        {
            KTL.C(IPC.D(83091), message);
            var dialogs = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IUIService>();
            var pushService = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQF>();
            var session = Pelvedor.IoC.ServiceLocator.Default.Resolve<MZL>();

            // Service calls and alert requests below run on a thread-pool thread, so the caller is
            // not blocked; an exception goes to IIL.D and no alert is shown for it.
            ThreadPool.QueueUserWorkItem(state =>
            {

                try
                {
                    SetProgress(0.35F);

                    var ds = TargetId != Guid.Empty ? pushService.SendPushMessage(session.C.Id, TargetId, message, date) : pushService.SendPushMessage(session.C.Id, message, date);

                    if (ds != null)
                    {

                        // Only a dataset holding the expected table counts as a reply; a null
                        // dataset, or one without that table, falls through to the retry alert
                        // below.
                        if (ds.Tables.Contains(IPC.D(176858)))
                        {
                            SetProgress(0.95F);
                            // Rows[0] needs at least one row; an empty table throws and ends in
                            // the catch.
                            var row = ds.Tables[IPC.D(176858)].Rows[0];
                            var result = ALL.jvp(row[IPC.D(177039)]);
                            
                            // A result of 0 means success. The alert callback clears progress and
                            // resets the form. It also calls ShowApplicationItem when the
                            // arguments hold a certain key whose value ALL.C accepts.
                            if (result == 0)
                                dialogs.ShowAlertMessage(BEL.D[""], BEL.D[IPC.D(307701)], new[] { BEL.D[IPC.D(106497)] }, button => { SetProgress(0); ResetOnUiThread(); if (ApplicationItem.Arguments.ContainsKey(IPC.D(178110))) if (ALL.C(ApplicationItem.Arguments[IPC.D(178110)])) ShowApplicationItem(); }, false);
                            else
                            {
                                var title = BEL.D[IPC.D(307567)];
                                var text = BEL.D[""];
                                #pragma warning disable
                                // Codes 2 and 3 each get their own message; any other nonzero code
                                // keeps the default text.
                                switch (result)
                                {
                                    case 2: text = BEL.D[IPC.D(585198)]; break;
                                    case 3: text = BEL.D[IPC.D(585313)]; break;
                                }
                                #pragma warning restore
                                SetProgress(0);
                                dialogs.ShowAlertMessage(title, text, new[] { BEL.D[IPC.D(106497)] }, null, false);
                            }
                            // Progress goes to 1 after either alert is requested, and return skips
                            // the retry alert.
                            SetProgress(1);
                            return;
                        }
                    }

                    // Fallback for a missing or unexpected reply: the second button, index 1,
                    // calls SendMessage again with the same message and date, which queues a new
                    // attempt.
                    SetProgress(0);
                    dialogs.ShowAlertMessage(
                       BEL.D[IPC.D(307567)],
                       BEL.D[""],
                       new[] { BEL.D[IPC.D(106497)], BEL.D[IPC.D(585424)] },
                       button => {
                           if (button == 1) 
                               SendMessage(message, date);
                       },
                       false
                    );
                }
                catch (Exception ex) { IIL.D(ex); }
            });
        }
        void ResetForm()
        {
            // After dateInput.SS() both inputs are re-enabled and the message cleared, then the
            // title is refreshed so the count matches the empty text.
            dateInput.SS();
            dateInput.Enabled = true;
            messageInput.Text = String.Empty;
            messageInput.Enabled = true;
            UpdateCharacterCount(String.Empty);
        }
    }
}
