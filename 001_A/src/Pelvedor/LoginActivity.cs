/*
 * Signs a user in with username and password or through a Facebook, Twitter or Google OAuth page;
 * on success it opens the known applications list and finishes. Initialize clears the session user
 * and stops the remote viewer. On a hosted device it instead shows the host panel and logs in as
 * host, skipping the form setup. Both login paths run LoginHelper.Login through one lazily created
 * BootLoader with different arguments, and its completion and error callbacks drive navigation or
 * restore the form. An OnTouch listener dims buttons while they are pressed.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using Pelvedor.IoC;
using Pelvedor.Helpers;

namespace Pelvedor
{
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    class LoginActivity : BaseDesignerActivity<LinearLayout>, View.IOnTouchListener
    {
        /// <summary>
        /// Request code that ties the OAuth activity's result back to OnActivityResult.
        /// </summary>
        const int OAUTH_LOGIN_REQUEST = 999;

        private BootLoader loginLoader;
        private global::Android.Widget.EditText txtUsername;
        private global::Android.Widget.EditText txtPassword;
        private Button btnLogin;
        private Button btnFacebook;
        private Button btnTwitter;
        private Button btnGoogle;
        private CheckBox chkRememberMe;


        public LoginActivity()
            : base(Resource.Layout.login, Resource.Drawable.designer_background)
        { }


        public LoginActivity(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }




        protected override void OnResume()
        {

            base.OnResume();
        }
        protected override void OnPause()
        {
            base.OnPause();
        }
        private void ShowHostPanel()
        {
            // Shows the host panel and hides the login form and settings button; Invisible keeps
            // their space in the layout.
            this.FindViewById<LinearLayout>(Resource.Id.hostPanel).Visibility = ViewStates.Visible;
            this.FindViewById<View>(Resource.Id.scrollLogin).Visibility = ViewStates.Invisible;
            this.FindViewById<View>(Resource.Id.btnSettings).Visibility = ViewStates.Invisible;
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Resets the session user and the user.choseliveview flag before any login path runs.
            Session.Current.User = null;
            Session.Current["user.choseliveview"] = false;

            // Try to stop the Host if it is running (required during logout from host)
            AppData.RemoteViewer.Stop(true);

            if (AppData.IsHosted)
            {
                ShowHostPanel();
                // Hosted mode logs in with the configured device id and returns, so the form
                // fields, buttons and touch listeners below are never set up.
                AppData.MitaDex.LoginAsHost(RuntimeBase.Base.Configuration["deviceid"], null);
                return;
            }

            actionbar.SetTitle(string.Empty);

            actionbar.AddAction(new DelegateAction(OpenAppInfo, Resource.Drawable.action_info), true, GravityFlags.Center);

            bool rememberMe;
            string username;
            string password;

            LoginHelper.ReadSettings(out rememberMe, out username, out password);

            txtUsername = this.FindView<global::Android.Widget.EditText>(Resource.Id.txtUsername);
            txtPassword = this.FindView<global::Android.Widget.EditText>(Resource.Id.txtPassword);
            btnLogin = this.FindView<Button>(Resource.Id.btnLogin);
            btnLogin.Click += new EventHandler(HandleLogin);
            chkRememberMe = this.FindView<CheckBox>(Resource.Id.chkRememberMe);

            // Below API 17, 4dp is added to the existing left padding, converting dp to pixels by
            // density with rounding: at density 2.0, 4 × 2 + 0.5 = 8.5, which truncates to 8
            // pixels. From API 17 the left padding is set to 4dp outright rather than added.
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 17)
            {
                float density = this.Resources.DisplayMetrics.Density;
                // pad the left by 4dp
                chkRememberMe.SetPadding(
                        chkRememberMe.PaddingLeft + (int)(4 * density + 0.5f),
                        chkRememberMe.PaddingRight,
                        chkRememberMe.PaddingTop,
                        chkRememberMe.PaddingBottom);
            }
            else
            {
                chkRememberMe.SetPadding(
                        AndroidExtensions.Dip(4, this),
                        chkRememberMe.PaddingRight,
                        chkRememberMe.PaddingTop,
                        chkRememberMe.PaddingBottom);

            }

            chkRememberMe.SetNormalText(L.S["Remember me"]);

            chkRememberMe.Checked = rememberMe;

            // Stored credentials fill the fields only when remember me was saved as on.
            if (rememberMe)
            {
                txtUsername.SetText(username, TextView.BufferType.Normal);
                txtPassword.SetText(password, TextView.BufferType.Normal);
            }

            btnFacebook = this.FindViewById<Button>(Resource.Id.btnLoginFacebook);
            btnTwitter = this.FindViewById<Button>(Resource.Id.btnLoginTwitter);
            btnGoogle = this.FindViewById<Button>(Resource.Id.btnLoginGooglePlus);

            btnFacebook.Click += new EventHandler(HandleFacebook);
            btnTwitter.Click += new EventHandler(HandleTwitter);
            btnGoogle.Click += new EventHandler(HandleGoogle);

            btnFacebook.SetOnTouchListener(this);
            btnTwitter.SetOnTouchListener(this);
            btnGoogle.SetOnTouchListener(this);
            // Every login button gets this activity as its touch listener for the press dimming in
            // OnTouch.
            btnLogin.SetOnTouchListener(this);
        }


        protected void HandleFacebook(object sender, EventArgs e)
        {
            HandleOAuthLogin(sender, "facebook");
        }

        protected void HandleTwitter(object sender, EventArgs e)
        {
            HandleOAuthLogin(sender, "twitter");
        }

        protected void HandleGoogle(object sender, EventArgs e)
        {
            HandleOAuthLogin(sender, "google");
        }

        protected void HandleLogin(object sender, EventArgs e)
        {
            // Validate form, inform user if validation failed
            if (!LoginHelper.ValidateLogin(txtUsername.Text, txtPassword.Text))
                return;

            // Prepare boot loader
            if (loginLoader == null)
            {
                loginLoader = new BootLoader();
                loginLoader.WaitTimeForCompletion = 0;
            }

            // Make login button transparent and disabled
            this.SetAlpha(btnLogin, 0.5f);
            this.btnLogin.Enabled = false;
            this.actionbar.ShowProgressBar();

            
            // LoginHelper.Login receives the ArgumentStore as the loader's user state and reports
            // back through HandleLoginComplete or HandleLoginError.
            loginLoader.Start(
                (progress, userstate) => LoginHelper.Login(
                    progress, 
                    userstate as ArgumentStore, 
                    HandleLoginComplete,
                    HandleLoginError),
                new ArgumentStore()
                    .Add("username", txtUsername.Text)
                    .Add("password", txtPassword.Text)
                    .Add("remember_me", chkRememberMe.Checked));
        }

        /// <summary>
        /// Finishing after starting the list keeps the login screen out of the back stack.
        /// </summary>
        void HandleLoginComplete()
        {
            //LoginSucceeded
            var intent = new Intent(this, typeof(KnownApplicationsListActivity));
            this.StartActivity(intent);
            Finish();
        }

        /// <summary>
        /// View.Alpha does not exist before API 11. A one-millisecond AlphaAnimation from alpha to
        /// alpha with FillAfter instead holds the view at that opacity after it ends.
        /// </summary>
        private void SetAlpha(View view, float alpha)
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 11)
            {
                var anim = new global::Android.Views.Animations.AlphaAnimation(alpha, alpha);
                anim.Duration = 1;
                anim.FillAfter = true;
                view.StartAnimation(anim);
            }
            else
                view.Alpha = alpha;
        }

        void ShowLoginButton()
        {
            UIManager.Execute(() =>
            {
                SetAlpha(btnLogin, 1f);
                btnLogin.Enabled = true;
                actionbar.HideProgressBar();
            });
        }

        /// <summary>
        /// Clears the password field and re-enables the login button after showing the alert.
        /// </summary>
        void HandleLoginError()
        {
            UIManager.Execute(() =>
            {
                DWAlertView.Show(
                    this,
                    L.S["Something went wrong"],
                    L.S["We weren't able to validate your credentials, you might have entered the wrong credentials or somehow we can't reach our servers."]);
                // Delete password
                txtPassword.SetNormalText(string.Empty);

                this.ShowLoginButton();
            });
        }

        void HandleOAuthLogin(object sender, string type)
        {
            // Start OAuth login proces
            var intent = new Intent(this, typeof(DesignerOAuthLoginActivity));
            // The provider name is formatted into AppData.OAuthUrl, for example "google" for the
            // Google button.
            intent.PutExtra("url", string.Format(AppData.OAuthUrl, type));
            StartActivityForResult(intent, OAUTH_LOGIN_REQUEST);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only a successful result for the OAuth request is handled. A user id of
            // "unknownuser", in any letter case, means no account is linked, and the message
            // overload of HandleLoginError is shown. Otherwise the same loader logs in with only
            // user_id in its arguments.
            if (requestCode == OAUTH_LOGIN_REQUEST && resultCode == Result.Ok)
            {
                string userId = data.GetStringExtra("userId");

                Log.Debug("OAuth login userId: {0}", userId);

                if (userId.Equals("unknownuser", StringComparison.OrdinalIgnoreCase))
                {
                    this.HandleLoginError(L.S["You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com."]);
                    return;
                }

                if (loginLoader == null)
                {
                    loginLoader = new BootLoader();
                    loginLoader.WaitTimeForCompletion = 0;
                }

                loginLoader.Start(
                    (progress, userstate) => LoginHelper.Login(
                        progress, 
                        userstate as ArgumentStore, 
                        HandleLoginComplete,
                        HandleLoginError),
                    new ArgumentStore().Add("user_id", userId));
            }
        }

        /// <summary>
        /// Only shows the alert; it does not touch the login button, which the OAuth path never
        /// disabled.
        /// </summary>
        void HandleLoginError(string message)
        {
            UIManager.Execute(() =>
            {
                DWAlertView.Show(
                    this,
                    L.S["Login failed"],
                    message);
            });

        }

        void HandleApplicationLaunched(ApplicationInfo app)
        {
            this.Finish();
        }

        private void OpenAppInfo()
        {
            var intent = new Intent(this, typeof(DesignerInfoActivity));
            this.StartActivity(intent);
        }

        public override void ApplyDesignerTheme()
        {
            base.ApplyDesignerTheme();

            txtUsername.SetTextColor("primary_text_color");
            txtUsername.SetDesignerFont();
            txtPassword.SetTextColor("primary_text_color");
            txtPassword.SetDesignerFont();
        }



        protected override void OnDestroy()
        {
            btnLogin.NotDisposed(b => b.Click -= this.HandleLogin);
            btnFacebook.NotDisposed(b => b.Click -= this.HandleFacebook);
            btnTwitter.NotDisposed(b => b.Click -= this.HandleTwitter);
            btnGoogle.NotDisposed(b => b.Click -= this.HandleGoogle);

            base.OnDestroy();
        }

        #region IOnTouchListener Members



        /// <summary>
        /// Down dims the touched view to half opacity, and Up or Cancel restores it. Returning
        /// false lets the button's own touch handling run after this listener, so on Up the click
        /// fires after the reset. HandleLogin's dimming of btnLogin therefore stays in place.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    SetAlpha(v, 0.5f);
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    SetAlpha(v, 1.0f);
                    break;
            }
            return false;
        }

        #endregion
    }
}
