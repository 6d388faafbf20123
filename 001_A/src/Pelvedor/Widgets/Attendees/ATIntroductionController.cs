/*
 * Introduction screen for the "Attendees" widget, showing configured intro text and a login
 * button. A click checks whether the user holds the authorized role. If so, it switches this
 * application item to ATTabController, shows it, and pops itself. Otherwise it shows an error,
 * with a sign-out option when an account is signed in. PreInitializeWidget makes the same
 * controller switch ahead of time when the user is already authorized with a non-empty account id.
 */
using System;
using System.Reflection;
using Android.Runtime;
using static Pelvedor.Environment;
using Pelvedor.Scripting;
using Pelvedor.Widgets.DataList;

namespace Pelvedor.Widgets.Attendees
{
	[Widget("Attendees")]
	[WidgetLayout("Widgets/Attendees/Templates/ATIntroductionController.xml")]
	class ATIntroductionController : WidgetBase
	{
		DWButton _btnLogin;
		WebViewProxy _wvIntroductionText;

		#region Properties

		internal virtual string IntroductionText => this["IntroductionText"];

		#endregion

		#region Constructors

		protected ATIntroductionController(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {}

		public ATIntroductionController() {}

		#endregion

		#region Protected Methods

		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			// Both controls are optional; a missing button or web view is skipped.
			var btnLogin = this.FindControl<DWButton>("btnLogin");
			if (btnLogin != null)
			{
				_btnLogin = btnLogin;
				_btnLogin.OnClick += HandleLoginClicked;
			}	

			var wvIntroductionText = BaseLayoutTemplate.Controls["wvIntroductionText"] as WebViewProxy;
			if (wvIntroductionText != null)
			{
				_wvIntroductionText = wvIntroductionText;
				_wvIntroductionText.Value = IntroductionText;
			}
		}

		#endregion

		#region Private Methods

		async void HandleLoginClicked(object sender, EventArgs e)
		{
			var isAttendee = false;
		    try
		    {
		        // Any exception from the role check is logged and handled the same as not being in
		        // the role.
		        isAttendee = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(AuthorizationLevel.Authorized, true, "application");
		    }
		    catch (Exception ex)
		    {
                Log.Error("Error fetching user role {0}: {1}", AuthorizationLevel.Authorized, ex.ToString());
		        isAttendee = false;
		    }

            if (isAttendee)
			{
				// Switching ControllerType on the same item and showing it opens the tab
				// controller in place of this screen. This screen is then popped, and any
				// exception from that pop is swallowed.
				ApplicationItem.ControllerType = typeof(ATTabController);
				ShowChild(ApplicationItem, animated: true);
				RemoveControllerFromStack();
				return;
			}
			else if (AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId != Guid.Empty)
			{
				// A non-empty account id means someone is signed in but the role check failed, so
				// the only button offers sign-out; the callback ignores the button index.
				ShowMessage(L.S["Something went wrong"], L.S["We couldn't retrieve your profile information, please sign out and sign in again."], new[] { L.S["Sign out"] }, buttonIndex => AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.SignOut());
			}
			else
			{
				ShowMessage(L.S ["Something went wrong"], L.S["We couldn't retrieve your profile information."]);
			}
		}

		void RemoveControllerFromStack()
		{
			try
			{
				UIManager.Pop(this.ApplicationItem);
			}
			catch
			{

			}
		}

		#endregion

		#region Static

		[System.Reflection.ObfuscationAttribute(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			// Runs on the application item before a controller exists, so an authorized user goes
			// straight to ATTabController.
			if (AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel(AuthorizationLevel.Authorized) && AppData.MitaDex.DreamApp.ApplicationUserInstance.AccountId != Guid.Empty)
				applicationItem.ControllerType = typeof(ATTabController);
		}

		#endregion
	}
}
