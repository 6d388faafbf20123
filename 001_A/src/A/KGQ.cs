/*
 * Builds an "AppInfo" screen on VE<LinearLayout> from CJC.MitaDex.BC data and values stored on
 * ApplicationItem. ABC binds the fixed child views by resource id. OnViewCreated then loads the
 * icon, fills the title and description and shows an optional link row. It also wires the share,
 * contact and branding clicks, each of which starts an Intent. The contact Intent carries a
 * subject and a body with app version, build, locale, deployment details and the user.
 * OnDestroyView unhooks the image click handlers, and ApplyTheme recolors the texts from the
 * item's Style when one exists.
 */
namespace A
{
    using System;
    using System.Linq;
    using System.Text;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Text.Style;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;
    using Pelvedor.Controls;
    using Pelvedor.Controls.ActionBar;
    using Pelvedor.IoC;

    [UXQ("AppInfo", 1)]
    [UXQ("AppInfo", 0, "default")]
    sealed class KGQ : VE<LinearLayout>
    {
        /// <summary>
        /// Filled by LoadIcon and read by IconClicked. An empty value means a tap on the icon does
        /// nothing.
        /// </summary>
        string iconLinkUrl;
        LinearLayout contentLayout;
        LinearLayout buttonsLayout;
        TextView titleText;
        TextView descriptionText;
        TextView linkText;
        DWButton shareButton;
        DWButton contactButton;
        /// <summary>
        /// Created once by EnsureShareItem and handed to the share intent on every click.
        /// </summary>
        ApplicationItem shareItem;
        DWImageView iconImage;
        ScrollView scrollView;
        /// <summary>
        /// When true, the branding image is hidden and the contact subject gets no fallback text.
        /// </summary>
        bool isWhiteLabeled;
        ImageView brandingImage;

        public KGQ() : base(2130903070, 2131427447)
        {
        }

