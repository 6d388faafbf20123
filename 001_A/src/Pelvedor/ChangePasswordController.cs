/*
 * Builds a widget that asks for the current password, a new one and a confirmation, checks them
 * and submits the change through the user account service. It then calls the completion or failure
 * callback. CreateChangePasswordApplicationItem creates the application item under a parent and
 * stores the two callbacks and the description under the constant keys. The OnCompleted, OnFailed
 * and DescriptionText properties read those values back. AMSetupControls must run before any
 * click, because it looks up the fields and attaches the button handler that drives validation,
 * the service call and the dialogs.
 */
using A;
using System;

namespace Pelvedor
{
	/// <summary>
	/// Lets the signed-in user change the password.
	/// </summary>
	[WidgetLayout("Widgets/Login/ChangePasswordController.xml")]
	[PelvedorID("A35A3B15-A53D-487B-9D98-E39EF78B3415")]
	[GK("__UserRegistrationChangePassword")]
	internal sealed class ChangePasswordController : WidgetBase
	{
		/// <summary>
		/// CreateChangePasswordApplicationItem writes the callbacks and the description under these
		/// keys, and the properties below read them back.
		/// </summary>
		internal const String OnCompletedHandler = "OnCompletedHandler";
		internal const String OnFailedHandler = "OnFailedHandler";
		internal const String Description = "Description";

		public ChangePasswordController()
		{

		}

		/// <summary>
		/// Required for Android
		/// </summary>
		public ChangePasswordController(IntPtr x, global::Android.Runtime.JniHandleOwnership y)
			: base(x, y)
		{

		}

		DWTextField currentValueTextBox;
		DWTextField newValueTextBox;
		DWTextField confirmValueTextBox;
		Pelvedor.DWWebView contentWebView;
		DWButton changePasswordButton;

		protected String DescriptionText
		{
			get { return this[Description]; }
			set { this[Description] = value; }
		}

		protected Action OnCompleted
		{
			// The default is null when no callback was stored for the item, and that value is
			// passed on as it is.
			get { return ApplicationItem.GetArgument<Action>(OnCompletedHandler, (Action)null); }
		}

		protected Action OnFailed
		{
			get { return ApplicationItem.GetArgument<Action>(OnFailedHandler, (Action)null); }
		}

		/// <summary>
		/// Use this handler to initialise all UI elements, initialise theme and event handlers.
		/// </summary>
		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			// Each input field gets a parameter binding marked IsRequired, which flags it as
			// mandatory input.
			this.currentValueTextBox = this.FindControl<DWTextField>(MBZ.I(275541));
			this.currentValueTextBox.ParameterBinding = new Pelvedor.DataModel.WSInputParameter
			{
				Name = MBZ.I(220248),
				IsRequired = true
			};
			this.newValueTextBox = this.FindControl<DWTextField>(MBZ.I(275578));
			this.newValueTextBox.ParameterBinding = new Pelvedor.DataModel.WSInputParameter
			{
				Name = MBZ.I(84511),
				IsRequired = true
			};
			this.confirmValueTextBox = this.FindControl<DWTextField>(MBZ.I(275607));
			this.confirmValueTextBox.ParameterBinding = new Pelvedor.DataModel.WSInputParameter
			{
				Name = MBZ.I(275650),
				IsRequired = true
			};
			this.changePasswordButton = this.FindControl<DWButton>(MBZ.I(275687));
			this.changePasswordButton.OnClick += (sender, e) => OnChangePasswordClick(sender, e);

			this.contentWebView = this.FindControl<DWWebView>(MBZ.I(261937));
			// The description given at creation is rendered as HTML in the web view.
			this.contentWebView.LoadHtml(this.DescriptionText, false);
		}

		async void OnChangePasswordClick(object sender, EventArgs e)
		{
			// The checks run in order: first screen validation, then an ordinal String.Equals
			// comparison of the new and confirmation values. Either failure shows a message and
			// returns before any service call.
			if (!base.ScreenProxy.Validate())
			{
				this.ShowMessage(String.Empty, NZ.O[MBZ.I(350855)], null, null);
				return;
			}
			else if (!String.Equals(SK.aen(this.newValueTextBox.GetValue()), SK.aen(this.confirmValueTextBox.GetValue())))
			{
				this.ShowMessage(String.Empty, NZ.O[MBZ.I(350633)], null, null);
				return;
			}

			this.ShowActivityIndicator();
			// The confirmation value goes to the service as the new password. This matches the new
			// value, since the check above required the two to be equal.
			SLK result = await AppData.Services.IApplicationUserAccountService.ChangePasswordAsync(
				SK.aen(this.currentValueTextBox.GetValue()),
				SK.aen(this.confirmValueTextBox.GetValue()));
			// Both branches hide the activity indicator before invoking the callback or showing
			// the dialog.
			if (result.Success)
			{
				this.HideActivityIndicator();
				EventHandlerExtensions.SafeInvoke(this.OnCompleted);
			}
			else
			{
				this.HideActivityIndicator();
				// The failure dialog shows two buttons, and OnFailureDialogClosed receives the
				// index of the one pressed.
				this.ShowMessage(
					NZ.O[MBZ.I(350368)], result.FailureReason,
					new[]{ NZ.O[MBZ.I(25054)], NZ.O[MBZ.I(350779)] },
					this.OnFailureDialogClosed);
			}
		}

		[PelvedorMethod("CreateChangePasswordApplicationItem")]
		internal static DPI CreateChangePasswordApplicationItem(DPI dpi, string id, string description, Action onCompleted, Action onFailed)
		{
			BHI.Q(MBZ.I(275722), dpi);
			id = DUI.Q(id, NZ.O[MBZ.I(275765)]);
			// The nested calls create a child item of this controller type under dpi. They then
			// attach the completion callback, the failure callback and the description, in that
			// order.
			DPI widgetControllerDpi = RUI.I(RUI.Q(RUI.Q(dpi.UE(id, typeof(ChangePasswordController)),
				OnCompletedHandler, onCompleted),
				OnFailedHandler, onFailed),
				Description, description);

			widgetControllerDpi[MBZ.I(56063)] = MBZ.I(56337);
			widgetControllerDpi.Widget = MBZ.I(275796);
			widgetControllerDpi.WidgetId = MBZ.I(275861);

			return widgetControllerDpi;
		}

		private void OnFailureDialogClosed(int whichButton)
		{
			// Only button index 0 triggers OnFailed; any other button just closes the dialog.
			if (whichButton == 0) 
			{
				EventHandlerExtensions.SafeInvoke(this.OnFailed);
			}
		}
	}
}
