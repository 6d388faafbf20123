/*
 * Fills the contact widget's title, subtitle and four action buttons once it is wired to an
 * activity, and styles its views when the theme is applied. ActivityDidWire first works out a
 * download URL from white-label settings or the app's site name. It then builds the message,
 * subject and share text from container custom properties, with that URL inserted, and copies the
 * URL into the link. Each button either gets a click handler that starts an intent or is hidden
 * when the value it needs is empty or null. Initialize must run first, because ActivityDidWire and
 * ApplyTheme use the title and subtitle views it finds.
 */
namespace A
{
	using System;
	using System.Linq;
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.Text;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;

	sealed partial class WidgetContact
	{
		static readonly string TitleText = IZT.U[BWU.J(156870)];
		static readonly string SubtitleText = IZT.U[BWU.J(156913)];
		static readonly string MessageButtonTitle = IZT.U[BWU.J(157036)];
		static readonly string LinkButtonTitle = IZT.U[BWU.J(157071)];
		static readonly string DownloadButtonTitle = IZT.U[BWU.J(157108)];
		static readonly string ShareButtonTitle = IZT.U[BWU.J(157147)];

		protected override void Initialize()
		{
			base.Initialize();
			this.titleView = this.FindViewById<TextView>(2131427452);
			this.subtitleView = this.FindViewById<TextView>(2131427453);
		}

		/// <summary>
		/// Returns the text unchanged when no download URL is known. If the lowercased text
		/// contains a marker, that marker is replaced by the URL; otherwise the text and the URL
		/// are combined through a format string.
		/// </summary>
		private string InsertDownloadUrl(string text)
		{
			if (string.IsNullOrEmpty(this.downloadUrl))
			{
				return text;
			}

			if (text.ToLower().Contains(BWU.J(156171)))
			{
				return text.Replace(BWU.J(156188), this.downloadUrl);
			}

			return string.Format(BWU.J(100822), text, this.downloadUrl);
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			var stateService = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();
			var isWhiteLabelled = stateService.SJ.IsWhiteLabeled;
			if (isWhiteLabelled)
			{
				// For white-labelled apps, a matching item's non-empty value is used; without one,
				// the URL is formatted from the package name.
				var urlItem = MRT.MitaDex.UT.Items.FirstOrDefault(IsDownloadUrlItem);
				if (urlItem != null && !string.IsNullOrEmpty(urlItem[BWU.J(156205)]))
				{
					this.downloadUrl = urlItem[BWU.J(156205)];
				}
				else
				{
					this.downloadUrl = string.Format(BWU.J(156228), ((PN)this).YKT.PackageName);
				}
			}
			else
			{
				// Otherwise the URL is the base download URL followed by the site name, or by a
				// value derived from the app name when no site name is set.
				this.downloadUrl = string.Concat(
					MRT.MitaDex.AppDownloadUrl,
					!string.IsNullOrEmpty(MRT.MitaDex.UT.AppSiteName) ? MRT.MitaDex.UT.AppSiteName : FHT.D(MRT.MitaDex.UT.Name));
			}

			// White-labelled builds show an empty title and subtitle.
			var titleTextView = this.titleView.abh(isWhiteLabelled ? string.Empty : TitleText, false);
			var subTitleTextView = this.subtitleView.abh(
				isWhiteLabelled ? string.Empty : SubtitleText,
				false);
			var container = ApplicationItem.Parent;
			// A non-empty custom property overrides the default share text; the download URL is
			// inserted before the result goes through OET.N with the container.
			var defaultTitle = !string.IsNullOrEmpty(container.CustomProperties[BWU.J(156325)])
				? container.CustomProperties[BWU.J(156325)]
				: this.shareText;
			defaultTitle = this.InsertDownloadUrl(defaultTitle);
			this.message = OET.N(defaultTitle, container);

			this.shareSubject = OET.N(!string.IsNullOrEmpty(container.CustomProperties[BWU.J(156354)])
				? container.CustomProperties[BWU.J(156354)]
				: this.shareSubject, container);
			var websiteTitle = !string.IsNullOrEmpty(container.CustomProperties[BWU.J(156383)])
				? container.CustomProperties[BWU.J(156383)]
				: this.shareText;
			websiteTitle = this.InsertDownloadUrl(websiteTitle);
			this.shareText = OET.N(websiteTitle, container);
			// The link button opens the same URL as the download button.
			this.linkUrl = this.downloadUrl;

			var callButton = this.VKT<DWButton>(2131427461);
			var directCallButtonTitleView = callButton.abh(MessageButtonTitle, false);
			callButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(
				HCJ.C(ApplicationItem.DP, 2130837686, default(Color), default(Color)),
				null,
				null,
				null);
			// Hidden buttons get no handler; only visible ones subscribe to QI.
			if (string.IsNullOrEmpty(this.message))
			{
				callButton.Visibility = ViewStates.Gone;
			}
			else
			{
				callButton.QI += this.OnMessageClicked;
			}

			var websiteButton = this.VKT<DWButton>(2131427462);
			var websiteButtonTitleView = websiteButton.abh(LinkButtonTitle, false);
			websiteButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(
				HCJ.C(ApplicationItem.DP, 2130837683, default(Color), default(Color)),
				null,
				null,
				null);
			if (string.IsNullOrEmpty(this.linkUrl))
			{
				websiteButton.Visibility = ViewStates.Gone;
			}
			else
			{
				var websiteLink = CDJ.J(this.linkUrl, LinkButtonTitle);
				// When no intent can be built, the button stays visible but has no handler.
				if (websiteLink != null)
				{
					websiteButton.QI += (sender, args) => this.StartActivity(websiteLink);
				}
			}

			var mapButton = this.VKT<DWButton>(2131427463);
			var mapButtonTitleView = mapButton.abh(DownloadButtonTitle, false);
			mapButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(
				HCJ.C(ApplicationItem.DP, 2130837685, default(Color), default(Color)),
				null,
				null,
				null);
			if (!string.IsNullOrEmpty(this.downloadUrl))
			{
				var websiteLink = CDJ.G(this.downloadUrl);
				if (websiteLink != null)
				{
					mapButton.QI += (sender, args) => this.StartActivity(websiteLink);
				}
			}
			else
			{
				mapButton.Visibility = ViewStates.Gone;
			}

			var shareButton = this.VKT<DWButton>(2131427464);
			var shareButtonTitleView = shareButton.abh(ShareButtonTitle, false);
			shareButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(
				HCJ.C(ApplicationItem.DP, 2130837684, default(Color), default(Color)),
				null,
				null,
				null);
			// The button is hidden only when all three share values are null, so empty strings
			// still leave it shown.
			if (this.shareSubject == null && this.shareText == null && this.downloadUrl == null)
			{
				shareButton.Visibility = ViewStates.Gone;
			}
			else
			{
				shareButton.QI += this.OnShareClicked;
			}
		}

