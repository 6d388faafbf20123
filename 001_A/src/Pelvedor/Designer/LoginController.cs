/*
 * Login screen: it fills in saved credentials when remember-me is set and runs password logins
 * through a BootLoader worker, passing arguments in an ArgumentStore. LoginHelper reports back
 * through HandleLoginComplete or HandleLoginError. A normal login ends by launching AppSelection;
 * a review user instead waits for the next ApplicationLaunched event. Social buttons open
 * DesignerOAuthLoginActivity, and its result starts the same login with a "user_id" argument. The
 * login button is disabled while a login runs and enabled again on error or completion.
 */
using System;
using Android.Content;
using Pelvedor.Designer;
using Pelvedor.Controls;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using Pelvedor.Web;
using Pelvedor.UI;
using Android.Graphics.Drawables;

namespace Pelvedor.Designer
{
	[WidgetLayout("Designer/Assets/LoginView.xml")]
	class LoginController : DesignerBase
	{
		/// <summary>
		/// Request code checked in OnActivityResult to recognise the OAuth activity's result.
		/// </summary>
		const int OAUTH_LOGIN_REQUEST = 999;
		/// <summary>
		/// Set true by the constructor, replaced by stored settings in AMSetupControls, then by the
		/// switch on each login click.
		/// </summary>
		bool rememberUser;

		BootLoader worker;

		internal bool RememberMe
		{
			get { return rememberUser; }
		}

		TextFieldProxy txtUsername;
		TextFieldProxy txtPassword;
		DWButton btnLogin;
		IDWSwitch rememberMeSwitch;
		bool canCleanUserOnAppear = true;

		public LoginController() : base(false)
		{
			rememberUser = true;
			SetupWorker();
		}

		private void SetupWorker()
		{
			worker = new BootLoader();
			worker.WaitTimeForCompletion = 0;
			worker.Progress += (sender, e) => { };
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			// username & password
			string eyded;
			string password = string.Empty;
			// Overwrites rememberUser from stored settings before the fields are filled.
			LoginHelper.ReadSettings(out rememberUser, out eyded, out password);
			if (BaseLayoutTemplate != null && BaseLayoutTemplate.Controls != null)
			{
				ControlProxy controlProxy;
				// A missing key or a proxy of another type leaves the field null, and then the
				// credential prefill is skipped.
				BaseLayoutTemplate.Controls.TryGetValue("txtUsername", out controlProxy);
				txtUsername = controlProxy as TextFieldProxy;

				BaseLayoutTemplate.Controls.TryGetValue("txtPassword", out controlProxy);
				txtPassword = controlProxy as TextFieldProxy;
				if (txtUsername != null && txtPassword != null)
				{
					if (RememberMe)
					{
						// Replaces AMUser.Current with the stored user, whose email and password
						// fill the fields.
						AMUser.Current = AMUser.Load();

						txtUsername.Text = AMUser.Current.EmailAddress;
						txtPassword.Text = AMUser.Current.Password;
					}
				}
            }

            // The title shows the environment name unless both the current and the build server
            // environment are Production.
            if (AppData.Environment != AppData.BuildServerEnvironment || AppData.BuildServerEnvironment != AMEnvironment.Production)
            {
                var title = this.FindControl<DWLabel>("lblTitle");
                if (title != null)
                    title.Text = AppData.Environment.ToString();
            }

			btnLogin = FindControl<DWButton>("btnLogin");
			if (btnLogin != null)
			{
				btnLogin.OnClick += HandleLoginButtonClicked;
			}

            var logo = FindControl<DWImageView>("logo");
            if ( logo != null )
            {
                EventHandler OnClick = (object s, EventArgs a) => {
                    UIManager.OpenUrl("www.pelvedor.example");
                };
                // Detaching on dispose keeps the handler from outliving the view.
                logo.OnDispose += () => logo.Click -= OnClick;
                logo.Click += OnClick;
            }

            rememberMeSwitch = FindControl<IDWSwitch>("btnRemeberMe");
			if (rememberMeSwitch != null)
			{
				rememberMeSwitch.On = RememberMe;
			}
			HookSocialButton("btnFacebook", "facebook");
			HookSocialButton("btnSalesforce", "salesforce");
			HookSocialButton("btnTwitter", "twitter");
			HookSocialButton("btnGooglePlus", "google");
		}

		private void HookSocialButton(string buttonName, string socialProvider)
		{
			var button = FindControl<DWButton>(buttonName);
			if (button != null)
			{
				// Each button captures its own provider name, which HandleOAuthAction puts into
				// the OAuth URL.
				button.OnClick += (object s, EventArgs e) => HandleOAuthAction(s, socialProvider);
			}
		}

		private void ChangeControlState(bool enabled)
		{
			if (btnLogin != null)
				btnLogin.Enabled = enabled;
		}

