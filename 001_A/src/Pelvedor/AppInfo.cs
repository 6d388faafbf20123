/*
 * Shows an app information screen with a logo, a heading, a description, an optional privacy
 * policy link, a share button, a support button that opens a prefilled mail, and a footer image.
 * The footer is hidden for white-labeled apps. Initialize looks up the views, then OnViewCreated
 * fills them from AppData.MitaDex.DreamApp and from keys of ApplicationItem, and wires the click
 * handlers. The share button opens a child item backed by AppInfoRate, which CreateChildAppItem
 * creates once. OnDestroyView detaches the footer and logo handlers, and ApplyTheme styles the
 * texts when the item has a style.
 */
using System;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Style;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;
using Pelvedor.IoC;
using Pelvedor.Services;
using Java.Util;

namespace Pelvedor
{

    [Pelvedor.Widget("AppInfo", 1)]
    [Pelvedor.Widget("AppInfo", 0, "default")]
    class AppInfo : DataWidgetBase<LinearLayout>
    {
        /// <summary>
        /// Target of the logo tap. SetupCustomerLogo sets it, and it stays empty when the
        /// "klantUrl" value does not parse as a url.
        /// </summary>
        string klantUrl;
        LinearLayout linPoweredBy, linButtons;
        TextView tvHeading, tvDescription, tvPrivacyPolicy;
        DWButton btnRate, btnProblem;
        /// <summary>
        /// Child item that the share button opens. It is built lazily once, so later view creations
        /// reuse the same child.
        /// </summary>
        ApplicationItem ChildAppItem;
		DWImageView ivLogo;
        ScrollView scrlView;
        /// <summary>
        /// Set in OnViewCreated. It decides whether the footer shows and whether SendMailIntent
        /// falls back to a built-in support address.
        /// </summary>
        bool isWhitelabel;
        /// <summary>
        /// Stays null for white-labeled apps, because OnViewCreated only assigns it on the other
        /// branch.
        /// </summary>
        ImageView footer;

        public AppInfo() : base(Resource.Layout.App_Info, Resource.Id.Root)
        {
        }

        public AppInfo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Resolves the views that are always used. The privacy policy text view and the footer are
        /// looked up later in OnViewCreated, and only when they are needed.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            linPoweredBy = FindView<LinearLayout>(Resource.Id.linPoweredBy);
            linButtons = FindView<LinearLayout>(Resource.Id.linButtons);
            scrlView = FindView<ScrollView>(Resource.Id.scrlView);
            tvHeading = FindView<TextView>(Resource.Id.tvInfoHeading);
            tvDescription = FindView<TextView>(Resource.Id.tvInfoDescription);
			ivLogo = FindView<DWImageView>(Resource.Id.ivLogo);
            btnRate = FindView<DWButton>(Resource.Id.btnRate);
            btnProblem = FindView<DWButton>(Resource.Id.btnProblem);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Runs first so that klantUrl is set before the logo can be tapped.
            SetupCustomerLogo();

            // The action bar title is replaced with the localized "Info" text only when the item
            // has a non-empty display title.
            if (!string.IsNullOrEmpty(SharedUtil.GetDisplayTileForAppitem(this.ApplicationItem)))
            {
                AMActionBar.SetTitle(L.S["Info"]);
            }

            var applicationService = ServiceLocator.Default.Resolve<IApplicationService>();

            isWhitelabel = applicationService.CurrentApplication.IsWhiteLabeled;

            // Must run before the share button can be tapped, because HandleRate opens
            // ChildAppItem.
            CreateChildAppItem();

            // The heading falls back to a localized default text when the app name is null.
            tvHeading.SetNormalText(AppData.MitaDex.DreamApp.Name ?? L.S["This app is built with PelveDor.com"]);
            // Set before the text is assigned, so web urls in the description become links when
            // the text is set.
            tvDescription.AutoLinkMask = MatchOptions.WebUrls;

            // The description falls back in order: the app description, then the item's
            // "InformatieTekst" value, then an empty string.
            tvDescription.SetNormalText(!AppData.MitaDex.DreamApp.Description.IsNullOrEmpty()
                ? AppData.MitaDex.DreamApp.Description : (this.ApplicationItem["InformatieTekst"] ?? String.Empty));

            string privacyPolicyUrl = AppData.MitaDex.PrivacyPolicyURL;

