/*
 * Shows the signed-in user's profile (name, email, phone, login provider) and offers a logout
 * action while the widget is visible. The parameterless constructor resolves an application
 * context, subscribes to the current user's change event and resolves a data service keyed by that
 * context's id. Setup then reads every displayed value from the same current user. Logout asks for
 * confirmation, logs off and saves the user, then hands control either to the login path or to the
 * main menu. A static hook run before the widget is built switches its controller when no account
 * is signed in.
 */
using System;
using Android.Content;
using Android.Widget;
using GMLocation = Android.Locations.Location;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using MJ;
using Pelvedor;
using Android.Graphics;
using Pelvedor.DataModel;
using System.Net.Http;
using Android.Runtime;
using CK.JK;
using Pelvedor.Services;
using IR.NF;
using IR.NN;
using D;


using Android.App;
using Android.OS;
using Android.Views;
using MJ.Android.SoftKeyboard;


namespace A
{
	[WN("Widgets/Login/UserProfileTemplate.xml")]
	[CN("UserProfile")]
	internal sealed class DEN : OO
    {
        SD fullNameField;
        SD emailField;
        SD phoneField;
        Pelvedor.DWButton editButton;
        Pelvedor.DWButton cmsButton;

        private QIN applicationContext;
		private XMN dataService;
        private bool userChanged;

        /// <summary>
        /// Runtime wrapping constructor; it skips Initialize, so no context is resolved and no user
        /// subscription is made on this path.
        /// </summary>
        public DEN(IntPtr Q, JniHandleOwnership N) : base(Q, N) { }

        public DEN()
        {
            Initialize();
        }

        public override void OnShow()
        {
            base.OnShow();
            // OnHide removes the button with the same localized label, so the two calls must keep
            // using matching keys.
            AMActionBar.AddButton(AK.J[OJK.N(275231)], ConfirmLogout);
        }

        public override void OnHide()
        {
            base.OnHide();
            AMActionBar.RemoveButton(AK.J[OJK.N(275231)]);
        }

        protected Pelvedor.DataModel.ApplicationUser CurrentUser {
			get {
				// Yields null when either the context or its G is missing, instead of throwing.
				if (this.applicationContext != null && this.applicationContext.G != null)
					return this.applicationContext.G.ApplicationUserInstance;
				return null;
			}
		}

        protected override void AMSetupControls()
        {
            base.AMSetupControls();
            fullNameField = QL<SD>(OJK.N(275248));
			fullNameField.Value = CurrentUser.FullName;
			string email = CurrentUser.EmailAddress ?? "";
			emailField = QL<SD>(OJK.N(258735));
			// When the lower-cased address contains the looked-up text, the field is shown empty
			// instead of that address.
			if (email.ToLowerInvariant().Contains(OJK.N(275271)))
				email = "";
			emailField.Value = email;
            phoneField = QL<SD>(OJK.N(258718));
            phoneField.Value = CurrentUser.PhoneNumber;
            editButton = QL<Pelvedor.DWButton>(OJK.N(275302));
            if (editButton != null)
            {
                editButton.KHL += OnEditClicked;
                // The edit button gets a handler but is hidden from the start.
                editButton.Visibility = ViewStates.Gone;
            }
            cmsButton = FindControl<Pelvedor.DWButton>(OJK.N(274262));
            cmsButton.KHL += OnCmsClicked;
            var cmsButtonProxy = V<Pelvedor.Scripting.ButtonProxy>(OJK.N(274262));
            if (cmsButtonProxy != null)
                cmsButtonProxy.Visible = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.IsCMSUser;
            ApplicationUserAccountLoginProvider provider = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.Provider;
            // With a provider, its display name fills the provider field; without one, the
            // provider control is hidden.
            if (provider != null)
            {
                SD providerField = FindControl<SD>(OJK.N(275343));
                if (providerField != null)
                {
                    providerField.Value =
                        provider.DisplayName;
                }
            }
            else
            {
                Pelvedor.Scripting.ControlProxy providerControl =
                    V<Pelvedor.Scripting.ControlProxy>(OJK.N(275374));
                if (providerControl != null)
                {
                    providerControl.Visible = false;
                }
            }
        }

        private void OnEditClicked(object Q, EventArgs N)
        {
        }

        private async void OnCmsClicked(object Q, EventArgs N)
        {
            await AppData.Services.IApplicationUserAccountService.ChangePasswordAsync(AK.J[OJK.N(578521)]);
        }

        private void ConfirmLogout()
        {
            var user = UBL.MitaDex.QN.ApplicationUserInstance;
            // Nothing is shown when no user instance exists.
            if (user != null)
            {
                ShowMessage(string.Empty, AK.J[OJK.N(275405)], new[] { AK.J[OJK.N(72709)], AK.J[OJK.N(72704)] }, choice =>
                {
                    // Index 0 is the first of the two option labels passed above.
                    if (choice == 0)
                    {
                        AppData.Services.IApplicationUserAccountService.LogOff();
                        user.asm();
                        user.OT().ConfigureAwait(false);

                        // Saving happens after the log-off calls, so the stored user reflects the
                        // logged-off state.
                        AppData.Services.IApplicationSettingsService.SaveApplicationUser(user);

                        var applicationInfo = AppData.Services.IApplicationService.CurrentApplication;
                        // When login is required, the application goes to KXL.UN and the main-menu
                        // navigation below is skipped.
                        if (applicationInfo != null && applicationInfo.IsUserLoginRequired)
                        {
                            KXL.UN(applicationInfo, false, false);
                            return;
                        }
                        UIManager.NavigateTo(UBL.MitaDex.QN.MainMenu.Id, true, false);
                    }
                });
            }
        }

        void OnUserChanged(object Q, EventArgs N)
        {
            // Set whenever the current user raises AT.
            userChanged = true;
        }

		void Initialize()
		{
			applicationContext = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
			// Subscribe and the data-service lookup both read G, so this check has to run before
			// them.
			if (applicationContext.G == null)
				throw new InvalidOperationException(OJK.N(243587));
			Subscribe();
			dataService = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>(applicationContext.G.Id);
		}

		void Subscribe()
		{
			// Both subscribe and unsubscribe lock on GB, so adding and removing the handler never
			// run at the same time.
			lock (GB)
				CurrentUser.AT += OnUserChanged;
		}

		void Unsubscribe()
		{
			lock (GB)
			{
				if (CurrentUser != null)
					CurrentUser.AT -= OnUserChanged;
			}
		}

		internal static void PreInitializeWidget(GPL applicationItem)
		{
		    // Only an empty account id swaps the controller type to XEN; a signed-in account keeps
		    // the existing controller.
		    if (UBL.MitaDex.QN.ApplicationUserInstance.AccountId != Guid.Empty)
		    {
                return;
            }
            applicationItem.ControllerType = typeof(XEN);
		}
	}
}