		private void HandleLoginButtonClicked(object sender, EventArgs e)
		{
            ShowActivityIndicator();
            if (rememberMeSwitch != null)
            {
                // The switch is read at click time, so a change just before login is what gets
                // sent as "remember_me".
                rememberUser = rememberMeSwitch.On;
            }
            if (AppData.IsPreviewer && AppData.IsStoreUpdateRequired)
            {
                ShowUserShouldUpdateMessage();
            }
            else
            {
                // Invalid input only hides the indicator; the button stays enabled for another
                // try.
                if (!LoginHelper.ValidateLogin(txtUsername.Text, txtPassword.Text))
                {
                    HideActivityIndicator();
                }
                else
                {
                    // Disabled until HandleLoginError or HandleLoginComplete enables it again.
                    ChangeControlState(false);
                    worker.Start((progress, userstate) =>
                    {
                        LoginHelper.Login(progress, userstate as ArgumentStore, HandleLoginComplete, HandleLoginError);
                    }, new ArgumentStore()
                        .Add("username", txtUsername.Text)
                        .Add("password", txtPassword.Text)
                        .Add("remember_me", rememberUser));
                }
            }
        }

        private void ShowUserShouldUpdateMessage()
        {
            Log.Debug("There is a required store update pending, the user should update before he can proceed.");
            string text = L.S["PelveDor Previewer"];
            string message = L.S["Sorry, you are using an older version of the Previewer app that is no longer supported. Please install the latest version from the AppStore."];
            AppData.Services.IUIService.ShowAlertMessage(text, message, new string[] { L.S["Ok"] }, null, false);
        }

        /// <summary>
        /// Generic failure: shows the message, re-enables the button and hides the indicator, all
        /// on the UI thread.
        /// </summary>
        private void HandleLoginError()
		{
			this.HandleLoginError(L.S["Something went wrong"], L.S["We weren't able to validate your credentials, you might have entered the wrong credentials or somehow we can't reach our servers."]);
			UIManager.Execute(HideActivityIndicator);
		}

		private void ShowMessage(string title, string message)
		{
			AppData.Services.IUIService.ShowAlertMessage(title, message, new string[] { L.S["Ok"] }, null, false);
		}

		private void HandleLoginError(string title, string message)
		{
			// Callers may be on the worker, so both the alert and the button state go through the
			// UI thread.
			UIManager.Execute(() =>
			{
				ShowMessage(title, message);
				ChangeControlState(true);
			});
		}

		private void HandleLoginComplete()
		{
			// Review users don't get AppSelection; the screen waits for the next app launch and
			// finishes there.
			if (AMUser.Current.IsReviewUser)
			{
				Runtime.Instance.ApplicationLaunched += HandleApplicationLaunched;
				return;
			}
			UIManager.Execute(() =>
			{
				HideActivityIndicator();
                ChangeControlState(true);
				Launch(typeof(AppSelection));
				// The sanity check runs only when a designer manager exists for the session.
				if (Session.Current.DesignerManager != null)
					global::Pelvedor.Widget.DoWidgetSanityCheck(Session.Current.DesignerManager);
			});
		}

		private void HandleApplicationLaunched(ApplicationInfo app)
		{
			RemoteViewerBase.SendHostCommand("log", new PropertyBag()
				.Add("level", "info")
				.Add("message", string.Format("App {0}({1}) launched", app.Name ?? "(empty)", app.DrawingNo))
				.Add("userid", app.UserId)
				.Add("appid", app.Id)
			, null, 250);
			// This handler is attached only for review users, and HandleDemoReviewUserCase
			// detaches it, so only the first launch after login is handled.
			if (AMUser.Current.IsReviewUser)
			{
				HandleDemoReviewUserCase();
			}
		}

		private void HandleDemoReviewUserCase()
		{
			Runtime.Instance.ApplicationLaunched -= HandleApplicationLaunched;
			ChangeControlState(true);
			// The fields are cleared only when remember-me is off.
			if (!rememberMeSwitch.On)
			{
				txtUsername.Text = string.Empty;
				txtPassword.Text = string.Empty;
			}
		}

		private void HandleOAuthAction(object sender, string type)
		{
			var intent = new Intent(Activity, typeof(DesignerOAuthLoginActivity));
			// AppData.OAuthUrl is a format string; the provider name fills {0}.
			intent.PutExtra("url", string.Format(AppData.OAuthUrl, type));
			StartActivityForResult(intent, OAUTH_LOGIN_REQUEST);
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			if (requestCode == OAUTH_LOGIN_REQUEST && resultCode == (int) global::Android.App.Result.Ok)
			{
				string userid = data.GetStringExtra("userId");
				Log.Debug("OAuth login userId: {0}", userid);
				// "unknownuser" ends the flow silently, with no message.
				if (userid.Equals("unknownuser", StringComparison.OrdinalIgnoreCase)) return;  
				// Recreated when missing, without the no-op Progress handler that SetupWorker
				// attaches.
				if (worker == null)
				{
					worker = new BootLoader();
					worker.WaitTimeForCompletion = 0;
				}
				worker.Start((progress, userstate) =>
				{
					LoginHelper.Login(progress, userstate as ArgumentStore, HandleLoginComplete, HandleLoginError);
				}, new ArgumentStore().Add("user_id", userid));
			}
		}

		private void StartOAuthLogin(string userId)
		{
			ChangeControlState(false);
			// An unknown user gets a message and the button back through HandleLoginError; no
			// login is started.
			if (userId.Equals("unknownuser", StringComparison.OrdinalIgnoreCase))
			{
				HandleLoginError(L.S[""], L.S["You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com."]);
				return;
			}
			worker.Start((progress, userstate) =>
			{
				LoginHelper.Login(progress, userstate as ArgumentStore, HandleLoginComplete, HandleLoginError);
			}, new ArgumentStore().Add("user_id", userId));
		}
	}
}
