/*
 * Shows an about screen as a KR fragment over a LinearLayout. TOL looks up the views first.
 * OnViewCreated then sets the image, the action bar title, the heading and description, an
 * optional website link, and the share and email buttons. Texts and the icon come from
 * TFL.MitaDex.OL, with ApplicationItem fields as fallbacks. A white-labeled app hides the logo and
 * gets no default email body. OnDestroyView removes the logo and image click handlers, and
 * ApplyTheme recolors the texts from the item's style.
 */
using Android.OS;
using Android.Support.V4.Content;
using Android.Widget;
using Pelvedor;
using System;
using System.Linq;
using System.Text;

namespace A
{
    [KGE("AppInfo", 0, "default")]
    [KGE("AppInfo", 1)]
    sealed class ZVE : KR<Android.Widget.LinearLayout>
    {
        public ZVE()
            : base(2130903070, 2131427447)
        {
        }

        /// <summary>
        /// The handle constructor lets the runtime rebuild the managed wrapper around an existing
        /// Java object.
        /// </summary>
        public ZVE(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

		LinearLayout topLayout;
		LinearLayout bottomLayout;
		TextView heading, description;
		TextView website;
		DWButton shareAppButton;
		DWButton emailUs;
		BHL aboutItem;
		DWImageView imageView;
		private bool whiteLabel;
		ScrollView scroller;
		string url;
		ImageView appLogo;

        /// <summary>
        /// Runs after the base lookup. The website TextView and the logo ImageView are not found
        /// here; OnViewCreated looks them up only when they are used.
        /// </summary>
        protected override void TOL()
        {
            base.TOL();

			topLayout = SSL<LinearLayout>(2131427458);
			bottomLayout = SSL<LinearLayout>(2131427455);
			scroller = SSL<ScrollView>(2131427449);
			heading = SSL<TextView>(2131427452);
			description = SSL<TextView>(2131427453);
			imageView = SSL<DWImageView>(2131427451);
			shareAppButton = SSL<DWButton>(2131427456);
			emailUs = SSL<DWButton>(2131427457);
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupImage();

            // headerText only decides whether a title is set; the title itself is a DCL.D text.
            var headerText = ZAL.H(ApplicationItem);

			if (!string.IsNullOrEmpty(headerText))
			{
				AMActionBar.SetTitle(DCL.D[GPO.O(107393)]);
			}
			
            var appLib = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();

			// Also read by CreateEmailIntent when the email button is pressed.
			whiteLabel = appLib.JE.IsWhiteLabeled;
            
			// aboutItem has to exist before the share button handler passes it to AV.JE.
			LoadAboutItem();

			heading.abh(TFL.MitaDex.OL.Name ?? DCL.D[GPO.O(154622)], false);
			description.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls;
			// Fallback order: OL.Description unless TOE.I rejects it, then the ApplicationItem
			// field, then an empty string.
			description.abh(!TOE.I(TFL.MitaDex.OL.Description) ? TFL.MitaDex.OL.Description : ApplicationItem[GPO.O(154697)] ?? string.Empty, false);

            var websiteUrl = TFL.MitaDex.cl_;

            // Without a website URL, the website field stays null and no link text or handler is
            // set.
            if (!string.IsNullOrEmpty(websiteUrl))
            {
                website = SSL<TextView>(2131427454);
                website.Visibility = Android.Views.ViewStates.Visible;
                website.SetTextColor(((PW)this).WSL.LinkColor);

                using (var text = new Android.Text.SpannableString(DCL.D[GPO.O(154728)]))
                {
                    using (var underline = new Android.Text.Style.UnderlineSpan())
                    {
                        // One underline span covers the whole label, from index 0 to its length.
                        text.SetSpan(underline, 0, text.Length(), 0);
                        website.TextFormatted = text;
                    }
                }
                website.Click += (o, e) =>
                {
                    // OME.H may return null, and then nothing is started.
                    var intent = OME.H(websiteUrl);
                    if (intent != null)
                        ((Android.Content.Context)SP.RO.W).StartActivity(intent);
                };
            }

            shareAppButton.abh(DCL.D[GPO.O(140917)], false);
            shareAppButton.SU += sAppButton_SU;
            // The share handler is attached in both cases; the button is only hidden when sharing
            // is disabled.
            if (appLib.JE.DisableAppSharing)
            {
                this.shareAppButton.Visibility = Android.Views.ViewStates.Gone;
            }

            this.emailUs.abh(DCL.D[GPO.O(154757)], false);
            emailUs.SU += emailButton_SU;
            // When white-labeled, appLogo is never assigned and stays null.
            if (whiteLabel)
            {
                SSL<ImageView>(2131427459).Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                appLogo = SSL<ImageView>(2131427459);
                appLogo.Click += ImageView1_Click;
                OOE.H(appLogo.Drawable, GPO.O(154786));
            }
        }

        void emailButton_SU(object sender, EventArgs e)
        {
            StartActivity(CreateEmailIntent());
        }

        void sAppButton_SU(object sender, EventArgs e)
        {
            StartActivity(AV.JE(((PW)this).WSL, aboutItem));
        }
        void ImageView1_Click(object sender, EventArgs e)
        {
            StartActivity(OME.H(GPO.O(154803)));
        }

        void SetupImage()
        {
            // url is the target for image taps. The out value from AVL.D is kept only when the
            // call returns true; otherwise url is empty.
            url = string.Empty;

            if (AVL.D(ApplicationItem[GPO.O(154854)], out url, false, true) == false)
                url = string.Empty;

            string imageUrl = !string.IsNullOrEmpty(ApplicationItem[GPO.O(154871)]) ? ApplicationItem[GPO.O(154871)] : string.Empty;

            // With no image field, the OL icon or a bundled resource is shown, and no click
            // handler is attached, so taps do nothing.
            if (string.IsNullOrEmpty(imageUrl))
            {
                if (!string.IsNullOrEmpty(TFL.MitaDex.OL.Icon))
                {
                    imageView.MaxImageHeight = NDE.C(150);
                    imageView.ImageScaleType = Pelvedor.DWImageView.CY.O;
                    imageView.ImageUrl = TFL.MitaDex.OL.Icon;
                }
                else
                {
                    imageView.SetImageResource(2130837592);
                }
                return;
            }

            imageView.MaxImageHeight = NDE.C(150);
            imageView.ImageScaleType = Pelvedor.DWImageView.CY.O;
            // With an image field, taps open url through ImageView_Click, but only when url was
            // set above.
            imageView.Click += ImageView_Click;
            imageView.ImageUrl = imageUrl;
        }

        void ImageView_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(url))
            {
                var intent = OME.H(url);
                if (intent != null)
                    StartActivity(intent);
            }
        }