		public void OnShareClicked(object sender, EventArgs args)
		{
			// Same condition as the visibility check; the handler is public, so it is checked here
			// again.
			if (this.shareSubject != null || this.shareText != null || this.downloadUrl != null)
			{
				var content = string.Empty;
				// Share text with a suffix appended takes priority; the download URL is used only
				// when the share text is null. The content is then parsed as HTML for the intent.
				if (this.shareText != null)
				{
					content = this.shareText + BWU.J(156408);
				}
				else
				{
					content = this.downloadUrl;
				}

				var shareIntent = CDJ.G(
					string.Empty,
					this.shareSubject,
					Html.FromHtml(content),
					ShareButtonTitle);
				this.StartActivity(shareIntent);
			}
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			// The background colour comes from the theme's colour table, and the title and
			// subtitle take the title and body colours.
			this.VKT<LinearLayout>(2131427460)
				.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123220)]);
			this.titleView.SetTextColor(ApplicationItem.DP.TitleColor);
			Pelvedor.AndroidExtensions.H(this.titleView, ApplicationItem.DP, "");
			this.subtitleView.SetTextColor(ApplicationItem.DP.BodyColor);
			Pelvedor.AndroidExtensions.H(this.subtitleView, ApplicationItem.DP, "");
		}

		private static bool IsDownloadUrlItem(XGT item)
		{
			// Null or empty ids never match; otherwise the id is compared to a fixed value,
			// ignoring case.
			if (!string.IsNullOrEmpty(item.WidgetId))
			{
				return item.WidgetId.Equals(BWU.J(19057), StringComparison.OrdinalIgnoreCase);
			}

			return false;
		}

		private void OnMessageClicked(object sender, EventArgs args)
		{
			// A null intent means nothing is started.
			var callIntent = CDJ.J(this.message, MessageButtonTitle);
			if (callIntent != null)
			{
				this.StartActivity(callIntent);
			}
		}
	}
}
