/*
 * Three Android widgets. The user profile widget fills its name, email and provider fields from
 * the current application user when its layout template loads. It adds a sign-out button to the
 * action bar in SII and removes it in PII, and sign-out goes through a confirmation dialog. The
 * mail widget starts an external activity the first time it is shown. The quick report widget
 * builds its form in code and keeps a live character counter while resumed. It sends the report on
 * a thread-pool thread, updating progress and showing result dialogs.
 */
#region Using references

using System;
using System.Data;
using System.Threading;
using Android.Graphics;
using Android.Runtime;
using PreserveAttribute = Android.Runtime.PreserveAttribute;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Scripting;

#endregion

namespace A
{
	#region UserProfile
	[HSJ("UserProfile")]
	[OSJ("Widgets/Login/UserProfileTemplate.xml")]
	internal sealed class UserProfileWidget : RA
	{
		KT fullNameLabel;
		KT emailLabel;
		DWButton editButton;

		public UserProfileWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public UserProfileWidget() { }

		/// <summary>
		/// PII removes this button using the same text lookup, so the two keys must stay in step.
		/// </summary>
		public override void SII()
		{
			base.SII();
			var signOutButton = AMActionBar.AddButton(EZI.V[UXG.I(197546)], ConfirmSignOut);
		}

		public override void PII()
		{
			base.PII();
			int removed = AMActionBar.RemoveButton(EZI.V[UXG.I(197546)]);
		}

		protected override void TGI()
		{
			base.TGI();
			fullNameLabel			= BaseLayoutTemplate.ZJ<KT>		(UXG.I(197563));
			fullNameLabel.Value		= CEI.MitaDex.GI.ApplicationUserInstance.FullName;
			var email				= CEI.MitaDex.GI.ApplicationUserInstance.EmailAddress ?? "";
			emailLabel				= BaseLayoutTemplate.ZJ<KT>		(UXG.I(197586));
			// The null-coalesce above keeps ToLowerInvariant from throwing. An address whose
			// lowercase form contains the looked-up substring is shown as empty.
			if (email.ToLowerInvariant().Contains(UXG.I(197603)))
				email				= "";
			emailLabel.Value		= email;
			editButton				= FindControl			<DWButton>		(UXG.I(196182));
			editButton.ND			+= OnEditButtonClick;
			
			// The proxy lookup may return null. When the proxy is found, the edit button is
			// visible only for CMS users.
			var editProxy =  BaseLayoutTemplate.XJ<ButtonProxy>(UXG.I(196182));
			if (editProxy != null)
			    editProxy.Visible = CEI.WEI.O.QJ.ApplicationUserInstance.IsCMSUser;
			
			// With a provider, its display name fills the label. Without one, the whole provider
			// row is hidden instead.
			var provider = CEI.WEI.O.QJ.ApplicationUserInstance.Provider;
			if (provider != null) {

				var providerLabel = FindControl<KT>(UXG.I(197634));
				if (providerLabel != null)
					providerLabel.Value = provider.DisplayName;
			}
			else
			{
				var providerRow = BaseLayoutTemplate.XJ<ControlProxy>(UXG.I(197665));
				if (providerRow != null)
					providerRow.Visible = false;
			}
		}

		/// <summary>
		/// This is async void because it is an event handler, so an exception from the awaited call
		/// cannot be observed by the raiser.
		/// </summary>
		async void OnEditButtonClick(object sender, EventArgs e)
        {
            await CEI.WEI.O.Z(EZI.V[UXG.I(590503)]);
        }

		void ConfirmSignOut()
		{
			var user = CEI.MitaDex.GI.ApplicationUserInstance;
			if (user == null)
				return;

			// The callback acts only when the first button, index 0, is chosen. It calls akl and
			// IW on the user and passes the user to IJ. It then goes to LW.OG when the application
			// requires login, or to the main menu otherwise.
			ShowMessage(string.Empty, EZI.V[UXG.I(197696)], new[]{ EZI.V[UXG.I(176526)], EZI.V[UXG.I(176521)] }, button => {
				if (button != 0)
					return;
				var session = CEI.WEI.O.O();

				user.akl();
				user.IW().ConfigureAwait(false);
				CEI.WEI.O.IJ(user);

				var application = CEI.WEI.O.QJ;
				if (application != null && application.IsUserLoginRequired) {
					LW.OG(application, false, false);
					return;
				}

				HX.SJ(CEI.MitaDex.GI.MainMenu.Id, true, false);
			});
		}

		internal static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			// Any non-empty account id keeps the existing controller type. Only Guid.Empty
			// switches it to GTJ.
			if (CEI.MitaDex.GI.ApplicationUserInstance.AccountId != System.Guid.Empty)
				return;