        void LoadAboutItem()
        {
            // Creates the child item once; later calls reuse it.
            if (aboutItem == null)
                aboutItem = ApplicationItem.CreateChild(DCL.D[GPO.O(104773)], typeof(LCE), true, null, null);
        }

        private Android.Content.Intent CreateEmailIntent()
        {
            // Device info is the app label and version name formatted together, followed by the
            // build fingerprint, the OS release and the default locale.
            var versionStr = string.Format(GPO.O(154890), string.Format(GPO.O(100902), ((PW)this).WSL.PackageManager.GetApplicationLabel(((PW)this).WSL.PackageManager.GetApplicationInfo(((PW)this).WSL.PackageName, 0)), ((PW)this).WSL.PackageManager.GetPackageInfo(((PW)this).WSL.PackageName, 0).VersionName), Android.OS.Build.Fingerprint, Android.OS.Build.VERSION.Release, Java.Util.Locale.Default.ToString());

            var deviceInfo = versionStr;

            // VAL.Y may yield null or empty. Non-white-labeled apps then get a fixed body;
            // white-labeled apps pass the value to OME.H unchanged.
            var emailBody = VAL.Y(ApplicationItem[GPO.O(154987)], TFL.MitaDex.OL);
            if (!whiteLabel)
            {
                if (string.IsNullOrEmpty(emailBody)) emailBody = GPO.O(155012);
            }

            var messageTitle = VAL.Y(ApplicationItem[GPO.O(155057)], TFL.MitaDex.OL) ?? string.Empty;
            var messageText = VAL.Y(ApplicationItem[GPO.O(155100)], TFL.MitaDex.OL) ?? string.Empty;

            var sb = new StringBuilder();

            sb.AppendLine(messageText);

            // The DCL.D label and the device info end up on the same line, because Append adds no
            // line break.
            sb.Append(GPO.O(155135) + DCL.D[GPO.O(155146)] + GPO.O(155245));

            sb.AppendLine(deviceInfo);

            // Deployment lines are written only when DeploymentId is not Guid.Empty. The date line
            // comes first and is skipped when GetDeploymentDate gives nothing.
            if (TFL.MitaDex.OL.DeploymentId.Equals(Guid.Empty) == false)
            {
                var deploymentDates = GetDeploymentDate();
                if (!string.IsNullOrEmpty(deploymentDates))
                    UCL.H(sb, GPO.O(155252), DCL.D[GPO.O(155269)] + GPO.O(140639) + DCL.D[GPO.O(155290)], deploymentDates);

                UCL.H(sb, GPO.O(155252), DCL.D[GPO.O(155269)], TFL.MitaDex.OL.DeploymentId);
            }

            UCL.H(sb, GPO.O(155299), TFL.MitaDex.OL.ApplicationUser ?? string.Empty);

            return OME.H(emailBody, messageTitle, sb.ToString(), DCL.D[GPO.O(133515)], null, null);
        }

        private string GetDeploymentDate()
        {
            var contentDate = TFL.MitaDex.OL.LatestDeploymentDate;

            // Year 1, as in default(DateTime), counts as unset. The current UTC time plus
            // ContentModifiedNew ticks is then formatted instead; e.g. 10000000 ticks gives one
            // second after now.
            if (contentDate.Year == 1)
            {
                var defaultDate = DateTime.UtcNow;
                return LBL.HE(defaultDate.AddTicks(TFL.MitaDex.OL.ContentModifiedNew));
            }

            return LBL.HE(contentDate);
        }

        public override void OnDestroyView()
        {
            // Detaches the click handlers that OnViewCreated and SetupImage attached, before the
            // base tears the view down.
            appLogo.NotDisposed<Android.Widget.ImageView>(p => p.Click -= ImageView1_Click);
            imageView.NotDisposed<Pelvedor.DWImageView>(p => { p.Click -= ImageView_Click; });

            base.OnDestroyView();
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            topLayout.NotDestroyed<LinearLayout>(o => o.Q(false));

            // The style comes from TOE.H applied to ApplicationItem and item.OP. Without one, only
            // topLayout is updated, and the heading and description keep their colors.
            var theme = TOE.H<BHL, Pelvedor.Style>(ApplicationItem, item => item.OP);
            if (theme != null)
            {
                this.heading.NotDestroyed(headingTV => { headingTV.SetTextColor(theme.TitleColor); });
                this.heading.NotDestroyed(headingTV => headingTV.Q(theme, ""));

                this.description.NotDestroyed(descriptionTV => descriptionTV.SetTextColor(theme.BodyColor));
                this.description.NotDestroyed(descriptionTV => descriptionTV.SetLinkTextColor(theme.LinkColor));
                this.description.NotDestroyed(descriptionTV => descriptionTV.Q(theme, ""));
            }
        }

    }

}