        /// <summary>
        /// JNI constructor the Xamarin runtime uses to wrap an existing Java instance.
        /// </summary>
        public KGQ(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Binds only the views that are always used. The link text and branding image are looked
        /// up later, only when they are needed.
        /// </summary>
        protected override void ABC()
        {
            base.ABC();
            contentLayout = this.TIC<LinearLayout>(2131427458);
            buttonsLayout = this.TIC<LinearLayout>(2131427455);
            scrollView = this.TIC<ScrollView>(2131427449);
            titleText = this.TIC<TextView>(2131427452);
            descriptionText = this.TIC<TextView>(2131427453);
            iconImage = this.TIC<DWImageView>(2131427451);
            shareButton = this.TIC<DWButton>(2131427456);
            contactButton = this.TIC<DWButton>(2131427457);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            string actionBarSetting;
            RLC settings;
            base.OnViewCreated(view: view, savedInstanceState: savedInstanceState);

            this.LoadIcon();

            // The action bar title is replaced only when MEC.Z returns a non-empty setting.
            actionBarSetting = MEC.Z(ApplicationItem);
            if (string.IsNullOrEmpty(actionBarSetting) == false)
            {
                AMActionBar.SetTitle(title: L.S[MGB.Q(107174)]);
            }

            settings = JRC.ct_.X<RLC>();
            this.isWhiteLabeled = settings.AQ.IsWhiteLabeled;

            // The share item must exist before ShareClicked can pass it to OG.AQ.
            this.EnsureShareItem();

            titleText.abc(O: CJC.MitaDex.BC.Name ?? L.S[MGB.Q(155041)], C: false);

            descriptionText.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls;
            // Uses the BC description unless EBQ.C returns true for it. In that case it falls back
            // to an ApplicationItem value, then to an empty string.
            descriptionText.abc(O: (!EBQ.C(CJC.MitaDex.BC.Description)) ? CJC.MitaDex.BC.Description : (ApplicationItem[MGB.Q(155116)] ?? string.Empty), C: false);

            // The link row is shown only for a non-empty URL; otherwise linkText stays unassigned.
            string linkUrl = CJC.MitaDex.cl_;
            if (string.IsNullOrEmpty(linkUrl) == false)
            {
                linkText = this.TIC<TextView>(2131427454);
                linkText.Visibility = ViewStates.Visible;
                linkText.SetTextColor(IIC.LinkColor);
                using (SpannableString underlinedText = new SpannableString(L.S[MGB.Q(155147)]))
                {
                    using (UnderlineSpan underline = new UnderlineSpan())
                    {
                        // Underlines the whole string, from index 0 to its length.
                        underlinedText.SetSpan(underline, 0, underlinedText.Length(), 0);
                        linkText.TextFormatted = underlinedText;
                    }
                }
                linkText.Click += (object sender, EventArgs e) =>
                {
                    Intent intent = CLQ.Z(Data: linkUrl);
                    // A null intent from CLQ.Z is skipped so StartActivity never receives null.
                    if (intent != null)
                        ((Context)VN.EB.Y).StartActivity(intent);
                };
            }

            shareButton.abc(O: L.S[MGB.Q(140692)], C: false);
            shareButton.WO += this.ShareClicked;
            // The share button is hidden when sharing is disabled, although its handler stays
            // attached.
            if (settings.AQ.DisableAppSharing == true)
            {
                shareButton.Visibility = ViewStates.Gone;
            }

            contactButton.abc(O: L.S[MGB.Q(155176)], C: false);
            contactButton.WO += this.ContactClicked;

            // When white-labeled, brandingImage stays null and BrandingClicked is never attached.
            if (isWhiteLabeled == true)
            {
                this.TIC<ImageView>(2131427459).Visibility = ViewStates.Gone;
            }
            else
            {
                brandingImage = this.TIC<ImageView>(2131427459);
                brandingImage.Click += this.BrandingClicked;
                CBQ.Z(drawable: brandingImage.Drawable, color: MGB.Q(155205));
            }
        }

        private void ContactClicked(object sender, EventArgs e)
        {
            StartActivity(this.BuildContactIntent());
        }

        private void ShareClicked(object sender, EventArgs e)
        {
            StartActivity(OG.AQ(context: IIC, options: shareItem));
        }

        private void BrandingClicked(object sender, EventArgs e)
        {
            StartActivity(CLQ.Z(Data: MGB.Q(155222)));
        }

        private void LoadIcon()
        {
            iconLinkUrl = string.Empty;

            // A failed XGC.N resets the out value to empty so IconClicked does nothing.
            if ((XGC.N(O: ApplicationItem[MGB.Q(155273)], TX: out iconLinkUrl, T: false, Q: true)) == false)
            {
                iconLinkUrl = string.Empty;
            }

            // The icon source is picked in order: the ApplicationItem icon, then BC.Icon, then a
            // bundled resource. Only the first source makes the icon clickable.
            string iconUrl = string.IsNullOrEmpty(ApplicationItem[MGB.Q(155290)]) == false ? ApplicationItem[MGB.Q(155290)] : string.Empty;
            if (string.IsNullOrEmpty(value: iconUrl) == true)
            {
                if (string.IsNullOrEmpty(value: CJC.MitaDex.BC.Icon) == false)
                {
                    iconImage.MaxImageHeight = IPQ.W(W: 150);
                    iconImage.ImageScaleType = DWImageView.MU.Q;
                    iconImage.ImageUrl = CJC.MitaDex.BC.Icon;
                }
                else
                {
                    iconImage.SetImageResource(2130837592);
                }
            }
            else
            {
                iconImage.MaxImageHeight = IPQ.W(W: 150);
                iconImage.ImageScaleType = DWImageView.MU.Q;
                iconImage.Click += this.IconClicked;
                iconImage.ImageUrl = iconUrl;
            }
        }

        private void IconClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(iconLinkUrl) == false)
            {
                Intent intent = CLQ.Z(Data: iconLinkUrl);

                if (intent != null)
                {
                    StartActivity(intent);
                }
            }
        }

        private void EnsureShareItem()
        {
            if (shareItem == null)
            {
                shareItem = ApplicationItem.CreateChild(Z: L.S[MGB.Q(104554)], Q: typeof(CWQ));
            }
        }

