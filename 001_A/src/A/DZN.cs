/*
 * Builds a form for composing a push message: a title that shows a character count, a message box,
 * a send-time picker and a send action on the action bar. The action is added while the item is
 * shown and removed when it is hidden, and the text-changed handler is attached on resume and
 * detached on pause. Sending reads the box and the picker, and DeliverMessage calls the push
 * service on a thread-pool thread. It then reports progress and shows a success dialog, a
 * status-specific failure dialog or a retry prompt. After success the form is reset and the item
 * may be closed.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Text.Method;
using Android.Text;
using Android.Content.Res;
using Orientation = Android.Widget.Orientation;
using System.Linq;
using System.Threading;
using Android.Runtime;
using PreserveAttribute = Android.Runtime.PreserveAttribute;
using Pelvedor;
using A;
using Android.Views.InputMethods;
using System.Data;

namespace A
{
	[Preserve(AllMembers = true)]
	internal sealed class DZN : OO
	{
		private SD titleLabel;

		private VB messageBox;

		private JTK sendAction;

		private View sendActionView;

		private AS sendAtPicker;

		public DZN() : base(2130903095, 2131493001)
		{
		}

		public DZN(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
		{
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			// The action is created only here, so the null checks in OnShow and OnHide make them
			// do nothing if they run before this method.
			sendAction = new JTK(SendMessage, 17301584);

			//ActionBar UI
			if (IsShown)
			{
				// Added now only if the item is already visible; otherwise OnShow adds it when the
				// item is shown.
				sendActionView = AMActionBar.AddAction(sendAction, true, GravityFlags.CenterVertical).J(28.Ios(), 28.Ios());
			}

			//Main UI
			int margin = 10.Ios();
			LinearLayout container = new LinearLayout(Context)
			{
				Orientation = Orientation.Vertical,
				LayoutParameters = new ViewGroup.LayoutParams(-1, -2)
			};
			container.J(10.Ios());

            //Subject / Title.
            titleLabel = new SD(Context);
            // The first title has no count; UpdateTitle appends one once the text changes.
            titleLabel.Text = AK.J[OJK.N(219131)];
			titleLabel.SetTextColor(ApplicationItem.OT.TitleColor);

            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(-1, -2);
			layoutParams.SetMargins(margin, 20.Ios(), margin, 5);
			((View)titleLabel).LayoutParameters = layoutParams;
			((ViewGroup)container).AddView(titleLabel);

            //Message
            messageBox = new VB(Context, ApplicationItem.OT);
			// UpdateTitle reads l_ back as the second value of the count format, after the text
			// length.
			messageBox.l_ = 140;
			((View)messageBox).SetBackgroundColor(Color.White);
			layoutParams = new LinearLayout.LayoutParams(-1, 100.T());
			layoutParams.SetMargins(margin, 2, margin, 10);
			((View)messageBox).LayoutParameters = layoutParams;
			((ViewGroup)container).AddView(messageBox);

            //Date.
			SD dateLabel = new SD(Context);
			dateLabel.Text = AK.J[OJK.N(253443)];
			dateLabel.SetTextColor(ApplicationItem.OT.TitleColor);
			layoutParams = new LinearLayout.LayoutParams(-1, -2);
			layoutParams.SetMargins(margin, margin, margin, 5);
			((View)dateLabel).LayoutParameters = layoutParams;
			((ViewGroup)container).AddView(dateLabel);

			sendAtPicker = new AS(Context, ApplicationItem.OT)
			{
				Hint = AK.J[OJK.N(253536)]
			};
			layoutParams = new LinearLayout.LayoutParams(-1, -2);
			layoutParams.SetMargins(margin, 2, margin, 3);
			((View)sendAtPicker).LayoutParameters = layoutParams;
			((View)sendAtPicker).Focusable = false;
			((ViewGroup)container).AddView(sendAtPicker);

			DIN(container);
		}

		public override void OnShow()
		{
			base.OnShow();
			// Paired with OnHide, so the action is on the bar only while this item is shown.
			if (sendAction != null)
			{
				sendActionView = AMActionBar.AddAction(sendAction, true, GravityFlags.CenterVertical).J(28.Ios(), 28.Ios());
			}
		}

		public override void OnHide()
		{
			base.OnHide();
			if (sendAction != null)
			{
				AMActionBar.RemoveAction(sendAction);
			}
		}

		public override void OnResume()
		{
            base.OnResume();
			// Attached on resume and detached on pause, so the count is only refreshed while the
			// item is active; the null check covers a resume before OnWidgetStart has built the
			// box.
			if (messageBox != null)
			{
				((TextView)messageBox).TextChanged += OnMessageTextChanged;
			}
		}

		public override void OnPause()
		{
			base.OnPause();
			if (messageBox != null)
			{
				((TextView)messageBox).TextChanged -= OnMessageTextChanged;
			}
		}

		private void OnMessageTextChanged(object sender, TextChangedEventArgs e)
		{
			UpdateTitle(e.Text.ToString());
		}

		private void UpdateTitle(string text)
		{
			BX.IL(delegate
			{
                // Rebuilds the whole title each time, the base text plus the formatted count. For
                // example, 12 typed characters with l_ at 140 pass 12 and 140 to the format.
                titleLabel.Text = AK.J[OJK.N(219131)] + string.Format(OJK.N(577599), text.Length, messageBox.l_);
			});
		}

		private void SendMessage()
		{
			// Empty or whitespace-only text sends nothing and gives no feedback.
			if (string.IsNullOrWhiteSpace(((TextView)messageBox).Text))
			{
				return;
			}
			DateTime sendAt = sendAtPicker.YIN;
			// An unset picker returns DateTime.MinValue, meaning "send now". When IsDevelopment or IsTest is
			// set, now is moved back three minutes, e.g. 12:00 becomes 11:57, so the send time is
			// never ahead of the server clock.
			DateTimeOffset value = ((!(sendAt != DateTime.MinValue)) ? ((!Pelvedor.Environment.IsDevelopment && !Pelvedor.Environment.IsTest) ? DateTimeOffset.Now : DateTimeOffset.Now.AddMinutes(-3.0)) : ((DateTimeOffset)sendAt));
			// DeliverMessage takes a nullable time, but this caller always passes a value.
			DeliverMessage(((TextView)messageBox).Text, value);
		}

		public Guid TargetId => (Guid)BN.ael(this[OJK.N(100446)]);

		public string TargetName => (string)BN.aeo(this[OJK.N(249802)]);

		private void DeliverMessage(string message, DateTimeOffset? sendAt)
		{
			PEL.N(OJK.N(54468), message);
			// The services are resolved on the calling thread before the work item is queued, and
			// a retry resolves them again.
			LXN dialogs = global::Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN>();
			OIL pushService = global::Pelvedor.IoC.ServiceLocator.Default.Resolve<OIL>();
            QIN session = global::Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					SetProgress(0.35f);
                    // An empty TargetId selects the overload without a target; otherwise the
                    // message goes to that target.
                    DataSet result = ((TargetId != Guid.Empty) ? pushService.SendPushMessage(session.G.Id, TargetId, message, sendAt) : pushService.SendPushMessage(session.G.Id, message, sendAt));
                    // A null result or a result without this table skips the status handling and
                    // falls through to the retry prompt below.
                    if (result != null && result.Tables.Contains(OJK.N(199173)))
					{
						SetProgress(0.95f);
                        // Only the first row is read. Status 0 means success; 2 and 3 choose
                        // specific failure texts; any other value keeps the default text.
                        int status = BN.aen(result.Tables[OJK.N(199173)].Rows[0][OJK.N(199416)]);
						if (status == 0)
						{
                            dialogs.J(AK.J[YES.D.Success], AK.J[OJK.N(263669)], new string[1] { AK.J[OJK.N(25629)] }, delegate(int button)
                            {
                                SetProgress(0f);
                                ResetFormOnUiThread();
                                // The item closes only when its arguments contain this key and
                                // BN.W accepts the stored value; otherwise the reset form stays
                                // open.
                                if (ApplicationItem.Arguments.ContainsKey(OJK.N(249819)) && BN.W(ApplicationItem.Arguments[OJK.N(249819)]))
                                {
                                    CloseItem();
                                }
                            }, false);
						}
						else
						{
							string title = AK.J[OJK.N(262742)];
							string text = AK.J[string.Empty];
							if (status == 2)
							{
								text = AK.J[OJK.N(577620)];
							}
							else if (status == 3)
							{
								text = AK.J[OJK.N(577735)];
							}
							SetProgress(0f);
							dialogs.J(title, text, new string[1] { AK.J[OJK.N(25629)] }, null, false);
						}
						SetProgress(1f);
						return;
					}
                    SetProgress(0f);
                    string[] buttons = new string[2] { AK.J[OJK.N(25629)], AK.J[OJK.N(577846)] };
                    // The buttons are indexed from 0. Index 1 is the second button and sends the
                    // same message and time again; index 0 only dismisses.
                    dialogs.J(AK.J[OJK.N(262742)], AK.J[string.Empty], buttons, delegate(int button)
                    {
                        if (button == 1)
                        {
                            // Each retry queues a new work item, so repeated retries do not nest
                            // on one thread.
                            DeliverMessage(message, sendAt);
                        }
                    }, false);
				}
                catch (Exception ex)
				{
					// Exceptions are passed to YK.G. No dialog is shown, and the progress keeps
					// its last value.
					YK.G(ex);
				}
			});
		}

		private void ResetFormOnUiThread()
		{
			BX.IL(ResetForm);
		}

		private void DisableInput()
		{
			((View)sendAtPicker).Enabled = false;
			((View)messageBox).Enabled = false;
		}

		private void SetProgress(float fraction)
		{
			// Converts a fraction to a whole percent by truncation: 0.35 gives 35, 0.95 gives 95
			// and 1 gives 100.
			base.YIN((int)(fraction * 100f));
		}

		private void CloseItem()
		{
			UIManager.Pop(ApplicationItem);
		}

		private void ResetForm()
		{
			sendAtPicker.SIN();
			((View)sendAtPicker).Enabled = true;
			((TextView)messageBox).Text = string.Empty;
			((View)messageBox).Enabled = true;
			// Clearing the text alone only updates the title while the handler is attached, so the
			// title is rebuilt here directly with a count of 0.
			UpdateTitle(string.Empty);
		}

    }
}