	        // The privacy link view is only shown, in the theme's link color, when a policy url
	        // exists.
	        if (!string.IsNullOrEmpty(privacyPolicyUrl))
	        {
		        tvPrivacyPolicy = FindView<TextView>(Resource.Id.tvInfoBottom);
		        tvPrivacyPolicy.Visibility = ViewStates.Visible;
		        tvPrivacyPolicy.SetTextColor(this.Theme.LinkColor);

		        using (var content = new SpannableString(L.S["Privacy policy"]))
		        using (var underline = new UnderlineSpan())
		        {
			        // The underline spans the whole localized label, from index 0 to its length.
			        content.SetSpan(underline, 0, content.Length(), 0);

			        tvPrivacyPolicy.TextFormatted = content;
		        }

		        // The intent is built on each tap. When the url cannot be turned into an intent,
		        // the tap does nothing.
		        tvPrivacyPolicy.Click += (s, e) =>
		        {
			        var intent = privacyPolicyUrl.CreateURLIntent();

			        if (intent != null)
			        {
			            Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
                    }
		        };
	        }

            btnRate.SetNormalText(L.S["Share this app"]);
            btnRate.OnClick += HandleRate;

            // Only the visibility changes here; the click handler stays attached to the hidden
            // button.
            if (applicationService.CurrentApplication.DisableAppSharing)
            {
                btnRate.Visibility = ViewStates.Gone;
            }

            btnProblem.SetNormalText(L.S["I need support"]);
            btnProblem.OnClick += HandleProblem;

            // White-labeled apps hide the footer image. Otherwise the image is made clickable and
            // its drawable is registered under the name "amfooter".
            if (isWhitelabel)
            {
                var imgViewFooter = FindView<ImageView>(Resource.Id.imgFooter);
                imgViewFooter.Visibility = ViewStates.Gone;
            }
            else
            {
                footer = FindView<ImageView>(Resource.Id.imgFooter);
                footer.Click += HandleFooterClick;
                footer.Drawable.RegisterAsResource("amfooter");
            }
        }

        void HandleProblem(object sender, EventArgs args)
        {
            StartActivity(SendMailIntent());
        }

        void HandleRate(object sender, EventArgs args)
        {
            StartActivity(UIManager.CreateIntent(Context, ChildAppItem));
        }

        void HandleFooterClick(object sender, EventArgs args)
        {
            var intent = "http://www.pelvedor.com".CreateURLIntent();
            StartActivity(intent);
        }

        /// <summary>
        /// Reads the item's "klantUrl" and "KlantLogo" values. With a "KlantLogo" value, that image
        /// is shown, capped at 150 iPhone pixels converted to this device, and made clickable.
        /// Without one, the app icon is shown the same way but with no click handler. If there is
        /// no icon either, a blank drawable is set.
        /// </summary>
        void SetupCustomerLogo()
        {
            klantUrl = String.Empty;

            // TryParseUrl writes its out value even when parsing fails, so the field is reset to
            // empty afterwards on failure.
            if (!Validation.TryParseUrl(this.ApplicationItem["klantUrl"], out klantUrl, false, true))
            {
                klantUrl = String.Empty;
            }

            var klantLogo = !String.IsNullOrEmpty(this.ApplicationItem["KlantLogo"]) ? this.ApplicationItem["KlantLogo"] : String.Empty;

            if (String.IsNullOrEmpty(klantLogo))
            {
                if (!string.IsNullOrEmpty(AppData.MitaDex.DreamApp.Icon))
                {
                    ivLogo.MaxImageHeight = Util.ConvertiPhonePixelsToThisDevicePixels(150);
                    ivLogo.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
                    ivLogo.ImageUrl = AppData.MitaDex.DreamApp.Icon;
                }
                else
                {
                    ivLogo.SetImageResource(Resource.Drawable.Blank);
                }
            }
            else
            {
                ivLogo.MaxImageHeight = Util.ConvertiPhonePixelsToThisDevicePixels(150);
                ivLogo.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
                ivLogo.Click += LogoClicked;
                ivLogo.ImageUrl = klantLogo;
            }
        }