			applicationItem.ControllerType = typeof(GTJ);
		}
	}
	#endregion

	#region Mailen
	[HSJ("Mailen")]
	internal sealed class MailenWidget : NO<Android.Widget.LinearLayout>
	{
		bool isFirstShow = true;

		public MailenWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		
		public MailenWidget() : base(2130903095, 2131427447) { }
		
		public override void SII()
		{
			base.SII();

			if (!isFirstShow)
				return;
			
			// The flag is cleared before the intent is resolved, so a null intent is not retried
			// on later shows.
			isFirstShow = false;
				
			var intent = VRJ.R(HGG.I(ApplicationItem), HGG.J(ApplicationItem), HGG.G(ApplicationItem));
			if (intent != null) {
				StartActivity(intent);
				AGI();
			}
		}
	}
	#endregion

	#region QuickReport
	[PreserveAttribute(AllMembers = true)]
	internal sealed class QuickReportWidget : RA
	{
		KT counterLabel;
		RM reportInput;
		OF sendButton;
		View sendButtonView;
		EE timeInput;

		public QuickReportWidget() : base(2130903095, 2131427447) { }
		
		public QuickReportWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		protected override void RGI()
		{
			base.RGI();
			sendButton = new OF(SendReport, 17301584);
			// During build the action is added only when the widget is already shown. SII adds it
			// on each later show, and PII removes it.
			if (IsShown)
				sendButtonView = AMActionBar.AddAction(sendButton, true, GravityFlags.CenterVertical).N(28.Ios(), 28.Ios());
			var margin		= 10.Ios();
			var layout		= new LinearLayout(Context) {
				Orientation = Android.Widget.Orientation.Vertical,
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
			}.N(10.Ios());
			counterLabel = new KT(Context) {
				FAI = EZI.V[UXG.I(166461)],
				LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) {
					LeftMargin = margin,
					TopMargin = 20.Ios(),
					RightMargin = margin,
					BottomMargin = 5,
				}
			};
			counterLabel.SetTextColor(ApplicationItem.Style.TitleColor);
			layout.AddView(counterLabel);
			
			reportInput = new RM(Context, ApplicationItem.Style) {
				aa_ = 140,
				LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ULJ.W(100)) {
					LeftMargin = margin,
					TopMargin = 2,
					RightMargin = margin,
					BottomMargin = 10,
				}
			};
			reportInput.SetBackgroundColor(Color.White);
			layout.AddView(reportInput);
			
			var timeLabel = new KT(Context) {
				FAI = EZI.V[UXG.I(197765)],
				LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) {
					LeftMargin = margin,
					TopMargin = margin,
					RightMargin = margin,
					BottomMargin = 5,
				}
			};
			timeLabel.SetTextColor(ApplicationItem.Style.TitleColor);
			layout.AddView(timeLabel);
			
			timeInput = new EE(Context, ApplicationItem.Style) {
				Hint = EZI.V[UXG.I(197858)],
				LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) {
					LeftMargin = margin,
					TopMargin = 2,
					RightMargin = margin,
					BottomMargin = 3,
				},
				Focusable = false
			}; layout.AddView(timeInput);
			SetContent(layout);
		}

		public override void SII()
		{
			base.SII();
			
			if (sendButton != null) 
				sendButtonView = AMActionBar.AddAction(sendButton, true, GravityFlags.CenterVertical).N(28.Ios(), 28.Ios());
		}

		public override void PII()
		{
			base.PII();
			
			if (sendButton != null) {
				var removed = AMActionBar.RemoveAction(sendButton);
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			
			// Subscribing here and unsubscribing in OnPause keeps exactly one handler attached
			// across resume cycles.
			if (reportInput != null)
				reportInput.TextChanged += OnReportTextChanged;
		}

		public override void OnPause()
		{
			base.OnPause();
			
			if (reportInput != null)
				reportInput.TextChanged -= OnReportTextChanged;
		}

		void OnReportTextChanged(object sender, TextChangedEventArgs e) =>
			UpdateCharacterCount(e.Text.ToString());

		/// <summary>
		/// The counter is the label prefix followed by the formatted length and maximum. For
		/// example, 12 typed characters with a maximum of 140 pass 12 and 140 to the format.
		/// </summary>
		void UpdateCharacterCount(string text) =>
			HX.SJ(() => counterLabel.FAI = $"{EZI.V[UXG.I(166461)]}{string.Format(UXG.I(590661), text.Length, reportInput.aa_)}");

		void SendReport()
		{
			// Empty or whitespace-only text sends nothing.
			if (string.IsNullOrWhiteSpace(reportInput.Text))
				return;

			var selectedTime = timeInput.NNI;
			DateTimeOffset? reportTime;
			// DateTime.MinValue means no time was picked. In that case the current time is used,
			// moved back three minutes when BR.X or BR.Z is set, so 10:00 becomes 09:57. A picked
			// DateTime converts implicitly to DateTimeOffset.
			if (selectedTime == DateTime.MinValue) {
				reportTime = BR.X || BR.Z ? DateTimeOffset.Now.AddMinutes(-3.0) : DateTimeOffset.Now;
			} else {
				reportTime = selectedTime;
			}

			SubmitReport(reportInput.Text, reportTime);
		}
		
		void ResetFormOnUiThread() =>
			HX.SJ(ResetForm);

		void DisableInputs()
		{
			timeInput.Enabled = false;
			reportInput.Enabled = false;
		}

		/// <summary>
		/// The fraction is scaled to a whole number and truncated by the cast: 1 gives 100 and 0
		/// gives 0.
		/// </summary>
		void SetProgress(float fraction) =>
			base.SetProgress((int)(fraction * 100));
		
		void CloseWidget() =>
			HX.SJ(ApplicationItem);
		
		/// <summary>
		/// A Guid.Empty value here selects the SendPushMessage overload without a target.
		/// </summary>
		public Guid TargetId => VVI.amr(this[UXG.I(183549)]);

		public string TargetName => VVI.amu(this[UXG.I(183562)]);
		
		/// <summary>
		/// The three services are resolved on the calling thread before the work is queued. The
		/// catch hands any exception to GMI.O, so nothing escapes the pool thread.
		/// </summary>
		void SubmitReport(string text, DateTimeOffset? reportTime)
		{
			OQI.I(UXG.I(91059), text);

			var dialogs = Pelvedor.IoC.ServiceLocator.Default.Resolve<CXJ>();
			var service = Pelvedor.IoC.ServiceLocator.Default.Resolve<TSJ>();
			var session = Pelvedor.IoC.ServiceLocator.Default.Resolve<PRI>();
            ThreadPool.QueueUserWorkItem(state => {
				try {
					SetProgress(.35f);
					DataSet result;
					if (TargetId == Guid.Empty)
						result = service.SendPushMessage(session.QJ.Id, text, reportTime);
					else
						result = service.SendPushMessage(session.QJ.Id, TargetId, text, reportTime);
					// A missing result table resets progress to 0 and offers a retry. Choosing
					// button 1 calls SubmitReport again with the same text and time.
					if (result != null && result.Tables.Contains(UXG.I(182290))) {
						SetProgress(.95f);
						// Only the first row's status is read. Status 0 shows a success dialog
						// whose callback clears progress and resets the form. It also closes the
						// widget when the argument is present and converts to true.
						var row = result.Tables[UXG.I(182290)].Rows[0];
						int status = VVI.amt(row[UXG.I(182471)]);
						if (status == 0) {
							dialogs.Y(EZI.V[UXG.I(198847)], EZI.V[UXG.I(312154)], new[]{ EZI.V[UXG.I(105097)] }, button => {
							    SetProgress(0);
							    ResetFormOnUiThread();
								if (ApplicationItem.Arguments.ContainsKey(UXG.I(183579)))
									if (VVI.U(ApplicationItem.Arguments[UXG.I(183579)]))
										CloseWidget();
							}, false);
						} else {
							var title = EZI.V[UXG.I(312020)];
							var message = EZI.V[UXG.I(199115)];
							// Status 2 and status 3 each get their own message. Every other
							// non-zero status keeps the general failure message.
							if (status == 2) {
								message = EZI.V[UXG.I(590682)];
							} else if (status == 3)
								message = EZI.V[UXG.I(590797)];
							SetProgress(0);
							dialogs.Y(title, message, new[] { EZI.V[UXG.I(105097)] }, null, false);
						}
					} else {
						SetProgress(0);
						dialogs.Y(EZI.V[UXG.I(312020)], EZI.V[UXG.I(12873)], new[] { EZI.V[UXG.I(105097)], EZI.V[UXG.I(590908)] }, button => {
							if (button == 1)
								SubmitReport(text, reportTime);
						}, false);
						return;
					}
					SetProgress(1);
				} catch (Exception ex) {
					GMI.O(ex);
				}
			});
		}
		
		/// <summary>
		/// This runs through HX.SJ. It re-enables both inputs, which undoes DisableInputs, and
		/// resets the counter to a length of zero.
		/// </summary>
		void ResetForm()
		{
			timeInput.FNI();
			timeInput.Enabled = true;
			reportInput.Text = string.Empty;
			reportInput.Enabled = true;
			UpdateCharacterCount(string.Empty);
		}
	}
	#endregion
}
