/*
 * Shows the share screen opened from the app info screen. It has buttons to share a text message,
 * share the download link, open the download link, and mail a link. ActivityDidWire first works
 * out appUrl. It then reads message templates from the parent item's custom properties, falling
 * back to localized defaults set in the constructor, inserts the url, runs TemplateParser over
 * them and wires each button. Buttons whose content ends up empty are hidden. ShareThroughMail
 * turns the HTML mail body into a mail intent, and ApplyTheme colors the container and texts from
 * the item style.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Widget;
using Android.Views;
using Pelvedor.Services;
using Pelvedor.Helpers;
using Pelvedor.IoC;

namespace Pelvedor
{
    class AppInfoRate : DataWidgetBase<LinearLayout>
    {
        LinearLayout linRoot;
        TextView tvHeading, tvDescription;
        /// <summary>
        /// Static readonly texts are looked up once per process, in the language that is active
        /// when the type is first used.
        /// </summary>
        private static readonly string headerText = L.S["Built with PelveDor"];
        private static readonly string aboutPelveDorText = L.S["Build your own app without programming on www.pelvedor.com."];
        private static readonly string navigationBarTitle = L.S["Share"];
        private static readonly string twitterTitle = L.S["Share via Twitter"];
        private static readonly string facebookTitle = L.S["Share via Facebook"];
        private static readonly string storeTitle = L.S["Rate in Google Play"];
        private static readonly string mailTitle = L.S["Mail a link"];
        /// <summary>
        /// The constructor fills these fields with template defaults. ActivityDidWire later
        /// overwrites them with the final parsed texts, and sets facebookShareUrl to appUrl.
        /// </summary>
        private string twitterBericht, appUrl, emailBericht, emailOnderwerp, facebookShareUrl;
        private string emailAddressee;

        public AppInfoRate(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public AppInfoRate() : base(Resource.Layout.App_Info_Rate, Resource.Id.Root)
        {
            twitterBericht = L.S["Hi,  Check out this app. Click the url to download the app: {AppUrl}"];
            emailOnderwerp = L.S["App for the smartphone: {App.Name}"];
            emailBericht = L.S["Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}"];
            facebookShareUrl = L.S["I'm using the cool app: {App.Name}"];
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.tvHeading = this.FindViewById<TextView>(Resource.Id.tvInfoHeading);
            this.tvDescription = this.FindViewById<TextView>(Resource.Id.tvInfoDescription);
        }

        /// <summary>
        /// Puts appUrl into a message. A "{AppUrl}" placeholder is replaced; otherwise the url is
        /// appended after a space, so "Try this app" becomes "Try this app " followed by the url.
        /// </summary>
        private string FixAppUrl(string input)
        {
            // With no url, the text is returned unchanged, placeholder included.
            if (String.IsNullOrEmpty(appUrl))
            {
                return input;
            }

            if (input.ToLower().Contains("{appurl}"))
            {
                return input.Replace("{AppUrl}", appUrl);
            }
            else
            {
                return String.Format("{0} {1}", input, appUrl);
            }
        }

        /// <summary>
        /// Order matters here: appUrl must be set before FixAppUrl runs, and FixAppUrl runs before
        /// TemplateParser so the parser sees the url already in place.
        /// </summary>
        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            var applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
            var isWhitelabel = applicationService.CurrentApplication.IsWhiteLabeled;

            // White-labeled apps use the "DownloadURL" of the first item with the fixed widget id.
            // Without such an item or value, the Google Play details page for this package name is
            // used.
            if (isWhitelabel)
            {
                var emailItem = AppData.MitaDex.DreamApp.Items.FirstOrDefault(item =>
                    !String.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals("882C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase));

                if (emailItem != null && !String.IsNullOrEmpty(emailItem["DownloadURL"]))
                {
                    appUrl = emailItem["DownloadURL"];
                }
                else
                {
                    appUrl = String.Format("http://play.google.com/store/apps/details?id={0}", this.Context.PackageName);
                }
            }
            else
            {
                // For other apps, the url is AppDownloadUrl followed by AppSiteName, or by a slug
                // of the app name when no site name is set.
                appUrl = AppData.MitaDex.AppDownloadUrl + (!String.IsNullOrEmpty(AppData.MitaDex.DreamApp.AppSiteName) ? AppData.MitaDex.DreamApp.AppSiteName : AppData.MitaDex.DreamApp.Name.ToSafeSlug());
            }

            tvHeading.SetNormalText(isWhitelabel ? string.Empty : headerText);
            tvDescription.SetNormalText(isWhitelabel ? string.Empty : aboutPelveDorText);

            // The parent is the item that created this one through CreateChild, and it holds the
            // custom share texts.
            var appItem = this.ApplicationItem.Parent;

            // A non-empty "TwitterBericht" custom property overrides the default text.
            var twitterBody = (!String.IsNullOrEmpty(appItem.CustomProperties["TwitterBericht"])) ?
                                            appItem.CustomProperties["TwitterBericht"] : twitterBericht;

            twitterBody = FixAppUrl(twitterBody);

            twitterBericht = TemplateParser.Parse(twitterBody, appItem);

            // The subject does not go through FixAppUrl, so no url is appended to it.
            emailOnderwerp = TemplateParser.Parse((!String.IsNullOrEmpty(appItem.CustomProperties["EmailOnderwerp"])) ?
                                                    appItem.CustomProperties["EmailOnderwerp"] : emailOnderwerp, appItem);

            var emailBody = (!String.IsNullOrEmpty(appItem.CustomProperties["EmailBericht"])) ?
                                appItem.CustomProperties["EmailBericht"] : emailBericht;

            emailBody = FixAppUrl(emailBody);

            emailBericht = TemplateParser.Parse(emailBody, appItem);

            // The text set in the constructor is dropped, and this button shares the bare download
            // url.
            facebookShareUrl = appUrl;

            var twitterButton = FindView<DWButton>(Resource.Id.btnTwitter);
            twitterButton.SetNormalText(twitterTitle);
            twitterButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.MsgTwitter), null, null, null);

            if (string.IsNullOrEmpty(twitterBericht))
            {
                twitterButton.Visibility = ViewStates.Gone;
            }
            else
            {
                // The share intent is built on each tap from the parsed message, and a null intent
                // is ignored.
                twitterButton.OnClick += (s, o) =>
                {
                    var o2 = twitterBericht.CreateShareIntent(twitterTitle);
                    if (o2 != null)
                    {
                        StartActivity(o2);
                    }
                };
            }

            var fbButton = FindView<DWButton>(Resource.Id.btnFB);
            fbButton.SetNormalText(facebookTitle);
            fbButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.MsgFacebook), null, null, null);

            if (string.IsNullOrEmpty(facebookShareUrl))
            {
                fbButton.Visibility = ViewStates.Gone;
            }
            else
            {
                // Unlike the text share button, this intent is built once up front and reused for
                // every tap.
                var facebookIntent = facebookShareUrl.CreateShareIntent(facebookTitle);

                if (facebookIntent != null)
                {
                    fbButton.OnClick += (s, o) => StartActivity(facebookIntent);
                }
            }

            DWButton storeButton = this.FindView<DWButton>(Resource.Id.btnStore);
            storeButton.SetNormalText(storeTitle);
            storeButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.MsgStore), null, null, null);

            // The store button opens appUrl and is hidden only when there is no url.
            if (!string.IsNullOrEmpty(appUrl))
            {
                var intent = appUrl.CreateURLIntent();

                if (intent != null)
                {
                    storeButton.OnClick += (s, e) => StartActivity(intent);
                }
            }
            else
            {
                storeButton.Visibility = ViewStates.Gone;
            }

            var mailButton = FindView<DWButton>(Resource.Id.btnEmail);
            mailButton.SetNormalText(mailTitle);
            mailButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.MsgEmail), null, null, null);

            // The button stays visible while any of the subject, body or url is non-null.
            if ((emailOnderwerp != null) || (emailBericht != null) || (appUrl != null))
            {
                mailButton.OnClick += ShareThroughMail;
            }
            else
            {
                mailButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Uses the parsed body followed by two HTML line breaks, or the bare url when there is no
        /// body. The text is converted with Html.FromHtml, and the mail is created with no
        /// recipient.
        /// </summary>
        public void ShareThroughMail(object o, EventArgs e)
        {
            if ((emailOnderwerp != null) || (emailBericht != null) || (appUrl != null))
            {
                string text = String.Empty;
                if (emailBericht != null)
                { text = emailBericht + "<br /><br />"; }
                else
                { text = appUrl; }

                Intent intent = IntentHelper.CreateMailIntent(String.Empty, emailOnderwerp, Html.FromHtml(text), mailTitle);
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Inserts two HTML line breaks after the first comma when the text contains "Hi,", so "Hi,
        /// check" becomes "Hi,&lt;br /&gt;&lt;br /&gt; check". Any other text is returned as is.
        /// </summary>
        private string AddEnterToEmailText(string emailText)
        {
            if (!emailText.Contains("Hi,"))
            {
                return emailText;
            }

            return emailText.Insert(emailText.IndexOf(',') + 1, "<br /><br />");
        }

        /// <summary>
        /// Colors the container with the "CellAlternatingBackgroundColor" style color, and the
        /// heading and description with the title and body colors and fonts.
        /// </summary>
        public override void ApplyTheme()
        {
            base.ApplyTheme();

            View cell = FindView<LinearLayout>(Resource.Id.linInfoRateContainer);
            cell.SetBackgroundColor(ApplicationItem.Style.Colors["CellAlternatingBackgroundColor"]);

            this.tvHeading.SetTextColor(ApplicationItem.Style.TitleColor);
            this.tvHeading.SetFont(ApplicationItem.Style);
            this.tvDescription.SetTextColor(ApplicationItem.Style.BodyColor);
            this.tvDescription.SetFont(ApplicationItem.Style);
        }
    }
}