        /// <summary>
        /// Does nothing when no valid url was parsed or when no intent can be made from it.
        /// </summary>
        void LogoClicked(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(klantUrl))
            {
                var intent = klantUrl.CreateURLIntent();
                if (intent != null)
                {
                    StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// The child is titled with the localized "Share" text and backed by AppInfoRate.
        /// </summary>
        void CreateChildAppItem()
        {
            if (ChildAppItem == null)
            {
                ChildAppItem = this.ApplicationItem.CreateChild(L.S["Share"], typeof(AppInfoRate));
            }
        }

        /// <summary>
        /// Builds the support mail. The recipient comes from the item's "SupportEmail" template,
        /// and the subject and intro text come from its "SupportEmailOnderwerp" and
        /// "SupportEmailTekst" templates. The body then adds a bracketed prompt for the user and a
        /// block of diagnostics.
        /// </summary>
        Intent SendMailIntent()
        {
            // Placeholder order matters here. {0} is the app label with its version name, and {4}
            // is SystemInfo.AppVersion in parentheses right after it. These are followed by the
            // build fingerprint, the Android release and the default locale.
            var appVersion = String.Format(
                    "App: {0}({4})\nDevice: {1}\nOS: Android {2}\nLocale: {3}",
                    String.Format("{0} {1}",Context.PackageManager.GetApplicationLabel(Context.PackageManager.GetApplicationInfo(Context.PackageName, 0)),
                                                    Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName),
                                    global::Android.OS.Build.Fingerprint,
                                    global::Android.OS.Build.VERSION.Release,
                                    Locale.Default.ToString(),
                                    SystemInfo.AppVersion);

            var supportMail = TemplateParser.Parse(this.ApplicationItem["SupportEmail"], AppData.MitaDex.DreamApp);

            // White-labeled apps get no fallback recipient.
            if (!this.isWhitelabel && string.IsNullOrEmpty(supportMail))
            {
                supportMail = "support@pelvedor.com";
            }

            // A null parse result becomes empty, so the subject and intro text are always
            // non-null.
            var supportOnderwerp = TemplateParser.Parse(this.ApplicationItem["SupportEmailOnderwerp"], AppData.MitaDex.DreamApp) ?? String.Empty;
            var supportTekst = TemplateParser.Parse(this.ApplicationItem["SupportEmailTekst"], AppData.MitaDex.DreamApp) ?? String.Empty;

            var emailTekst = new StringBuilder();
            emailTekst.AppendLine(supportTekst);
            emailTekst.AppendLine();
            emailTekst.Append("\n\n\n\n[" + L.S["Please describe the issue of your problem here..."] + "]\n\n");
            emailTekst.AppendLine();
            emailTekst.AppendLine();
            emailTekst.AppendLine(appVersion);

            // Both deployment lines are skipped when DeploymentId equals Guid.Empty. The time line
            // also needs a non-empty formatted date.
            if (!AppData.MitaDex.DreamApp.DeploymentId.Equals(Guid.Empty))
            {
                var deploymentDate = GetDeploymentDate();

                if (!string.IsNullOrEmpty(deploymentDate))
                {
                    emailTekst.AppendLine("{0}: {1}", L.S["Deployment"] + " " + L.S["time"], deploymentDate);
                }

                emailTekst.AppendLine("{0}: {1}", L.S["Deployment"], AppData.MitaDex.DreamApp.DeploymentId);
            }

            emailTekst.AppendLine("UserToken: {0}", AppData.MitaDex.DreamApp.ApplicationUser ?? string.Empty);

            var deviceToken = SystemInfo.LoadSetting("devicetoken", string.Empty);

            // Long tokens are cut to their first and last six characters, so a 20-character token
            // becomes 6 + "-" + 6 = 13 characters. Tokens of 12 characters or fewer are sent
            // whole.
            if (deviceToken.Length > 12)
            {
                deviceToken = deviceToken.Substring(0, 6) + "-" + deviceToken.Substring(deviceToken.Length - 6);
            }

            emailTekst.AppendLine("DeviceToken: {0}", deviceToken);
            emailTekst.AppendLine("DrawingNo: {0}", AppData.MitaDex.DreamApp.DrawingNo);

            return IntentHelper.CreateMailIntent(supportMail, supportOnderwerp, emailTekst.ToString(), L.S["Send a mail"], null, null);
        }

        /// <summary>
        /// Year 1 is the year of default(DateTime), so that value counts as no deployment date. In
        /// that case the current UTC time shifted by ContentModifiedNew ticks is formatted instead.
        /// </summary>
        private string GetDeploymentDate()
        {
            var date = AppData.MitaDex.DreamApp.LatestDeploymentDate;

            if (date.Year == 1)
            {
                return DateTime.UtcNow.AddTicks((long)AppData.MitaDex.DreamApp.ContentModifiedNew).FormatDateNormal();
            }

            return date.FormatDateNormal();
        }

        /// <summary>
        /// Removes the handlers added in OnViewCreated and SetupCustomerLogo, with both calls going
        /// through NotDisposed.
        /// </summary>
        public override void OnDestroyView()
        {
            footer.NotDisposed(f => f.Click -= HandleFooterClick);
	        ivLogo.NotDisposed(l => l.Click -= LogoClicked);

			base.OnDestroyView();
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // The powered-by container loses its background whether or not a style exists.
            linPoweredBy.NotDestroyed(v => v.DestroyBackground());

            // Without an item style, the heading and description keep their default colors and
            // fonts.
            var style = this.ApplicationItem.NotNull(a => a.Style);

            if (style != null)
            {
                tvHeading.NotDestroyed(v => v.SetTextColor(style.TitleColor));
                tvHeading.NotDestroyed(v => v.SetFont(style));

                tvDescription.NotDestroyed(v => v.SetTextColor(style.BodyColor));
                tvDescription.NotDestroyed(v => v.SetLinkTextColor(style.LinkColor));
                tvDescription.NotDestroyed(v => v.SetFont(style));
            }
        }
    }
}
