/*
 * Builds a form for composing a push message: a heading label, a text area capped at 140
 * characters, and a date picker whose empty state means "send now", plus a send action in the
 * action bar. The send action is added in OnShow and removed in OnHide, and the handler that keeps
 * the heading's character count current is attached in OnResume and detached in OnPause. Pressing
 * send ignores blank text, picks a send time and hands off to SendPushMessage. SendPushMessage
 * calls the usage service on a thread-pool thread, addressing one user when a "UserId" value is
 * set and otherwise passing only the current application id. The status in the returned "Result"
 * table decides which alert is shown. After a successful send the input is cleared, and the widget
 * pops itself when its item's "ReturnOnCompletion" argument is true.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using MitaDex;

namespace Pelvedor.Widgets
{
    [global::Android.Runtime.Preserve(AllMembers=true)]
	class MNGSendPushMessageController : WidgetBase
    {
        private DWLabel counter;
        private DWTextArea textView;
        
        /// <summary>
        /// Created once in OnWidgetStart; OnShow and OnHide treat a non-null value as the sign that
        /// the form has been built.
        /// </summary>
        private DelegateAction btnSendAction;
        private View btnSend;

        private DWDatePickerView dateView;

        public MNGSendPushMessageController ()
            : base (2131361847, Resource.Id.pageContainerList)
        {
        }
        
        public MNGSendPushMessageController (IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base (ptr, owner)
        {
        }

        /// <summary>
        /// Builds the view tree. counter, textView and dateView are only non-null after this runs,
        /// which is why OnResume and OnPause check textView before using it.
        /// </summary>
        protected override void OnWidgetStart ()
        {
            base.OnWidgetStart ();

            btnSendAction = new DelegateAction (
                () => {
                            HandleSendButtonClicked ();
					}, 17301584);

            // When the widget is already visible the action is added now, since OnShow may have
            // run before btnSendAction existed and skipped it.
            if (IsShown) {
            

                btnSend = AMActionBar.AddAction (btnSendAction).SetSize(28.Ios(), 28.Ios());
            }

            // A shared horizontal margin; every child uses p on both its left and right side.
            var p = 10.Ios();

            LinearLayout container = new LinearLayout(Context) {
                Orientation= Orientation.Vertical,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };

            container.SetMarginTop(10.Ios());

            // This label is rewritten by UpdateCounter with a "(length/max)" suffix after the same
            // heading text.
            counter = new DWLabel(Context);
            counter.Text = L.S["Message"];
            counter.SetTextColor(ApplicationItem.Style.TitleColor);
			LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			layoutParams.SetMargins(p, 20.Ios(), p, 5);
           
            counter.LayoutParameters = layoutParams;
            container.AddView(counter);

            textView = new DWTextArea(Context, ApplicationItem.Style);
            // The counter reads textView.MaxCharacters, so changing this cap changes both the
            // limit and the displayed maximum.
            textView.MaxCharacters = 140;
            textView.SetBackgroundColor(Color.White);
            layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, Util.ConvertiPhonePixelsToThisDevicePixels(100));
            layoutParams.SetMargins(p, 2, p, 10);

            textView.LayoutParameters = layoutParams;
            container.AddView(textView);

            DWLabel info = new DWLabel(Context); 
            info.Text = L.S["When would you like to send your push message?"];
            info.SetTextColor(ApplicationItem.Style.TitleColor);
            layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(p, p, p, 5);
           
            info.LayoutParameters = layoutParams;
            container.AddView(info);
            
            dateView = new DWDatePickerView(Context, ApplicationItem.Style);
            dateView.Hint = L.S["Immediately"];
            layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(p, 2, p, 3);

            dateView.LayoutParameters = layoutParams;

            // The chosen value is read later from dateView.Date, and DateTime.MinValue counts as
            // "no date picked".
            dateView.Focusable = false;


            container.AddView(dateView);

            AddView(container);
        }

        /// <summary>
        /// Re-adds the send action every time the widget is shown, pairing with its removal in
        /// OnHide.
        /// </summary>
        public override void OnShow
            ()
        {
            base.OnShow();

            if (btnSendAction != null) {
                btnSend = AMActionBar.AddAction (btnSendAction).SetSize(28.Ios(), 28.Ios());
            }
        }

        public override void OnHide
            ()
        {
            base.OnHide();

            if (btnSendAction != null) {
                AMActionBar.RemoveAction(btnSendAction);
            }
        }

        /// <summary>
        /// OnPause removes this same handler, so repeated resume and pause cycles never leave more
        /// than one subscription attached.
        /// </summary>
        public override void OnResume ()
        {
            base.OnResume ();
            
            if (textView != null) {
                textView.TextChanged += UpdateCounter;
            }
        }
        
        public override void OnPause ()
        {
            base.OnPause ();
            
            if (textView != null) {
                textView.TextChanged -= UpdateCounter;
            }
        }

        /// <summary>
        /// Uses the text carried by the event rather than reading textView.Text again.
        /// </summary>
        private void UpdateCounter (object sender, global::Android.Text.TextChangedEventArgs e)
        {
            UpdateCounter (e.Text.ToString ());
        }
        
        /// <summary>
        /// Example: 12 typed characters give the heading text followed by " (12/140)". The update
        /// runs inside UIManager.Execute, the same way ClearInput changes the views.
        /// </summary>
        private void UpdateCounter (string text)
        {
            UIManager.Execute(() => {
                counter.Text = L.S["Message"] + string.Format(" ({0}/{1})", text.Length, textView.MaxCharacters);
                });
        }

        /// <summary>
        /// Blank or whitespace-only text returns silently, with no alert. For the send time, a
        /// picked date is used as is. With no picked date the time is now, or three minutes before
        /// now in development or test environments.
        /// </summary>
        private void HandleSendButtonClicked()
        {
            if (string.IsNullOrWhiteSpace(textView.Text)) {
                return;
            }
            
            DateTimeOffset? sendDate = dateView.Date != DateTime.MinValue ? (DateTimeOffset?)dateView.Date : Environment.IsDevelopment || Environment.IsTest ? DateTimeOffset.Now.AddMinutes(-3) : DateTimeOffset.Now;

                SendPushMessage(textView.Text, sendDate); 
        }

        /// <summary>
        /// Read from this widget's "UserId" value. Guid.Empty selects the overload in
        /// SendPushMessage that takes only the application id.
        /// </summary>
        public Guid UserId { get { return this["UserId"].DBGuid(); } }

        public string UserName { get { return this["UserName"].DBString(); } }

        /// <summary>
        /// The services are resolved on the calling thread. The service call, the progress updates
        /// and the alerts all run on a thread-pool thread, and any exception there is only logged.
        /// </summary>
        private void SendPushMessage(string message, DateTimeOffset? sendDate)
        {
            Arg.NotNullOrWhiteSpace("message", message);
            Services.IUIService uiService = IoC.ServiceLocator.Default.Resolve<Services.IUIService>();
            IPelvedorUsageService usageService = IoC.ServiceLocator.Default.Resolve<IPelvedorUsageService>();
            Services.IApplicationService applicationService = IoC.ServiceLocator.Default.Resolve<Services.IApplicationService>();

            global::System.Threading.ThreadPool.QueueUserWorkItem((state) => {
                try {
                    // Progress goes to 35 before the call and 95 once a "Result" table arrives. It
                    // goes to 100 after the success or status alert is raised, and is reset to 0
                    // in the alert paths.
                    UpdateProgress(0.35f);

                    var result = UserId != Guid.Empty ? usageService.SendPushMessage (applicationService.CurrentApplication.Id, 
                        UserId, message, sendDate) : usageService.SendPushMessage (applicationService.CurrentApplication.Id, message, sendDate);

                    if (result != null && result.Tables.Contains("Result")) {
                        UpdateProgress(0.95f);

                        // Only the first row's "Status" is read. 0 means sent, and 2 and 3 each
                        // get their own explanation. Any other non-zero value keeps the default
                        // body that is set before the checks.
                        int status = result.Tables["Result"].Rows[0]["Status"].DBInt();
                        if (status == 0) {
                            string title = L.S[""];
                            string stringMessage = L.S["Your message has been sent."];
                            // The Ok callback resets progress and clears the form. It pops back to
                            // the parent only when "ReturnOnCompletion" is present and true, which
                            // MSGController sets on the item it creates.
                            uiService.ShowAlertMessage(title, stringMessage, new[] { L.S["Ok"] }, (index) => {
                                UpdateProgress(0f);
                                ClearInput();
                                if (ApplicationItem.Arguments.ContainsKey("ReturnOnCompletion") && ApplicationItem.Arguments["ReturnOnCompletion"].DBBool()) {
                                    ReturnToParent();
                                }
                            });
                        } else {
                            string title = L.S["We couldn't send your message"];
                            string stringMessage = L.S[""];
                            if (status == 2) {
                                stringMessage = L.S["You do not have sufficient rights to send a push message."];
                            } else if (status == 3) {
                                stringMessage = L.S["Push notification are not enabled for your application."];
                            }
                            UpdateProgress(0f);
                            uiService.ShowAlertMessage(title, stringMessage, new[] { L.S["Ok"] }, null);
                        }
                    } else {
                        UpdateProgress(0f);
                        // A null result, or one with no "Result" table, offers a retry. Button
                        // index 1 calls SendPushMessage again with the same text and send time,
                        // which queues fresh work. The return below skips the final 100 progress
                        // update.
                        uiService.ShowAlertMessage(L.S["We couldn't send your message"], L.S[""], new [] { L.S ["Ok"], L.S ["Try again"] }, (index) => {
                            if (index == 1) {
                                    SendPushMessage(message, sendDate); 
                            }
                        });
                        return;
                    }

                    UpdateProgress(1.0f);
                }
                catch (Exception x) {
                    Log.Error(x);
                }
            });
        }

        /// <summary>
        /// Resets the picker and the text and re-enables both. It then sets the counter to zero
        /// over the maximum directly from an empty string.
        /// </summary>
        private void ClearInput()
        { 
            UIManager.Execute(() => {
                dateView.Reset();
                dateView.Enabled = true;
                textView.Text = string.Empty;
                textView.Enabled = true;
                UpdateCounter(string.Empty);
            });
        }

        private void SetPendingState()
        {
            dateView.Enabled = false;
            textView.Enabled = false;
        }

        /// <summary>
        /// Turns a 0 to 1 fraction into a whole percentage: 1.0f gives 100 and 0f gives 0. The cast
        /// truncates rather than rounds.
        /// </summary>
        private void UpdateProgress(float percentage)
        {
            SetProgress((int)(percentage * 100));
        }

        private void ReturnToParent()
        {
            UIManager.Pop(ApplicationItem);
        }
    }
}