        private Intent BuildContactIntent()
        {
            // Combines app label and version name, the build fingerprint, the OS release and the
            // default locale into one block.
            string deviceInfo = string.Format(MGB.Q(155309),
                string.Format(MGB.Q(100683), IIC.PackageManager.GetApplicationLabel(IIC.PackageManager.GetApplicationInfo(IIC.PackageName, 0)), IIC.PackageManager.GetPackageInfo(IIC.PackageName, 0).VersionName),
                Build.Fingerprint,
                Build.VERSION.Release,
                Java.Util.Locale.Default.ToString());

            string subject = TSC.T(ApplicationItem[MGB.Q(155406)], BC: CJC.MitaDex.BC);

            if (isWhiteLabeled == false)
            {
                // The fallback subject applies only when the app is not white-labeled.
                if (string.IsNullOrEmpty(subject) == true)
                {
                    subject = MGB.Q(155431);
                }
            }

            string itemId = TSC.T(ApplicationItem[MGB.Q(155476)], BC: CJC.MitaDex.BC) ?? string.Empty;
            string introduction = TSC.T(ApplicationItem[MGB.Q(155519)], BC: CJC.MitaDex.BC) ?? string.Empty;

            StringBuilder body = new StringBuilder();
            body.AppendLine(introduction);

            body.Append(string.Concat(MGB.Q(155554), L.S[MGB.Q(155565)], MGB.Q(155664)));

            body.AppendLine(deviceInfo);

            // Deployment lines are added only for a non-empty DeploymentId, and the date line only
            // when a date could be formatted.
            if (!CJC.MitaDex.BC.DeploymentId.Equals(Guid.Empty))
            {
                string deploymentDate = this.FormatLatestDeploymentDate();
                if (string.IsNullOrEmpty(deploymentDate) == false)
                {
                    DWC.Z(body, MGB.Q(155671), string.Concat(L.S[MGB.Q(155688)], MGB.Q(140414), L.S[MGB.Q(155709)]), deploymentDate);
                }
                DWC.Z(body, MGB.Q(155671), L.S[MGB.Q(155688)], CJC.MitaDex.BC.DeploymentId);
            }

            // A null ApplicationUser is written as an empty string.
            DWC.Z(body, MGB.Q(155718), CJC.MitaDex.BC.ApplicationUser ?? string.Empty);

            return CLQ.Z(subject: subject, ItemID: itemId, Body: body.ToString(), AppPackageName: L.S[MGB.Q(133290)], chooserText: null, pdf: null);
        }

        private string FormatLatestDeploymentDate()
        {
            DateTime latestDeployment;
            latestDeployment = CJC.MitaDex.BC.LatestDeploymentDate;
            // Year 1 is the year of default(DateTime), so this branch treats the date as unset. It
            // then formats the current UTC time shifted by ContentModifiedNew ticks; for example,
            // 36,000,000,000 ticks adds one hour.
            if (latestDeployment.Year == 1)
            {
                DateTime now = DateTime.UtcNow;
                return PYC.ZQ(now.AddTicks(CJC.MitaDex.BC.ContentModifiedNew));
            }
            else
                return PYC.ZQ(DateTimeToProcess: latestDeployment);
        }

        public override void OnDestroyView()
        {
            // Detaches the click handlers from the images before the base view is destroyed.
            this.brandingImage.NotDisposed(new Action<ImageView>(this.UnhookBrandingImage));
            this.iconImage.NotDisposed(new Action<DWImageView>(this.UnhookIconImage));

            base.OnDestroyView();
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            contentLayout.NotDestroyed(O: (LinearLayout layout) =>
            {
                layout.I(false);
            });

            // With no ApplicationItem style, the text colors are left as they are.
            Style style = EBQ.Z<ApplicationItem, Style>(ApplicationItem, (ApplicationItem item) =>
            {
                return item.LN;
            });

            if (style != null)
            {
                this.titleText.NotDestroyed(O: (TextView text) =>
                {
                    text.SetTextColor(style.TitleColor);
                });

                this.titleText.NotDestroyed(O: (TextView text) =>
                {
                    text.I(style, "");
                });

                this.descriptionText.NotDestroyed(O: (TextView text) =>
                {
                    text.SetTextColor(style.BodyColor);
                });

                this.descriptionText.NotDestroyed(O: (TextView text) =>
                {
                    text.SetLinkTextColor(style.LinkColor);
                });

                this.descriptionText.NotDestroyed(O: (TextView text) =>
                {
                    text.I(style, "");
                });
            }
        }

        private void UnhookBrandingImage(ImageView image)
        {
            image.Click -= this.BrandingClicked;
        }

        private void UnhookIconImage(DWImageView image)
        {
            image.Click -= this.IconClicked;
        }
    }
}
